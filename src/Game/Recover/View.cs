/*
 * Recovery dialog for an exhausted stamina-type resource, offering cancel, recovery by item, by
 * CP, or, for dungeon points, by AP. There are two layouts: root2 has two button slots and root3
 * has three. Setup(type, bool) chooses between them, and SetupDungeonPoint always uses root2. Each
 * button first calls Close with an index (0 cancel, 1 item or AP, 2 CP) and then invokes its
 * callback. A ResourceView is created near the top and kept, so PopupStamina can animate it later.
 */
using System;
using TALVORA.Scene;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Item;
using Peltevex.Sys;
using TALVORA.uGUI;
using TALVORA.Common;

namespace Peltevex.Game.Recover
{
	public class View : Peltevex.Common.UI.Dialog.View
	{
		// ディメンジョンポイント用サイズ
		const float DP_DIALOG_SIZE = 455f;

		/// <summary>
		/// キャンセル時のコールバック.
		/// </summary>
		public Action onCancel;

		/// <summary>
		/// アイテム回復時のコールバック.
		/// </summary>
		public Action onItem;

		/// <summary>
		/// CP回復時のコールバック.
		/// </summary>
		public Action onCp;

		/// <summary>
		/// AP回復時(DPを符達成)
		/// </summary>
		public Action onAp;

		[SerializeField]
		private GameObject root2 = null;

		[SerializeField]
		private Transform trsBtn2CancelRoot = null;

		[SerializeField]
		private Transform trsBtn2ApRoot = null;

		[SerializeField]
		private GameObject root3 = null;

		[SerializeField]
		private Transform trsBtn3Cancel = null;

		[SerializeField]
		private Transform trsBtn3ItemRoot = null;

		[SerializeField]
		private Transform trsBtn3CpRoot = null;

		[SerializeField]
		private GameObject go_item_title = null;

		[SerializeField]
		private TextWithRawImage txt_item_num = null;

		[SerializeField]
		private RectTransform baseRect = null;

		ResourceView res_view = null;

		public enum Type
		{
			None,
			Ap,
			Pp,
			Dp,
			Cp,
		}

		public static View Create (View.Type type)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/Recover/recover_dialog", null, "recover", null, Layer.Overlay, true);

			view.Setup(type);

			return view;
		}

		/// <summary>
		/// Same prefab as Create, but set up as the two-button AP-for-DP choice, with dp_cost shown
		/// as the AP price.
		/// </summary>
		public static View CreateDungeonPoint (int dp_cost)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/Recover/recover_dialog", null, "recover", null, Layer.Overlay, true);

			view.SetupDungeonPoint(View.Type.Dp, dp_cost);

			return view;
		}

		/// <summary>
		/// Returns the second slot of the two-button layout, which holds the AP button in the
		/// dungeon-point setup and the item button in the two-button recovery setup.
		/// </summary>
		public GameObject GetApButton ()
		{
			return trsBtn2ApRoot.gameObject;
		}

		/// <summary>
		/// Does nothing until a setup path has created res_view.
		/// </summary>
		public void PopupStamina (ResourceType type,int value)
		{
			if (res_view != null)
			{
				res_view.StaminaPopup(type, value);
			}
		}

		void Setup (View.Type type)
		{
			// Only Dp gets the two-button layout without a CP option; Ap, Pp and every other value
			// use the three-button layout.
			switch (type) {
			case View.Type.Ap:
			case View.Type.Pp:
			default:
				Setup(type, true);
				break;

			case View.Type.Dp:
				Setup(type, false);
				break;
			}
		}

		/// <summary>
		/// ダンジョンポイント枯渇時のRecover画面初期化
		/// </summary>
		/// <param name="type">Type.</param>
		void SetupDungeonPoint (View.Type type, int dp_cost)
		{
			root2.SetActive(true);
			root3.SetActive(false);

			// No item is offered in this layout, so the item title and the held count are hidden.
			go_item_title.SetActive(false);
			txt_item_num.gameObject.SetActive(false);

			// 閉じるボタンを生成
			ButtonCommon.Create(
				ButtonCommon.Size.Medium,
				ButtonCommon.Color.Blue,
				TALVORA.Text.Manager.GetText("common_cancel"),
				() => {
					Close(0);

					if (onCancel != null) {
						onCancel();
					}
				}, trsBtn2CancelRoot, cue: Cue.DecideNormal);

			// 上に出すリソース情報
			res_view = ResourceView.Create(ResourceView.TrsType.RecoverAP, transform);

			// AP回復ボタンを生成
			int cost = dp_cost;
			// The AP button shows the AP icon with the cost; clicking it closes with index 1
			// before calling onAp.
			ButtonResource.Create(
				TALVORA.Text.Manager.GetText("game_fail_dp_btn_item"),
				TALVORA.Text.Manager.GetText(
					"game_icon_num",
					"item_ic_ap",
					cost.ToString()),
					ButtonResource.TextColor.CP,
					() => {
						Close(1);

						if (onAp != null) {
							onAp();
						}
					},
					root:trsBtn2ApRoot, btn_size:ButtonResource.Size.Small, cue: Cue.DecideNormal);

				string title = TALVORA.Text.Manager.GetText("game_fail_dp_title");
				string msg = TALVORA.Text.Manager.GetText("game_fail_dp_msg");
				// Only the height changes; sizeDelta is copied, edited and assigned back because a
				// Vector2 property cannot be modified in place.
				Vector2 size = baseRect.sizeDelta;
				size.y = DP_DIALOG_SIZE;
				baseRect.sizeDelta = size;
				Setup(title, msg, null, Peltevex.Common.UI.Dialog.Size.None);
		}

		/// <summary>
		/// is_recover_cp true activates root3 and adds a CP button; false activates root2, where
		/// the item button takes the slot that holds AP in the dungeon-point layout.
		/// </summary>
		void Setup (View.Type type, bool is_recover_cp)
		{
			root2.SetActive(is_recover_cp == false);
			root3.SetActive(is_recover_cp);

			//　デフォルト値
			//　尺を合わせるためにここで設定しておく
			int stamina_item = 0;
			// CP price for the CP button; Dp sets -1, but Dp comes here with is_recover_cp false,
			// so no CP button shows it.
			int appoint_cost = 0;
			string icon_item = null;

			SCBD item = null;
			string title = string.Empty;
			string msg = string.Empty;

			switch (type) {
			case View.Type.Ap:
				{
					// If no item is found, msg stays empty while the title is still set.
					item = Context.FindItem(1100);
					icon_item = "item_ic_ap_recover";
					stamina_item = Model.User.ap_itm;
					appoint_cost = Context.consts.recover_ap_cost;

					res_view = ResourceView.Create(ResourceView.TrsType.RecoverAP, transform);
					title = TALVORA.Text.Manager.GetText("game_fail_stamina_title");
					if (item != null) {
						msg = TALVORA.Text.Manager.GetText("game_fail_stamina_msg", item.name);
					}
				}
				break;

			case View.Type.Pp:
				{
					item = Context.FindItem(1200);
					icon_item = "item_ic_pp_recover";
					stamina_item = Model.User.pp_itm;
					appoint_cost = Context.consts.recover_pp_cost;

					res_view = ResourceView.Create(ResourceView.TrsType.RecoverPP, transform);
					title = TALVORA.Text.Manager.GetText("game_fail_pvp_stamina_title");
					if (item != null) {
						msg = TALVORA.Text.Manager.GetText("game_fail_pvp_stamina_msg", item.name);
					}
				}
				break;

			case View.Type.Dp:
				{
					item = Context.FindItem(1300);
					icon_item = "item_ic_dp_recover";
					stamina_item = Model.User.dp_itm;
					appoint_cost = -1;

					res_view = ResourceView.Create(ResourceView.TrsType.GateDungeon, transform);
					title = TALVORA.Text.Manager.GetText("game_fail_dp_title");
					if (item != null) {
						msg = TALVORA.Text.Manager.GetText("game_fail_dp_stamina_item_msg", item.name);
					}
				}
				break;
			}

			go_item_title.SetActive(true);
			// Shows how many recovery items the user holds, next to the item icon.
			TextManager.SetText(txt_item_num, "game_icon_num", icon_item, stamina_item.ToString());
			Setup(title, msg, null, Peltevex.Common.UI.Dialog.Size.None);

			ButtonCommon.Create(
				ButtonCommon.Size.Medium,
				ButtonCommon.Color.Blue,
				TALVORA.Text.Manager.GetText("common_cancel"),
				() => {
					Close(0);

					if (onCancel != null) {
						onCancel();
					}
				}, is_recover_cp ? trsBtn3Cancel : trsBtn2CancelRoot, cue: Cue.DecideNormal);

			// The item button always shows a cost of one item and is grayed when the user holds
			// none; its close index is 1, the same as the AP button.
			ButtonResource.Create(
				TALVORA.Text.Manager.GetText("game_fail_stamina_btn_item"),
				TALVORA.Text.Manager.GetText("game_icon_num", icon_item, "1"),
				ButtonResource.TextColor.Normal,
				() => {
					Close(1);

					if (onItem != null) {
						onItem();
					}
				},
				root: is_recover_cp ? trsBtn3ItemRoot : trsBtn2ApRoot, btn_size:ButtonResource.Size.Small, cue: Cue.DecideNormal).SetGrayScale(stamina_item <= 0);

			if (is_recover_cp) {
				ButtonResource.Create(
					TALVORA.Text.Manager.GetText("game_fail_stamina_btn_cp"),
					TALVORA.Text.Manager.GetText(
						"game_icon_num",
						"item_ic_cp",
						appoint_cost.ToString()),
						ButtonResource.TextColor.CP,
						() => {
							Close(2);

							if (onCp != null) {
								onCp();
							}
						},
						root:trsBtn3CpRoot, btn_size:ButtonResource.Size.Small, cue: Cue.DecideNormal);
			}
		}
	}
}
