/*
 * Runs the park party scene's lifecycle around Control. Init fetches the party data (owned devils
 * and summoners) for the park quest, and the later hooks return early if that request failed.
 * Results from the devil picker and the summoner chooser are written into the shared Model, which
 * the next OnStart reads. The model saves the picks to prefs when the scene is destroyed.
 */
using TALVORA.Common;
using TALVORA.Http;
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Game.DevilList;
using Peltevex.Game.Drama;
using Peltevex.Game.Party;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Prize;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Battle;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Game.PlayerInfo;
using Peltevex.Scenes.BattleDevilSelect;

namespace Peltevex.Scenes.BattleParkParty
{
	public class Scene : Base
	{
		public override void OnInitScene()
		{
			control_.OnInit();

			Connect();
		}

		public override void OnInitSceneWait()
		{

		}

		public override void OnStartScene()
		{
			// A failed party request leaves control unstarted, so the start, control and end hooks
			// all return early.
			if(connect_.error)
			{
				return;
			}

			Player.DownloadAndPlay("bgm_park", false);

			control_.OnStart();
		}

		public override void OnStartSceneWait()
		{

		}

		public override void OnStartControl()
		{
			if(connect_.error)
			{
				return;
			}

			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			if(connect_.error)
			{
				return;
			}
			enableBack = false;
			control_.StopControl();
		}

		public override void OnPrepareEndScene(bool isNextAddScene)
		{

		}

		public override void OnPrepareEndSceneWait()
		{

		}

		public override void OnEndScene()
		{
			if(connect_.error)
			{
				return;
			}
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			BG.Remove();

			// Saving here lets SetParty restore the same summoner and slots the next time no party
			// is passed in.
			model_.SavePrefs();

			Game.Chat.Control.Close();

			TALVORA.uGUI.Manager.ClearGroup ("battle_park_party");

		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.AreaName = arg.areaName;
			model_.QuestPark = arg.quest_park;
			model_.AreaGimmick = arg.area_gimmick;
		}

		private void Connect()
		{
			// The progress entry is marked done in the callback whether or not the request
			// succeeds; a null response returns to the title.
			addProgress(ProgressID_Connect);

			int quest_id = 0;
			// Without a park quest, the request is sent with quest id 0.
			if(model_.QuestPark != null)
			{
				quest_id = model_.QuestPark.id;
			}

			connect_.RequestParty(quest_id, Server.Define.Menu.BATTLE_BRIEFING, 0, delegate(PartyResponse _res)
            {
				if (_res != null)
				{
					Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);

					model_.smns = _res.summoners;
				}
				else
				{
					Common.Static.ReturnTitle();
				}

				setDoneProgress(ProgressID_Connect, true);
			});
		}

		/// <summary>
		/// With no scene id this goes back instead of changing scene.
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back();
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, BattleDevilSelect.Result res)
		{
			// Setting Party makes the next OnStart copy its current devils into the slots instead
			// of reading prefs.
			model_.progress = res.progress;
			model_.Party = res.party;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, SelectSummoner.Result res)
		{
			model_.Smn = res.smn;
		}

		public void OnAddScene(string sceneId, object arg)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

		private Control control_;
		private Model model_;

		Game.Party.Connect connect_ = new Game.Party.Connect();
	}
}
