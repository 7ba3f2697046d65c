/*
 * Shows one row of up to NUM (6) devil icons, taken from a devils array starting at offset idx,
 * and passes taps on to onClick or onClickUnset. Setup creates the icon views in the fixed slot
 * transforms, and Refresh reuses those same views for a new offset, hiding slots that run past the
 * array's end. In both methods the devil whose id equals sel_devil_id shows an unset icon and gets
 * the unset handler. Devils whose anlz is not 1 are shown as invalid and lose their click handler.
 * Setup must run before Refresh, which reads the icons array it creates.
 */
using UnityEngine;
using System;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.AR
{
	public class LineView : MonoBehaviour
	{
		public const int NUM = 6;

		public Action<SCDevil> onClick = null;
		public Action<SCDevil> onClickUnset = null;

		[SerializeField] Transform[] devil_icon_trs;

		Mode mode_;
		IconSBtnView[] icons;

		bool CheckType(Http.Pictures.SCPictureDevil check_devil)
        {
			if (check_devil != null)
			{
				//bit32
				//SS
				if ((check_devil.type_flag & 1) != 0) return true;
				//S
				if ((check_devil.type_flag & 2) != 0) return true;
				//A
				if ((check_devil.type_flag & 3) != 0) return true;
				//R
				if ((check_devil.type_flag & 4) != 0) return true;
				return false;
			}
			return false;
		}

		#region Public Method

		public Transform[] DevilIconTrs
		{
			get { return devil_icon_trs; }
		}
		
		/// <summary>
		/// 初期化
		/// Active状態で呼ぶ
		/// </summary>
		public void Setup (SCDevil[] devils, int idx, int type, long sel_devil_id)
		{
			// The icons array always has NUM slots, even when fewer devils remain after idx.
			icons = new IconSBtnView[NUM];
			for (int i = 0; i < NUM; ++i)
			{
				int index = i + idx;
				// The loop stops at the end of devils, so later slots stay null in icons, and
				// Refresh skips them without ever filling them.
				if (index >= devils.Length) break;
				SCDevil devil = devils[index];
				// icon is declared inside the loop, so each click closure below captures its own
				// view rather than the last one made.
				IconSBtnView icon = IconSBtnView.Create (devil, DevilIconTrs[i], IconSBtnView.ViewType.Grade);
				icon.DisableValueIcon ();
				icons[i] = icon;
				icon.DisableLongPress();

				// Only anlz == 1 counts as allowed, and any other value dims the icon through
				// SetValid and, further down, drops its click handler.
				var anlz_devil = devil.anlz == 1;
				icon.SetValid (anlz_devil);
				icons[i].onLongPress = null;

				if (devil.id == sel_devil_id)
				{
					// 表示中のIDと一致したデビルは解除できるようにする
					icons[i].onClick = (SCDevil _devil) =>
					{
						// Tapping the shown devil clears its unset mark right away, before
						// onClickUnset is notified.
						icon.SetUnsetIcon (false);
						if (onClickUnset != null)
						{
							onClickUnset (_devil);
						}
					};
					icons[i].SetUnsetIcon (true);
				}
				else
				{
					icons[i].onClick = (SCDevil _devil) =>
					{
						if (onClick != null)
						{
							onClick (_devil);
						}
					};
					icons[i].SetUnsetIcon (false);
				}
				// 許可されていないものはタップさせない
				if (!anlz_devil)
                {
					// This runs after the handler was assigned in either branch, so it overrides
					// both for devils that are not allowed.
					icons[i].onClick = null;
				}
			}
		}

		/// <summary>
		/// リフレッシュ
		/// Active状態で呼ぶ
		/// </summary>
		public void Refresh (SCDevil[] devils, int idx, int type, long sel_devil_id)
		{
			// Example: after a Setup that filled all six slots, calling this with 8 devils and idx
			// 6 shows devils 6 and 7 in slots 0 and 1 and hides slots 2 to 5.
			for (int i = 0; i < icons.Length; ++i)
			{
				int index = i + idx;
				if (index >= devils.Length && icons[i] != null)
				{
					icons[i].gameObject.SetActive (false);
					continue;
				}
				// Slots left empty by Setup are skipped, so this method never adds icons.
				if (icons[i] == null) continue;
				SCDevil devil = devils[index];
				IconSBtnView icon = icons[i];
				// The slot is reactivated because an earlier Refresh with a larger offset may have
				// hidden it.
				icons[i].gameObject.SetActive (true);
				icons[i].Refresh (devil);
				icons[i].DisableValueIcon ();
				var anlz_devil = devil.anlz == 1;
				icon.SetValid (anlz_devil);
				icon.DisableLongPress();
				icons[i].onLongPress = null;

				// Handlers are rebuilt on every refresh, so the unset handler moves to whichever
				// devil now matches sel_devil_id.
				if (devil.id == sel_devil_id)
				{
					// 表示中のIDと一致したデビルは解除できるようにする
					icons[i].onClick = (SCDevil _devil) =>
					{
						icon.SetUnsetIcon (false);
						if (onClickUnset != null)
						{
							onClickUnset (_devil);
						}
					};
					icons[i].SetUnsetIcon (true);
				}
				else
				{
					icons[i].onClick = (SCDevil _devil) =>
					{
						if (onClick != null)
						{
							onClick (_devil);
						}
					};
					icons[i].SetUnsetIcon (false);
				}

				if (!anlz_devil)
                {
					icons[i].onClick = null;
				}
			}
		}

		#endregion

		void Start ()
		{
		}

		void Update ()
		{

		}
	}
}
