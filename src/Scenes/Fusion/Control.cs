/*
 * Drives the fusion top menu: it builds or reuses the view, routes the view's button callbacks
 * into scene changes, and runs a two-step tutorial drama. OnStart either jumps straight to the
 * multi fusion scene or builds the view. StartControl then wires the callbacks, and it builds the
 * view at that point if the multi jump skipped it. StopControl clears the callbacks but keeps the
 * view, OnEnd hides it, and OnDestroy frees the resource display and the static scene handle.
 * menuState decides whether back leaves the double menu or leaves the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peltevex.Game.Fusion;
using Peltevex.Scenes.Fusion.Double.ChangeDevil;
using Peltevex.Scenes.Fusion.Double;
using Peltevex.Scenes.Fusion.Multi;
using Peltevex.Game.DevilList;
using Peltevex.Http;
using Peltevex.Game.Drama;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Fusion
{
	public class Control : MonoBehaviour
	{
		Scene scene_;
		Model model_;

		View view_;

		enum MenuState
		{
			Top,
			Double,
		}

		/// <summary>
		/// Starts at Top, the default enum value. OnClickTwo sets Double and OnClickClose returns
		/// it to Top, so the first back press inside the double menu stays in the scene.
		/// </summary>
		MenuState menuState;

		/// <summary>
		/// Mag resource display parented to the view; ViewCreate replaces it each time and
		/// OnDestroy destroys it.
		/// </summary>
		Game.PlayerInfo.ResourceView resView = null;
		/// <summary>
		/// Transform of the object tagged "scene" after it is reparented under this control;
		/// OnDestroy resets it to null.
		/// </summary>
		static public Transform SceneObject;

		//descriptions
		public void OnInit()
		{
		}

		public void OnStart(string addSceneName)
		{
			Game.Fusion.Manager fmng = model_.FusionManager;

			// A nonzero focus_multi is copied to the manager and the multi scene is added without
			// building this view. When control returns, StartControl clears the flag and builds
			// the view then.
			if (model_.focus_multi != 0)
			{
				model_.FusionManager.focus_multi = model_.focus_multi;
				//マルチ
				OnClickMulti();
				return;
			}
			else if (fmng.isTutorial() && fmng.TutorialData.id == 300)
			{
			}
			else
			{
				// Coming back from DevilSimple or DevilSkillSimple keeps the view as it was; any
				// other name, including null, resets the info text and restarts the view. This
				// only matters when the view already exists.
				bool is_Reset = addSceneName != "DevilSimple" && addSceneName != "DevilSkillSimple";

				ViewCreate(is_Reset);
			}

			// The tutorial drama for id 316 starts at once with no end callback.
			if (fmng.isTutorial() && fmng.TutorialData.id == 316)
			{
				TutorialStart(null);
			}
		}

		public void OnBackKey()
		{
			OnClickClose();
		}

	    /// <summary>
	    /// Builds a reset view, hides the main menu and chat, and wires the callbacks. It then
	    /// shows tutorial step 0 on the view and advances through TutorialStartNext.
	    /// </summary>
	    public void TutorialViewCreate(int tutorial_id)
	    {
			ViewCreate(true);
			Game.MainMenu.Control.Remove();
			Game.Chat.Control.Close();

			ViewDelegateSetup();

			view_.OnTutorialDramaStart(0, tutorial_id);
			TutorialStartNext();
	    }

		/// <summary>
		/// The main menu is opened but stopped, so it stays inert until StartControl resumes it.
		/// The tagged scene object is reparented and its lighting re-enabled, then chat is created.
		/// </summary>
		void ViewCreate(bool isReset)
		{
			// メインメニュー表示
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.Facility);
			Game.MainMenu.Control.Stop();

			GameObject obj = GameObject.FindGameObjectWithTag("scene");
			if (obj != null)
			{
				obj.transform.parent = this.transform;
				SceneObject = obj.transform;

				obj.GetComponent<Utility.LightingData>().OnEnable();
			}

			// チャット表示
			Game.Chat.Control.Create(Game.Chat.Scene.Normal);

			// The first call creates the view with the scene's lock flags. Later calls re-enable
			// the canvas that OnEnd hid, and they also re-show the info text and restart the view
			// when isReset is true.
			if (view_ == null)
			{
				view_ = View.Create(scene_.double_locked, scene_.multi_locked, model_.FusionManager);
				view_.InfoCreate(TALVORA.Text.Manager.GetText("fusion_msg"));
			}
			else
			{
				view_.GetComponent<Canvas>().enabled = true;

				if (isReset)
				{
					view_.InfoCreate(TALVORA.Text.Manager.GetText("fusion_msg"));
					view_.Restart();
				}
			}

			// The earlier resource view is destroyed first, so only one stays attached to the
			// view.
			if (resView != null)
			{
				UnityEngine.Object.Destroy(resView.gameObject);
				resView = null;
			}
			resView = Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Mag, view_.transform, TALVORA.uGUI.Layer.Overlay);
		}

		//controll
		public void StartControl()
		{
			// When the view exists, its callbacks are rebound. Otherwise the pending multi focus
			// is cleared on both the model and the manager before the view is built and wired.
			if (view_ != null)
			{
				ViewDelegateSetup();

				// focus_two is a one-shot request; it is cleared before forcing the double button,
				// so a later StartControl does not repeat it.
				if (model_.focus_two)
				{
					model_.focus_two = false;
					view_.ForceClickTwo();
				}
			}
			else if (model_.focus_multi != 0)
			{
				model_.focus_multi = 0;
				model_.FusionManager.focus_multi = 0;
				//引継ぎ
				ViewCreate(true);
				ViewDelegateSetup();
			}

			// Resumes the main menu that ViewCreate and StopControl stop.
			Game.MainMenu.Control.Start();

			if (Game.Chat.Control.IsEnableNoticeBtn() == false)
				Game.Chat.Control.EnableControl();
		}

		/// <summary>
		/// Binds all seven view callbacks; this runs each time control resumes because StopControl
		/// clears them.
		/// </summary>
		void ViewDelegateSetup()
		{
			view_.onClickBack = OnClickClose;
			view_.onClickTwo = OnClickTwo;
			view_.onClickMulti = OnClickMulti;
			view_.onLockMulti = OnLockMulti;
			view_.onClickUpgrade = OnClickUpgrade;
			view_.onClickResult = OnClickResult;
			view_.onClickIngredient = OnClickIngredient;
		}

		public void StopControl()
		{
			// The view is kept and only unhooked, per the note below.
			if (view_ != null)
			{
				//防衛解除用処理があるので、画面は常時存在させる
				view_.onClickBack = null;
				view_.onClickTwo = null;
				view_.onClickMulti = null;
				view_.onLockMulti = null;
				view_.onClickResult = null;
				view_.onClickIngredient = null;
			}
			Game.MainMenu.Control.Stop();

			//チャットは無効でも通知ボタンなどが反応するように
			Game.Chat.Control.DisableControl();
		}

		void OnLockMulti()
		{
			var arg = new Dialog.Argument(
							null,
							TALVORA.Text.Manager.GetText("fusion_multi_locked"),
							Common.UI.Dialog.Size.S,
							null,
							new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Ok }
						);
			Sys.Scene.Manager.Add("Dialog", arg);
		}

		/// <summary>
		/// In Top, back leaves the scene; in Double, the view returns to the top menu and the state
		/// resets.
		/// </summary>
		void OnClickClose()
		{
			if (menuState == MenuState.Top)
			{
				scene_.BackSceneOnTop();
			}
			else if (menuState == MenuState.Double)                 // ダブルの中からの戻る
			{
				view_.DoubleToTop();

				menuState = MenuState.Top;
			}
		}

		void OnClickTwo()
		{
			menuState = MenuState.Double;
		}

		void OnClickIngredient()
		{
			scene_.OnAddScene("Fusion.Double.FromIngredient", new Double.FromIngredient.Argument(model_.FusionManager));
		}

		void OnClickResult()
		{
			scene_.OnAddScene("Fusion.Double.FromResult", new Double.FromResult.Argument(model_.FusionManager));
		}

		void OnClickMulti()
		{
			scene_.OnAddScene("Fusion.Multi", new Multi.Argument(model_.FusionManager));
		}

		/// <summary>
		/// Opens an upgrade control for the facility. Each upgrade refreshes the view's badge, and
		/// closing with upgraded true reloads this scene.
		/// </summary>
		void OnClickUpgrade()
		{
			var fmng = model_.FusionManager;

			var control = new Game.Upgrade.Control(fmng.Facility);
			control.onUpgrade = 
				(Http.Facility.SCFacility ugFac) =>
				{
					view_.SetUpgradeBadge(ugFac);
				};
			control.onClose = 
				(bool upgraded) => 
				{
					if (upgraded)
					{
						scene_.Reload();
					}
				};
		}

		public void OnEnd(string nextScene)
		{
			// The view is hidden, not destroyed, so ViewCreate can reuse it.
			if (view_ != null)
			{
				view_.End();
				view_.GetComponent<Canvas>().enabled = false;
			}
		}

		public void TutorialStart(Action onTutorialEnd)
		{
			// Plays drama "001". When it ends, skipped or not, it runs the caller's callback,
			// turns off the back key and advances tutorial_idx.
			Game.Fusion.Manager fmng = model_.FusionManager;

			ViewOnDrama.Create(fmng.TutorialData, "001", 
				(bool is_skip) =>
				{
					if (onTutorialEnd != null)
						onTutorialEnd();

					OnTutorialEnd(0);
					scene_.enableBack = false;
					fmng.tutorial_idx++;
				}, OnTutorialTap);
		}

		void TutorialStartNext()
		{
			// tutorial_idx is read and then post-incremented. Example: at 1 the view shows step 1
			// and drama "002" plays, and the index becomes 2, so the next call clears the
			// tutorial. An index of 0 or below only increments.
			Game.Fusion.Manager fmng = model_.FusionManager;
			SCInGameTutorial d = fmng.TutorialData;

			int idx = fmng.tutorial_idx++;
			switch (idx)
			{
				case 1:			
					view_.OnTutorialDramaStart(idx, fmng.TutorialData.id);
					// The lambda captures this call's idx, not the advanced manager value.
					ViewOnDrama.Create(d, "002", (bool is_skip) => { OnTutorialEnd(idx); }, OnTutorialTap);
					break;
				default:
					if (idx >= 2)
						fmng.TutorialClear();
					break;
			}
		}

		void OnTutorialTap(string tag)
		{
			// Passes a drama tap tag to the view together with the manager's current tutorial_idx
			// and tutorial id.
			var fmng = model_.FusionManager;

			var tut_idx = fmng.tutorial_idx;
			view_.InvokeDramaTap(tut_idx, tag, fmng.TutorialData.id);
		}

		void OnTutorialEnd(int idx)
		{
			switch (idx)
			{
				case 0:				break;
				case 1:				break;
				default:			break;
			}
		}

		void OnDestroy()
		{
			// Frees the resource display and resets the static scene handle, so it does not
			// outlive this control.
			if (resView != null)
			{
				UnityEngine.Object.Destroy(resView.gameObject);
				resView = null;
			}

			SceneObject = null;
		}
	}
}
