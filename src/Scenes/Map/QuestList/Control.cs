/*
 * Builds the quest list screen for one dungeon and runs the chain of pop-ups and tutorials that
 * follow it. OnStart creates the view, back button, info bar and resources once, then shows a
 * first-clear reward dialog or starts the check chain directly. The chain runs CheckOffer, then
 * CheckSmnDialog, then CheckOrder, then CheckIgt, and each step waits for its own dialog's
 * callback before calling the next. StartControl and StopControl attach and detach the view's
 * input handlers, which route to battle, helper, drama, drop, setting and detail scenes through
 * the owning Scene.
 */
using UnityEngine;
using TALVORA.uGUI;

using TextManager = TALVORA.Text.Manager;
using Http = Peltevex.Http;
using Tutorial = Peltevex.Game.Tutorial;

namespace Peltevex.Scenes.Map.QuestList {
public class Control : MonoBehaviour{

    /// <summary>
    /// Owning scene; every scene move below goes through it, so it must be set before StartControl
    /// runs.
    /// </summary>
    private Scene scene_ = null;
    private Model model_ = null;
    private View view_ = null;
    private Peltevex.Common.UI.ButtonBack btnBack_ = null;
    /// <summary>
    /// Main menu opened in OnStart; the tutorial steps null-check it before tagging or opening its
    /// buttons.
    /// </summary>
    private Game.MainMenu.Control mainMenu = null;
    /// <summary>
    /// Set once an offer has been shown, so a second CheckOffer call goes straight to the summoner
    /// dialogs.
    /// </summary>
    private Game.Offer.Control ctrl_offer = null;
    /// <summary>
    /// Next index into the model's summoner arrays; these only move forward, one step per dialog or
    /// per skipped entry.
    /// </summary>
    private int idx_smn_mission = 0;
    private int idx_smn_quest = 0;

    public void OnInit()
    {
    }

    public void OnStart()
    {
		// The view is built only on the first start, so a later OnStart call keeps the existing
		// screen and does not rerun the pop-up chain.
		if ( view_ == null )
		{
            mainMenu = Game.MainMenu.Control.Open(Game.MainMenu.Scene.Story);
            int questId = model_.QuestID;
            // A quest id of 0 means none was passed in, so the last id saved for this dungeon is
            // used; for dungeon id 12 the key is "QuestStoryID_12".
            if (questId == 0 && PlayerPrefs.HasKey("QuestStoryID_" + model_.Dungeon.id))
            {
                questId = PlayerPrefs.GetInt("QuestStoryID_" + model_.Dungeon.id, 0);//クエストID取得
            }
            // The fourth argument is true only when an area argument exists and its character
            // quest index is not -1; the info text below uses the same test.
            view_ = View.Create(model_.Dungeon, questId, model_.QuickStoryQuest, model_.argArea != null && !(model_.argArea.chara_quest_idx == -1), model_.force_level);

            Peltevex.Common.UI.InfoView.Create(TextManager.GetText(model_.argArea != null && model_.argArea.chara_quest_idx != -1 ? "chara_quest_msg2" : "quest_msg"), "quest_list");
            
            btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);

            //********************************************************
            //! Playerインフォ	
            //********************************************************
            Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Map, view_.transform, Layer.Overlay);

            //********************************************************
            //! クリア報酬ダイアローグ確認
            //********************************************************
            if (model_.Clear_reward != null)
            {
                // Input stays off while the reward dialog is open; onCloseDialog turns it back on
                // and then starts the offer check.
                StopControl();
                Peltevex.Game.RewardDialog.View reward = Peltevex.Game.RewardDialog.View.Create(model_.Clear_reward, onCloseDialog, Peltevex.Game.RewardDialog.View.Type.FirstPrize, "quest_list");
                // 長押しで詳細情報表示
                reward.onLongPressItem = (prize) => {
                    if(prize != null)
                    {
                        Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
                    }
                };
            }
            else
            {
                CheckOffer();
            }
        }
    }

    public void StartControl()
    {
        System.Action onBack = () => { scene_.OnBackScene(); };
        btnBack_.onClick = () => { onBack(); };
        view_.onBack = () => { onBack(); };
        // The player's AP must be at least the quest's cost; with 8 AP and a cost of 10, the AP
        // recovery picker opens instead.
        view_.onQuest = (quest) =>
        {
            Http.User.SCUser user = Game.PlayerInfo.Model.User;
            if (user.ap >= quest.ap)
            {
                // The chosen quest is written into the shared area argument, when one exists, before
                // leaving, so it is carried by that argument object.
                if (model_.argArea != null)
                {
                    model_.argArea.quest = quest;
                }
                Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
                //********************************************************
                //! ストーリークエスト・キャラクシナリオは設定を反転させる
                //********************************************************
                if (quest.ctgr == 10 || quest.ctgr == 15)
                {
                    // These quests open a Drama scene first, carrying a nested Map argument with
                    // the quest, its reward and the character quest index (-1 without an area
                    // argument), so the drama can hand over to the next scene when it ends.
                    attr = Peltevex.Sys.Scene.Attribute.NoReturnFade;
                    Peltevex.Sys.Scene.Attribute childAttr = Peltevex.Sys.Scene.Attribute.NoReturnFade;
                    childAttr.arg = new Peltevex.Scenes.Map.Argument(
                        (Http.Map.SCQuickQuest)null,
                        quest,
                        0,
                        0,
                        false,
                        (Http.Tutorial.SCInGameTutorial)null,
                        quest.rwd,
                        false,
                        false,
                        false,
                        model_.argArea != null ? model_.argArea.chara_quest_idx : -1,
                        0
                    );
                    attr.arg = new Peltevex.Scenes.Drama.Argument(quest.drm, "Map", childAttr, quest.id);
                    scene_.OnNextScene("Drama", attr);
                }
                else
                {
                    // The party screen is used directly when co-op selection is locked or the
                    // quest takes no helper; otherwise the helper picker comes first.
                    if (Peltevex.Common.Context.IsLock(Peltevex.Server.Define.LockMenu.COOP_SELECT) || !quest.is_hlp)
                    {
                        attr.arg = new Scenes.BattleQuestParty.Argument(model_.Dungeon, quest, quest.name);
                        scene_.OnNextScene("BattleQuestParty", attr);
                    }
                    else
                    {
                        attr.arg = new Scenes.Helper.Argument(model_.Dungeon, quest, quest.name);
                        scene_.OnNextScene("Helper", attr);
                    }
                }
            }
            else
            {
                //********************************************************
                //! AP不足なので、AP回復選択へ
                //********************************************************
                Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Ap);
            }
        };
        view_.onDrop = (dungeon) =>
        {
            //********************************************************
            //! ドロップ確認シーンを表示
            //********************************************************
            scene_.OnAddScene("Drop", new Peltevex.Scenes.Drop.Argument(dungeon.drp));
        };
        view_.onSetting = () =>
        {
            //********************************************************
            //! 設定画面へ
            //********************************************************
            scene_.OnAddScene("Map.Setting");
        };

        //********************************************************
        //! ボスデビルの長押し設定
        //********************************************************
        view_.onLongPressDevil = (devil) =>
        {
            scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(0, devil.uniq, true, false, false, true));
        };

        //********************************************************
        //! 報酬の長押し設定
        //********************************************************
        view_.onLongPressItem = (prize) =>
        {
            // 長押しで詳細情報表示
            if(prize != null)
            {
                Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
            }
        };
        // Each lock message names the difficulty below the locked one: Hard points to Normal and
        // Inferno points to Hard.
        view_.onClickLockHard = () =>
        {
            string areaName = model_.AreaName;
            Peltevex.Common.UI.FlyText.View.Add(TextManager.GetText("map_lock_difficulty", areaName, TextManager.GetText("quest_level_normal")));
        };
        view_.onClickLockInferno = () =>
        {
            string areaName = model_.AreaName;
            Peltevex.Common.UI.FlyText.View.Add(TextManager.GetText("map_lock_difficulty", areaName, TextManager.GetText("quest_level_hard")));
        };
        view_.onClickLockOrder = () =>
        {
            Peltevex.Common.UI.FlyText.View.Add(TextManager.GetText("map_lock_order"));
        };
    }

    /// <summary>
    /// Tutorial 453 also changed the view through SetupIgtQuestLevel, so it is undone here before
    /// the tutorial end is reported.
    /// </summary>
    public void TutorialEnd() 
    {
        if (model_.igt.id == 453)
        {
            view_.EndIgtQuestLevel();
        }
        Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id);
    }
    
    /// <summary>
    /// Clears the back button and the view's quest, drop, setting and devil long-press handlers.
    /// </summary>
    public void StopControl()
    {
        btnBack_.onClick = null;
        view_.onQuest = null;
        view_.onDrop = null;
        view_.onSetting = null;
        view_.onLongPressDevil = null;
    }
	
    public void OnEnd()
    {
    }
	
    /// <summary>
    /// Only prize types 2 and 3 open the item detail scene; any other type does nothing.
    /// </summary>
    private void ShowItemDialog(Peltevex.Http.Prize.SCPrize prize)
    {
        switch (prize.type)
        {
            case 2:
            case 3:
                scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs when the first-clear reward dialog closes: input comes back, then the rest of the
    /// pop-up chain runs.
    /// </summary>
    private void onCloseDialog(int status)
    {
        StartControl();
        CheckOffer();
    }

    private void CheckOffer()
    {
        // An offer is shown only when it has packs and none was shown yet; the gacha data is
        // placed in the purchase control's static fields before the offer control is built, and
        // its finish callback continues the chain.
        if (model_.Offer != null && model_.Offer.pcks != null && ctrl_offer == null)
        {
            Peltevex.Common.InAppPurchase.Control.ofr_gch = model_.Gacha_data;
            Peltevex.Common.InAppPurchase.Control.ofr_gch_next = model_.Gacha_data_next;
            ctrl_offer = new Peltevex.Game.Offer.Control(model_.Offer, true);
            ctrl_offer.finish = () => {
                CheckSmnDialog();
            };
        }
        else
        {
            CheckSmnDialog();
        }
    }
    private void CheckSmnDialog()
    {
        // Each summoner id in turn gets one dialog, and closing it by either button moves to the
        // next. With ids [a, b] and a not found: index 0 is skipped, b's dialog shows, closing it
        // sets the index to 2 and the list ends.
        if (model_.opn_smn_mission != null && idx_smn_mission < model_.opn_smn_mission.Length)
        {
            Http.Summoner.SCBD summoner = Peltevex.Common.Context.FindSummoner(model_.opn_smn_mission[idx_smn_mission]);
            if (summoner != null)
            {
                string title = "";
                string text = TextManager.GetText("summoner_opn_mission", summoner.hn);
                System.Action yes = () => {
                    idx_smn_mission++;
                    CheckSmnDialog();
                };
                System.Action<int> no = (d) => {
                    idx_smn_mission++;
                    CheckSmnDialog();
                };
                new Peltevex.Common.UI.Dialog.Control(title, text, yes, no, Peltevex.Common.UI.Dialog.Size.Auto,
                    Peltevex.Common.UI.Dialog.Button.Close);
            }
            else
            {
                idx_smn_mission++;
                CheckSmnDialog();
            }
            return;
        }
        // Nulling the array marks these dialogs as done, so a later pass through this method skips
        // straight to the quest list.
        model_.opn_smn_mission = null;

        // Same walk as above, over summoners linked to quests, using their own index and text.
        if (model_.opn_smn_quest != null && idx_smn_quest < model_.opn_smn_quest.Length)
        {
            Http.Summoner.SCBD summoner = Peltevex.Common.Context.FindSummoner(model_.opn_smn_quest[idx_smn_quest]);
            if (summoner != null)
            {
                string title = "";
                string text = TextManager.GetText("summoner_opn_quest", summoner.hn);
                System.Action yes = () => {
                    idx_smn_quest++;
                    CheckSmnDialog();
                };
                System.Action<int> no = (d) => {
                    idx_smn_quest++;
                    CheckSmnDialog();
                };
                new Peltevex.Common.UI.Dialog.Control(title, text, yes, no, Peltevex.Common.UI.Dialog.Size.Auto,
                    Peltevex.Common.UI.Dialog.Button.Close);
            }
            else
            {
                idx_smn_quest++;
                CheckSmnDialog();
            }
            return;
        }
        model_.opn_smn_quest = null;

        CheckOrder();
    }

    private void CheckOrder()
    {

        // Orders pending from Game.Order.Model.Pop are shown first when there are any; the
        // tutorial check runs when that view finishes, or at once if there are none.
        Http.Mission.SCOrder[] orders = Game.Order.Model.Pop();
        if (orders != null)
        {
            Game.Order.Control ctrl = Game.Order.Control.Create(orders);
            ctrl.onFinished = () => {
                CheckIgt();
            };
        }
        else
        {
            CheckIgt();
        }
    }
    
    /// <summary>
    /// Last step of the chain: at most one tutorial is started, checking the map tutorial first,
    /// then the quest tutorial, then the conditions for 453 and 418.
    /// </summary>
    private void CheckIgt() {
        if (model_.igt != null) {
            string playKey = null;
            System.Action<bool> endEvent = null;
            System.Action<string> flickEvent = null;
            // Only id 101 has a handler; it tags the main menu's open button and plays step "001",
            // and a flick on it continues in OnIgtMapTap. Any other id returns without playing.
            switch (model_.igt.id) {
                //クエスト移動
                case 101:
                    if (mainMenu != null) {
                        mainMenu.SetButtonTag(Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0");
                    }
                    playKey = "001";
                    flickEvent = OnIgtMapTap;
                    break;
                default:
                    return;
            }
            Tutorial.Utility.Play(model_.igt, model_.igt.id, playKey, endEvent, flickEvent);
        }
        else if (model_.igt_quest != null) {
            if (mainMenu != null) {
                mainMenu.SetButtonTag(Game.MainMenu.View.Type.Open, "tutorial_tgt_node_0");
            }
            // Quest tutorial: step "001" plays first, then IgtMoveNext and IgtMoveEnd carry it on
            // to the Facility scene.
            Game.Drama.ViewOnDrama.Create(
                model_.igt_quest,
                "001",
                IgtMoveNext,
                null
            );
        }else
        {
            Http.Tutorial.SCInGameTutorial igt = null;

            // Tutorial 453 starts only for dungeons whose opn_lv is above 1 and while 453 is still
            // listed; the view is prepared before the server check so the drama can point at it.
            if (model_.Dungeon.opn_lv > 1 && Peltevex.Common.Context.IsInGameTutorialList(453))
            {
                view_.SetupIgtQuestLevel();
                // On a result code of 0 the drama plays; when it ends or is skipped, 453 is taken
                // off the list and its end is reported with the skip flag.
                Tutorial.TutorialDramaConnect.InGameTutorialCheck(453, (res, res_code) => {
                    if (res_code == 0)
                    {
                        igt = res.igt;
                        Game.Drama.ViewOnDrama.Create(
                            igt,
                            "001",
                            (bool is_skip) =>
                            {
                                Peltevex.Common.Context.RemoveInGameTutorialList(453);
                                Tutorial.TutorialDramaConnect.InGameTutorialEnd(igt.id, is_skip);
                            },
                            null
                        );
                    }
                });
            }
            else if (Peltevex.Common.Context.IsInGameTutorialList(418))
            {
                // Tutorial 418 needs at least one open quest of category 11; the break after the
                // first match means the server is asked only once.
                for (int i = 0; i < model_.Quests.Length; i++)
                {
                    if (model_.Quests[i].ctgr == 11 && model_.Quests[i].is_opn)
                    {
                        Tutorial.TutorialDramaConnect.InGameTutorialCheck(418, (res, res_code) => {
                            if (res_code == 0)
                            {
                                igt = res.igt;
                                Game.Drama.ViewOnDrama.Create(
                                    igt,
                                    "001",
                                    (bool is_skip) =>
                                    {
                                        Peltevex.Common.Context.RemoveInGameTutorialList(418);
                                        Tutorial.TutorialDramaConnect.InGameTutorialEnd(igt.id, is_skip);
                                    },
                                    null
                                );
                            }
                        });
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Opens the Map button's tutorial step, and when it ends swaps to a fresh Map scene with the
    /// stack cleared and the current tutorial in its argument.
    /// </summary>
    private void OnIgtMapTap(string value) {
        if (mainMenu != null) {
            mainMenu.View.UnLockMap();
        }
        OnIgtMainMenuTap(Game.MainMenu.View.Type.Map, "002", (_skip) => {
            if (mainMenu != null) {
                mainMenu.ResetButtonTag(Game.MainMenu.View.Type.Map);
            }
            Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
            attr.clearStack = true;
            attr.arg = new Peltevex.Scenes.Map.Argument(
                (Http.Map.SCQuickQuest)null,
                (Http.Quest.SCQuestStory)null,
                0,
                0,
                false,
                model_.igt,
                (Http.Prize.SCPrize)null,
                false,
                true,
                false,
                -1,
                0
            );
            Peltevex.Sys.Scene.Manager.Change("Map", attr);
        });
    }
    
    /// <summary>
    /// Same pattern as the map tap, but it goes to the Guild scene with step "003" of the current
    /// tutorial.
    /// </summary>
    private void OnIgtGuildTap(string value) {
        OnIgtMainMenuTap(Game.MainMenu.View.Type.Guild, "002", (_skip) => {
            mainMenu.ResetButtonTag(Game.MainMenu.View.Type.Guild);
            Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
            attr.arg = new Peltevex.Scenes.Guild.Argument(model_.igt, "003");
            Peltevex.Sys.Scene.Manager.Change("Guild", attr);
        });
    }
    
    /// <summary>
    /// Shared by the tutorial taps: the running drama ends, the highlight moves from the open
    /// button to the given button, the menu opens, and the given step plays with the given end
    /// callback.
    /// </summary>
    private void OnIgtMainMenuTap(Game.MainMenu.View.Type type, string prg, System.Action<bool> end) {
        Game.Drama.ViewOnDrama.End();
        if (mainMenu != null) {
            mainMenu.ResetButtonTag(Game.MainMenu.View.Type.Open);
            mainMenu.SetButtonTag(type, "tutorial_tgt_node_0");
            mainMenu.View.onClickOpen(true);
        }
        Game.Drama.ViewOnDrama.Create(
            model_.igt,
            prg,
            end,
            null
        );
    }
    
    /// <summary>
    /// Second step of the quest tutorial: the highlight moves from the open button to Facility, and
    /// step "002" plays.
    /// </summary>
    private void IgtMoveNext(bool is_skip) {
        Game.Drama.ViewOnDrama.End();
        if (mainMenu != null) {
            mainMenu.ResetButtonTag(Game.MainMenu.View.Type.Open);
            mainMenu.SetButtonTag(Game.MainMenu.View.Type.Facility, "tutorial_tgt_node_0");
            mainMenu.View.onClickOpen(true);
        }
        Game.Drama.ViewOnDrama.Create(
            model_.igt_quest,
            "002",
            IgtMoveEnd,
            null
        );
    }
    
    /// <summary>
    /// Tutorial 909 is cleared here, so the Facility scene gets a null tutorial; any other id is
    /// passed on to Facility unchanged.
    /// </summary>
    private void IgtMoveEnd(bool is_skip) {
        if (mainMenu != null) {
            mainMenu.ResetButtonTag(Game.MainMenu.View.Type.Facility);
        }
        Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
        attr.clearStack = true;
        switch (model_.igt_quest.id) {
            //ギルドでのチュートリアル
            case 909:
                model_.igt_quest = null;
                break;
        }
        attr.arg = new Peltevex.Scenes.Facility.Argument(false, false, false, model_.igt_quest);
        scene_.OnNextScene("Facility", attr);
    }
}

}
