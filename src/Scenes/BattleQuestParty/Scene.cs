/*
 * Runs the quest party screen shown before a battle, keeping its data in model_ and leaving input
 * and display to control_. ReceiveArgument copies the incoming Argument into the model.
 * ReceiveResult overloads refresh the model when a party select, devil select or boost screen
 * returns. On first init, Connect sends the party and notification requests, and each callback
 * marks its own progress ID done. A connection error makes the later lifecycle hooks return early.
 */
namespace Peltevex.Scenes.BattleQuestParty
{
	public class Scene : Common.Scene.Base
	{
		//============================================================
		//メンバ変数
		//============================================================
		private Control control_;
		private Model model_;
		private Result result_;
		private Argument arg;
		/// <summary>
		/// Connect registers both IDs and clears each one from its own request's callback, so the
		/// two requests finish independently.
		/// </summary>
		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
		private readonly uint ProgressID_ConnectNotice = TALVORA.Scene.Base.calcHash("connect_notice");
		private Game.Party.Connect connect_ = new Game.Party.Connect();

		public Scene()
		{
		}

		//------------------------------------------------------------
		//override function
		//------------------------------------------------------------
		public override void OnInitScene()
		{
			control_.OnInit();
			// Server data is requested only while the model is not yet initialized.
			if (!model_.IsInitialized)
			{
				Connect();
			}
		}
		public override void OnStartScene()
		{
			// After a failed connection, this hook and the other control hooks return at once, so
			// BGM, control start and back navigation are never enabled.
			if (connect_.error)
			{
				return;
			}
			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_map", false);

			control_.OnStart();
			
		}
		public override void OnStartControl()
		{
			if (connect_.error)
			{
				return;
			}
			enableBack = true;
			control_.StartControl();

		}
		public override void OnStopControl()
		{
			if (connect_.error)
			{
				return;
			}
			enableBack = false;
			control_.StopControl();
		}
		public override void OnEndScene()
		{
			if (connect_.error)
			{
				return;
			}
			control_.OnEnd();
		}
		protected override void OnOverrideDestroyScene()
		{
			Game.Party.BG.Remove();
			
			// Writes the current notification list back into the stored argument before teardown.
			arg.notification_list = model_.Notification_list;
			Game.Chat.Control.Close();
			TALVORA.uGUI.Manager.ClearGroup("battle_quest_party");
		}
		public override void OnBackScene()
		{
			// The possibly changed helper goes back to the previous scene in the result.
			result_.helper = model_.Helper;
			Sys.Scene.Manager.Back(result_);
		}
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty scene ID means "go back with result_". Any other ID changes to that
			// scene with the given attribute.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		//----------------------------------------
		//sceneId: 遷移前のシーンID
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.arg = arg;
			model_.Dungeon = arg.dungeon;
			model_.Quest = arg.quest;
			model_.AreaName = arg.areaName;
			model_.Helper = arg.helper;
			model_.igt = arg.igt;
			model_.progress = arg.progress;
			model_.Notification_list = arg.notification_list;
			int CHAPGACHA_TUTORIAL_NO = 409;
			// The argument's tutorial is dropped when its id is CHAPGACHA_TUTORIAL_NO and
			// Common.Context.IsInGameTutorialList does not report it. Because model_.igt is then
			// null, Connect may take the tutorial from the server response.
			if (arg.igt != null && arg.igt.id == CHAPGACHA_TUTORIAL_NO)
			{
				if (Common.Context.IsInGameTutorialList(CHAPGACHA_TUTORIAL_NO) == false)
				{
					model_.igt = null;
				}
			}
		}
		//----------------------------------------
		//sceneId: 遷移前のシーンID
		//resultSceneId: 遷移後のシーンID
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.BattlePartySelect.Result res)
		{
			model_.Initialize(res.parties, res.summoners, res.is_magatama_max, res.is_card_max, res.limit_type, res.limit_smn_ids, 0);
			string pref_key = null;
			string pref_index = null;
			string pref_key2 = null;
			string pref_index2 = null;
			// Key order follows the selected slot. One-party quests use only index 0. With two
			// parties, selectIdx 0 gives primary keys [0] and secondary keys [1], and any other
			// selectIdx swaps them.
			string[] prefKeySummoner = model_.GetPrefKeySummoner(model_.Quest.pty);
			string[] prefKeyIndex = model_.GetPrefKeyIndex(model_.Quest.pty);
			if (model_.Quest.pty == 1)
			{
				pref_key = prefKeySummoner[0];
				pref_index = prefKeyIndex[0];
			}
			else
			{
				if (res.selectIdx == 0)
				{
					pref_key = prefKeySummoner[0];
					pref_key2 = prefKeySummoner[1];
					pref_index = prefKeyIndex[0];
					pref_index2 = prefKeyIndex[1];
				}
				else
				{
					pref_key = prefKeySummoner[1];
					pref_key2 = prefKeySummoner[0];
					pref_index = prefKeyIndex[1];
					pref_index2 = prefKeyIndex[0];
				}
			}

			// Saves the chosen summoner's id and current party index under the selected slot's
			// keys.
			Game.Party.Model.Party party = model_.GetParty(res.summoner);
			UnityEngine.PlayerPrefs.SetInt(pref_key, party.summoner.id);
			UnityEngine.PlayerPrefs.SetInt(pref_index, party.Current);

			// If the other slot's stored summoner (default 0) now equals the one just chosen, the
			// other slot gets res.prevSummoner's party. Example: slots hold 5 and 7, and 7 is
			// picked for the first slot, so the second slot takes the previous summoner.
			if (model_.Quest.pty == 2)
			{
				int _id = UnityEngine.PlayerPrefs.GetInt(pref_key2, 0);
				if (party.summoner.id == _id)
				{
					Game.Party.Model.Party _party = model_.GetParty(res.prevSummoner);
					UnityEngine.PlayerPrefs.SetInt(pref_key2, _party.summoner.id);
					UnityEngine.PlayerPrefs.SetInt(pref_index2, _party.Current);
				}
			}
			model_.progress = res.progress;
		}
		//----------------------------------------
		//sceneId: 遷移前のシーンID
		//resultSceneId: 遷移後のシーンID
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.BattleDevilSelect.Result res)
		{
			// The model is rebuilt, then the edited party is applied on top, and tutorial and
			// progress are taken from the returned result.
			model_.Initialize(res.parties, res.summoners, res.is_magatama_max, res.is_card_max, res.limitType, res.limitSmnIds, 0, null);
			model_.Update(res.party);
			model_.igt = res.igt;
			model_.progress = res.progress;
		}
		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.Boost.Result res)
		{
			// Added notifications are appended one by one and mirrored into the argument. A null
			// list changes nothing.
			if (res.add_notification_list != null)
			{
				for (int i = 0; i < res.add_notification_list.Count; ++i)
				{
					model_.AddNotification(res.add_notification_list[i]);
				}
				arg.notification_list = model_.Notification_list;
			}
		}
		//------------------------------------------------------------
		//サーバー通信
		//------------------------------------------------------------
		private void Connect()
		{
			addProgress(ProgressID_Connect);
			addProgress(ProgressID_ConnectNotice);
			// Zero is sent as the quest id when no quest is set.
			int quest_id = 0;
			if (model_.Quest != null)
			{
				quest_id = model_.Quest.id;
			}
			connect_.RequestParty(quest_id, 101, 0, (Http.Party.PartyResponse _res) =>
			{
				// A null party response returns to the title. The progress ID is still marked done
				// in both cases.
				if (_res != null)
				{
					Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);
					model_.Initialize(_res.parties, _res.summoners, _res.is_magatama_max, _res.is_card_max, _res.limit_type, _res.limit_smn_ids, 0);
					// The server tutorial is used only when none came with the argument, and
					// progress restarts at "001" when the server supplies one.
					if (model_.igt == null)
					{
						model_.igt = _res.igt;
						if (_res.igt != null)
						{
							model_.progress = "001";
						}
					}
					model_.tutorialPartyDevil = _res.tut_organize_devil;
					if (Game.AutoPlay.Model.isAutoPlay)
					{
						if (_res.is_card_max)
						{
							Game.AutoPlay.Control.AddWarning(TALVORA.Text.Manager.GetText("autoplay_devil_full"));
						}
						if (_res.is_magatama_max)
						{
							Game.AutoPlay.Control.AddWarning(TALVORA.Text.Manager.GetText("autoplay_magatama_full"));
						}
					}
				}
				else
				{
					Common.Static.ReturnTitle();
				}
				setDoneProgress(ProgressID_Connect);
			});
			// Sent right after the party request without waiting for it. A null response keeps the
			// existing list but still marks its progress done.
			Game.Notifications.Connect notifications = new Game.Notifications.Connect();
			notifications.RequestNotification(2, (Http.Notification.NotificationResponse _res, int _res_code) =>
			{
				if (_res != null)
				{
					model_.Notification_list = _res.notifications;
				}
				setDoneProgress(ProgressID_ConnectNotice);
			});
		}
	}
}
