/*
 * Plays a transition animation that links drama segments. Create instantiates the prefab and calls
 * Setup, which fires the entry trigger, plays a menu-in sound effect and enters WaitAnim. Each
 * frame Update steps the mode. When the animator's layer 0 reaches the stay state, onAnimEnd fires
 * once and the state returns to None. Out only fires the exit trigger and reports nothing when it
 * finishes.
 */
using System;
using Peltevex.Sys.UI;
using UnityEngine;
using TALVORA.Common;
using Peltevex.Sys.Sound.SE;
using Peltevex.Game.Chara;

namespace Peltevex.Game.Drama
{
	/// <summary>
	/// ドラマシステム - ユースケース繋げる演出
	/// </summary>
	public class DramaAnimConnect : MonoBehaviour
	{
		[SerializeField] Animator anim = null;

		public System.Action onAnimEnd;

		/// <summary>
		/// 列挙子
		/// </summary>
		enum State
		{
			/** 無し */ None,
			WaitAnim
		}

		Mode mode_;

		//==================================================
		/// <summary>
		/// 生成
		/// </summary>
		public static DramaAnimConnect Create(Transform trs)
		{
			var p = Peltevex.Sys.UI.Manager.Create<DramaAnimConnect>(
				"Prefabs/Drama/drama_society_anim"
				, trs
				, "drama"
			);
			p.Setup();

			return p;
		}

		//アウトのトリガーを引きます
		public void Out()
		{
			anim.SetTrigger("out");
		}


		//==================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		void Setup()
		{
			//開始
			anim.SetTrigger("entry");
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SCT_MENU_IN01);

			//状態設定
			mode_.set(State.WaitAnim);
		}

		//開始アニメーション終了待ち
		void WaitAnim_Proc()
		{
			// The check is on layer 0, and it succeeds only once the entry animation has moved on
			// to the stay state.
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("drama_society_anim_stay"))
			{//開始アニメーションが終了したかどうか

				if (onAnimEnd != null)
				{
					onAnimEnd();
				}

				//状態設定
				mode_.set(State.None);
			}
		}

		//==================================================
		void Awake()
		{
			mode_ = Mode.create<State>(this);
			// Starts idle, so nothing is checked until Setup enters WaitAnim.
			mode_.set(State.None);
		}

		// Update is called once per frame
		void Update()
		{
			mode_.proc();
		}
	}
}
