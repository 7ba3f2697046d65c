/*
 * One row of up to NUM devil icons for a recycled scroll. Setup shows devils from idx up to idx+3,
 * creates an icon lazily at each fixed root slot the first time it is needed, and hides slots past
 * the array end. Clicks and long presses on any icon are forwarded to the row's callbacks. Stay
 * replays the stay state on every icon created so far.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http;
using Peltevex.Game.Devil;
using Peltevex.Sys;

namespace Peltevex.Game.Report
{
	public class PrizeDevilLineView :MonoBehaviour
	{
		public const int NUM = 4;

		[SerializeField]
		private Transform[] trsRootArray = null;

		public Action<Http.Devil.SCDevil> onClick;
		public Action<Http.Devil.SCDevil> onLongPress;

		IconSBtnView[] icons = new IconSBtnView[PrizeDevilLineView.NUM];
		public IconSBtnView[] Icons {
			get {
				return icons;
			}
		}

		public void Setup (Http.Devil.SCDevil[] devils, int idx)
		{
			for (int i = 0; i < NUM; i++) {
				// E.g. idx 8 with 10 devils: slots 0 and 1 show devils 8 and 9, and slots 2 and 3
				// are hidden or never created.
				int _idx = i + idx;
				if (_idx >= devils.Length) {
					if (icons[i] != null) {
						icons[i].gameObject.SetActive(false);
					}

					continue;
				}

				// A new slot uses Create; a reused slot is reactivated and re-set with the Lv view
				// type.
				if (icons[i] == null) {
					icons[i] = IconSBtnView.Create(devils[_idx], trsRootArray[i]);
				} else {
					icons[i].gameObject.SetActive(true);
					icons[i].Setup(
						devils[_idx], null, null, IconSBtnView.ViewType.Lv, false);
				}

				// Plain assignment, so repeated Setup calls replace these handlers rather than
				// adding more.
				icons[i].onClick = (Http.Devil.SCDevil _devil) => {
					if (onClick != null) {
						onClick(_devil);
					}
				};

				icons[i].onLongPress = (Http.Devil.SCDevil _devil) => {
					if (onLongPress != null) {
						onLongPress(_devil);
					}
				};
			}
		}

		public void Stay ()
		{
			for (int i = 0; i < icons.Length; i++) {
				if (icons[i] == null) {
					continue;
				}
				icons[i].Stay();
			}
		}

	}
}
