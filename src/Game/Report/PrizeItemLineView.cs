/*
 * Prize counterpart of the devil row: one line of up to NUM prize icons, starting at index idx of
 * the array. Icons are created on a slot's first use, re-set on reuse, and hidden past the array
 * end. Click and long-press handlers are reassigned on every Setup and forwarded to the row's
 * callbacks. Stay replays each created icon's stay state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http;
using Peltevex.Game.Prize;

namespace Peltevex.Game.Report {
	public class PrizeItemLineView : MonoBehaviour
	{
		public const int NUM = 4;

		[SerializeField]
		private Transform[] trsRootArray = null;

		public Action<Http.Prize.SCPrize> onClick;
		public Action<Http.Prize.SCPrize> onLongPress;

		Game.Prize.View[] icons = new Game.Prize.View[PrizeItemLineView.NUM];
		public Game.Prize.View[] Icons {
			get {
				return icons;
			}
		}

		public void Setup (Http.Prize.SCPrizeEx[] prizes, int idx)
		{
			for (int i = 0; i < NUM; i++) {
				// E.g. idx 4 with 6 prizes fills slots 0 and 1 with prizes 4 and 5 and hides slots
				// 2 and 3.
				int _idx = i + idx;
				if (_idx >= prizes.Length) {
					if (icons[i] != null) {
						icons[i].gameObject.SetActive(false);
					}

					continue;
				}

				if (icons[i] == null) {
					// Create and Setup get the same three flag values, so a reused slot is drawn
					// like a newly created one.
					icons[i] = Game.Prize.View.Create(
						prizes[_idx], trsRootArray[i], null, true, false, true);
				} else {
					icons[i].gameObject.SetActive(true);
					icons[i].Setup(
						prizes[_idx], true, false, true);
				}

				icons[i].onClick = (Http.Prize.SCPrize prz) => {
					if (onClick != null) {
						onClick(prz);
					}
				};

				icons[i].onLongPress = (Http.Prize.SCPrize prz) => {
					if (onLongPress != null) {
						onLongPress(prz);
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
