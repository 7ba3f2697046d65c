/*
 * Drives the change-devil picker. OnStart builds the view, the info text and the back button once;
 * on later starts it applies a devil update that a detail scene left in the model. Choosing a
 * devil fills Result with the argument's ids plus the chosen uniq and leaves the scene, while a
 * long press opens the devil detail. StartControl and StopControl bind and clear the handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peltevex.Game.Fusion;
using Peltevex.Http.Devil;
using Peltevex.Http.Fusion;

namespace Peltevex.Scenes.Fusion.Double.ChangeDevil
{
	public class Control : MonoBehaviour
	{
		Scene scene_;
		Model model_;
		Result result_;
		View view_;

		Common.UI.ButtonBack btnBack_;
		//descriptions
		public void OnInit()
		{
		}

		public void OnStart()
		{
			Game.MainMenu.Control.Remove();

			if (view_ == null)
			{
				view_ = View.Create(scene_.argument.devilId, scene_.argument.opsiteUniq, scene_.argument.uniq, model_.FusionManager);
				Common.UI.InfoView.Create(
								TALVORA.Text.Manager.GetText("fusion_result_info_3"),
								"fusion_double_change_devil"
								);
				btnBack_ = Common.UI.ButtonBack.Create(
															view_.transform
															);
			}
			else if (model_.updateDevil != null)
			{
				view_.UpdateDevil(model_.updateDevil);
				model_.updateDevil = null;
			}
		}

		void OnResultSelect(long changeUniq)
		{
			result_.itemId = scene_.argument.itemId;
			result_.devilId = scene_.argument.devilId;
			result_.from = scene_.argument.uniq;
			result_.to = changeUniq;

			scene_.OnNextScene();
		}

		void OnLongPressItem(SCDevil devil)
		{
			scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil(devil, true, true));
		}
		//controll
		public void StartControl()
		{
			view_.onResultSelect = OnResultSelect;
			view_.onLongPressItem = OnLongPressItem;
			btnBack_.onClick = ()=>
			{
				scene_.OnBackScene();
			};
		}

		public void StopControl()
		{
			view_.onResultSelect = null;
			view_.onLongPressItem = null;
			btnBack_.onClick = null;
		}

		public void OnEnd()
		{
		}
	}
}
