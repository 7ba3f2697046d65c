/*
 * Shows five stats, str, mag, vit, agi and luk in that order, as gauges with numbers, filled from
 * either a player devil or a data record. Create with a devil fills the values and plays the entry
 * animation, and passing null to Refresh clears every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using TALVORA.Art.GUI;

namespace Peltevex.Game.Devil {
	public class StatusView : MonoBehaviour {
		[Serializable]
		private class Status {
			public Image gauge;
			public Image gaugeEx;
			public Text value;
			public void Reset() {
				gauge.fillAmount = 0;
				gaugeEx.fillAmount = 0;
				value.text = String.Empty;
			}
			/// <summary>
			/// Gauges are scaled to 256. A value of 300 fills the main gauge to 300/256, which
			/// Unity clamps to full, and fills the extra gauge to 44/256; values up to 256 leave
			/// the extra gauge empty.
			/// </summary>
			public void Set(int val)
			{
				int extra = val - 256;
				gauge.fillAmount = ( float )val / 256f;
				if (extra > 0) {
					gaugeEx.fillAmount =  ( float )extra / 256f;
				} else {
					gaugeEx.fillAmount = 0;
				}
				value.text = val.ToString();
			}
		}
		private const int MaxStatusNum = 5;
		[SerializeField] private Status[] status;
		[SerializeField] private Animator anim;

		public static StatusView Create(Transform root)
		{
			var inst = Manager.Create<StatusView>("Prefabs/Devil/devil_status", root);
			return inst;
		}
		public static StatusView Create(SCDevil devil,Transform root)
		{
			var inst = Manager.Create<StatusView>("Prefabs/Devil/devil_status", root);
			inst.Setup(devil);
			return inst;
		}

		public void Restart() {
			anim.SetTrigger("entry");
		}
		public void Reset() {
			for(int i = 0; i < status.Length; ++i) {
				status[i].Reset();
			}
		}

		public void Refresh(SCDevil devil)
		{
			if(devil == null)
			{
				Reset();
				return;
			}
			Set(devil.str, devil.mag, devil.vit, devil.agi, devil.luk);
		}
		public void Refresh(SCBD dbd)
		{
			if(dbd == null)
			{
				Reset();
				return;
			}
			Set(dbd.str, dbd.mag, dbd.vit, dbd.agi, dbd.luk);
		}


		/// <summary>
		/// Stats beyond the serialized array's length are skipped, and extra rows keep their
		/// earlier values.
		/// </summary>
		private void Set(int str, int mag, int vit, int agi, int luk)
		{
			var list = new int[]{ str, mag, vit, agi, luk };
			if (status != null) {
				for (int i = 0; i < list.Length; ++i) {
					if (i < status.Length) {
						status [i].Set (list [i]);
					}
				}
			}
		}

		/// <summary>
		/// When the devil's id has no data record, Setup returns before filling values or playing
		/// the entry animation. A null devil clears the rows and still plays it.
		/// </summary>
		private void Setup(SCDevil devil) {
			if(devil != null)
			{
				var msbd = Context.FindDevil(devil.id);
				if(msbd == null)
				{
					return;
				}
			}
			Refresh(devil);
			Restart();
		}
	}
}
