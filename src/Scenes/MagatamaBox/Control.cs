/*
 * Runs the box selection screen. OnStart creates the view once, using the first non-zero lot
 * rarity and the series not marked is_box_hide. It assigns a decision handler that checks the
 * chosen part and series before opening Confirm with the model's item, present and lot data.
 * StartControl and StopControl only wire and unwire the back and rate buttons. The decision
 * handler is set once in OnStart and is not cleared by StopControl.
 */
using System;
using UnityEngine;
using TALVORA.Text;
using TALVORA.uGUI;
using System.Text;
using Peltevex.Common;
using static Peltevex.Common.Static;
using Peltevex.Common.UI;
using FlyText = Peltevex.Common.UI.FlyText;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Scenes.MagatamaBox.Rate;
using Peltevex.Scenes.MagatamaBox.Confirm;

namespace Peltevex.Scenes.MagatamaBox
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
		private ButtonBack btnBack_ = null;

		///////////////////////////////////////////////////////////////
		// property

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		//--------------------------------------------------
		// System.

		public void OnInit()
		{
		}

		public void OnStart()
		{
			if (view_ == null)
			{
				SCBDMagatamaSeries[] series = null;
				if (Context.magatamaSeries != null)
				{
					// A null series table from Context is passed on to the view as null.
					series = Array.FindAll(Context.magatamaSeries, T => !T.is_box_hide);
				}
				// Only the lowest rarity is passed, e.g. rarity {0, 0, 4} gives 3; an all-zero
				// array gives 0.
				int rarity = Array.FindIndex(model_.Lot.rarity, T => T > 0) + 1;

				view_ = View.Create(rarity, model_.Lot.is_buy, series);
				view_.onDecision = (parts_id, series_id) =>
				{
					// Negative ids mean that side has not been chosen. Both missing shows
					// "item_box_ng", only the part missing shows "item_box_ng_parts", and only the
					// series missing shows "item_box_ng_series".
					if (parts_id < 0 || series_id < 0)
					{
						var text_id = "item_box_ng";
						if (parts_id < 0 && series_id >= 0) { text_id += "_parts"; }
						else if(parts_id >= 0 && series_id < 0) { text_id += "_series"; }
						FlyText.View.Add(TALVORA.Text.Manager.GetText(text_id));
						return;
					}

					// Confirm is added on top of this scene, so its back returns here.
					scene_.OnAddScene("MagatamaBox.Confirm", new Confirm.Argument(model_.Item_id, model_.Present_id, parts_id, series_id, model_.Lot));
				};
				btnBack_ = ButtonBack.Create(view_.trs_back);
			}
		}

		//--------------------------------------------------
		// Control.

		public void StartControl()
		{
			// btnBack_ exists only after OnStart, hence the null checks here and in StopControl.
			if (btnBack_ != null)
			{
				btnBack_.onClick = () => scene_.OnBackScene();
			}
			view_.onRate = () =>
			{
				StopControl();
				scene_.OnAddScene("MagatamaBox.Rate", new Rate.Argument(GetGachaLineupURL(model_.Item_id, model_.Lot.category)));
			};
		}

		public void StopControl()
		{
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

		private string GetGachaLineupURL(int id, int category)
		{
			var url = new StringBuilder();
			url.Append(TALVORA.Http.Manager.ServerRoot["sim"]);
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
