/*
 * Runs the summoner detail screen: it builds the view once, hooks the view's events to handlers
 * while the screen has control, and unhooks them again whenever the view is rebuilt or a request
 * or dialog is pending. Tab changes and summoner switches go through ChangeTab. For the Awaken and
 * Desc tabs it first fills the model's caches from the server and then rebuilds the view through
 * ChangeView. Learning a skill goes through a confirmation dialog, a server request, a model
 * update and a learn effect before control returns. A random voice from the current summoner's cue
 * sheet plays after the character loads, and scene control restarts once it has played.
 */
using System;

namespace Peltevex.Scenes.Summoner
{
    public class Control : UnityEngine.MonoBehaviour
    {
        private Scene scene_;
        private Model model_;

        /// <summary>
        /// Filled with the current party index, summoner list and scroll position when leaving,
        /// either by the back button or by the back key.
        /// </summary>
        private Result result_;

        private View view_;
        private Peltevex.Common.UI.ButtonBack btnBack_;

        private Connect connect_;

        /// <summary>
        /// Becomes true on the first StartControl call; PlayRandomVoiceWait_ waits on it so no
        /// voice plays before the view has faded in.
        /// </summary>
        private bool isInitOnStart;

        /// <summary>
        /// Tab last chosen by the user; ChangeTab and LearnSkillEffect rebuild the view for this
        /// tab.
        /// </summary>
        private View.Tab tab;

        /// <summary>
        /// Holds the most recently started voice coroutine; each new PlayRandomVoice or
        /// PlayRandomVoiceWait call replaces it.
        /// </summary>
        System.Collections.IEnumerator enumeratorPlayRandomVoice;

        static System.Action hme;

        public void OnInit()
        {
        }

        /// <summary>
        /// Loads the current summoner's voice cue sheet, then creates the background, menus, chat
        /// and view only if no view exists yet, so a repeated OnStart only updates connect_ and the
        /// cue sheet.
        /// </summary>
        public void OnStart(Connect connect)
        {
            connect_ = connect;

            Peltevex.Sys.Sound.Voice.Player.AddCueSheet(model_.VoiceCueSheetName);
            if (view_ == null)
            {
                Peltevex.Game.Party.BG.Create();
                Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.Party);
                Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);

                // PlayRandomVoiceWait is handed to the view as its voice callback; it delays the
                // voice until StartControl has run.
                view_ = View.Create(model_.Summoners, model_.PartyIndex, model_.startTab, model_, PlayRandomVoiceWait);

                btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
                Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("summoner_info"), "summoner");

                // Runs tutorial step "002" only when model_.igt is set with id 220; otherwise it
                // does nothing.
                TutorialSet("002");
            }
        }

        /// <summary>
        /// Called each time control is granted. The fade-in and tab setup happen only on the first
        /// call, and every call re-attaches all handlers that StopControl cleared.
        /// </summary>
        public void StartControl()
        {
            if (!isInitOnStart)
            {
                isInitOnStart = true;
                tab = model_.startTab;
                view_.FadeIn();
            }

            btnBack_.onClick = (() =>
            {
                result_.partyIndex = model_.PartyIndex;
                result_.summoners = model_.Summoners;
                result_.scrollPos = model_.scrollPos;
                scene_.OnBackScene();
            });

            // Wraps from the first summoner to the last: with 4 summoners, an incoming index of -1
            // becomes 3. VoiceCueSheetName is read once before and once after PartyIndex changes,
            // so if it depends on the index, the old sheet is dropped and the new one loaded.
            view_.onShiftBack = ((idx) =>
            {
                Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(model_.VoiceCueSheetName);
                if (idx < 0)
                {
                    idx = model_.Summoners.Length - 1;
                }
                model_.PartyIndex = idx;
                Peltevex.Sys.Sound.Voice.Player.AddCueSheet(model_.VoiceCueSheetName);

                ChangeTab();
            });

            // Wraps from the last summoner to the first: with 4 summoners, an incoming index of 4
            // becomes 0.
            view_.onShiftNext = ((idx) =>
            {
                Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(model_.VoiceCueSheetName);
                if (idx >= model_.Summoners.Length)
                {
                    idx = 0;
                }
                model_.PartyIndex = idx;
                Peltevex.Sys.Sound.Voice.Player.AddCueSheet(model_.VoiceCueSheetName);

                ChangeTab();
            });

            view_.onChangeTab = ((_tab) =>
            {
                tab = _tab;
                ChangeTab();
            });
            view_.EnableTab(true);

            view_.onClickCV = (PlayRandomVoice);
            // onCharaLoaded is not cleared in StopControl, only in OnEnd, so a character load
            // during a rebuild can still start a voice.
            view_.onCharaLoaded = (PlayRandomVoice);

            view_.onLearnSp = ((skill, summonerUniqId, itemSpView) =>
            {
                LearnSkill(skill, summonerUniqId, itemSpView);
            });

            // Builds a transition with id 21 whose parameters are the quest id and the dungeon id
            // as strings, then stores the summoner index in model_.arg.partyIndex.
            view_.onGoQuest = ((awakenInfo, currentSummonerIdx) =>
            {
                Peltevex.Http.Game.SCTransition transition = new Peltevex.Http.Game.SCTransition();
                transition.id = 21;
                transition.param = new string[2];
                transition.param[0] = awakenInfo.quest_id.ToString();
                transition.param[1] = awakenInfo.dungeon_id.ToString();
                Peltevex.Game.Transition.Change(transition);

                model_.arg.partyIndex = currentSummonerIdx;
            });

            view_.onGoSociety = ((awakenInfo, currentSummonerIdx) =>
            {
                Peltevex.Http.Game.SCTransition transition = new Peltevex.Http.Game.SCTransition();
                transition.id = 58;
                Peltevex.Game.Transition.Change(transition);

                model_.arg.partyIndex = currentSummonerIdx;
            });

            view_.onSkillClick = ((smnSkill) =>
            {
                Peltevex.Http.SummonerSkill.SCBD bdSkill = Peltevex.Common.Context.FindSummonerSkill(smnSkill.id);
                if (bdSkill != null)
                {
                    scene_.OnAddScene("SummonerSkillSimple", new Peltevex.Scenes.SummonerSkillSimple.Argument(smnSkill, bdSkill));
                }
            });

            Peltevex.Game.MainMenu.Control.Start();
            Peltevex.Game.Chat.Control.EnableControl();
        }
        /// <summary>
        /// Detaches the handlers that StartControl attached and disables the tabs, menu and chat
        /// input. ChangeView calls it before every rebuild.
        /// </summary>
        public void StopControl()
        {
            btnBack_.onClick = null;

            view_.onShiftBack = null;
            view_.onShiftNext = null;
            view_.onChangeTab = null;
            view_.EnableTab(false);

            view_.onClickCV = null;

            view_.onLearnSp = null;

            view_.onGoQuest = null;
            view_.onGoSociety = null;

            Peltevex.Game.MainMenu.Control.Stop();
            Peltevex.Game.Chat.Control.DisableControl();
        }
        /// <summary>
        /// Clears the load callback and the stored coroutine reference and unloads the current cue
        /// sheet.
        /// </summary>
        public void OnEnd()
        {
            view_.onCharaLoaded = null;
            enumeratorPlayRandomVoice = null;
            Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(model_.VoiceCueSheetName);
        }

        /// <summary>
        /// Returns false while this component is disabled. Otherwise it records the same result the
        /// back button records, but leaves the scene change to the caller.
        /// </summary>
        public bool OnBackKey()
        {
            if (enabled == false) return false;

            result_.partyIndex = model_.PartyIndex;
            result_.summoners = model_.Summoners;
            result_.scrollPos = model_.scrollPos;

            return true;
        }

        /// <summary>
        /// Skill rebuilds at once. Awaken and Desc rebuild only after their data is cached, keyed
        /// by summoner.uniq for Awaken and summoner.id for Desc. Any other tab value does nothing.
        /// </summary>
        private void ChangeTab()
        {
            if (tab == View.Tab.Skill)
            {
                ChangeView(model_.Summoners, model_.PartyIndex, tab, model_);
            }
            else if (tab == View.Tab.Awaken)
            {
                Peltevex.Http.Summoner.SCSummoner summoner = model_.Summoners[model_.PartyIndex];

                if (!model_.AwakenInfoCache.ContainsKey(summoner.uniq))
                {
                    // Control is stopped while the request is pending; the rebuild path restarts
                    // it once the view finishes setup.
                    scene_.OnStopControl();
                    connect_.RequestSummonerAwakenInfo(summoner.uniq, (res, res_code) =>
                    {
                        // A positive result code returns without touching the cache, and control
                        // is not restarted here. A null response with a non-positive code sends
                        // the game back to the title.
                        if (res_code > 0)
                        {
                            return;
                        }

                        if (res == null)
                        {
                            Peltevex.Common.Static.ReturnTitle();
                            return;
                        }

                        model_.AwakenInfoCache[summoner.uniq] = res;
                        ChangeView(model_.Summoners, model_.PartyIndex, tab, model_);
                    });
                }
                else
                {
                    ChangeView(model_.Summoners, model_.PartyIndex, tab, model_);
                }
            }
            else if (tab == View.Tab.Desc)
            {
                Peltevex.Http.Summoner.SCSummoner summoner = model_.Summoners[model_.PartyIndex];

                if (!model_.DetailInfoCache.ContainsKey(summoner.id))
                {
                    scene_.OnStopControl();
                    connect_.RequestSummonerDetailInfo(summoner.id, (res, res_code) =>
                    {
                        if (res_code > 0)
                        {
                            return;
                        }

                        if (res == null)
                        {
                            Peltevex.Common.Static.ReturnTitle();
                            return;
                        }

                        model_.DetailInfoCache[summoner.id] = res;
                        ChangeView(model_.Summoners, model_.PartyIndex, tab, model_);
                    });
                }
                else
                {
                    ChangeView(model_.Summoners, model_.PartyIndex, tab, model_);
                }
            }
        }

        /// <summary>
        /// Control is restarted in onSetupFinish only when the same summoner is shown again. When
        /// the summoner changed, the restart is left to PlayRandomVoice_, which ends in
        /// scene_.OnStartControl after the new character's voice.
        /// </summary>
        private void ChangeView(Peltevex.Http.Summoner.SCSummoner[] summoners, int idx, View.Tab tabIdx, Model model)
        {
            bool isVoice = false;

            if (view_.summonerUniq != summoners[idx].uniq)
            {
                isVoice = true;
            }

            view_.onSetupFinish = (() =>
            {
                if (!isVoice)
                {
                    scene_.OnStartControl();
                }

                // The handler removes itself so a later view setup does not run it a second time.
                view_.onSetupFinish = null;
                SetInGameTutorial(tabIdx);
            });

            // Handlers are detached before view_.Change, so no input reaches the view while it
            // rebuilds.
            StopControl();
            view_.Change(summoners, idx, tabIdx, model);
        }

        /// <summary>
        /// Acts only for the Awaken tab and only while tutorial 222 is still in the pending list.
        /// After the check, or after its drama ends, the tutorial is removed and control restarts.
        /// </summary>
        private void SetInGameTutorial(View.Tab tabIdx)
        {
            if (tabIdx != Summoner.View.Tab.Awaken)
            {
                return;
            }
            int tutorialId = 222;
            if (Common.Context.IsInGameTutorialList(tutorialId))
            {
                StopControl();
                Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck(tutorialId, (res, res_code) =>
                {
                    if (res_code == 0)
                    {
                        Game.Drama.ViewOnDrama.Create(res.igt, "001", (is_skip) =>
                        {
                            Common.Context.RemoveInGameTutorialList(tutorialId);
                            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(tutorialId, is_skip);
                            scene_.OnStartControl();
                        });
                    }
                    else
                    {
                        scene_.OnStartControl();
                    }
                });
            }
        }

        /// <summary>
        /// Three cases: a locked skill shows an information dialog; an unlearned skill opens the
        /// learning confirmation; a learned skill opens the skill detail scene. Nothing happens if
        /// the summoner uniq id is not found.
        /// </summary>
        private void LearnSkill(Peltevex.Http.SummonerSkill.SCSummonerSkillLineup skill, long summonerUniqId, Summoner.ItemSpView itemSpView)
        {
            if (skill.is_lock)
            {
                string text = TALVORA.Text.Manager.GetText("summoner_info_learn_locked");
                scene_.OnAddScene("Dialog", new Peltevex.Scenes.Dialog.Argument(null, text, Peltevex.Common.UI.Dialog.Size.S, null, Peltevex.Common.UI.Dialog.Button.Close));
            }
            else if (!skill.is_learned)
            {
                Peltevex.Http.Summoner.SCSummoner summoner = Array.Find(model_.Summoners, T => T.uniq == summonerUniqId);
                if (summoner != null)
                {
                    scene_.OnStopControl();
                    bool isLearn = false;
                    int prev = summoner.skl_p;
                    int next = summoner.skl_p - skill.need_point;
                    // The preview point total is clamped at zero: with 3 points and a cost of 5,
                    // next is -2, which becomes 0.
                    next = next < 0 ? 0 : next;
                    var dialog = LearningDialogView.Create(skill, prev, next);
                    dialog.onClosed = () => { };
                    // Both this OK handler and the tutorial callback can fire; the shared isLearn
                    // flag makes sure only the first one sends the learn request.
                    dialog.onOk = () =>
                    {
                        if (!isLearn)
                        {
                            isLearn = true;
                            LearnSkillDialogOk(summoner, skill, summonerUniqId, itemSpView);
                        }
                    };
                    dialog.onCancel = () =>
                    {
                        scene_.OnStartControl();
                    };

                    if (model_.igt != null && model_.igt.id == 220)
                    {
                        dialog.TutorialSet(model_.igt, () =>
                        {
                            if (!isLearn)
                            {
                                isLearn = true;
                                LearnSkillDialogOk(summoner, skill, summonerUniqId, itemSpView);
                            }
                        });
                    }
                }
            }
            else
            {
                Peltevex.Http.SummonerSkill.SCBD bdSkill = Peltevex.Common.Context.FindSummonerSkill(skill.id);
                if (bdSkill != null)
                {
                    scene_.OnAddScene("SummonerSkillSimple", new Peltevex.Scenes.SummonerSkillSimple.Argument(skill, bdSkill));
                }
            }
        }

        /// <summary>
        /// Checks the points again before the request. On a positive result code, control restarts;
        /// on success, the model is updated and the effect plays; on a null response, the game
        /// returns to the title.
        /// </summary>
        private void LearnSkillDialogOk(Peltevex.Http.Summoner.SCSummoner summoner, Peltevex.Http.SummonerSkill.SCSummonerSkillLineup skill, long summonerUniqId, Summoner.ItemSpView itemSpView)
        {
            if (summoner.skl_p < skill.need_point)
            {
                string text = TALVORA.Text.Manager.GetText("summoner_info_learn_point_not_enough");
                scene_.OnAddScene("Dialog", new Peltevex.Scenes.Dialog.Argument(null, text, Peltevex.Common.UI.Dialog.Size.S, null, Peltevex.Common.UI.Dialog.Button.Close));
            }
            else
            {
                scene_.OnStopControl();
                connect_.RequestSummonerSkillLearn(summonerUniqId, skill.id, (res, res_code) =>
                {
                    if (res_code > 0)
                    {
                        scene_.OnStartControl();
                    }
                    else if (res != null)
                    {
                        model_.UpdateSummoner(res.summoner);
                        StartCoroutine(LearnSkillEffect(res, skill, itemSpView));
                    }
                    else
                    {
                        Peltevex.Common.Static.ReturnTitle();
                    }
                });
            }
        }

        /// <summary>
        /// Waits one frame, then rebuilds the view from the updated model. The buttons stay hidden
        /// until the view's learn effect finishes, which restarts control and runs tutorial step
        /// "004".
        /// </summary>
        private System.Collections.IEnumerator LearnSkillEffect(Peltevex.Http.Party.SummonerSkillLearnResponse res, Peltevex.Http.SummonerSkill.SCSummonerSkillLineup skill, Summoner.ItemSpView itemSpView)
        {
            yield return null;
            ChangeView(model_.Summoners, model_.PartyIndex, tab, model_);
            view_.SetVisibleButton(false);
            Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.PTY_SKL_GET);
            // itemSpView is the item that was passed in with the learn request, and its finish
            // callback is empty; completion is driven by view_.LearnSkillEffect.
            itemSpView.LearnSkillEffect(() =>
            {
            });

            view_.LearnSkillEffect(skill, () =>
            {
                view_.SetVisibleButton(true);
                scene_.OnStartControl();

                // tutorial
                TutorialSet("004");
            });
        }

        /// <summary>
        /// Only step "002" and step "004" are handled. Step "002" points the tutorial at the learn
        /// button and, after the drama, opens learning for the current summoner's first lineup
        /// skill. Step "004" ends tutorial 220 and restores shifting, chat and control.
        /// </summary>
        private void TutorialSet(string drama)
        {
            if (model_.igt != null && model_.igt.id == 220)
            {
                Peltevex.Game.Chat.Control.SetActive(false);
                view_.DisableButtonShift();

                switch (drama)
                {
                    case "002":
                        {
                            view_.TutorialSet(true);

                            Peltevex.Game.Drama.ViewOnDrama.Create(model_.igt, drama, (is_skip) =>
                            {
                                var itemSpView = view_.TutorialSet(false);
                                var smn = model_.Summoners[model_.PartyIndex];
                                var skl = smn.lineup[0];
                                LearnSkill(skl, smn.uniq, itemSpView);
                            });
                        }
                        break;
                    case "004":
                        {
                            Peltevex.Game.Drama.ViewOnDrama.Create(model_.igt, drama, (is_skip) =>
                            {
                                model_.igt = null;
                                Peltevex.Common.Context.RemoveInGameTutorialList(220);
                                Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(220, false);
                                view_.EnableButtonShift();
                                Peltevex.Game.Chat.Control.SetActive(true);
                                scene_.OnStartControl();
                            });
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Used as the view's voice callback from creation; it starts the voice only after
        /// StartControl has set isInitOnStart.
        /// </summary>
        private void PlayRandomVoiceWait(Peltevex.Http.Summoner.SCSummoner summoner)
        {
            enumeratorPlayRandomVoice = PlayRandomVoiceWait_(summoner);
            StartCoroutine(enumeratorPlayRandomVoice);
        }

        private System.Collections.IEnumerator PlayRandomVoiceWait_(Peltevex.Http.Summoner.SCSummoner summoner)
        {
            while (!isInitOnStart)
            {
                yield return null;
            }

            PlayRandomVoice(summoner);
        }

        private void PlayRandomVoice(Peltevex.Http.Summoner.SCSummoner summoner)
        {
            enumeratorPlayRandomVoice = PlayRandomVoice_(summoner);
            StartCoroutine(enumeratorPlayRandomVoice);
        }

        /// <summary>
        /// Waits one frame before reading the cue sheet. If the sheet or its cue list is missing or
        /// empty, control restarts without a voice.
        /// </summary>
        private System.Collections.IEnumerator PlayRandomVoice_(Peltevex.Http.Summoner.SCSummoner summoner)
        {
            yield return null;

            CriAtomCueSheet cueSheet = CriAtom.GetCueSheet(model_.VoiceCueSheetName);
            if (cueSheet != null)
            {
                CriAtomEx.CueInfo[] cueList = cueSheet.acb.GetCueInfoList();
                if (cueList != null && cueList.Length > 0)
                {
                    // Range with int bounds excludes the upper bound, so with 5 cues the index is
                    // 0 to 4.
                    int index = UnityEngine.Random.Range(0, cueList.Length);
                    view_.CharaView.SetVoice(cueList[index].name, model_.VoiceCueSheetName);
                    // Control restarts 0.3 seconds after the voice is set, or at once when no cue
                    // was available.
                    yield return new UnityEngine.WaitForSeconds(0.3f);
                }
            }

            scene_.OnStartControl();
        }
    }
}
