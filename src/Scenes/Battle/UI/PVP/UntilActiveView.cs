/*
 * Shows the PvP support-activation banner and drives it through its Animator triggers "entry",
 * "out" and "active". It also moves the banner between a normal parent and an auto-mode parent.
 * Setup stores both parents, hides the view and sets the idle support text. The isOut_/isActive_
 * flags keep repeated OnOut/OnActive calls from firing the same trigger again. After OnEntry(true)
 * has marked the view initialized, OnChangeAuto runs ChangeRoot. ChangeRoot plays out, reparents,
 * plays entry and reapplies a pending activation, waiting on animEv_ callbacks between steps.
 * OnOut(true) latches a final out state that blocks any later root change.
 */
namespace Peltevex.Scenes.Battle.UI.PVP
{
	using System.Collections;

	using UnityEngine;
	using UnityEngine.UI;

	using Peltevex.Scenes.Battle.UI.PVP.AnimEvent;

	public class UntilActiveView : Base<UntilActiveView, Transform, Transform>
	{
		//----

		[SerializeField]
		private Animator animator_ = null;

		[SerializeField]
		private Text txtSupport_ = null;

		[SerializeField]
		private LightMode.Data lightMode_ = null;

		[SerializeField]
		private UntilActive animEv_ = null;

		//----

		private bool isOutState_ = false;
		/// <summary>
		/// Records that activation was requested, separate from isActive_, so ChangeRoot can show
		/// it again after the entry animation resets the banner.
		/// </summary>
		private bool isActiveState_ = false;

		private bool isOut_ = false;
		private bool isActive_ = false;
		private bool isInit_ = false;

		private Transform trsRoot_ = null;
		private Transform trsAutoRoot_ = null;
		private Transform trsNowRoot_ = null;

		private Coroutine crtChangeRoot_ = null;

		//----

		public static string PrefabName()
		{
			return "battle_until_activation";
		}

		public void OnEntry(bool isInit = false)
		{
			if (isInit) {
				this.isInit_ = true;
			}
			SetActive(true);
			animator_.ResetTrigger("out");
			animator_.SetTrigger("entry");
			isActive_ = false;
			isOut_ = false;
		}

		public void OnOut(bool isState = false)
		{
			if (isState) {
				isOutState_ = true;
				StopCoroutine();
			}

			// When out has already been triggered, calling the Out callback directly lets a
			// ChangeRoot that is waiting on it continue, since the animation event will not come
			// again.
			if (isOut_) {
				animEv_.Out();
				return;
			}
			SetActive(true);
			animator_.ResetTrigger("entry");
			animator_.SetTrigger("out");
			isActive_ = false;
			isOut_ = true;
		}

		public void OnActive()
		{
			// The request is stored even when already active, so a later root change still
			// restores the active look.
			isActiveState_ = true;

			if (isActive_) {
				return;
			}
			animator_.SetTrigger("active");
			// NOTE:支援発動
			this.txtSupport_.text = TALVORA.Text.Manager.GetText("battle_pvp_def_support_active");
			isActive_ = true;
			isOut_ = false;
		}

		public void OnChangeAuto(bool isAuto)
		{
			if (isOutState_) {
				return;
			}

			if (isAuto) {
				trsNowRoot_ = trsAutoRoot_;
			} else {
				trsNowRoot_ = trsRoot_;
			}

			// Before initialization the banner is moved at once with no animation.
			if (!isInit_) {
				transform.SetParent(trsNowRoot_, false);
				return;
			}
			// Stops any earlier root change so that two of them never run their out/entry waits at
			// the same time.
			StopCoroutine();

			crtChangeRoot_ = StartCoroutine(ChangeRoot());
		}

		public void StopCoroutine()
		{
			if (crtChangeRoot_ != null) {
				StopCoroutine(crtChangeRoot_);
			}
		}

		protected override void Setup(Transform trsRoot, Transform trsAutoRoot)
		{
			this.trsRoot_ = trsRoot;
			this.trsAutoRoot_ = trsAutoRoot;

			this.trsNowRoot_ = trsRoot;
			SetActive(false);

			this.lightMode_.Process();
			this.txtSupport_.text = TALVORA.Text.Manager.GetText("battle_pvp_def_support");
		}

		private IEnumerator ChangeRoot()
		{
			bool isOutEnd = false;

			// Replacing the Out handler means only this coroutine's flag is set by the next out
			// event.
			animEv_.Out = () =>
			{
				isOutEnd = true;
			};
			OnOut();
			while (!isOutEnd) yield return null;
			
			this.transform.SetParent(trsNowRoot_, false);

			bool isEntryEnd = false;

			animEv_.Entry = () =>
			{
				isEntryEnd = true;
			};
			OnEntry();
			while (!isEntryEnd) yield return null;

			// Entry has cleared isActive_, so an earlier activation request must be replayed here.
			if(isActiveState_) {
				OnActive();
			}
		}
	}
}
