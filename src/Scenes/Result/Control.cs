/*
 * Runs the post-battle result screen: a Mode state machine created in Awake and ticked in Update,
 * plus callbacks attached to a result View. OnStart builds View.InitParam from the battle data and
 * creates the view once, and StartControl then wires its buttons. NextPage advances pages; once no
 * page follows the one shown, ItemPageSequence runs the reward, order, warning, secret-quest,
 * tutorial and auto-play steps one after another. When no page is left, End sells queued magatama
 * through Connect, and on success NextScene unwinds the scene stack and picks the next scene by
 * battle type. The disableNextButton and isDone fields are shared by handlers and coroutines to
 * block input and to wait for dialogs.
 */
namespace Peltevex.Scenes.Result
{
	using UnityEngine;
	using System.Collections;
	using Peltevex.Game.RewardDialog;
	using TALVORA.Common;
	using TALVORA.Scene;
	using Peltevex.Http.Prize;
	using Peltevex.Sys;
	using Peltevex.Game.Order;
	using Peltevex.Common;
	using SceneAttribute = TALVORA.Scene.Attribute;
	using SceneManager = TALVORA.Scene.Manager;

	//================================================================================
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// Unlock data for a secret dungeon. SecretQuestSequence shows its reveal only when
		/// is_secret_open is set, passing secret_devil_id and secret_name to
		/// ViewSecretDungeon.InitParam.
		/// </summary>
		public class SecretDungeonParam
		{
			public bool is_secret_open = false;
			public string secret_name;
			public int secret_devil_id = 0;
		}
		/// <summary>
		/// Used for adding overlay scenes, retrying (OnAgain), moving on (OnNextScene) and pausing
		/// or resuming control around requests and level-up dialogs.
		/// </summary>
		private Scene    scene_;
		/// <summary>
		/// Supplies the updated user, the magatama sell list and playing_id, and the is_card_max
		/// and is_magatama_max flags that the warning and auto-play checks read.
		/// </summary>
		private Model    model_;
		/// <summary>
		/// Created once in OnStart; StartControl attaches its callbacks and StopControl detaches
		/// most of them.
		/// </summary>
		private View     view_;
		/// <summary>
		/// Created in Awake and ticked every frame by Update; its states drive the auto-advance
		/// timer.
		/// </summary>
		private Mode     mode_;
		/// <summary>
		/// Stored by OnStart; carries the magatama-sell and friend-offer requests.
		/// </summary>
		private Connect  connect_;
		/// <summary>
		/// Cleared by OnInit and set by the first StartControl, so the Init state and view_.Next(0)
		/// run once even when StartControl is called again after a failed End.
		/// </summary>
		private bool     isInitOnStart = false;

		/// <summary>
		/// Dialog references are kept so the matching onClose method can destroy the dialog's
		/// GameObject.
		/// </summary>
		private Game.RewardDialog.View first_reward_dialog_ = null;
		private Game.RewardDialog.View mission_reward_dialog_ = null;
		private Game.RewardDialog.View floor_reward_dialog_ = null;
		/// <summary>
		/// True while a page coroutine or level-up dialog is running; the next and again handlers
		/// and Wait_Proc ignore input or the timer while it is set.
		/// </summary>
		private bool disableNextButton = false;

		/// <summary>
		/// Real time at which the Wait state began; Wait_Proc compares against it to advance after
		/// one second.
		/// </summary>
		private float autoTimer = 0;
		private View.InitParam param_;
		/// <summary>
		/// Keeps End from starting twice: None becomes EndStart when End begins, End on success,
		/// and None again on failure so another tap can retry.
		/// </summary>
		private EndState endState;
		/// <summary>
		/// Completion flag shared by the dialog sequences. Each sequence sets it false before
		/// waiting, and the sequences run one after another in ItemPageSequence, so only one waits
		/// on it at a time.
		/// </summary>
		private bool isDone;

		public Peltevex.Http.Result.SCReward  resultInfo;			// リザルトポパップ
		public Battle.Model battleModel;
		/// <summary>
		/// Passed into View.InitParam together with resultInfo and battleModel.
		/// </summary>
		public int          defeatedCount;
		public bool         isDramaRead			= false;					// ドラマ再生済みフラグ
		/// <summary>
		/// When set, NextScene may route a normal quest result through the Drama scene, depending
		/// on isDramaRead and the drama-skip preference.
		/// </summary>
		public string       dramaPath			= null;

		// ダンジョンリザルト用
		public int                                   dungeonId      { get; set; }
		/// <summary>
		/// dungeonId and dungeonFloor go into the Dungeon scene argument built by NextScene.
		/// </summary>
		public int                                   dungeonFloor   { get; set; }
		public int                                   dungeonPos     { get; set; }
		/// <summary>
		/// Written into floorCtx.map_dir just before floorCtx is handed back to the Dungeon scene.
		/// </summary>
		public int                                   dungeonDir     { get; set; }
		/// <summary>
		/// Also the fallback source of the area name when battleModel has none, so dungeon results
		/// need it set before OnStart.
		/// </summary>
		public Http.Dungeon.SCFloorContext           floorCtx;
		public Http.Dungeon.SCSocialBattleInfo       socBattleInfo;
		public int                                   smnChange      { get; set; }
        public Peltevex.Http.Offer.SCOffer             offer;              // 限界突破警告オーダー
		/// <summary>
		/// When set, its id selects the tutorial branch in NextPage, SetInGameTutorial, the
		/// item-page tutorial step, the first-prize dialog and the friend-offer response.
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial in_game_tutorial_data;
		public Peltevex.Http.User.SCUser               user;
		/// <summary>
		/// When true, CheckAgainButton never shows the retry button.
		/// </summary>
		public bool									 is_quest_first;
		public SecretDungeonParam                    secretDungeonParam  = new SecretDungeonParam();
		
		// マックス
		public long maxDamage { get; set; }
		/// <summary>
		/// Each prize that is non-null shows one dialog. The close handler sets the prize to null,
		/// so the dialog closes once even if an auto-skip timer fires later.
		/// </summary>
		public Peltevex.Http.Prize.SCPrize first_prize;
		public Peltevex.Http.Prize.SCPrize mission_prize;
		public Peltevex.Http.Prize.SCPrize floor_reward;
		/// <summary>
		/// Shown by the floor-reward dialog along with the floor number.
		/// </summary>
		public int add_dp = 0;
		/// <summary>
		/// The three bonus values are passed together through param_.SetBonus.
		/// </summary>
		public int bonus_exp = 0;
		public int bonus_gold = 0;
		public int bonus_player_exp = 0;
		/// <summary>
		/// Passed through param_.SetPvp.
		/// </summary>
		public Http.Battle.SCPvp pvp;

		// 連携タイトル用
		public int turn = 0;

		// PvPで何が起きたかと共闘回数のログ用
		public int p_act = 0;
		public int e_act = 0;
		public int mem_cnt = 0;
		public int dtcr_err = 0;

		// 通し説明
		public int updateStepNum;
		//----------------------------------------------------------
		// 引数
		public Argument.ResNormal           Normal              { get; set; }
		public Argument.ResGateDungeon      GD                  { get; set; }
		public Argument.ResPvp              Pvp                 { get; set; }
		public Argument.ResTutorial         Tutorial            { get; set; }

		public bool                         IsConnectError      { get; set; }
		public int                          ResCode             { get; set; }
		//================================================================================
		private bool IsAutoMode
		{
			get
			{
				// Only a stored value of exactly 1 counts as on; a missing key reads as 0.
				return PlayerPrefs.GetInt("AutoOn:", 0) == 1;
			}
		}

		private bool IsDungeonResultAutoSkip
		{
			get
			{
				// All three must hold: a dungeon battle, auto mode on, and a nonzero dungeon auto
				// setting. When true, reward dialogs close themselves after a second and Init_Init
				// moves into the Wait state.
				return battleModel.BattleType == Peltevex.Game.Battle.Type.Dungeon &&
					   IsAutoMode &&
					   PlayerPrefs.GetInt(Dungeon.Model.auto_mode_setting_pref, 0) != 0;
			}
		}

		// Control停止状態で開始
		//================================================================================
		public void OnInit()
		{
			// Lets the next StartControl repeat the one-time page setup.
			isInitOnStart = false;
		}

		// Control稼動状態で開始
		//================================================================================
		public void OnStart(Connect connect)
		{
			// Removes the main menu and, except in the tutorial battle, opens chat; this runs on
			// every OnStart call, not only when the view is built.
			Game.MainMenu.Control.Remove();

			if (battleModel.BattleType != Peltevex.Game.Battle.Type.Tutorial)
			{
				Game.Chat.Control.Create(Game.Chat.Scene.Normal);
			}
			connect_ = connect;

			// The view and param_ are built only on the first call; later calls reuse them.
			if (view_ == null)
			{

				param_ = new View.InitParam(resultInfo,
											battleModel,
											model_.user,
											defeatedCount);

				param_.SetBonus(bonus_exp, bonus_gold, bonus_player_exp);
				param_.SetPvp(pvp);

				// 召喚士ボイス
				cueSheetNameSummoner = LoadSummonerVoice(param_.summoner[0].ID);
				
				if (param_.IsDungeon())
				{
					// Dungeon results without an area name take the dungeon's name from floorCtx.
					if (string.IsNullOrEmpty(battleModel.AreaName))
					{
						param_.SetAreaName(floorCtx.dungeon.name);
					}
				}
				
				if (battleModel.BattleType == Peltevex.Game.Battle.Type.Tutorial)
				{
					param_.is_tutorial = true;
				}

                if (resultInfo != null)
                {
                    // Awakening items from the result are added to the player info only when a
                    // result was received.
                    Game.PlayerInfo.Model.AddAwakeItems(resultInfo.item);
                }

				// The solo layout is used for a single summoner and for the three special dungeon
				// kinds; every other case gets the multi-summoner View.
				if (param_.summoner.Length == 1
				||  param_.IsSecretDungeon()
				||  param_.IsDungeonSocial()
				||  param_.IsGateKeeper())
				{
					view_ = ViewSolo.Create(param_, model_);
				}
				else
				{
					view_ = View.Create(param_, model_);
				}

				// Shows the dungeon trap timer on this screen when the battle carried trap info.
				if( battleModel.GDTrapInfo != null )
				{
					Peltevex.Scenes.Dungeon.TrapTimerView.Create( battleModel.GDTrapInfo, "result" );
				}
			}
		}

		//================================================================================
		public void StartControl()
		{
			// First run only: enter the Init state and show page 0. Handlers below are re-attached
			// on every call, which lets End's failure path restore input.
			if (isInitOnStart == false)
			{
				isInitOnStart = true;
				mode_.set(State.Init);

				view_.Next(0);

				// 召喚士ボイス WinFinishここから
				view_.onSummonerExpActiveCallback = 
					new System.Action(OnSummonerExpActiveCallback);
			}

			// 次のページ
			view_.onClickNext = () =>
			{
				// Ignored while a page sequence or level-up is running.
				if (!disableNextButton)
				{
					NextPage();
				}
			};

			// Same gate as the click handler, for the button's press event.
			view_.onBtnNextPressEvent = () =>
			{
				if (!disableNextButton)
				{
					NextPage();
				}
			};

			// フレンドオファー
			view_.onClickFriendOffer = (int user_id) =>
			{
				 OnClickFriendOffer(user_id);
			};

			// デビルアサート
			view_.onAssistDevil = (Peltevex.Http.Result.SCResultUser _assist) =>
			{
				// Opens the assist user's devil detail as an overlay scene, using the user id and
				// the helper's uniq.
				var _argument = new Peltevex.Scenes.DevilSimple.Argument(_assist.user.usr_id,
					_assist.helper.uniq, false,
					false, false, false);
				scene_.OnAddScene("DevilSimple", _argument);
			};

			// 再戦処理
			view_.onClickAgain = () =>
			{
				// Retry is refused while a sequence is running. If AP cannot cover the battle
				// cost, the recover screen opens instead; for example ap 10 with UseAp 15 gives sa
				// = -5.
				if (disableNextButton)
				{
					return;
				}

				int now = Peltevex.Game.PlayerInfo.Model.User.ap;
				int use = battleModel.UseAp;
				int sa = now - use;
				if( sa < 0 )
				{
					// AP回復選択画面へ 
					Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Ap, null, true);
					return;
				}

				// Helperまで戻る
				// 汎用的な戻る処理が無かったので、連続再戦のために戻る・・・
				SceneAttribute old = SceneManager.Peek();

				// The scene stack is popped one entry at a time until the top's backID names a
				// party screen (with the co-op menu locked) or a helper screen, so OnAgain starts
				// again from there.
				if (Common.Context.IsLock(Peltevex.Server.Define.LockMenu.COOP_SELECT))
				{
					while( old.backID.name != "BattleQuestParty" && old.backID.name != "BattleSpecialDungeonParty" )
					{
						SceneManager.RemoveLastStack(1);
						old = SceneManager.Peek();
					}
				}
				else
				{
					while( old.backID.name != "SpecialDungeonHelper" && old.backID.name != "Helper" )
					{
						SceneManager.RemoveLastStack(1);
						old = SceneManager.Peek();
					}
				}
				
				// 戦闘終了と同じ挙動
				StartCoroutine(End(() =>
				{
					// Start→Scene.Result.OnAgainで逆転してるので…死ぬほど分かりにくい…
					scene_.OnAgain();
				},() =>
				{ 
				}));
			};

			// プレイヤーのレベルアップ処理
			view_.onPlayerLevelup = (int level) =>
			{
				// Runs the level-up presentation as a coroutine; it pauses control and blocks page
				// input itself.
				StartCoroutine(PlayerLevelup(level));
			};

			view_.onLongPressDropItem = (Peltevex.Http.Prize.SCPrize prize) =>
			{
				// A long press and a plain click on a drop item open the same item detail scene.
				ShowItemDialog(prize);
			};
			view_.onClickDropItem = (Peltevex.Http.Prize.SCPrize prize) =>
			{
				ShowItemDialog(prize);
			};

			Peltevex.Game.Chat.Control.EnableControl();
		}

		//================================================================================
		public void StopControl()
		{
			// Detaches the handlers set in StartControl so nothing reacts during End;
			// onPlayerLevelup and onSummonerExpActiveCallback stay attached.
			view_.onClickNext			= null;
			view_.onBtnNextPressEvent	= null;
			view_.onClickFriendOffer    = null;
			view_.onAssistDevil			= null;
			view_.onClickAgain			= null;
			view_.onLongPressDropItem   = null;
			view_.onClickDropItem       = null;

			Peltevex.Game.Chat.Control.DisableControl();
		}

		//================================================================================
		public void OnEnd()
		{
		}

		//================================================================================
		public void OnOverrideDestroyScene()
		{
			// Releases the cue sheet loaded in OnStart; an empty name is skipped.
			UnloadSummonerVoice(cueSheetNameSummoner);
		}

		//================================================================================
		private void NextPage()
		{
            // No page change until the view allows the current animation to be skipped.
            if (!view_.CanCancel())
            {
                return;
            }
			// During tutorial 406 the page cannot advance until OnSummonerExpActiveCallback has
			// run and cleared the view callback.
			if (in_game_tutorial_data != null &&
				in_game_tutorial_data.id == 406)
			{

				// バーの貯まり中はページ送りしない
				if ((view_.onSummonerExpActiveCallback != null))
				{
					return;
				}
				
			}

			// A non-negative value is the index of the next page; a negative value means no page
			// is left and the result is finished.
			int mode = view_.GetNextMode();

			// ページを進める
			if (mode >= 0)
			{
				view_.Next(mode);
				switch (mode)
				{
					// Page 2 blocks input until DevilPageSequence has waited for the page to
					// become skippable.
					case 2:
						disableNextButton = true;
						StartCoroutine(DevilPageSequence(() =>
						{
							disableNextButton = false;
						}));
						break;
					default:
						// If no page follows the one just shown, it is the last page: player info
						// is refreshed from model_.user and ItemPageSequence runs with input
						// blocked. For example, with pages 0 to 3, showing 3 makes GetNextMode
						// negative.
						if (view_.GetNextMode() < 0)
						{
							if (model_.user != null)
							{
								Game.PlayerInfo.Model.Setup(model_.user);
							}
					
							disableNextButton = true;
							StartCoroutine(ItemPageSequence(() =>
							{
								disableNextButton = false;
							}));
						}
						break;
				}
			}
            // ページを進め終わってEndになる 
            else if(endState == EndState.None)
			{
				endState = EndState.EndStart;
				StartCoroutine(End(()=>
				{
					endState = EndState.End;
                    NextScene();
                }, ()=>
                {
                    endState = EndState.None;
                }));
			}

			// Called with the negative mode as well; only pages 1 and 2 of tutorial 406 act on it.
			SetInGameTutorial(mode);
		}

		//================================================================================
		private void SetInGameTutorial(int page, bool summonerExpActive = false)
		{
			// Tutorial 406 page 1 acts only when summonerExpActive is true, which only
			// OnSummonerExpActiveCallback passes; page 2 acts on a normal page change. Both drama
			// callbacks call NextPage so the tutorial moves the pages forward on its own.
			if (in_game_tutorial_data == null)
			{
				return;
			}
			switch (in_game_tutorial_data.id)
			{
				case 406: // サモナメダル獲得チュートリアル
					switch (page)
					{
						case 1:
							if(summonerExpActive)
							{
								view_.TutorialFirstPrizeSet("001", true);
								Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "001", (bool is_skip) =>
								{
									view_.TutorialFirstPrizeSet("001", false);
									NextPage();
								});
							}
							break;
						case 2:
							view_.TutorialFirstPrizeSet("002", true);
							Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "002", (bool is_skip) =>
							{
								view_.TutorialFirstPrizeSet("002", false);
								NextPage();
							});
							break;
					}
					break;
			}
		}

		//================================================================================
		private IEnumerator SetInGameTutorialForItemPage()
		{
			// The dungeon tutorial's magne explanation runs whether or not in-game tutorial data
			// exists.
			if (battleModel.BattleType == Peltevex.Game.Battle.Type.Dungeon)
			{
				if ((int) battleModel.DungeonTutorialType == Peltevex.Game.Battle.Type.DungeonTutorial1)
				{
					// マグネの説明
					Peltevex.Game.Drama.ViewOnDrama.Create("tutorial/gd_p1_03/003");
					view_.TutorialMagneSet();
				}
			}
			
			if (in_game_tutorial_data == null)
			{
				yield break;
			}
			switch (in_game_tutorial_data.id)
			{
				case 414: // 魔鍵チュートリアル

					// When the view reports no key to highlight, the drama and the tutorial end
					// are skipped.
					if (!view_.TutorialMagatamaSet())
					{
						// 戦闘などの結果取得をしているため魔鍵獲得しなくてもチュートリアルをクリアすることがある
						yield break;
					}
					
					// After the tutorial end is reported, any orders queued at that moment are
					// popped and shown.
					Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "001", (bool is_skip) =>
					{
						Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(in_game_tutorial_data.id, is_skip, () =>
						 {
							 // 魔鍵ドラマの後にオーダーが存在すれば再生する
							 Peltevex.Http.Mission.SCOrder[] orders = Peltevex.Game.Order.Model.Pop();
							 if (orders != null)
							 {
								 Peltevex.Game.Order.Control.Create(orders);
							 }
						 });
					});
					break;
				case 500: // カレイドスコープ読了チュートリアル

					// Runs only when at least one assist user exists; after the drama the first
					// assist user is sent a friend offer without a tap.
					if (resultInfo.assist.Length > 0)
					{
						int user_id = resultInfo.assist[0].user.usr_id;
						view_.TutorialFriendOfferSet(true);
						Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "001", (bool is_skip) =>
						{
							view_.TutorialFriendOfferSet(false);
							OnClickFriendOffer(user_id);
						});
					}
					break;
				// The highlight is removed and the tutorial end reported once the drama closes;
				// unlisted ids do nothing.
				case 415: // 目覚めの祝福取得チュートリアル
					view_.TutorialAwakenItemSet(true);
					Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "001", (bool is_skip) =>
					{
						view_.TutorialAwakenItemSet(false);
						Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(in_game_tutorial_data.id, is_skip);
					});
					break;
				default:
					yield break;
			}
		}

		//================================================================================
		private IEnumerator AutoPlayResult()
		{
			// Decides whether auto play must stop, and why. The checks run in priority order and
			// the first match wins: AP short, devil box full, magatama full, any single devil at
			// max level, then all sortie devils at max level.
			if (!Peltevex.Game.AutoPlay.Model.isAutoPlay)
			{
				yield break;
			}
			System.Func<Peltevex.Game.AutoPlay.Model.ResultType> func = () =>
			{
				if (Peltevex.Game.PlayerInfo.Model.User.ap < battleModel.UseAp)
				{
					return Peltevex.Game.AutoPlay.Model.ResultType.ApLess;
				}
				if (Peltevex.Common.Static.IsAutoStopMaxDevil && model_.is_card_max)
				{
					return Peltevex.Game.AutoPlay.Model.ResultType.DevilFull;
				}
				if (Peltevex.Common.Static.IsAutoStopMaxMagatama && model_.is_magatama_max)
				{
					return Peltevex.Game.AutoPlay.Model.ResultType.MagatamaFull;
				}
				// Any non-null returned devil at max level stops auto play.
				if (Peltevex.Common.Static.IsAutoStopMaxLvSingle && resultInfo.dvl != null)
				{
					for (int i = 0; i < resultInfo.dvl.Length; ++i)
					{
						var devil = resultInfo.dvl[i];
						if (devil == null) continue;
						if (Context.IsDevilMaxLevel(devil))
						{
							return Peltevex.Game.AutoPlay.Model.ResultType.LevelSingleMax;
						}
					}
				}
				// Builds the post-battle party: copies of the sortie devils, with entries replaced
				// by updated devils from resultInfo.dvl that share a uniq. For example, sortie A,
				// B and C with an updated B gives [copy of A, new B, copy of C]. LevelAllMax only
				// if every non-null entry is at max level.
				if (Peltevex.Common.Static.IsAutoStopMaxLvAll)
				{
					var devils = battleModel.SortieDevils;
					// The copies are written into new objects, so the battle model's own devils
					// are not replaced.
					Http.Devil.SCDevil[] results = new Http.Devil.SCDevil[devils.Length];
					for (int i = 0; i < results.Length; ++i)
					{
						results[i] = new Http.Devil.SCDevil();
						devils[i].copyTo(results[i]);
					}
					if (resultInfo.dvl != null)
					{
						for (int i = 0; i < resultInfo.dvl.Length; ++i)
						{
							var devil = resultInfo.dvl[i];
							int p = System.Array.FindIndex(results, (t) => { return t.uniq == devil.uniq; });
							// Returned devils with no matching sortie entry are skipped.
							if (p < 0) continue;
							results[p] = devil;
						}
					}
					for (int i = 0; i < results.Length; ++i)
					{
						var devil = results[i];
						if (devil == null) continue;
						if (!Context.IsDevilMaxLevel(devil))
						{
							return Peltevex.Game.AutoPlay.Model.ResultType.None;
						}
					}
					return Peltevex.Game.AutoPlay.Model.ResultType.LevelAllMax;
				}
				return Peltevex.Game.AutoPlay.Model.ResultType.None;
			};
			Peltevex.Game.AutoPlay.Model.ResultType type = func();
			// None leaves auto play running; any other reason is passed on so auto play can stop.
			if (type != Peltevex.Game.AutoPlay.Model.ResultType.None)
			{
				Peltevex.Game.AutoPlay.Control.Result(type);
			}
		}

		#region End.
		//================================================================================
		private IEnumerator End(System.Action normalFinish,System.Action errorFinish)
		{
			// Input is detached first, so nothing reacts while the sell request is pending.
			StopControl();

			// 魔鍵売却をする
			if (model_.sellMagatamaList.Count > 0)
			{
				bool isConnectEnd = false;
				bool isConnectSuccess = false;

				// 送信用魔鍵unidArray
				long[] magatamaSell = new long[model_.sellMagatamaList.Count];

				for (int i = 0; i < model_.sellMagatamaList.Count; i++)
				{
					magatamaSell[i] = model_.sellMagatamaList[i].uniq;
				}
				// リクエスト
				connect_.RequestMagatamaSell(magatamaSell, model_.playing_id ,(Peltevex.Http.Magatama.MagatamaSellResponse res, int res_code) =>
				{
					
					// res_code 0 is success and adds the sale price; a negative code returns to
					// the title screen; a positive code only fails. Every case sets isConnectEnd
					// so the wait below ends.
					if (res_code == 0)
					{
						isConnectSuccess = true;
						// 成功時のみ売却した額をクロンドに加算・表示
						Game.AutoPlay.Model.AddMacca(res.price);
					}
					else if (res_code < 0)
					{
						// 通信エラーならタイトルへ戻す
						Static.ReturnTitle();
					}
					isConnectEnd = true;
				});
				

				// Polls once per frame until the request callback has run.
				while (isConnectEnd == false)
				{
					yield return null;
				}

				// On failure the handlers are attached again (page state kept, since isInitOnStart
				// is still true) and errorFinish runs instead of normalFinish.
				if (isConnectSuccess == false)
				{
					StartControl();

					if (errorFinish != null)
					{
						errorFinish();
					}
					yield break;
				}
			}

			if (normalFinish != null)
			{
				normalFinish();
			}
		}
		#endregion // End.
		//================================================================================
		private void NextScene()
		{
			// Scenes are left without a return entry and with unloading on; the Tutorial branch
			// replaces this attribute.
			Peltevex.Sys.Scene.Attribute sceneAt = Peltevex.Sys.Scene.Attribute.NoReturn;
			sceneAt.unload = true;

			string nextScene = "";
			
			// With auto play and enough AP, the stack is unwound to the helper screen for the next
			// run; with auto play and too little AP, this branch changes no scene.
			if (battleModel.BattleType == Peltevex.Game.Battle.Type.Quest)
			{
				if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
				{
					// 表示については行動力を参照する
					int ap = Peltevex.Game.PlayerInfo.Model.User.ap;
					int useAp = battleModel.UseAp;
					if (ap >= useAp)
					{
						// Helperまで戻る
						SceneAttribute _old = SceneManager.Peek();
						
						while( _old.backID.name != "Helper" && _old.backID.name != "SpecialDungeonHelper" )
						{
							SceneManager.RemoveLastStack(1);
							_old = SceneManager.Peek();
						}
						scene_.OnNextScene(null);
					}
				}
				else
				{
					// A normal quest unwinds to the special dungeon quest list, the map or the
					// park, whichever is found first from the top.
					SceneAttribute _old = SceneManager.Peek();
					while( _old.backID.name != "SpecialDungeonQuest" && 
						   _old.backID.name != "Map" && 
						   _old.backID.name != "Park" )
					{
						SceneManager.RemoveLastStack(1);
						_old = SceneManager.Peek();
					}
					
					if (!string.IsNullOrEmpty(dramaPath))
					{
						// ドラマを未再生の場合は再生する
						if(!isDramaRead||!Peltevex.Common.Static.getPrefBool(Static.PrefKey.DramaSkip, true))
						{
							sceneAt.arg = new Scenes.Drama.Argument(dramaPath, null, null);
							scene_.OnNextScene("Drama", sceneAt);
						}
						else
						{
							scene_.OnNextScene(nextScene);
						}
                        
					}
					else
					{
						scene_.OnNextScene(nextScene);
					}
				}				
			}
			else if (battleModel.BattleType == Peltevex.Game.Battle.Type.Dungeon)
			{
				// A dungeon battle returns to the Dungeon scene with the saved floor context and
				// position data.
				nextScene = "Dungeon";
				Scenes.Dungeon.Argument arg = new Peltevex.Scenes.Dungeon.Argument((int)battleModel.MainSummoner,
				                                                                 (int)battleModel.SubSummoner, 
				                                                                 0, 
				                                                                 0, 
				                                                                 dungeonId, 
				                                                                 dungeonFloor, 
				                                                                 -1, 
				                                                                 false, 
				                                                                 updateStepNum, 
				                                                                 false);
				floorCtx.map_dir = dungeonDir;
				arg.floorCtx = floorCtx;
				// Win only when every enemy in the group is dead; any survivor counts as a loss.
				arg.battleResult = battleModel.EnemyGroup.isAllDead() ? 
					Dungeon.Argument.BattleResult.Win : 
						Dungeon.Argument.BattleResult.Lose;
				arg.socialBattleInfo = socBattleInfo;
				arg.fromBattle = true;
				arg.dungeonBattleType = (int)battleModel.DungeonBattleType;
				arg.SetDrop (true, true);
				sceneAt.arg = arg;
				
				scene_.OnNextScene(nextScene,  sceneAt);
			}
				else if(battleModel.ResponseData.BattleType == Peltevex.Server.Define.Game.BATTLE_TYPE_PVP_DEFENSE_TEST)
			{
				// Briefingまで戻る
				SceneAttribute _old = SceneManager.Peek();
				
				// Unwinds to the briefing screen and goes back to it.
				while( _old.backID.name != "Pvp.Briefing" )
				{
					SceneManager.RemoveLastStack(1);
					_old = SceneManager.Peek();
				}
				SceneManager.BackScene(sceneAt);
			}
			else if(battleModel.BattleType == Peltevex.Game.Battle.Type.Pvp)
			{
				// Pvpまで戻す
				SceneAttribute _old = SceneManager.Peek();
				
				// Unwinds to the Pvp screen and goes back with a fresh Pvp argument.
				while( _old.backID.name != "Pvp" )
				{
					SceneManager.RemoveLastStack(1);
					_old = SceneManager.Peek();
				}
				
				Scenes.Pvp.Argument _argument = new Peltevex.Scenes.Pvp.Argument();
				
				sceneAt.arg = _argument;
				
				SceneManager.BackScene(sceneAt);
			}
			else if(battleModel.BattleType == Peltevex.Game.Battle.Type.Tutorial)
			{
				// The tutorial battle fades into Opening, which is told to continue to Map.
				sceneAt = Peltevex.Sys.Scene.Attribute.NoReturnFade;
				sceneAt.arg = new Scenes.Opening.Argument(
					"Map", new Map.Argument(null, null, 0, 0, false, null, null, true));
				
				scene_.OnNextScene("Opening", sceneAt);
			}
		}
		
		//================================================================================
		private IEnumerator DevilPageSequence(System.Action finish)
		{
			// スキップボタンが表示されるまで待つ
			while (!view_.CanCancel())
			{
				// Polled each frame; the finish callback re-enables page input afterwards.
				yield return null;
			}

			yield return SetInGameTutorialForDevilPage();

            if (finish != null)
            {
                finish();
            }
		}

		//================================================================================
		private IEnumerator SetInGameTutorialForDevilPage()
		{
			if (in_game_tutorial_data == null)
			{
				yield break;
			}
		}

		//================================================================================
		private IEnumerator ItemPageSequence(System.Action finish)
		{
			// Order matters: each step waits for its own dialog before the next starts, and finish
			// re-enables page input only after the auto-play check.
			CheckAgainButton();


			yield return RewardDialogSequence();
			yield return RewardGDDialogSequence();
			yield return MissionRewardSequence();

			yield return OrderClearSequence();

			yield return UpperLimitWarning();

			yield return SecretQuestSequence();
			yield return SetInGameTutorialForItemPage();

			yield return AutoPlayResult();

			if (finish != null)
			{
				finish();
			}
		}

		//================================================================================
		private void CheckAgainButton()
		{
			// 再戦
			bool _visibleAgain = false;

			// Retry is offered only for a quest battle that is not the first clear, not a park
			// battle and not quest category 12 or 16, and only when no page is left.
			if (is_quest_first != true)
			{
				if (battleModel.IsPark || battleModel.QuestCategory == 12 || battleModel.QuestCategory == 16)
				{
				}
				else
				{
					if (battleModel.BattleType == Peltevex.Game.Battle.Type.Quest)
					{
						_visibleAgain = true;
					}
				}
			}

			bool _visibleGachaButton = false;
			if (_visibleAgain)
			{
				int mode = view_.GetNextMode();

				if (mode < 0)
				{
					_visibleGachaButton = true;
				}
			}
			view_.VisibleAgainButton(_visibleGachaButton);

			// リソース表示有無
			if (_visibleGachaButton)
			{
                // Resources are shown only together with the retry button.
                Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Result, view_.transform, TALVORA.uGUI.Layer.Overlay, true);
			}
		}

		//================================================================================
		private IEnumerator RewardDialogSequence()
		{
			// Skipped when there is no first-clear prize. In tutorial 406 the dialog's own close
			// callback does nothing; it is closed by the drama chain, and isDone is set only after
			// the tutorial end is reported.
			if (first_prize != null)
			{
				isDone = false;
				if (in_game_tutorial_data != null &&
				    in_game_tutorial_data.id == 406)// カレイドスコープNO獲得チュートリアル
				{
					first_reward_dialog_ = Game.RewardDialog.View.Create(
						first_prize, (int status) =>
					{
					},
						Game.RewardDialog.View.Type.FirstPrize, "result");
					// Tag used by the tutorial to point at the dialog button; restored to Untagged
					// once drama 003 ends.
					first_reward_dialog_.BtnTrs().tag = "tutorial_tgt_node_0";
					first_reward_dialog_.onLongPressItem = (Peltevex.Http.Prize.SCPrize prize) =>
					{
						if (prize != null)
						{
							var argument = new Peltevex.Scenes.ItemSimple.Argument(prize);
							Peltevex.Sys.Scene.Manager.Add("ItemSimple", argument);
						}
					};
					Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "003", (bool is_skip) =>
					{
						// タグを戻す
						first_reward_dialog_.BtnTrs().tag = "Untagged";

						onCloseDialog(0);
						view_.TutorialFirstPrizeSet("004", true);
						Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "004", (bool isSkip) =>
						{
							view_.TutorialFirstPrizeSet("004", false);
							Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(in_game_tutorial_data.id, false, () =>
							{
								isDone = true;
							});
						});
					});
				}
				else
				{
					first_reward_dialog_ = Game.RewardDialog.View.Create(first_prize, (int status) =>
					{
						onCloseDialog(status);
						isDone = true;
					},
						Game.RewardDialog.View.Type.FirstPrize, "result");
					first_reward_dialog_.onLongPressItem = (Peltevex.Http.Prize.SCPrize prize) =>
					{
						if (prize != null)
						{
							var argument = new Peltevex.Scenes.ItemSimple.Argument(prize);
							Peltevex.Sys.Scene.Manager.Add("ItemSimple", argument);
						}
					};

					// Auto skip closes the dialog after one second unless the player closed it
					// first.
					if (IsDungeonResultAutoSkip)
					{
						StartCoroutine(RewardDialogAutoSkip());
					}
				}
				
				// Waits until the close callback, the drama chain or the auto skip sets isDone.
				while (!isDone)
				{
					yield return null;
				}
			}
		}

		//================================================================================
		private IEnumerator RewardDialogAutoSkip()
		{
			yield return new WaitForSeconds(1);
			// The prize is null when the player already closed the dialog, so the dialog is not
			// destroyed twice.
			if (first_prize != null)
			{
				onCloseDialog(0);
				isDone = true;
			}
		}

		//報酬を受け取った時
		//================================================================================
		private IEnumerator RewardGDDialogSequence()
		{
			if (floor_reward != null)
			{
				isDone = false;
				// The floor-reward dialog also shows the floor number and add_dp.
				floor_reward_dialog_ = Game.RewardDialog.View.CreateAddMsg(floor_reward, (int status) =>
					{
						onCloseRewardGDDialog(status);
						isDone = true;
					},
					   Game.RewardDialog.View.Type.GdFloorReward,
					"result", 0, (int)battleModel.DungeonFloor, add_dp
					);
				floor_reward_dialog_.onLongPressItem = (Peltevex.Http.Prize.SCPrize prize) =>
				{
					if (prize != null)
					{
						var argument = new Peltevex.Scenes.ItemSimple.Argument(prize);
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", argument);
					}
				};

				if (IsDungeonResultAutoSkip)
				{
					StartCoroutine(RewardGDDialogAutoSkip());
				}

				while (!isDone)
				{
					yield return null;
				}
			}
		}

		//================================================================================
		private IEnumerator RewardGDDialogAutoSkip()
		{
			yield return new WaitForSeconds(1);
			// Same guard as the first-prize auto skip, keyed on floor_reward.
			if (floor_reward != null)
			{
				onCloseRewardGDDialog(0);
				isDone = true;
			}
		}

		//ミッション報酬
		//================================================================================
		private IEnumerator MissionRewardSequence()
		{
			if (mission_prize != null)
			{
				isDone = false;
				// Park battles use the park reward layout; others use the mission layout.
				mission_reward_dialog_ = Game.RewardDialog.View.Create(mission_prize, (int status) =>
					{
						onCloseMissionDialog(status);
						isDone = true;
					},
					battleModel.IsPark
							? Game.RewardDialog.View.Type.ParkReward
							: Game.RewardDialog.View.Type.MissionReward, "result");
					
				mission_reward_dialog_.SetMissionText(battleModel.Mission);
				mission_reward_dialog_.onLongPressItem = (Peltevex.Http.Prize.SCPrize prize) =>
				{
					if (prize != null)
					{
						var argument = new Peltevex.Scenes.ItemSimple.Argument(prize);
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", argument);
					}
				};

				if (IsDungeonResultAutoSkip)
				{
					StartCoroutine(MissionRewardDialogAutoSkip());
				}

				while (!isDone)
				{
					yield return null;
				}
			}
		}

		//================================================================================
		private IEnumerator MissionRewardDialogAutoSkip()
		{
			yield return new WaitForSeconds(1);
			// Same guard as the other auto skips, keyed on mission_prize.
			if (mission_prize != null)
			{
				onCloseMissionDialog(0);
				isDone = true;
			}
		}

		//================================================================================
		private void onCloseDialog(int status)
		{
			// Running it a second time does nothing, because the prize is cleared the first time.
			if (first_prize != null)
			{
				Destroy(first_reward_dialog_.gameObject);
				first_prize = null;
			}
		}

		//================================================================================
		private void onCloseMissionDialog(int status)
		{
			if (mission_prize != null)
			{
				Destroy(mission_reward_dialog_.gameObject);
				mission_prize = null;
			}
		}

		//================================================================================
		private void onCloseRewardGDDialog(int status)
		{
			if (floor_reward != null)
			{
				Destroy(floor_reward_dialog_.gameObject);
				floor_reward = null;
			}
		}

		//================================================================================
		private IEnumerator UpperLimitWarning()
		{
			// Skipped during auto play, since AutoPlayResult handles the full-box cases.
			if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
			{
				yield break;
			}

			// 上限となっている箇所の警告をダイアログで出す
			string strWaring = string.Empty;

			// Magatama-full text is added only if magatama can drop; devil-full text only if
			// devils can join. When both apply they are joined by a blank line.
			if (model_.is_magatama_max && battleModel.IsMagatamaDrop)
			{
				strWaring += TALVORA.Text.Manager.GetText("quest_magatama_full");
			}

			if (model_.is_card_max && battleModel.IsDevilTalk)
			{
				if (strWaring != string.Empty)
				{
					strWaring += "\n\n";
				}
				strWaring += TALVORA.Text.Manager.GetText("quest_devil_full");
			}

			if (strWaring != string.Empty)
			{
				// Both the close button and the dialog's own callback end the wait.
				isDone = false;
				// The array holds one element, the centre button.
				Peltevex.Common.UI.Dialog.Button[] btns = new Peltevex.Common.UI.Dialog.Button[1];
				btns[0]
					= Peltevex.Common.UI.Dialog.Button.Close;
				btns[0].onClick = () =>
					{
						isDone = true;
					};

				new Common.UI.Dialog.Control(null,
					strWaring,
					() =>
					{
						isDone = true;
					}, null,
					Common.UI.Dialog.Size.Auto,
					btns);

				while (!isDone)
				{
					yield return null;
				}
			}
		}

		//================================================================================
		private IEnumerator OrderClearSequence()
		{
			// Pops queued orders and waits for their controller's onFinished; with none queued it
			// ends at once.
			bool orderFinished = false;
			// オーダーのチェック
			Peltevex.Http.Mission.SCOrder[] orders = Peltevex.Game.Order.Model.Pop();
			if (orders != null)
			{
				var controller = Peltevex.Game.Order.Control.Create(orders);
				controller.onFinished = () =>
				{
					orderFinished = true;
				};
			}
			else
			{
				orderFinished = true;
			}

			while (!orderFinished)
			{
				yield return null;
			}
		}

		//================================================================================
		private IEnumerator SecretQuestSequence()
		{
			// Reset even when no reveal happens; the later steps do not read isDone.
			isDone = false;

			// シークレットクエスト 出現演出 処理() 
			int next = view_.GetNextMode();
			// The reveal runs only after the last page and only when a secret dungeon was opened.
			if (next < 0 && secretDungeonParam.is_secret_open)
			{
				ViewSecretDungeon.InitParam _param = new ViewSecretDungeon.InitParam(
					secretDungeonParam.secret_devil_id, secretDungeonParam.secret_name);
				ViewSecretDungeon _view = ViewSecretDungeon.Create(_param, view_.GetSecretDungeonRoot());

				// シークレットクエスト解放チュートリアル
				int tutorial_id = 450;
				// If tutorial 450 is pending, the wait ends when the tutorial finishes instead of
				// on a tap.
				if (Context.IsInGameTutorialList(tutorial_id))
				{
					_view.onTutorialStartTiming = () =>
						{
							StartCoroutine(TutorialSecretDungeon(() =>
							{
								isDone = true;
							}));
						};
					while (!isDone)
					{
						yield return null;
					}
				}
				else
				{
					_view.onClickNext = () =>
						{
							isDone = true;
						};
					while (!isDone)
					{
						yield return null;
					}
				}
			}
		}

		//================================================================================
		private IEnumerator TutorialSecretDungeon(System.Action finish)
		{

			// シークレットクエスト解放チュートリアルの設定
			int tutorial_id = 450;
			Peltevex.Http.Tutorial.SCInGameTutorial igt = null;
			bool done = false;
			bool error = false;

			// Fetches the tutorial data from the server. The wait ends on success or on error, and
			// an error calls finish at once so SecretQuestSequence stops waiting.
			Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck(tutorial_id, (Http.Tutorial.IngameTutorialCheckResponse res, int res_code) =>
			{
				if (res_code == 0)
				{
					igt = res.igt;
					done = true;
				}
				else
				{
					error = true;
				}
			});

			while (!done && !error)
			{
				yield return null;
			}

			if (error)
			{
				if (finish != null)
				{
					finish();
				}
				yield break;
			}

			// finish runs only after the drama closes and the tutorial end is reported.
			Peltevex.Game.Drama.ViewOnDrama.Create(igt, "001", (bool is_skip) =>
			{
				Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(tutorial_id, false, () =>
				{
					if (finish != null)
					{
						finish();
					}
				});
			});

		}

		//================================================================================
		private IEnumerator PlayerLevelup(int level)
		{
			// Pauses control and page input until PlayerLevelupDialogReturn restores them.
			scene_.OnStopControl();

			disableNextButton = true;

			// アバラをしばし見せるためのウエイト
			yield return new WaitForSeconds(0.3f);

			// Old limits come from the player info and new ones from model_.user, so the dialog
			// can show both.
			int ap_max_before = Game.PlayerInfo.Model.User.apmx;
			int friend_max_before = Game.PlayerInfo.Model.User.fndmx;

			// レベルアップSE
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.RSLT_LVUP01);

			if(Peltevex.Sys.Vibrator.Player.Enable)
			{
				Peltevex.Sys.Vibrator.Player.Play(1.5f, 0.3f);
			}

			var param = new Game.Player.PlayerLevelupDialogView.InitParam(
				model_.user.lv,
				ap_max_before,
				model_.user.apmx,
				friend_max_before,
				model_.user.fndmx,
				resultInfo.fusion_grade,
				true,
				IsDungeonResultAutoSkip);
			var dialog = Game.Player.PlayerLevelupDialogView.Create(param);
			dialog.onOk = () =>
				{
					// Keeps level rewards at or below the new level. For example, rewards for
					// levels 10, 11 and 12 at new level 11 show 10 and then 11.
					if (resultInfo.level_reward != null && resultInfo.level_reward.Length > 0)
					{
						// 一致するレベルのみ抽出
						System.Collections.Generic.List<Http.Offer.SCLevelReward> rewards =
							new System.Collections.Generic.List<Http.Offer.SCLevelReward>();
						for (int n = 0; n < resultInfo.level_reward.Length; ++n)
						{
							if (resultInfo.level_reward[n].lv <= level)
							{
								rewards.Add(resultInfo.level_reward[n]);
							}
						}
						CreateLevelReward(rewards);
					}
					else
					{
						StartCoroutine(PlayerLevelupDialogReturn());
					}
				};
		}

		//================================================================================
		private void CreateLevelReward(System.Collections.Generic.List<Http.Offer.SCLevelReward> reward_list)
		{
			// Shows rewards one at a time: closing a dialog removes the head of the list and
			// recurses. The empty list ends the chain with PlayerLevelupDialogReturn, and the
			// passed list is changed in place.
			if (reward_list.Count > 0)
			{
				Game.RewardDialog.View rdv = Game.RewardDialog.View.Create(reward_list[0].reward, (int value) =>
					{
						reward_list.RemoveAt(0);
						CreateLevelReward(reward_list);
					},
				    Game.RewardDialog.View.Type.Growup, "result", 0, reward_list[0].lv);
				rdv.onLongPressItem = (Peltevex.Http.Prize.SCPrize prize) =>
				{
					if (prize != null)
					{
						var argument = new Peltevex.Scenes.ItemSimple.Argument(prize);
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", argument);
					}
				};
			}
			else
			{
				StartCoroutine(PlayerLevelupDialogReturn());
			}
		}

		//================================================================================
		private IEnumerator PlayerLevelupDialogReturn()
		{
			// After a one-second pause, restores control and input, then runs the exp-bar callback
			// by hand.
			yield return new WaitForSeconds(1.0f);

			scene_.OnStartControl();
			disableNextButton = false;

			// 召喚士ボイス WinFinishここから
			OnSummonerExpActiveCallback();
		}

		//================================================================================
		private void OnSummonerExpActiveCallback()
		{
			// Clearing the view callback is what lets NextPage advance during tutorial 406.
			SetInGameTutorial(1, true);
			view_.onSummonerExpActiveCallback = null;
		}

		#region Function
		//================================================================================
		private void ShowItemDialog(Peltevex.Http.Prize.SCPrize prize)
		{
			scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize));
		}

		//================================================================================
		private void OnClickFriendOffer(int user_id)
		{
			// Control stays paused until the request returns. A positive code resumes without
			// marking the offer; a null response returns to the title; otherwise the offer is
			// marked and control resumes.
			scene_.OnStopControl();

			connect_.RequestFriendOffer(user_id, (Http.Friend.FriendOfferResponse res, int res_code) =>
			{
				if (res_code > 0)
				{
					scene_.OnStartControl();
					return;
				}

				if (res != null)
				{
					OnClickFriendOfferResponse(res, user_id);
					scene_.OnStartControl();
				}
				else
				{
					Static.ReturnTitle();
				}
			});
		}

		//================================================================================
		private void OnClickFriendOfferResponse(Http.Friend.FriendOfferResponse res, int user_id)
		{
			if (res != null)
			{
				// Marks the user's offer as sent in the view; tutorial 500 then plays its closing
				// drama and reports the end.
				view_.SetFriendOfferDone(user_id);
			}

			if (in_game_tutorial_data != null &&
				in_game_tutorial_data.id == 500) // カレイドスコープ読了チュートリアル
			{
				Peltevex.Game.Drama.ViewOnDrama.Create(in_game_tutorial_data, "002", (bool is_skip) =>
				{
					Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(in_game_tutorial_data.id);
				});
			}
		}
		#endregion

		#region Voice.
		private const string CueSheet = "vo_chr_";
		string cueSheetNameSummoner = string.Empty; // 念の為、必ずうまくアンロードする
		//================================================================================
		public string LoadSummonerVoice(int summoner_id)
		{
			// Returns the summoner's img as the cue sheet name, or an empty string when no
			// summoner is found; OnStart stores it for unloading.
			string name = string.Empty;
			Http.Summoner.SCBD summoner = Context.FindSummoner(summoner_id);
			if (summoner != null)
			{
				name = summoner.img;
				Peltevex.Game.Summoner.Voice.AddCueSheet(summoner.img);
			}
			return name;
		}

		//================================================================================
		public void UnloadSummonerVoice(string name)
		{
			if (!string.IsNullOrEmpty(name))
			{
				Peltevex.Game.Summoner.Voice.RemoveCueSheet(name);
			}
		}
		#endregion // Voice.

		#region Init / Technical.
		//================================================================================
		void Init_Init()
		{
			// オートプレイ中は時間がたったら次の画面へ進む
			if (Peltevex.Game.AutoPlay.Model.isAutoPlay && battleModel.BattleType == Peltevex.Game.Battle.Type.Quest)
			{
				// During auto play of a quest, or with dungeon auto skip, the state machine enters
				// Wait so pages advance without taps.
				mode_.set(State.Wait);
			}
			else if (IsDungeonResultAutoSkip)
			{
				mode_.set(State.Wait);
			}
		}
		//================================================================================
		void Wait_Init()
		{
			// Real time is used, so the delay does not depend on the game's time scale.
			autoTimer = Time.realtimeSinceStartup;
		}
		//================================================================================
		void Wait_Proc()
		{
			// After more than one second, with input enabled, one page is advanced and the state
			// returns to Init, which re-enters Wait while auto still applies. For example, Wait
			// entered at 5.0 s advances on the first frame after 6.0 s.
			if (autoTimer + 1.0f < Time.realtimeSinceStartup && disableNextButton == false)
			{
				if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
				{
					NextPage();
				}
				else if (IsDungeonResultAutoSkip)
				{
					NextPage();
				}
				mode_.set(State.Init);
			}
		}
		//================================================================================
		void Term_Init()
		{
			mode_.set(State.None);
		}

		//================================================================================
		private enum EndState
		{
			/// <summary>
			/// Progress of End, used by NextPage to refuse a second End.
			/// </summary>
			None,
			EndStart,
			End,
		}

		//================================================================================
		private enum State
		{
			/// <summary>
			/// States of mode_; Init and Wait give the one-second auto-advance loop.
			/// </summary>
			None,
			Init,
			Wait,
			Term
		}

		//================================================================================
		// 本当はこれが動けば一番楽だけど動かないのでOnOverrideStart/OnOverrideDestroyで代用
		void Awake()
		{
			// mode_ must exist before StartControl sets the Init state.
			mode_ = Mode.create<State>(this);
			mode_.set(State.None);
		}
		//================================================================================
		void Start()
		{
		}
		//================================================================================
		void Update()
		{
			// Drives the current state's handlers each frame.
			mode_.proc();
		}

		//================================================================================
		void OnDestroy()
		{
			// Drops references to the result and battle data when the component is destroyed.
			this.resultInfo = null;
			this.battleModel = null;
		}
		#endregion // Init / Technical.
	}
}
