/*
 * Runs the devil detail scene lifecycle, copying the incoming Argument into the Model and handing
 * UI work to Control. When no devil was passed, init starts a request by user and unique id. While
 * that request is pending, a progress entry is held open, and the fetched devil is pushed into the
 * view once the reply lands. Back goes through Control's view close, which returns the Result.
 */
using TALVORA.uGUI;
using System;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		public class Scene : Peltevex.Common.Scene.Base
		{
			private Control control_;

			private Model model_;

			private Result result_;

			private bool isConnect;

			/// <summary>
			/// Progress key hashed from a fixed name; the same id is both added and marked done.
			/// </summary>
			private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

			private Connect connect = new Connect();

			public Scene()
			{
			}

			public override void OnInitScene()
			{
				control_.OnInit();
				if (model_.devil == null)
				{
					// The request starts in init, before OnStartScene builds the view. isConnect
					// records that a fetch was begun, so start knows to check on it.
					this.Connect();
					isConnect = true;
				}
			}

			public override void OnStartScene()
			{
				control_.OnStart();
				if (isConnect)
				{
					// If the reply is still pending, a progress entry is added and
					// OnStartSceneWait finishes the work. If it already arrived with a devil, the
					// view is updated at once.
					if (connect.isConnecting)
					{
						addProgress(ProgressID_Connect);
					}
					else if (model_.devil != null)
					{
						control_.UpdateDevil(model_.devil, model_.isAnalyzeUnknown, false, false, null, 0, false, model_.isReview, model_.isHowTo);
					}
					// Cleared so this check runs only on the first start after a fetch.
					isConnect = false;
				}
			}

			public override void OnStartSceneWait()
			{
				// Once the request is no longer running, the progress entry is marked done and a
				// fetched devil is pushed into the view.
				if (!connect.isConnecting)
				{
					setDoneProgress(ProgressID_Connect, true);
					if (model_.devil != null)
					{
						control_.UpdateDevil(model_.devil, model_.isAnalyzeUnknown, false, false, null, 0, false, model_.isReview, model_.isHowTo);
					}
				}
			}

			public override void OnStartControl()
			{
				if (connect.fatalError)
				{
					// After a negative response code, the devil_simple UI group is cleared as
					// control begins.
					TALVORA.uGUI.Manager.ClearGroup("devil_simple");
				}
				enableBack = true;
				control_.StartControl();
			}

			public override void OnStopControl()
			{
				enableBack = false;
				control_.StopControl();
			}

			public override void OnEndScene()
			{
				control_.OnEnd();
			}

			protected override void OnOverrideDestroyScene()
			{
				// Clears this scene's UI group on destroy.
				TALVORA.uGUI.Manager.ClearGroup("devil_simple");
			}

			public override void OnBackScene()
			{
				control_.OnBack();
			}

			public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
			{
				if (string.IsNullOrEmpty(sceneId))
				{
					Peltevex.Sys.Scene.Manager.Back(result_, null);
				}
				else
				{
					Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
				}
			}

			public void OnAddScene(string sceneId, object arg = null)
			{
				Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
			}

			private void ReceiveArgument(string prevSceneId, Argument arg)
			{
				model_.devil = arg.devil;
				model_.isAnalyzeUnknown = arg.isAnalyzeUnknown;
				model_.isPvp = arg.isPvp;
				model_.scInGameTutorial = arg.scInGameTutorial;
				model_.tutorialSuffix = arg.tutorialSuffix;
				model_.fakeAlz = arg.fakeAlz;
				model_.userId = arg.userId;
				model_.uniqId = arg.uniqId;
				model_.isPictures = arg.isPictures;
				model_.isSelf = arg.isSelf;
				model_.isSelfDisableOperation = arg.isSelfDisableOperation;
				model_.isReview = arg.isReview;
				model_.isHowTo = arg.isHowTo;
			}

			private void Connect()
			{
				this.connect.RequestUserDevilDetail(this.model_.userId, this.model_.uniqId, (Peltevex.Http.User.UserDevilDetailResponse _res) => {
					if (_res != null)
					{
						this.model_.devil = _res.devil;
					}
					else
					{
						// On a failed fetch, progress is marked done here too. devil stays null,
						// so the wait step makes no UpdateDevil call and the view stays empty.
						setDoneProgress(this.ProgressID_Connect, true);
					}
				});
			}
		}
	}
}
