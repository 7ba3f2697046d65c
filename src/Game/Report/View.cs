/*
 * Abstract base for report screens. It registers with the back-key handler from Awake until
 * OnDestroy, plays entry and out animator triggers, and owns one PrizeView. Subclasses call Setup.
 * Close only starts the out animation; the animation event set in Setup then calls onClosed and
 * destroys the object.
 */
using System;
using UnityEngine;
using TALVORA.Scene;
using Peltevex.Common.Animation;

namespace Peltevex.Game.Report
{
	public abstract
	class View : MonoBehaviour, IBackKey
	{
		/// <summary>
		/// クローズ時のコールバック.
		/// </summary>
		public Action onClosed;

		[SerializeField]
		protected Animator anim = null;

		[SerializeField]
		protected EventReceiver evtAnim = null;

		//ドロップアイテムのルート
		[SerializeField]
		protected Transform trsPrizeRoot = null;

		//ドロップしたアイテム一覧のビュー
		protected PrizeView prizeView = null;

		public
		void Close ()
		{
			// ここでは根本を消さない
			anim.SetTrigger("out");
		}

		public
		void OnBackKey ()
		{
			Close();
		}

		public
		void Enable ()
		{
			BackKey.Mount(this);
		}

		public
		void Disable ()
		{
			BackKey.Unmount(this);
		}

		protected
		void Setup (Peltevex.Http.Prize.SCPrizeEx[] prizes, bool isPrizeBlock)
		{
			// The PrizeView is created only once, so later Setup calls keep the prizes it was
			// first given.
			if (prizeView == null) {
				prizeView = PrizeView.Create(prizes, isPrizeBlock, trsPrizeRoot);
			}
			// 退場
			evtAnim.onEvent = (value) =>
			{
				if (onClosed != null)
				{
					onClosed();
				}
				Destroy(base.gameObject);
			};

			anim.SetTrigger("entry");
		}

		void Awake ()
		{
			Enable();
		}

		void OnDestroy ()
		{
			Disable();
		}
	}
}
