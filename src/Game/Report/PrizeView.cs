/*
 * Tabbed list of report rewards. Setup splits the prizes into items and devils and shows each
 * group in its own recycled scroll of four-icon lines; clicks and long presses are passed on
 * through the public callbacks. A scroll is given its line count only the first time its tab is
 * shown while it has no lines. After that, switching to the tab just replays Stay on the existing
 * lines. The Item tab is chosen at the end, and isBlock sets both collider objects.
 */
using System;
using System.Collections.Generic;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Prize;
using Peltevex.Sys;

namespace Peltevex.Game.Report
{
	public class PrizeView : MonoBehaviour
	{
		public Action<Http.Prize.SCPrizeEx> onClickItem;
		public Action<Http.Prize.SCPrizeEx> onLongPressItem;

		public Action<Http.Devil.SCDevil> onClickDevil;
		public Action<Http.Devil.SCDevil> onLongPressDevil;

		public enum Tab {
			Item,
			Devil,
		}

		[SerializeField]
		private Transform trsTabRoot = null;
		[SerializeField]
		private ReuseScroll rscrItem = null;
		[SerializeField]
		private ReuseScroll rscrDevil = null;
		[SerializeField]
		private GameObject goItemEmpty = null;
		[SerializeField]
		private GameObject goDevilEmpty = null;
		[SerializeField]
		private GameObject goItemCollider = null;
		[SerializeField]
		private GameObject goDevilCollider = null;

		Peltevex.Common.UI.Tab tab;

		public static PrizeView Create (Peltevex.Http.Prize.SCPrizeEx[] prizes, bool isBlock, Transform root)
		{
			var view = Sys.UI.Manager.Create<PrizeView>("Prefabs/Report/report_prize_view", root, null);
			view.Setup(prizes, isBlock);
			return view;
		}

		void Setup (Peltevex.Http.Prize.SCPrizeEx[] prizes, bool isBlock)
		{
			var itemList = new List<Http.Prize.SCPrizeEx>();
			var devilList = new List<Http.Devil.SCDevil>();

			for (int i = 0; i < prizes.Length; i++) {
				Http.Prize.SCPrizeEx p = prizes[i];

				// A Devil prize is built from master data by its id, a Prize_devil prize carries
				// its own devil in dvl, and every other type goes to the item list.
				if (p.type == (int)Http.Prize.Type.Devil) {
					Http.Devil.SCBD bd = Context.FindDevil(p.id);
					Peltevex.Http.Devil.SCDevil devil = new Http.Devil.SCDevil();
					devil.createFrom(bd);

					devilList.Add(devil);
				} else if (p.type == (int)Http.Prize.Type.Prize_devil) {
					devilList.Add(p.dvl);
				} else {
					itemList.Add(p);
				}
			}

			// One handler serves both first bind and reuse; line idx starts at prize idx * 4, and
			// ToArray copies the list on every bind.
			rscrItem.onStartItem = rscrItem.onUpdateItem = (int idx, GameObject go) => {
				var lineView = go.GetComponent<PrizeItemLineView>();
				lineView.Setup(
					itemList.ToArray(), idx * PrizeItemLineView.NUM);

				lineView.onClick = (Http.Prize.SCPrize _prize) => {
					if (onClickItem != null) {
						// The as cast gives null if the clicked prize is not an SCPrizeEx.
						onClickItem(_prize as Http.Prize.SCPrizeEx);
					}
				};
				lineView.onLongPress = (Http.Prize.SCPrize _prize) => {
					if (onLongPressItem != null) {
						onLongPressItem(_prize as Http.Prize.SCPrizeEx);
					}
				};
			};
			rscrDevil.onStartItem = rscrDevil.onUpdateItem = (int idx, GameObject go) => {
				var lineView = go.GetComponent<PrizeDevilLineView>();
				lineView.Setup(
					devilList.ToArray(), idx * PrizeDevilLineView.NUM);

				lineView.onClick = (Http.Devil.SCDevil _devil) => {
					if (onClickDevil != null) {
						onClickDevil(_devil);
					}
				};
				lineView.onLongPress = (Http.Devil.SCDevil _devil) => {
					if (onLongPressDevil != null) {
						onLongPressDevil(_devil);
					}
				};
			};

			// The tab is created only once, but onChangeTab below is reassigned on every Setup so
			// it captures the latest lists.
			if (tab == null) {
				tab = Peltevex.Common.UI.Tab.Create(Peltevex.Common.UI.Tab.Num.Two, trsTabRoot);
				tab.SetText(0, TALVORA.Text.Manager.GetText("game_label_item"));//アイテム
				tab.SetText(1, TALVORA.Text.Manager.GetText("game_label_devil"));//　デビル
			}

			tab.onChangeTab = (int idx) => {
				if (idx == (int)Tab.Item) {
					rscrDevil.gameObject.SetActive(false);
					rscrItem.gameObject.SetActive(true);
					if (rscrItem.ItemList.Count <= 0) {
						// Ceiling division into lines of four: 9 items give (9 + 3) / 4 = 3 lines,
						// and 0 items give 0 lines with the empty marker shown.
						int num = (itemList.Count + PrizeItemLineView.NUM -1) / PrizeItemLineView.NUM;
						rscrItem.Setup(num);
					} else {
						for (int i = 0; i < rscrItem.ItemList.Count; i++) {
							var line = rscrItem.ItemList[i].GetComponent<PrizeItemLineView>();
							line.Stay();
						}
					}
					if (itemList.Count <= 0) {
						goItemEmpty.SetActive(true);
					} else {
						goItemEmpty.SetActive(false);
					}
				} else if (idx == (int)Tab.Devil) {
					rscrItem.gameObject.SetActive(false);
					rscrDevil.gameObject.SetActive(true);
					if (rscrDevil.ItemList.Count <= 0) {
						// Same rounding as the item tab: 5 devils give (5 + 3) / 4 = 2 lines.
						int num = (devilList.Count + PrizeDevilLineView.NUM -1) / PrizeDevilLineView.NUM;
						rscrDevil.Setup(num);
					} else {
						for (int i = 0; i < rscrDevil.ItemList.Count; i++) {
							var line = rscrDevil.ItemList[i].GetComponent<PrizeDevilLineView>();
							line.Stay();
						}
					}
					if (devilList.Count <= 0) {
						goDevilEmpty.SetActive(true);
					} else {
						goDevilEmpty.SetActive(false);
					}
				}
			};

			//　無効化の値を設定
			goItemCollider.SetActive(isBlock);
			goDevilCollider.SetActive(isBlock);
			// Chooses the Item tab as the starting one, after onChangeTab has been assigned above.
			tab.SetOn((int)Tab.Item);
		}
	}
}
