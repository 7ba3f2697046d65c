/*
 * Shows an overlay dialog that asks for confirmation before using or selling an item, and reports
 * the choice through onClickAgree or onClickClose. Create picks the sell or use prefab and calls
 * Setup, which registers the back key, adds resource bars, builds the decide and close buttons and
 * fills the texts. Each button records its callback in onFinish and then calls Close. Close plays
 * the out animation and sound, runs onFinish and unregisters the back key.
 */
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Scene;
using TALVORA.Text;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Item;

namespace Peltevex.Game.Item
{
	/// <summary>
	/// 確認ダイアログ
	/// </summary>
	public class ConfirmDialog : MonoBehaviour, IBackKey
	{
		/// <summary>
		/// 確定時のコールバック
		/// </summary>
		public System.Action onClickAgree;

		/// <summary>
		/// キャンセル時のコールバック
		/// </summary>
		public System.Action onClickClose;

		#region フィールド
		//	アニメーター
		[SerializeField]
		Animator anim = null;

		//	確定ボタンに使うトランスフォーム
		[SerializeField]
		private Transform trs_btn_agree;

		//	キャンセルボタンに使うトランスフォーム
		[SerializeField]
		private Transform trs_btn_close;

		//	テキスト：メッセージ
		[SerializeField]
		private TextWithRawImage txt_msg;

		//	テキスト：消費アイテム数
		[SerializeField]
		private TextWithRawImage txt_use_num;

		//	テキスト：取得アイテム数
		[SerializeField]
		private TextWithRawImage txt_get_num;

		//	閉じた時に呼ぶコールバック
		private System.Action onFinish;
		#endregion

		/// <summary>
		/// ダイアログを生成する
		/// </summary>
		/// <param name="item_data">Item data.</param>
		public static ConfirmDialog Create(SCBD ibd, int id, string msg, int use_num, int have_num, bool is_sell, int get_num, string group, SCPrizeItem item_data = null)
		{
			string str = "Prefabs/ItemList/item_";
			if (is_sell)
			{
				str += "sell_dialog";
			}
			else
			{
				str += "use_dialog";
			}
			// Setup's buttons read onClickAgree and onClickClose only when pressed, so the caller
			// can assign them on the returned dialog.
			ConfirmDialog comp = Peltevex.Sys.UI.Manager.Create<ConfirmDialog>(str, null, group, null, Layer.Overlay, true);
			comp.Setup(ibd, id, msg, use_num, have_num, is_sell, get_num, item_data);
			return comp;
		}

		#region IBackKey
		//	KeyCode.Escapeキー押下時に呼ばれるコールバック関数
		public void OnBackKey()
		{
			// キャンセル
			if (onClickClose != null)
			{
				// The back key path calls onClickClose directly rather than through onFinish,
				// which only the buttons set, so it fires once.
				onClickClose();
			}
			Close();
		}
		#endregion

		//	セットアップ
		private void Setup(SCBD ibd, int id, string msg, int use_num, int have_num, bool is_sell, int get_num, SCPrizeItem item_data = null)
		{
			// 戻るキーを登録
			TALVORA.Scene.BackKey.Mount(this);

			// リソースのイメージバー表示(アイテムとして使用して増えるリソースを表示)
			if (ibd != null)
			{
				// Only ids 1100 and 1200 get their own recovery bars. Through the default branch,
				// items with effect_type 17 other than 8100 get a gold bar. Any other item shows
				// none.
				switch (ibd.id)
				{
					case 1100:		// 実行力
						ResourceView.Create(ResourceView.TrsType.RecoverAP, this.transform, Layer.Overlay, false);
						break;
					case 1200:		// ドリームパワー
						ResourceView.Create(ResourceView.TrsType.RecoverPP, this.transform, Layer.Overlay, false);
						break;
					default:
						if (ibd.effect_type == 17 &&
							ibd.id != 8100)	// パネルドヴァルコインだけゴールド表示しない
						{	// ゴールド　コインの場合
							ResourceView.CreateDialog(ResourceType.Gold, this.transform, Layer.Overlay);
						}
						break;
				}
			}

			string str;
			if (ibd != null || id != 0)
			{
				// ibd's id takes precedence over the id argument; a null ibd with id 5, for
				// example, uses 5 for the icon tag, and use_num is appended to the tag.
				int iconId = ( ibd != null ) ? ibd.id : id;
				Peltevex.Common.Context.ItemToLocalizeIconTag( iconId, out str );
				str += use_num.ToString();
			}
			else
			if( item_data != null
			 && item_data.type == (int)Http.Prize.Type.Devil_piece )
			{
				// Reached only when ibd is null and id is 0. Anything other than a Devil_piece
				// prize, including a null item_data, falls back to the item_ic_dvl_soul text.
				str = TALVORA.Text.Manager.GetText( "game_icon_num", "item_ic_dvl_piece", use_num );
			}
			else
			{
				str = TALVORA.Text.Manager.GetText( "game_icon_num", "item_ic_dvl_soul", use_num );
			}
			ButtonResource.Create( TALVORA.Text.Manager.GetText( "game_btn_decide" ), str, ButtonResource.TextColor.Normal, () =>
				{ // 決定ボタンが押されたとき
				if (onClickAgree != null)
				{
					// The callback is stored rather than invoked, so Close runs it after the out
					// animation and close sound start.
					onFinish = onClickAgree;
				}
				Close();
			}, null, trs_btn_agree, null, ButtonResource.Size.Small, Cue.DecideNormal );

			// キャンセルボタンを表示する
			ButtonCommon.Create( ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText( "game_close" ), () =>
				{
					if (onClickClose != null)
					{
						onFinish = onClickClose;
					}
					Close();
				}, trs_btn_close, null, Cue.DecideNormal);

			// ダイアログに渡されたメッセージを変更する
			TextManager.SetTextRaw(txt_msg, msg);

			// 売却時は、売却価格を表示する
			if (is_sell)
			{
				TextManager.SetTextRaw(txt_get_num, TALVORA.Text.Manager.GetText("game_icon_num", "item_ic_gold", get_num));
				ResourceView.CreateSingle(ResourceType.Gold, this.transform, Layer.Overlay);
			}

			// 表示するアイテムの個数(足りない場合もあり、所持数が渡される事もあるので、それも注意していく
			int use_count = (!is_sell && have_num != 0) ? have_num : use_num;
			// When using an item with a nonzero have_num, the held count replaces use_num; use_num
			// 5 with have_num 3 shows 3. Selling always shows use_num.
			txt_use_num.text = use_count.ToString();

			// UI用の効果音再生
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_OPEN);

			//	アニメーション開始
			anim.SetTrigger("entry");
		}

		//	ダイアログを閉じる
		private void Close()
		{
			anim.SetTrigger("out");
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);

			// 終了時のコールバックがあればコール
			if (onFinish != null)
			{
				// onFinish runs before the back key is unmounted, and the dialog object is not
				// destroyed here.
				onFinish();
			}

			// BackKeyから外す
			TALVORA.Scene.BackKey.Unmount(this);
		}
	}
}
