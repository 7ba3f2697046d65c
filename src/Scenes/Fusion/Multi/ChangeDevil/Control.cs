/*
 * Drives the screen for swapping one ingredient devil in a multi fusion recipe. StartControl and
 * StopControl attach and detach the callbacks of the view and the back button. Picking a devil
 * fills the result with the recipe id, the old uniq and the new uniq, then leaves the scene.
 */
namespace Peltevex.Scenes.Fusion.Multi.ChangeDevil
{
	public class Control : UnityEngine.MonoBehaviour
	{
		Scene scene_;
		private Model model_;
		private Result result_;
		private View view_;
		private Peltevex.Common.UI.ButtonBack btnBack_;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();
			// The view and back button are built only on the first start. Later starts reuse them
			// and apply any devil update the scene stored from the detail screen.
			if (view_ == null)
			{
				view_ = View.Create(scene_.argument.recipeId, scene_.argument.uniq, model_.FusionManager);
				btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
			}
			else if (model_.updateDevil != null)
			{
				view_.UpdateDevil(model_.updateDevil);
				// Clearing the update stops the same change from being applied again on the next
				// start.
				model_.updateDevil = null;
			}
		}

		// 素材選択時
		private void OnResultSelect(long changeUniq)
		{
			result_.recipeId = scene_.argument.recipeId;
			result_.from = scene_.argument.uniq;
			result_.to = changeUniq;
			scene_.OnNextScene();
		}
		// デビル長押し時
		private void OnLongPressItem(Http.Devil.SCDevil devil)
		{
			scene_.OnAddScene("DevilSimple",
				Scenes.DevilSimple.Argument.SelfDevil(devil, true, true));
		}

		public void StartControl()
		{
			view_.onResultSelect = OnResultSelect;
			view_.onLongPressItem = OnLongPressItem;
			btnBack_.onClick = () =>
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
