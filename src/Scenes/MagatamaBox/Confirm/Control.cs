/*
 * Drives the confirmation screen shown after a part and series are picked in the box. OnStart
 * builds the view once from the model's lot. StartControl wires the decide, rate and back
 * callbacks. Deciding unhooks all input and asks the scene either to receive a present or to use
 * an item. ConnectEnd then plays the result, and a later animation event re-enables back and
 * close. model_.is_back is shared with Scene.OnBackScene, which ignores back presses while it is
 * false.
 */
using System;
using System.Text;
using UnityEngine;
using TALVORA.Http;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Common;
using static Peltevex.Common.Static;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game.WebView;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Http.Present;
using Peltevex.Http.Prize;
using Peltevex.Scenes.ItemList;
using Peltevex.Scenes.MagatamaBox.Rate;
using Peltevex.Scenes.MagatamaSimple;

namespace Peltevex.Scenes.MagatamaBox.Confirm
{
	//================================================================================
	/// <summary>制御クラス</summary>
	//================================================================================
	public class Control : MonoBehaviour
	{
		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable

		/// <summary>シーンクラス参照保持</summary>
		private Scene scene_ = null;
		/// <summary>モデルクラス参照保持</summary>
		private Model model_ = null;
		/// <summary>ビュークラス参照保持</summary>
		private View view_ = null;
		/// <summary>戻るボタン制御参照保持</summary>
		private ButtonBack btnBack_ = null;

		///////////////////////////////////////////////////////////////
		// property

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		public bool IsAnim => (view_ != null) ? view_.IsAnim : false;

		//--------------------------------------------------
		// System.

		public void OnInit()
		{
		}

		public void OnStart()
		{
			if (view_ == null)
			{
				// The rarity range is the 1-based position of the first and last non-zero lot
				// entries, e.g. rarity {0, 3, 5, 0} gives min 2 and max 3; an all-zero array makes
				// both FindIndex calls return -1, so both values become 0.
				int rarity_min = Array.FindIndex(model_.Lot.rarity, T => T > 0) + 1;
				int rarity_max = Array.FindLastIndex(model_.Lot.rarity, T => T > 0) + 1;

				view_ = View.Create(model_.Parts_id, model_.Series_id, rarity_min, rarity_max, model_.Lot.is_buy);
				btnBack_ = ButtonBack.Create(view_.trs_back);
			}
		}

		//--------------------------------------------------
		// Control.

		public void StartControl()
		{
			model_.is_back = true;
			// The decide button first strips every callback, so a second tap cannot start a second
			// request while the first is in flight.
			view_.onDecision = () =>
			{
				StopControl();

				// -1 is the Model's unset value, so nothing is requested without an item id.
				if (model_.Item_id != -1)
				{
					// Back stays blocked from here until ConnectEnd's animation callback sets
					// is_back again.
					model_.is_back = false;

					// A set present id routes the request through present receiving; otherwise the
					// item itself is consumed.
					if (model_.Present_id != -1)
					{
						scene_.ConnectRecieve(model_.Present_id, model_.Parts_id, model_.Series_id, ConnectEnd);
					}
					else
					{
						scene_.ConnectItemUse(model_.Item_id, model_.Parts_id, model_.Series_id, ConnectEnd);
					}
				}
			};

			view_.onRate = () =>
			{
				StopControl();
				// Input is unhooked before the Rate scene is added on top, and
				// Scene.OnStartControl rewires it when control returns.
				scene_.OnAddScene("MagatamaBox.Rate", new Rate.Argument(GetGachaLineupURL(model_.Item_id, model_.Lot.category)));
			};

			// The back button only asks the scene, which decides from is_back and is_connect
			// whether to leave or close.
			btnBack_.onClick = () => scene_.OnBackScene();
		}

		public void OnClose()
		{
			view_.Close();
			// After a successful request the screen leaves without a return entry: to the present
			// list when a present was used, otherwise to the item list focused on the same item
			// id.
			var attrs = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
			if(model_.Present_id != -1)
			{
				scene_.OnNextScene("Present", attrs);
			}
			else
			{
				attrs.arg = new Peltevex.Scenes.ItemList.Argument(model_.Item_id);
				scene_.OnNextScene("ItemList", attrs);
			}
		}

		public void StopControl()
		{
			view_.onDecision = null;
			view_.onClose = null;
			if (btnBack_ != null)
			{
				btnBack_.onClick = null;
			}
			view_.onRate = null;
		}

		public void OnEnd()
		{
		}

		//--------------------------------------------------
		// Private.

		private void ConnectEnd(SCMagatama mgtm)
		{
			// The close action is assigned only when the result animation fires its event, so the
			// close button created by SetResult does nothing until then.
			view_.SetResult(mgtm, () =>
			{
				model_.is_back = true;
				view_.onClose = OnClose;
			});
		}

		private string GetGachaLineupURL(int id, int category)
		{
			var url = new StringBuilder();
			url.Append(TALVORA.Http.Manager.ServerRoot["sim"]);
			// For id 5 and category 2 this gives the "sim" server root +
			// "webview/MagatamaLineupView.do?id=5&category=2&lang=" followed by the language code.
			url.Append("webview/MagatamaLineupView.do?id=");
			url.Append(id.ToString());
			url.Append("&category=");
			url.Append(category.ToString());
			url.Append("&lang=");
			url.Append(LanguageServerCode.ToString());
			return url.ToString();
		}
	}
}
