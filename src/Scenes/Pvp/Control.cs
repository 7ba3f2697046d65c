/*
 * Drives the Pvp screen: Awake creates the Mode state machine and each Update steps it. OnStart
 * builds the view, info panel and back button once, then enters Wait, while StartControl and
 * StopControl wire and clear the view's callbacks. Tab data goes through RequestServer, which asks
 * the server through Connect only when the model's cached entry is missing or flagged for reload,
 * then stores the reply and its igt in the model and runs SetInGameTutorial. Battle and deck
 * buttons stop control, fetch party data, pass a Backable attribute to the next scene, and restart
 * control from the reply callback. Tutorial steps are chosen by model_.igt.id and played as drama
 * views whose callbacks move to the next step.
 */
using System;
using System.Collections;
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using TALVORA.Http;
using TALVORA.Text;
namespace Peltevex.Scenes.Pvp
{
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// States for mode_; the methods below follow a Name_Init / Name_Proc pattern, and only
        /// Term_Init does any work.
        /// </summary>
        enum State
        {
            None,
            Init,
            Wait,
            Term,
        }

        Scene scene_;
        Model model_;
        View view_;
        Common.UI.InfoView infoView_;
        Common.UI.ButtonBack btnBack_;
        /// <summary>
        /// Every server request made by this control goes through this one Connect instance,
        /// created along with the component.
        /// </summary>
        Connect connect_ = new Connect();
        /// <summary>
        /// Stays true until StartControl first runs; while it is true, StopControl returns at once
        /// because no callbacks have been wired yet.
        /// </summary>
        bool isFirst = true;

        Mode mode_;

        /// <summary>
        /// Last index reported by the view's onChangeTab, cast back to View.Tab when the tab
        /// changes.
        /// </summary>
        int tabIdx;

        void Init_Init()
        {
        }

        void Wait_Init()
        {
        }

        void Wait_Proc()
        {
        }

        /// <summary>
        /// Entering Term hands off to the next scene, then puts the machine back in None so no
        /// further state work is done.
        /// </summary>
        void Term_Init()
        {
            scene_.OnNextScene();
            mode_.set(State.None);
        }

        void Awake()
        {
            // The Mode must exist before the first Update, because Update calls mode_.proc() with
            // no null check; in Unity, Awake runs before any Update.
            mode_ = Mode.create<State>(this);

            mode_.set(State.None);
        }

        void Start()
        {

        }

        void Update()
        {
            // Runs the handler for the current state once per frame.
            mode_.proc();
        }

        void OnDestroy()
        {
        }

        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The main menu and chat are opened on every OnStart, even when the view already
            // exists.
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);
            Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            // view_ is null only on the first OnStart; later calls skip the build and keep the
            // model's current tab.
            if (view_ == null)
            {
                // The model picks the start tab and also makes it current before the view is
                // built, so View.Create and the info panel both work from the same tab.
                model_.SetStartTab();
                View.Tab tab = model_.StartTab;

                model_.SetCurrentTab(tab);

                // RequestServer is handed to the view, so loads the view asks for go through the
                // same caching and the same control stop and restart as the code below.
                view_ = View.Create(tab, model_, RequestServer);

                CreateInfoPanel(tab);


                btnBack_ = Common.UI.ButtonBack.Create(view_.transform);

                // Wait is entered only after the view and back button exist.
                mode_.set(State.Wait);

                // This Map-type resource view is created only once, under this component. The
                // Pvp-type view further down is created under the view on every OnStart.
                Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Map, transform, Layer.Overlay);
                // A tutorial step may already be waiting in the model when the screen is first
                // built.
                SetInGameTutorial();
            }

            Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Pvp, view_.transform, Layer.Overlay);
        }

        public void StartControl()
        {
            // On the first start with pending server messages, the messages are shown one by one
            // and control is restarted once they close; callbacks are wired only on that second
            // pass. isFirst is cleared on the first pass either way.
            if (isFirst && IsDialogMessages())
            {
                isFirst = false;

                StartCoroutine(DialogMessages(() =>
                {
                    scene_.OnStartControl();
                }));

                return;
            }

            isFirst = false;

            // From here on, wiring happens either on the second pass after the messages close, or
            // on the first pass when no messages are waiting.
            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };

            // A tab press keeps the model's current ranking type and passes force as true to the
            // model.
            view_.onChangeTab = (idx) =>
            {
                tabIdx = idx;
                ChangeTab((View.Tab)tabIdx, model_.RankingType, true);
            };
            // Closing the reward list restarts control through the scene.
            view_.onClickRewardList = () =>
            {
                RewardDlg.RewardDlgView.Create(model_.Pvp).onClosed = () =>
                {
                    scene_.OnStartControl();
                };
            };
            // The exchange scene is opened as backable, with an argument that marks Pvp as the
            // scene it came from.
            view_.onClickPvpShop = () =>
            {
                Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;
                attribute.arg = new Exchange.Argument(Exchange.Scene.SceneType.Pvp);
                scene_.OnNextScene("Exchange", attribute);
            };
            view_.onClickReload = OnReloadDialog;

            view_.onClickDefenseDeck = OnClickDefenseDeck;

            // Choosing a ranking mode switches to the Ranking tab with that type. Unlike a tab
            // press, force is not passed.
            view_.onClickRankingMode = (rankingType) =>
            {
                ChangeTab(View.Tab.Ranking, rankingType);
            };

            view_.onClickOtherSummoner = (_smn, _name) =>
            {
                // A press on an empty summoner entry is ignored.
                if (_smn == null)
                {
                    return;
                }

                scene_.OnAddScene("SummonerSimple", new SummonerSimple.Argument(_smn, _name));
            };

            view_.onClickDevil = (user_id, _devil) =>
            {
                // On the History ranking, the devil is opened from its own data. Elsewhere it is
                // opened by user_id and the devil's uniq, but only when user_id is 0 or more; a
                // negative id outside History does nothing.
                if (model_.CurrentTab == View.Tab.Ranking && model_.RankingType == View.RankingType.History)
                {
                    scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(_devil, false, false, 0, false, false, false, true, true));
                }
                else if (user_id >= 0)
                {
                    scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(user_id, _devil.uniq, false, false, true, true));
                }
            };

            view_.onClickFightBattle = OnClickFightBattle;

            view_.onClickRivalBattle = OnClickRivalBattle;

            view_.onClickLogBattle = OnClickLogBattle;

            view_.onClickChallengedParty = OnClickChallengedParty;

            view_.onClickVictoriesInfo = (win) =>
            {
                WinsDlg.WinsDlgView.Create(win);
            };

            // Menu and chat input are turned back on only after the view callbacks are in place.
            Game.MainMenu.Control.Start();
            Game.Chat.Control.EnableControl();

            // The review prompt is one-shot: the flag is cleared on the model right after opening,
            // so the same Pvp data does not show it again.
            if (model_.Pvp.is_review == true)
            {                
                Common.Review.Open();
                model_.Pvp.is_review = false;
            }
        }

        public void StopControl()
        {
            // Before the first StartControl there is nothing to clear.
            if (isFirst)
            {
                return;
            }

            // Clearing these callbacks makes view presses do nothing while a request or another
            // scene is running.
            btnBack_.onClick = null;

            view_.onChangeTab = null;
            view_.onClickRewardList = null;
            view_.onClickPvpShop = null;
            view_.onClickReload = null;

            view_.onClickDefenseDeck = null;

            view_.onClickRankingMode = null;

            view_.onClickFightBattle = null;
            view_.onClickRivalBattle = null;
            view_.onClickLogBattle = null;

            Game.MainMenu.Control.Stop();
            Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {

        }

        /// <summary>
        /// Loads the data for one tab. When isSceneChange is false, control is stopped for the
        /// duration and restarted inside finish, before finishAction runs. sub is the opponent
        /// request argument for the Pvp tab and the ranking type for the Ranking tab. For example,
        /// Ranking with sub = (int)SeasonMiddle leads to ConnectSeasonRanking(SeasonMiddle, 11, 50,
        /// finish).
        /// </summary>
        public void RequestServer(View.Tab tab, int sub, Action<bool> finishAction, bool isSceneChange)
        {
            if (!isSceneChange)
            {
                scene_.OnStopControl();
            }

            // The branches report through finish, so the restart (when it applies) always comes
            // before the caller's callback sees the bool result.
            Action<bool> finish = (res) =>
            {
                if (!isSceneChange)
                {
                    scene_.OnStartControl();
                }

                finishAction?.Invoke(res);
            };

            switch (tab)
            {
                case View.Tab.Pvp:
                    // A fetch happens only when no opponent is cached or OpponentUpdate has set
                    // OpponentReload. The flag is cleared before the request, so each set flag
                    // causes one reload.
                    if (model_.Opponent == null ||
                        model_.OpponentReload)
                    {
                        model_.OpponentReload = false;

                        connect_.RequestPvpOpponentGet(sub, (_res, res_code) =>
                        {
                            // Any positive result code is a failure: false is reported and the
                            // cached model is left as it was.
                            if (res_code > 0)
                            {
                                finish(false);
                                return;
                            }

                            // A null reply clears Opponent and igt, so the next call to this
                            // branch fetches again.
                            if (_res != null)
                            {
                                model_.Opponent = _res;
                                model_.SetIgt(_res.igt);

                                // view_ can still be null at this point, so the victories panel is
                                // refreshed only once the view exists.
                                if (view_ != null &&
                                    model_.Opponent != null)
                                {
                                    view_.ReloadVictoriesView(model_.Opponent.win_times, model_.Opponent.win_bonus_end_ts);
                                }
                            }
                            else
                            {
                                model_.Opponent = null;
                                model_.SetIgt(null);
                            }

                            // The result is reported before the tutorial check, so any drama
                            // opened by SetInGameTutorial comes after control has been restarted.
                            finish?.Invoke(_res != null);
                            SetInGameTutorial();
                        });
                    }
                    else
                    {
                        // On a cache hit, control is restarted here, as in the Rival and Log
                        // branches.
                        finish?.Invoke(true);
                    }
                    break;
                case View.Tab.Rival:
                    // Rival data is cached until the model's Rival is null again; there is no
                    // reload flag for it.
                    if (model_.Rival == null)
                    {
                        connect_.RequestPvpRivalGet((_res, res_code) =>
                        {
                            if (res_code > 0)
                            {
                                finish(false);
                                return;
                            }

                            if (_res != null)
                            {
                                model_.Rival = _res;
                                model_.SetIgt(_res.igt);
                            }
                            else
                            {
                                model_.Rival = null;
                                model_.SetIgt(null);
                            }

                            finish?.Invoke(_res != null);
                            SetInGameTutorial();
                        });
                    }
                    else
                    {
                        finish?.Invoke(true);
                    }
                    break;
                case View.Tab.Log:
                    // Log data follows the same fetch-once rule as Rival.
                    if (model_.Log == null)
                    {
                        connect_.RequestPvpLogGet((_res, res_code) =>
                        {
                            if (res_code > 0)
                            {
                                finish(false);
                                return;
                            }

                            if (_res != null)
                            {
                                model_.Log = _res;
                                model_.SetIgt(_res.igt);
                            }
                            else
                            {
                                model_.Log = null;
                                model_.SetIgt(null);
                            }

                            finish?.Invoke(_res != null);
                            SetInGameTutorial();
                        });
                    }
                    else
                    {
                        finish?.Invoke(true);
                    }
                    break;
                case View.Tab.Ranking:
                    // The season ranking pages cover ranks 1-10, 11-50 and 51-100, each cached in
                    // seasonRanking under its type value. These calls get finish, so control is
                    // restarted for them.
                    var type = (View.RankingType)sub;

                    switch (type)
                    {
                        case View.RankingType.SeasonHigh:
                            ConnectSeasonRanking(type, 1, 10, finish);
                            break;
                        case View.RankingType.SeasonMiddle:
                            ConnectSeasonRanking(type, 11, 50, finish);
                            break;
                        case View.RankingType.SeasonLow:
                            ConnectSeasonRanking(type, 51, 100, finish);
                            break;

                        case View.RankingType.History:
                            // History ranking is fetched once. Unlike the other tabs, its reply
                            // does not update the model's igt.
                            if (model_.HistoryRanking == null)
                            {
                                connect_.RequestPvpHistoryRankingGet((_res, res_code) =>
                                {
                                    if (res_code > 0)
                                    {
                                        finish(false);
                                        return;
                                    }

                                    if (_res != null)
                                    {
                                        model_.HistoryRanking = _res;
                                    }
                                    else
                                    {
                                        model_.HistoryRanking = null;
                                    }

                                    finish?.Invoke(_res != null);
                                    SetInGameTutorial();
                                });
                            }
                            else
                            {
                                finish?.Invoke(true);
                            }
                            break;
                    }
                    break;
                default:
                    // A tab with no branch reports false, which still restarts control when
                    // isSceneChange is false.
                    finish?.Invoke(false);
                    break;
            }
        }

        /// <summary>
        /// Asks the model to make the tab current. Only when SetCurrentTab returns true (held in
        /// isSame) is the view redrawn and the info panel text refreshed.
        /// </summary>
        void ChangeTab(View.Tab tab, View.RankingType ranking = View.RankingType.None, bool force = false)
        {
            bool isSame = model_.SetCurrentTab(tab, ranking, force);

            if (isSame)
            {
                view_.Change(tab, model_);

                CreateInfoPanel(tab);
            }
        }

        /// <summary>
        /// Maps a tab to its info text key; a tab with no key leaves the panel untouched. The panel
        /// is created once, and after that only its text is replaced.
        /// </summary>
        void CreateInfoPanel(View.Tab tab)
        {
            string textKey = null;
            switch (tab)
            {
                case View.Tab.Pvp:
                    textKey = "pvp_info_pvp";
                    break;
                case View.Tab.Rival:
                    textKey = "pvp_info_rival";
                    break;
                case View.Tab.Log:
                    textKey = "pvp_info_log";
                    break;
                case View.Tab.Ranking:
                    textKey = "pvp_info_ranking";
                    break;


            }

            if (textKey != null)
            {
                string text = TALVORA.Text.Manager.GetText(textKey);

                if (infoView_ != null)
                {
                    infoView_.UpdateText(text);
                }
                else
                {
                    infoView_ = Common.UI.InfoView.Create(text, "pvp");
                }
            }
        }

        /// <summary>
        /// Each cache slot is indexed by the ranking type's value, and rank bounds are passed
        /// through as given. An error clears the slot. A null reply leaves it null, so the page is
        /// requested again next time.
        /// </summary>
        void ConnectSeasonRanking(View.RankingType type, int get_rank_start, int get_rank_end, Action<bool> finishAction)
        {
            if (model_.seasonRanking[(int)type] == null)
            {
                connect_.RequestPvpSeasonRankingGet(get_rank_start, get_rank_end, (_res, res_code) =>
                {
                    if (res_code > 0)
                    {
                        model_.seasonRanking[(int)type] = null;
                        finishAction?.Invoke(false);
                        return;
                    }

                    if (_res != null)
                    {
                        model_.seasonRanking[(int)type] = _res;

                        model_.SetIgt(_res.igt);
                    }

                    finishAction?.Invoke(_res != null);
                    SetInGameTutorial();
                });
            }
            else
            {
                finishAction?.Invoke(true);
            }
        }

        /// <summary>
        /// Stops control and fetches the defense party. On success it loads the player's devils
        /// into the DevilList model and changes to Pvp.Defense through Sys.Scene.Manager rather
        /// than scene_. A null reply returns to the title. Every reply path restarts control.
        /// </summary>
        void OnClickDefenseDeck()
        {
            scene_.OnStopControl();

            connect_.RequestPvpDefenseParty((_res, res_code) =>
            {
                if (res_code > 0)
                {
                    scene_.OnStartControl();
                    return;
                }

                if (_res != null)
                {
                    Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);

                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;
                    // The single party is wrapped in a one-element array because Defense.Argument
                    // reads parties[0].
                    Defense.Argument arg = new Defense.Argument(model_.Pvp.user, _res.summoners, new Http.Party.SCParty[] { _res.party }, model_.igt);
                    // The current tab and scroll position go along with the argument.
                    arg.type = (int)model_.CurrentTab;
                    arg.normalizePos = view_.GetScrollPosition();
                    attribute.arg = arg;

                    Sys.Scene.Manager.Change("Pvp.Defense", attribute);
                }
                else
                {
                    Common.Static.ReturnTitle();
                }

                scene_.OnStartControl();
            });
        }

        /// <summary>
        /// If use_point is greater than User.pp, only the recover selection opens. For example,
        /// use_point 5 against pp 3 opens it and sends no request.
        /// </summary>
        void OnClickFightBattle(Http.Pvp.SCOpponent opponent)
        {
            bool isPointEnoughP = opponent.use_point <= Game.PlayerInfo.Model.User.pp;
            if (isPointEnoughP == false)
            {
                Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Pp);
                return;
            }

            scene_.OnStopControl();

            // Fetches the player's party, then opens Briefing against this opponent with the
            // current scroll position. The win bonus is taken from the cached model_.Opponent.
            connect_.RequestParty(0, 0, (_res, _res_code) =>
            {
                if (_res_code > 0)
                {
                    scene_.OnStartControl();
                    return;
                }

                if (_res != null)
                {
                    Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);

                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;

                    float normarizePos = view_.GetScrollPosition();
                    Pvp.Briefing.Argument arg = new Pvp.Briefing.Argument(model_.Pvp.user, _res, opponent, model_.igt, normarizePos);
                    arg.SetWinBonus(model_.Opponent.win_times, model_.Opponent.win_bonus_end_ts);
                    attribute.arg = arg;

                    scene_.OnNextScene("Pvp.Briefing", attribute);
                }

                // Control is restarted after a scene change is queued, and also after a null
                // reply.
                scene_.OnStartControl();
            });
        }

        /// <summary>
        /// Same flow as OnClickFightBattle, but against a rival and with no win bonus.
        /// </summary>
        void OnClickRivalBattle(Http.Pvp.SCRival rival)
        {
            bool isPointEnoughP = rival.use_point <= Game.PlayerInfo.Model.User.pp;
            if (isPointEnoughP == false)
            {
                Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Pp);
                return;
            }

            scene_.OnStopControl();

            connect_.RequestParty(0, 0, (_res, _res_code) =>
            {
                if (_res_code > 0)
                {
                    scene_.OnStartControl();
                    return;
                }

                if (_res != null)
                {
                    Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);

                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;

                    float normarizePos = view_.GetScrollPosition();
                    Pvp.Briefing.Argument arg = new Pvp.Briefing.Argument(model_.Pvp.user, _res, rival, model_.igt, normarizePos);
                    attribute.arg = arg;

                    scene_.OnNextScene("Pvp.Briefing", attribute);
                }

                scene_.OnStartControl();
            });
        }

        /// <summary>
        /// Same flow as OnClickFightBattle, but with a log entry as the target and with no win
        /// bonus.
        /// </summary>
        void OnClickLogBattle(Http.Pvp.SCLog log)
        {
            bool isPointEnoughP = log.use_point <= Game.PlayerInfo.Model.User.pp;
            if (isPointEnoughP == false)
            {
                Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Pp);
                return;
            }

            scene_.OnStopControl();

            connect_.RequestParty(0, 0, (_res, _res_code) =>
            {
                if (_res_code > 0)
                {
                    scene_.OnStartControl();
                    return;
                }

                if (_res != null)
                {
                    Game.DevilList.Model.SetOwnDevils(_res.devils, _res.devil_max);

                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;

                    float normarizePos = view_.GetScrollPosition();
                    Pvp.Briefing.Argument arg = new Pvp.Briefing.Argument(model_.Pvp.user, _res, log, model_.igt, normarizePos);
                    attribute.arg = arg;

                    scene_.OnNextScene("Pvp.Briefing", attribute);
                }

                scene_.OnStartControl();
            });
        }

        /// <summary>
        /// There is no point check here. This fetches the party behind the log entry by its uniq_id
        /// and opens ChallengedParty with a Result holding the current tab and scroll position.
        /// </summary>
        void OnClickChallengedParty(Http.Pvp.SCLog log)
        {
            scene_.OnStopControl();

            connect_.RequestPvpLogPartyGet(log.uniq_id, (_res, res_code) =>
            {
                if (res_code > 0)
                {
                    scene_.OnStartControl();
                    return;
                }

                if (_res != null)
                {
                    ChallengedParty.Result result = new ChallengedParty.Result();
                    result.type = (int)model_.CurrentTab;
                    result.normalizePos = view_.GetScrollPosition();

                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;
                    ChallengedParty.Argument arg = new ChallengedParty.Argument(_res.devils, _res.summoner, log.user.name, result);
                    attribute.arg = arg;
                    scene_.OnNextScene("Pvp.ChallengedParty", attribute);
                }

                scene_.OnStartControl();
            });
        }

        /// <summary>
        /// Nothing happens until both igt and the view exist. The step is chosen by igt.id, and
        /// each case shows a drama by its suffix.
        /// </summary>
        void SetInGameTutorial()
        {
            if (model_.igt == null || view_ == null)
            {
                return;
            }

            switch (model_.igt.id)
            {
                case 460:
                    // The igt_pvp01 counter splits this step. The first call marks the rival tab,
                    // shows "001" and then switches the view to tab index 1. Later calls show
                    // "002" and then start a battle with the first rival entry, if the rival list
                    // is loaded.
                    if (model_.igt_pvp01 == 0)
                    {
                        model_.igt_pvp01++;
                        view_.SetTutorialArenaRivalTab(true);
                        Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                        {
                            view_.SetTutorialArenaRivalTab(false);
                            view_.IgtChangeTab(1);
                        });
                    }
                    else
                    {
                        view_.SetTutorialArena(true);
                        Game.Drama.ViewOnDrama.Create(model_.igt, "002", (bool is_skip) =>
                        {
                            view_.SetTutorialArena(false);
                            if (model_.Rival != null &&
                                model_.Rival.list != null)
                            {
                                OnClickRivalBattle(model_.Rival.list[0]);
                            }
                        });
                    }
                    break;
                case 462:
                    // The formation mark is set on every call. The drama and the deck screen
                    // follow only while the static igt_defense_party_suffix is 0, and setting it
                    // to 1 first keeps the drama from repeating. The Defense control later sets it
                    // to 2 or 4.
                    view_.SetTutorialArenaDefenseFormation(true);
                    if (Model.igt_defense_party_suffix == 0)
                    {
                        Model.igt_defense_party_suffix = 1;
                        Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                        {
                            view_.SetTutorialArenaDefenseFormation(false);
                            OnClickDefenseDeck();
                        });
                    }
                    break;
                case 463:
                    view_.SetTutorialArenaBattleTab(true);
                    // These cases end the tutorial once the drama closes, passing the skip flag,
                    // and reset the model's igt.
                    Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                    {
                        view_.SetTutorialArenaBattleTab(false);
                        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
                        model_.ResetIgt();
                    });
                    break;
                case 464:
                    Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                    {
                        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
                        model_.ResetIgt();
                    });
                    break;
                case 465:
                    Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                    {
                        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
                        model_.ResetIgt();
                    });
                    break;
                case 466:
                    view_.SetTutorialArenaRankingTab(true);
                    Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                    {
                        view_.SetTutorialArenaRankingTab(false);
                        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
                        model_.ResetIgt();
                    });
                    break;
                case 501:
                    Game.Drama.ViewOnDrama.Create(model_.igt, "001", (bool is_skip) =>
                    {
                        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
                        model_.ResetIgt();
                    });
                    break;
            }

        }

        /// <summary>
        /// A paid update checks update_point against User.cp; if the cost is greater, only the cp
        /// buy screen opens (for example, 50 against 30). The price is copied before the request
        /// because the reply replaces model_.Opponent. cp is subtracted only when the new opponent
        /// reports is_pay_updated.
        /// </summary>
        void OpponentUpdate(bool isPay)
        {
            int update_point = 0;

            if (isPay)
            {
                update_point = model_.Opponent.update_point;

                if (model_.Opponent.update_point > Game.PlayerInfo.Model.User.cp)
                {
                    Game.Recover.Control.Create(Game.Recover.Control.State.CpBuySelect, Game.Recover.View.Type.None);
                    return;
                }
            }

            scene_.OnStopControl();

            // This flag makes the Pvp branch of RequestServer skip the cached opponent. sub 1 and
            // isSceneChange false are then passed.
            model_.OpponentReload = true;
            RequestServer(View.Tab.Pvp, 1, (res) =>
            {
                if (res)
                {
                    // On success the Pvp tab is forced to redraw with the new opponent.
                    ChangeTab(View.Tab.Pvp, View.RankingType.None, true);

                    if (isPay && model_.Opponent.is_pay_updated)
                    {
                        Game.PlayerInfo.Model.SubCp(update_point);
                        new Common.UI.Dialog.Control(string.Empty, TALVORA.Text.Manager.GetText("pvp_reload_pay_updated"), () =>
                        {
                            scene_.OnStartControl();
                        }, d =>
                        {
                            scene_.OnStartControl();
                        }, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
                    }
                }
                scene_.OnStartControl();

            }, false);
        }

        bool IsDialogMessages()
        {
            // True when the Pvp data carries at least one message to show.
            return model_.Pvp.dialog_mes.Length > 0;
        }

        /// <summary>
        /// Shows the messages in order, one dialog at a time. It checks once per frame until either
        /// dialog callback sets isDone, then calls finish after the last message.
        /// </summary>
        IEnumerator DialogMessages(Action finish)
        {
            foreach (string msg in model_.Pvp.dialog_mes)
            {
                bool isDone = false;

                new Common.UI.Dialog.Control(string.Empty, msg, () =>
                {
                    isDone = true;
                }, d =>
                {
                    isDone = true;
                }, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Close);

                while (!isDone)
                {
                    yield return null;
                }
            }

            finish?.Invoke();
        }

        void OnReloadDialog()
        {
            // OK starts a free reload and the paid button starts a paid one. onClosedToFreeDailog
            // opens this dialog again, built from the opponent currently in the model.
            var dlg = ReloadDlg.ReloadDlgView.Create(model_.Opponent);
            dlg.onOk = () =>
            {

                OpponentUpdate(false);
            };
            dlg.onOkWithPay = () =>
            {
                OpponentUpdate(true);
            };
            dlg.onClosedToFreeDailog = () =>
            {
                OnReloadDialog();
            };
        }
    }
}
