/*
 * Drives the devil sale list screen for Scene. On the first start it applies the tutorial ordering
 * if needed, sorts and filters the model, then builds the list view and info bar. On later starts
 * it either refreshes one devil or restarts the list, depending on which sub-scene was open.
 * StartControl and StopControl attach and detach the view's callbacks, which open the confirm,
 * sort/filter and detail sub-scenes. Awake creates the mode machine and Update advances it each
 * frame.
 */
using UnityEngine;
using TALVORA.Common;
using Peltevex.Game.Prize;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Manager = TALVORA.Text.Manager;

namespace Peltevex.Scenes.DevilSale
{
	public class Control : MonoBehaviour
	{
		Scene scene_ = null;
		Model model_ = null;
		View view_ = null;
		Mode mode_ = null;
		Game.InfoBarView info_bar = null;

		/// <summary>
		/// Static handle to the object tagged scene; it is set on the first start and cleared in
		/// OnDestroy.
		/// </summary>
		static public Transform SceneObject;
		
		public void OnInit()
		{
		}

		/// <summary>
		/// addSceneName is the last scene added from here; it decides whether a return only
		/// refreshes a devil or restarts the whole list.
		/// </summary>
		public void OnStart(string addSceneName)
		{
			Game.Chat.Control.Close();
			Game.MainMenu.Control.Remove();
			if (view_ == null) {
				//----------create and setup view.
				GameObject scene_obj = GameObject.FindGameObjectWithTag("scene");
				if (scene_obj != null) {
					SceneObject = scene_obj.transform;
				}
				
				// チュートリアル時のみのデバイス整理
				if (model_.isTutorial) {
					// The tutorial overrides the player's sort and filter with Order sort, the
					// order flag false and filter index 0, before sorting.
					model_.SetOrder(false);
					model_.SortIndex = Model.Sort.Order;
					model_.FilterIndex = 0;
				}
				model_.SortAndFilter();
				
				view_ = View.Create(model_, model_.Devils, model_.SortName, model_.EnableFilter);

				info_bar = Game.InfoBarView.Create(Manager.GetText("devil_sale_info"), view_.transform);
				view_.ScreenInfoUpdate();
			
				// Wait is entered only when the view is first created; later starts keep the
				// current mode.
				mode_.@set(State.Wait);
			} else {
				view_.ChangeSort(model_.SortName, model_.EnableFilter);
				switch( addSceneName ) {
				// Coming back from the detail or confirm scene keeps the list as it is and only
				// applies the devil reported back, then clears updateDevil so it is applied once.
				case "DevilSimple":
				case "DevilSale.Confirm":
					if (model_.updateDevil != null) {
						view_.UpdateDevil(model_.updateDevil);
						model_.updateDevil = null;
					}
					break;
				// Any other return, including after a sale when Scene clears the add-scene name,
				// re-enables the canvas that OnEnd disabled and restarts the view with the current
				// devils.
				default:
					{
						Canvas canvas = view_.GetComponent<Canvas>();
						canvas.enabled = true;
						view_.Restart(model_.Devils);
					}
					break;
				}
			}

			// Runs on every start while isTutorial holds; OnTutorialEnd clears the flag, so the
			// drama does not replay afterwards.
			if (model_.isTutorial) {
				int idx = 0; // 現状1ドラマ
				view_.OnDramaStart(idx, View.DramaType.Tutorial);
				Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) => {
					OnTutorialEnd(idx, is_skip);
				}, OnTutorialTap, null, false, TALVORA.uGUI.Layer.Overlay, false);
			}
		}

		public void Reset()
		{
			view_.Reset();
		}

		/// <summary>
		/// Scene has already removed the sold devils from the model before calling this; the dialog
		/// lists what the sale paid.
		/// </summary>
		public void OnSold(SCPrizeText[] price)
		{
			Game.Prize.Dialog.Create(price, "devil_sale", Manager.GetText("devil_sale_result_msg"));

			// メニュー系を終了
			view_.Reset();
		}

		/// <summary>
		/// Callbacks are live only while the scene has control; StopControl removes them and also
		/// closes the info bar.
		/// </summary>
		public void StartControl()
		{
			view_.onClickFilter = OnClickFilter;
			view_.onDevilSaleOk = OnClickOk;
			view_.onClickBack = () => {
				scene_.OnBackScene();
			};
			view_.onLongPressDevil = OnLongPressDevil;
		}

		public void StopControl()
		{
			view_.onClickFilter = null;
			view_.onDevilSaleOk = null;
			view_.onClickBack = null;
			view_.onLongPressDevil = null;
			view_.onLongPressDevil = null;

			if (info_bar != null) {
				info_bar.Close();
				info_bar = null;
			}
		}

		/// <summary>
		/// Mirrors OnStart: the list stays up under the confirm and detail scenes, and is ended and
		/// hidden for any other next scene.
		/// </summary>
		public void OnEnd(string nextSceneId)
		{
			switch( nextSceneId ) {
			case "DevilSale.Confirm":
			case "DevilSimple":
				break;
			default:
				view_.End();
				Canvas canvas = view_.GetComponent<Canvas>();
				canvas.enabled = false;
				break;
			}	// switch
		}
		
		/// <summary>
		/// Stores the selected ids in the model; Confirm.Argument is built from the whole model,
		/// and the confirm view reads the selection from selling_devil.
		/// </summary>
		void OnClickOk(long[] uniq)
		{
			model_.selling_devil = uniq;

			Confirm.Argument arg = new Confirm.Argument(model_);
			scene_.OnAddScene("DevilSale.Confirm", arg);
		}
		
		void OnClickFilter()
		{
			// FilterIndex is passed as the selected index for all four filter tabs; Scene reads
			// back only the first.
			SortFilter.Argument arg = Peltevex.Scenes.SortFilter.Argument.Create(
				model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType, false,
				model_.FilterIndex,
				model_.filterItems1, model_.filterTab1,
				model_.FilterIndex,
				model_.filterItems2, model_.filterTab2,
				model_.FilterIndex,
				model_.filterItems3, model_.filterTab3,
				model_.FilterIndex,
				model_.filterItems4, model_.filterTab4,
				model_.filterMsg);

			scene_.OnAddScene("SortFilter", arg);
		}

		void OnLongPressDevil(SCDevil devil)
		{
			// Entries flagged as items open no detail scene.
			if (!devil.isItem) {
				scene_.OnAddScene("DevilSimple", Peltevex.Scenes.DevilSimple.Argument.SelfDevil(devil, true, true));
			}
		}

		void OnTutorialTap(string tag)
		{
			int idx = 0; // 現状1ドラマ
			view_.InvokeDramaTap(idx, tag);
		}

		/// <summary>
		/// Reports the end with the same tutorial id that Model.Initialize checks, then clears
		/// isTutorial.
		/// </summary>
		void OnTutorialEnd(int idx, bool is_skip)
		{
			view_.OnDramaEnd(idx, View.DramaType.Tutorial);
			TutorialDramaConnect.InGameTutorialEnd(317, is_skip, null, null);
			Game.Drama.ViewOnDrama.End();
			model_.isTutorial = false;
		}

		void Init_Init ()
		{
		}

		void Wait_Init ()
		{
		}

		void Wait_Proc ()
		{
		}

		/// <summary>
		/// OnNextScene with null goes back to the previous scene; the mode then returns to None.
		/// </summary>
		void Term_Init ()
		{
			scene_.OnNextScene (null);
			mode_.@set (State.None);
		}

		void Awake()
		{
			mode_ = Mode.create<State>(this);
			mode_.@set(State.None);
		}

		void Start()
		{
		}

		void Update()
		{
			mode_.proc();
		}

		void OnDestroy()
		{
			SceneObject = null;
		}

		private enum State
		{
			None,
			Init,
			Wait,
			Term,
		}
	}
}
