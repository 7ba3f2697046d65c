/*
 * Keeps a static reference to the most recently awakened battle stage view, with its stage model
 * object, so other code can reach it through GetInstance; it returns null before Awake and after
 * OnDestroy.
 */
using UnityEngine;
using TALVORA;

namespace Peltevex.Scenes.Battle
{
	/**
	戦闘シーンのView
	*/
	public class ViewStage : MonoBehaviour
	{
		//=========================================================================
		//メンバー変数
		//=========================================================================
		private static ViewStage mInstance = null;
		
		public GameObject mStgModel;

		//=========================================================================
		//メンバー関数
		//=========================================================================
		//インスタンスの取得
		public static ViewStage GetInstance()
		{
			return mInstance;
		}

		void Awake()
		{
			mInstance = this;
		}
		
		void OnDestroy()
		{
			mInstance = null;
		}

	}
}
