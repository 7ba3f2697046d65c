/*
 * Wraps an icon button view for one devil in a prefab and reports its taps as onClickDevilBtn with
 * the button itself as the argument. Create loads the prefab and then calls Setup, which builds
 * the inner icon view and turns off long press. BtnSelect and BtnNormal switch the animator state
 * and turn tap forwarding off or on. SetDevil redraws the icon for another devil. Setup must have
 * run before any other member, since m_icnBtnView is null until then.
 */
using UnityEngine;
using System;
using TALVORA.Common;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.AR
{
	public class DevilButton : MonoBehaviour
	{
		public Action<DevilButton> onClickDevilBtn;

		[SerializeField] Animator m_anim = null;
		[SerializeField] Transform m_btnTrs = null;

		IconSBtnView m_icnBtnView;

		public SCDevil Devil
		{
			get {return m_icnBtnView.Devil;}
		}

		public static DevilButton Create (SCDevil devil_ = null, Transform trs = null)
		{
			DevilButton devil_btn = Manager.Create<DevilButton> ("Prefabs/AR/dvl_ic_item", trs, "ar");
			devil_btn.Setup (devil_);

			return devil_btn;
		}

		public void SetDevil (SCDevil devil_ = null)
		{
			m_icnBtnView.Clear (devil_);
			m_icnBtnView.Refresh (devil_);
			// Only a non-null devil gets the selection tag text, and no tag is set when null is
			// passed.
			if (devil_ != null)
			{
				// 選択する、以外の状態を変更する処理
				BtnSetTag (TALVORA.Text.Manager.GetText ("ar_button_selectiong"));
			}
		}

		public void BtnSelect ()
		{
			// With no click handler, a selected button ignores taps until BtnNormal puts the
			// forwarding handler back.
			m_icnBtnView.onClick = null;
			m_anim.SetTrigger ("select");
		}

		public void BtnNormal ()
		{
			m_icnBtnView.onClick = (SCDevil devil_) =>
			{
				if (onClickDevilBtn != null)
				{
					onClickDevilBtn (this);
				}
			};
			m_anim.SetTrigger ("normal");
		}

		public void BtnSetTag(string text)
        {
			m_icnBtnView.SetARTag(text, true);
		}
		#region Private Method

		void Setup (SCDevil devil = null)
		{
			m_icnBtnView = IconSBtnView.Create (devil, m_btnTrs);
			// Long press is off, so the only input this button handles is the click forwarded
			// below.
			m_icnBtnView.DisableLongPress ();
			m_icnBtnView.onClick = (SCDevil devil_) =>
			{
				if (onClickDevilBtn != null)
				{
					onClickDevilBtn (this);
				}
			};
		}

		#endregion
	}
}
