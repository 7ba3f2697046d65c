/*
 * Runs the Edit scene's lifecycle by passing each hook to Control and turning enableBack on and
 * off with control. On destroy it removes the party background, closes chat and clears the "edit"
 * UI group. Entering with an Argument fills the Model and sets the drama suffix to "002"; a
 * DevilSelect result updates the party and sets it to "004", which Control uses to choose its
 * tutorial callback. Devil and Summoner detail results only restore the shown party index.
 */
using System;
using UnityEngine;
using Peltevex.Scenes;

namespace Peltevex.Scenes.Edit
{
	using Main = Peltevex.Sys;
	using Game = Peltevex.Game;

	public class Scene : Common.Scene.Base
	{
		private Control control_;
		private Model model_;
		private Result result_;

		public override void OnInitScene()
		{
			this.control_.OnInit();
		}

		public override void OnStartScene()
		{
			Main.Sound.BGM.Player.DownloadAndPlay("bgm_home");

			this.control_.OnStart();
		}

		public override void OnStartControl()
		{
			this.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			this.enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene()
		{
			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			Game.Party.BG.Remove();
			//有効かどうかでなくCloseを守る
			Game.Chat.Control.Close();
			TALVORA.uGUI.Manager.ClearGroup("edit");
		}

		//戻る
		public override void OnBackScene()
		{
			// The result reflects the model as it is now, so party edits made here go back to the
			// previous scene.
			this.result_.parties = this.model_.SCParties;
			this.result_.summoners = this.model_.SCSummoners;
			this.result_.helper = this.model_.Helper;
			this.result_.scrollPos = this.model_.scrollPos;
			Main.Scene.Manager.Back(result_);
		}

		//次のシーンへ
		public void OnNextScene( string sceneId = null, Main.Scene.Attribute attr = null )
		{
			// An empty scene id goes back with the result instead of changing scene.
			if (string.IsNullOrEmpty(sceneId))
			{
				Main.Scene.Manager.Back(result_);
				return;
			}
			//次の画面へ
			Main.Scene.Manager.Change(sceneId, attr);
		}

		//シーンの追加
		public void OnAddScene( string sceneId, object arg = null )
		{
			Main.Scene.Manager.Add( sceneId, arg );
		}


		//引数
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.Initialize(arg.parties, arg.summoners, arg.helper, arg.idx );
			model_.igt = arg.igt;
			model_.tutorialPartyDevil = arg.tutorialPartyDevil;
			// Every fresh entry starts the tutorial drama at its first suffix.
			model_.igtDramaSuffix = "002";
            model_.scrollPos = arg.scrollPos;
		}

		//悪魔選択から
		private void ReceiveResult(string prevSceneId, string resultSceneId, DevilSelect.Result res)
		{
			this.model_.Update( res.party );
			model_.igtDramaSuffix = "004";
		}

		//悪魔キャラクター詳細
		private void ReceiveResult( string prevSceneId, string resultSceneId, Devil.Result res)
		{
			//対象の悪魔をここにセットすると DevilSelect の PartyIndex を変更してしまう
			this.model_.PartyIndex = res.partyIndex;
		}

		//召喚士キャラクター詳細
		private void ReceiveResult( string prevSceneId, string resultSceneId, Summoner.Result res)
		{
			//対象の悪魔をここにセットすると DevilSelect の PartyIndex を変更してしまう
			this.model_.PartyIndex = res.partyIndex;
		}
	}
}
