/*
 * After a delay of seconds, turns each non-null object in activeObject on, or off when
 * invertActive is set. With invertActive off, Start first turns the objects off so they appear
 * only after the delay. The delayed change runs when no Peltevex Context exists or when quality is
 * Normal or High. On Low or Lowest it runs only if activeInLowMode or invertActive is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex;

namespace TALVORA.Art.Animation {
	public class SetActiveAfterWaitForSeconds : MonoBehaviour {

		public GameObject[] activeObject;
		public float seconds;
		public bool invertActive;
		public bool activeInLowMode;

		void Start() {
			int iLoop = 0;
			for(iLoop=0;iLoop<this.activeObject.Length;++iLoop) {
				if(this.activeObject[iLoop]==null){
					continue;
				}
				if(!this.invertActive) {
					if(this.activeObject[iLoop].activeInHierarchy==true) {
						this.activeObject[iLoop].SetActive(false);
					}
				}
			}

			// Any quality level that is not listed in the switch leaves this false unless
			// activeInLowMode is set.
			bool bLoad = this.activeInLowMode;
			if(Peltevex.Common.Context.Instance==null) {
				bLoad = true;
			}
			if(!bLoad) {
				switch (Peltevex.Common.Context.Instance.GraphicsQuality)
				{
					case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Normal:
					case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High:
						bLoad = true;
						break;
					case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Low:
					case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Lowest:
						if(this.invertActive) {
							//非表示
							bLoad = true;						
						}else{
							//表示
							bLoad = false;
						}
						break;
				}
			}

			if(bLoad) {
				StartCoroutine (SetActiveCall());
			}
		}

		IEnumerator SetActiveCall()
		{
			// Waits on scaled game time, so the delay stretches or freezes along with
			// Time.timeScale.
			yield return new WaitForSeconds(this.seconds);
			for(int iLoop=0;iLoop<this.activeObject.Length;++iLoop) {
				if(this.activeObject[iLoop]==null){
					continue;
				}
				if(!this.invertActive) {
					if(this.activeObject[iLoop].activeInHierarchy==false) {
						this.activeObject[iLoop].SetActive(true);
					}
				}else{
					if(this.activeObject[iLoop].activeInHierarchy==true) {
						this.activeObject[iLoop].SetActive(false);
					}
				}
			}
		}

	}

}
