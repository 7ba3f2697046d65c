/*
 * Runs the devil usage-ranking screen. Each OnStart opens the main menu on Map. The first time
 * only, it also creates the party background, the ranking View from the model's use list, an info
 * header and a back button parented to the view. StartControl wires the back button to the scene's
 * back step and turns a long press on a ranked devil into adding a DevilSimple scene on top.
 * StopControl clears both callbacks.
 */
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Game.MainMenu;
using Peltevex.Http.Quest;
using Peltevex.Sys.Scene;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilUseRanking
		{
			public class Control : UnityEngine.MonoBehaviour
			{
				/// <summary>
				/// リソース保有用
				/// </summary>
				private Scene scene_;

				/// <summary>
				/// 受取データ
				/// </summary>
				private Model model_;

				/// <summary>
				/// ビューオブジェクト
				/// </summary>
				private View view_;

				/// <summary>
				/// 戻るボタンオブジェクト
				/// </summary>
				private ButtonBack btnBack_;

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				public void OnInit()
				{
				}
				public void OnStart()
				{
					Game.MainMenu.Control.Open(Game.MainMenu.Scene.Map);
					// The null check makes a second OnStart reuse the existing view, background
					// and back button instead of creating more.
					if (view_ == null)
					{
						Game.Party.BG.Create();

						view_ = View.Create(model_.UseDevils);
						InfoView.Create(TALVORA.Text.Manager.GetText("special_dungeon_use_ranking_title"),"devil_use_ranking");

						btnBack_ = ButtonBack.Create(view_.transform);
					}
				}

				public void StartControl()
				{
					btnBack_.onClick = () =>
					{
						scene_.OnBackScene();
					};
					view_.onLongPressDevil = (Http.Devil.SCDevil devil) =>
					{
						scene_.OnAddScene("DevilSimple", new Scenes.DevilSimple.Argument(devil,
							false, false, 0, false, false, false, true, true));
                    };
				}
				public void StopControl()
				{
					btnBack_.onClick = null;
					view_.onLongPressDevil = null;
				}
				public void OnEnd()
				{
				}
			}
		}
	}
}
