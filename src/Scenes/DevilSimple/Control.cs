/*
 * Drives the devil detail view. It builds the view from the Model on start, attaches the view's
 * callbacks while control is active and detaches most of them on stop. Clicks open skill,
 * magatama, review and how-to scenes on top through the Scene. A lock toggle goes to the server
 * with input stopped until the reply. When the view closes, the Model's devil is copied into the
 * Result and the scene goes back. A tutorial, if present, plays as a drama after the view's entry
 * animation and closes the view when it ends.
 */
using TALVORA.Common;
using TALVORA.Scene;
using System;
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Drama;
using Peltevex.Http.Devil;
using Peltevex.Sound;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		public class Control : MonoBehaviour, TALVORA.Scene.IBackKey
		{
			private Scene scene_;

			private Model model_;

			private Result result_;

			private Peltevex.Game.Devil.Connect connect = new Peltevex.Game.Devil.Connect();

			private View view_;

			public Control()
			{
			}

			public void OnInit()
			{
			}

			public void OnStart()
			{
				// The view is built once, and a later OnStart keeps the existing one.
				if (view_ == null)
				{
					if (model_.devil == null)
					{
						// With no devil yet, an empty view is shown, and Scene fills it later
						// through UpdateDevil once the server request returns.
						view_ = View.CreateEmpty();
					}
					else
					{
						view_ = View.Create(model_.devil, model_.isAnalyzeUnknown, model_.isPvp, model_.isPictures, null, model_.fakeAlz, model_.isSelf, model_.isSelfDisableOperation, model_.isReview, model_.isHowTo);
						// An own devil marked new is reported as watched. The local is_new flag is
						// cleared only when a non-null response arrives.
						if (model_.devil.is_new && model_.isSelf)
						{
							connect.RequestDevilWatch(model_.devil.uniq, (DevilWatchResponse _res) => {
								if (_res != null)
								{
									model_.devil.is_new = false;
								}
							});
						}
						if (model_.scInGameTutorial != null)
						{
							view_.IsPlayingTutorial = true;
						}
						view_.OnEntryFinish = () => {
							if (model_.scInGameTutorial != null)
							{
								// The drama id is the tutorial prefix followed by the tutorial
								// suffix, and the finish callback closes the view.
								ViewOnDrama viewOnDrama = ViewOnDrama.Create(string.Concat(model_.scInGameTutorial.prfx, model_.tutorialSuffix), new Action<bool>(OnTutorialFinish), null, null, false, TALVORA.uGUI.Layer.Overlay, false);
								viewOnDrama.OnActorChange = (bool isChange) => {
									viewOnDrama.DramaPlayer.BlackBG(isChange);
								};
								viewOnDrama.IsEnableChat = false;
							}
						};
					}
					view_.onClosed = new Action(OnClosed);
				}
			}

			public void UpdateDevil(SCDevil devil, bool isAnalyze = false, bool isPvp = false, bool isPictures = false, Transform trs = null, int fakeAlz = 0, bool isSelf = false, bool isReview = false, bool isHowTo = false)
			{
				// isSelfDisableOperation is passed as false here, whatever the Model holds.
				view_.UpdateDevil(devil, isAnalyze, isPvp, isPictures, trs, fakeAlz, isSelf, false, isReview, isHowTo);
			}

			public void StartControl()
			{
				BackKey.Mount(this);
				view_.onClosed = new Action(OnClosed);
				view_.onClickSkill = (Peltevex.Http.DevilSkill.SCSkill skill, bool is_awk) => {
					scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk, null));
				};
				view_.onClickMagatama = (Peltevex.Http.Magatama.SCMagatama magatama) => {
					if (magatama == null)
					{
						return;
					}
					scene_.OnAddScene("MagatamaSimple", new Peltevex.Scenes.MagatamaSimple.Argument(magatama, false, false));
				};
				view_.onLock = (SCDevil devil, bool value) => {
					if (!value)
					{
						Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_CANCEL_NRM);
					}
					else
					{
						Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_LOCK_DEVIL);
					}
					// Stopping control nulls onLock and unmounts the back key while the request is
					// in flight. StartControl in the callback restores them on success and on
					// failure alike.
					StopControl();
					connect.RequestDevilLock(devil.uniq, value, (DevilLockResponse _res) => {
						if (_res != null)
						{
							devil.is_lck = value;
						}
						else
						{
							// On failure, is_lck was left unchanged, so the lock display is reset
							// from the devil's current state.
							view_.SetLock(devil, model_.isSelf, model_.isSelfDisableOperation);
						}
						StartControl();
					});
				};
				view_.onClickReview = (SCDevil _devil) => scene_.OnAddScene("DevilReview", new Peltevex.Scenes.DevilReview.Argument(_devil, false, Peltevex.Game.MainMenu.Scene.None, true, true));
				view_.onClickHowTo = (SCDevil _devil) => scene_.OnAddScene("DevilHowTo", new Peltevex.Scenes.DevilHowTo.Argument(_devil));
			}

			public void StopControl()
			{
				BackKey.Unmount(this);
				view_.onClosed = null;
				view_.onClickSkill = null;
				view_.onClickMagatama = null;
				view_.onLock = null;
			}

			public void OnEnd()
			{
			}

			public void OnBack()
			{
				view_.Close();
			}

			public void OnBackKey()
			{
				view_.Close();
			}

			private void OnTutorialFinish(bool is_skip)
			{
				view_.IsPlayingTutorial = false;
				view_.Close();
			}

			/// <summary>
			/// Both the close button and the tutorial end reach here. The result carries the devil
			/// with any lock or watch updates, and OnNextScene with no id goes back.
			/// </summary>
			private void OnClosed()
			{
				result_.devil = model_.devil;
				scene_.OnNextScene(null, null);
			}

			private void OnDestroy()
			{
				// Unmounts the back key even when the object is destroyed without StopControl
				// having run.
				BackKey.Unmount(this);
			}
		}
	}
}
