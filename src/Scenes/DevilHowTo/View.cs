/*
 * A three-tab panel listing a devil's acquisition routes. Create instantiates the prefab into the
 * devil_howto group, and Setup stores the data, builds the tab bar and selects the default tab,
 * whose change handler calls Setup(Tab). Talk and Gacha share one reuse scroll and swap its row
 * callbacks and row count. Fusion uses its own content, created on the first visit and refreshed
 * afterwards. Row handlers read the public actions only when clicked, so Control can assign them
 * after Create returns.
 */
using System;
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Utility.MVC;
using TALVORA.uGUI;
using UnityEngine.UI;

using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilHowTo
{
    public class View : Peltevex.Utility.MVC.View
    {
        public enum Tab
        {
            Talk,
            Gacha,
            Fusion
        }

        [SerializeField] Animator            anim;
        [SerializeField] ReuseScroll         rscr_other;
        [SerializeField] Transform           trs_tab;
        [SerializeField] Transform trs_fusion_content;
        [SerializeField] ScrollRect srect_fusion;
        [SerializeField] GameObject          go_other;
        [SerializeField] GameObject          go_fusion;
        [SerializeField] GameObject          go_txt_none;

        Common.UI.Tab tab = null;

        /// <summary>
        /// Either 0 or 1. It is the number of extra picture rows appended after the gacha rows.
        /// </summary>
        int picture_summon_ = 0;

        public System.Action<Tab>          onChangeTab;
        public System.Action               onClosed;
        public System.Action<int>          onQuest;
        public System.Action<int, int>     onDungeon;
        public System.Action               onDungeonLock;
        public System.Action<int>          onGacha;
        public System.Action<int>          onPicture;
        public System.Action<int>          onFusionMulti;
        public System.Action               onFusionTwo;

        Game.DevilHowTo.Other.ItemView         item_other = null;
        Game.DevilHowTo.Fusion.GetItemView     item_fusion = null;

        SCDevil devil_ = null;

        SCDevilHowTo howto_ = null;

        // 合体する悪魔種族
        private int[][] fusuin_races_;

        // 存在する合体レシピが種族合体か
        private bool is_multi_race_;

        // -------------------------------------------
        // 初期化
        public static View Create (SCDevil devil, SCDevilHowTo howto, int[][] fusuin_races, bool is_multi_race, int picture_summon, Tab defaultTab)
        {
            // 生成
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/DevilHowTo/devil_how_to_get_ui", null, "devil_howto");
            view.Setup(devil, howto, fusuin_races, is_multi_race, picture_summon, defaultTab);

            return view;
        }

        // -------------------------------------------
        // 閉じる
        public void Close ()
        {
            // Close is used by both the back key and Control.OnBack. It ends in the onClosed
            // action.
            OnClose();
        }

        // -------------------------------------------
        public void Setup (Tab tab)
        {
            // Talk and Gacha show the shared list object, and Fusion shows its own object. Each
            // branch then rebuilds that tab's content.
            if(tab == Tab.Talk)
            {
                go_other.SetActive(true);
                go_fusion.SetActive(false);
                SetupTalk();
                return;
            }
            else if (tab == Tab.Gacha)
            {
                go_other.SetActive(true);
                go_fusion.SetActive(false);
                SetupGacha();
                return;
            }
            else if (tab == Tab.Fusion)
            {
                go_other.SetActive(false);
                go_fusion.SetActive(true);
                SetupFusion();
                return;
            }
        }

        // -------------------------------------------
        public void OnStartItemTalk (int idx, GameObject go)
        {
            // Quest rows come first, then dungeon rows. For example, 2 quests and 3 dungeons give
            // 5 rows, and idx 3 maps to dungeon[3 - 2] = dungeon[1]. Indices past the total are
            // ignored.
            if (idx >= (howto_.quest.Length + howto_.dungeon.Length))
            {
                return;
            }

            item_other = go.GetComponent<Peltevex.Game.DevilHowTo.Other.ItemView>();
            if (idx < howto_.quest.Length)
            {
                item_other.Setup(devil_, howto_.quest[idx], null , null, false);
            }
            else
            {
                item_other.Setup(devil_, null, howto_.dungeon[idx - howto_.quest.Length], null, false);
            }
            // Gacha and picture handlers are cleared because the same ItemView type also serves
            // Gacha rows. This keeps a row from carrying handlers meant for the other tab.
            item_other.onQuest       = (id)    => { if (onQuest != null) onQuest(id); };
            item_other.onDungeonLock = ()      => { if (onDungeonLock != null) onDungeonLock(); };
            item_other.onDungeon     = (id,floor) => { if (onDungeon != null) onDungeon(id, floor); };
            item_other.onGacha       = null;
            item_other.onPicture     = null;
        }

        // -------------------------------------------
        public void OnUpdateItemTalk (int idx, GameObject go)
        {
            // Only the row's content is refreshed here. The handlers set in OnStartItemTalk stay
            // in place.
            if (idx >= (howto_.quest.Length + howto_.dungeon.Length))
            {
                return;
            }

            item_other = go.GetComponent<Peltevex.Game.DevilHowTo.Other.ItemView>();

            if (idx < howto_.quest.Length)
            {
                item_other.Refresh(devil_, howto_.quest[idx], null , null, false);
            }
            else
            {
                item_other.Refresh(devil_, null, howto_.dungeon[idx - howto_.quest.Length], null, false);
            }
        }

        // -------------------------------------------
        public void SetupTalk ()
        {
            // The row callbacks are swapped before Clear and Setup, so rows created for this tab
            // use the Talk mapping.
            rscr_other.onStartItem  = OnStartItemTalk;
            rscr_other.onUpdateItem = OnUpdateItemTalk;

            rscr_other.Clear();
            rscr_other.Setup(howto_.quest.Length + howto_.dungeon.Length);
            // The "none" text is shown only when there are no quests and no dungeons.
            go_txt_none.SetActive((howto_.quest.Length + howto_.dungeon.Length) == 0);
        }


        // -------------------------------------------
        public void OnStartItemGacha (int idx, GameObject go)
        {
            // Gacha rows come first. When picture_summon_ is 1, the row at idx == gacha.Length
            // becomes the picture entry; for example, with 2 gachas, idx 0 and 1 are gachas and
            // idx 2 is the picture.
            if (idx >= (howto_.gacha.Length + picture_summon_))
            {
                return;
            }

            item_other = go.GetComponent<Peltevex.Game.DevilHowTo.Other.ItemView>();
            
            if (idx < howto_.gacha.Length)
            {
                item_other.Setup(devil_, null, null, howto_.gacha[idx], false);
            }
            else
            {
                item_other.Setup(devil_, null, null, null, true);
            }

            item_other.onQuest    = null;
            item_other.onDungeon  = null;
            item_other.onGacha    = (id) => { if (onGacha != null) onGacha(id); };
            item_other.onPicture  = (id) => { if (onPicture != null) onPicture(id); };
        }

        // -------------------------------------------
        public void OnUpdateItemGacha (int idx, GameObject go)
        {
            if (idx >= (howto_.gacha.Length + picture_summon_))
            {
                return;
            }

            item_other = go.GetComponent<Peltevex.Game.DevilHowTo.Other.ItemView>();

            if (idx < howto_.gacha.Length)
            {
                item_other.Refresh(devil_, null, null, howto_.gacha[idx], false);
            }
            else
            {
                item_other.Refresh(devil_, null, null, null, true);
            }
        }

        // -------------------------------------------
        public void SetupGacha ()
        {
            rscr_other.onStartItem  = OnStartItemGacha;
            rscr_other.onUpdateItem = OnUpdateItemGacha;


            rscr_other.Clear();

            SCBD scBD = Peltevex.Common.Context.FindDevil(devil_.id);

            // The row count includes the optional picture row. An empty list shows the "none"
            // text.
            rscr_other.Setup(howto_.gacha.Length + picture_summon_);
            go_txt_none.SetActive((howto_.gacha.Length + picture_summon_) == 0);
        }

        // -------------------------------------------
        public void SetupFusion ()
        {
            // コンテンツ生成
            if (item_fusion == null)
            {
                // The tab is empty when there are no two-race pairs and no multi-race recipe.
                // Nothing is created then, so item_fusion stays null and every later visit takes
                // this branch again.
                bool isNot = ((fusuin_races_.Length == 0) && !is_multi_race_);

                if (!isNot)
                {
                    item_fusion = Peltevex.Game.DevilHowTo.Fusion.GetItemView.Create(devil_,fusuin_races_, is_multi_race_, trs_fusion_content);
                    item_fusion.onFusionMulti   = (id) => { if (onFusionMulti != null) onFusionMulti (id); };
                    item_fusion.onFusionTwo     = ()   => { if (onFusionTwo != null) onFusionTwo(); };
                }

                go_txt_none.SetActive(isNot);
            }
            // 再描画
            else
            {
                // On later visits the scroll returns to the top (a value of 1), and the existing
                // content is refreshed instead of created again.
                srect_fusion.verticalNormalizedPosition = 1;
                item_fusion.Refresh(devil_, fusuin_races_, is_multi_race_);
                go_txt_none.SetActive(false);
            }
        }

        // -------------------------------------------
        // 初期化
        private void Setup (SCDevil devil, SCDevilHowTo howto, int[][] fusuin_races, bool is_multi_race, int picture_summon, Tab defaultTab)
        {
            devil_ = devil;

            howto_ = howto;
            picture_summon_ = picture_summon;

            fusuin_races_ = fusuin_races;
            is_multi_race_ = is_multi_race;

            anim.SetTrigger("entry");

            // タブ生成
            tab = Common.UI.Tab.Create(Common.UI.Tab.Num.Three, trs_tab);
            tab.SetText(0, TALVORA.Text.Manager.GetText("devil_howto_tab_talk"));
            tab.SetText(1, TALVORA.Text.Manager.GetText("devil_howto_tab_gacha"));
            tab.SetText(2, TALVORA.Text.Manager.GetText("devil_howto_tab_fusion"));
            // Tab index 0, 1 or 2 is cast to Talk, Gacha or Fusion. The SetText order above must
            // match the enum order.
            tab.onChangeTab = (idx) => { if (this.onChangeTab != null) onChangeTab((Tab)idx); Setup((Tab)idx); };

            // Selects the tab given by Create; Control always passes Talk.
            tab.SetOn((int)defaultTab);
        }

        // -------------------------------------------
        private void OnClose ()
        {
            // Plays the close sound and the out animation first, then raises onClosed. In Control,
            // onClosed leads back to the previous scene.
            Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);

            anim.SetTrigger("out");
            if (onClosed != null) onClosed();
        }
    }
}
