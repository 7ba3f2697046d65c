/*
 * Shows one fusion result devil with its stats, skills and resistances, plus a reuse-scroll list
 * of ingredient pairs that produce it, and lets the player pick a pair and confirm fusion. Create
 * loads the prefab and runs Setup. Setup fills the result panel from master data, gets pairs from
 * the fusion manager's reverse search, assigns a stock devil to each side, sorts the pairs and
 * builds the list. Selecting a row runs OnPairSelect to preview cost, skills, archetype and level,
 * and OnClickFusion rechecks before raising onPairSelect. End and Restart save and restore scroll
 * state, and ChangeDevil, UpdateDevil and UpdateValid patch pairs and icons later.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Peltevex.Utility;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using Pair = Peltevex.Game.Fusion.Manager.Pair;
using Peltevex.Game.Devil;
using Peltevex.Common.UI;
using Peltevex.Common;

namespace Peltevex.Scenes.Fusion.Double.FromResult.SelectResult
{
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// Raised by OnClickFusion with the selected pair, and only after FusionCheck passes for
        /// it.
        /// </summary>
        public Action<Pair> onPairSelect;
        /// <summary>
        /// Receives the row id, change id and two devil uniq values exactly as a row passed them to
        /// OnClickIngredient.
        /// </summary>
        public Action<int, int, long, long> onClickChangeDevil;
        /// <summary>
        /// Forwarded from row long presses through OnLongPressItem.
        /// </summary>
        public Action<long, Peltevex.Http.Devil.SCDevil[]> onLongPressItem;
        /// <summary>
        /// Forwarded from the skill view through OnClickSkill with the skill and its is_awk flag.
        /// </summary>
        public Action<Peltevex.Http.DevilSkill.SCSkill, bool> onClickSkill;
        public Action on;

        [SerializeField] Animator anim;
        [SerializeField] Button switchBtn;
        [SerializeField] RawImage iconImg;
        [SerializeField] Text nameTxt;

        [SerializeField] Transform newRoot;
        [SerializeField] Text raceTxt;
        [SerializeField] Transform archeRoot;
        [SerializeField] Transform gradeRoot;
        [SerializeField] List<GameObject> rarityObjList;
        [SerializeField] GameObject hpObj;
        [SerializeField] Text hpNumTxt;
        [SerializeField] Text resultLv;

        [SerializeField] Transform statusRoot;
        [SerializeField] Transform resistRoot;
        [SerializeField] Transform skillRoot;

        [SerializeField] Transform content;
        [SerializeField] Button btnFusion;
        [SerializeField] TextWithRawImage magTxt;
        [SerializeField] private ReuseScroll rscr = null;
        /// <summary>
        /// Exposes the reuse scroll; UpdateDevil and UpdateValid walk its ItemList.
        /// </summary>
        public ReuseScroll Rscr { get { return this.rscr; } }

        /// <summary>
        /// normMat marks the fusion button as usable and greyMat as not. OnPairSelect swaps them,
        /// and Setup starts with greyMat.
        /// </summary>
        [SerializeField] Material normMat;
        [SerializeField] Material greyMat;

        /// <summary>
        /// Last selected pair. It is null until a row is selected, and OnClickFusion and
        /// RefreshToggleList do nothing while it is null.
        /// </summary>
        Pair currentPair;
        /// <summary>
        /// Pairs sorted in Setup. A row's index here is the id stored on its ItemView, which
        /// ChangeDevil uses to find the pair.
        /// </summary>
        Pair[] pairs;

        /// <summary>
        /// Starts true so the SwitchDisp call in Setup flips it to false. The screen therefore
        /// opens on the status, resistance and HP panels with skills hidden.
        /// </summary>
        bool dispSwitch = true;
        Peltevex.Game.Devil.SimpleSkillView skillView;
        Peltevex.Game.Devil.StatusView statusView;
        Peltevex.Game.Devil.ResistView resistView;
        Peltevex.Game.PlayerInfo.ResourceView resView = null;
        Peltevex.Game.Fusion.Manager fusionMng;
        InfoView infoView;
        /// <summary>
        /// Scroll position saved by End and put back by Restart.
        /// </summary>
        Vector2 content_pos = Vector2.zero;
        /// <summary>
        /// Builds the prefab through the UI manager and sets it up for the result devil id res with
        /// the given fusion manager.
        /// </summary>
        static public View Create(int res, Peltevex.Game.Fusion.Manager fmng)
        {
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Fusion/Double/FromResult/select_result_ui", null, "fusion_double_select_result");
            view.Setup(res, fmng);
            return view;
        }

        /// <summary>
        /// Tears down what Restart rebuilds: the resource dialog is destroyed, the info view is
        /// only hidden and the list's scroll position is stored.
        /// </summary>
        public void End()
        {
            if (this.resView != null)
            {
                GameObject.Destroy(this.resView.gameObject);
                this.resView = null;
            }
            this.content_pos = this.content.GetComponent<RectTransform>().anchoredPosition;
            if(this.infoView != null)
            {
                this.infoView.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Restores the state End left: the info view is shown, the scroll position is put back and
        /// the resource dialog is created only if it is missing.
        /// </summary>
        public void Restart()
        {
            if(this.infoView != null)
            {
                this.infoView.gameObject.SetActive(true);
            }
            this.content.GetComponent<RectTransform>().anchoredPosition = this.content_pos;
            if (this.resView == null)
            {
                this.resView = Game.PlayerInfo.ResourceView.CreateDialog(Game.PlayerInfo.ResourceType.Mag, transform, Layer.Overlay);
            }
            // Restarts each active row, and re-applies Selected(true) to a row still marked
            // selected so its selected look returns.
            foreach (var itemView in this.content.GetComponentsInChildren<ItemView>())
            {
                if (itemView.gameObject.activeSelf)
                {
                    itemView.Restart();
                    if (itemView.IsSelected)
                    {
                        itemView.Selected(true);
                    }
                }
            }
        }
        /// <summary>
        /// Shows the info view again without touching the scroll or the resource dialog, unlike
        /// Restart.
        /// </summary>
        public void RestartInfo()
        {
            if (this.infoView != null)
            {
                this.infoView.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Order matters here. The skill, status and resist views must exist before SwitchDisp,
        /// which restarts them. Pairs must be filled and sorted before CreateList, whose scroll
        /// callbacks index into them.
        /// </summary>
        void Setup(int res, Peltevex.Game.Fusion.Manager fmng)
        {
            this.fusionMng = fmng;

            this.infoView = InfoView.Create(TALVORA.Text.Manager.GetText("fusion_result_info_2"), "fusion_double_select_result");

            // Until a pair is selected the panel shows the master data of the result devil;
            // OnPairSelect later replaces the skills with a fused preview.
            var devil = Context.FindDevil(res);

            ImageLoader.Request(iconImg, Static.GetImageFilePath(Static.Icon.DevilMedium, devil.img));
            nameTxt.text = devil.name;
            raceTxt.text = Context.FindDevilRaceName(devil.race);
            hpNumTxt.text = devil.hp_max.ToString();

            skillView = Peltevex.Game.Devil.SimpleSkillView.Create(skillRoot);
            skillView.onClickSkill = this.OnClickSkill;
            // The skill view takes an SCDevil, so one is built from the master record.
            var scdevil = new Peltevex.Http.Devil.SCDevil();
            scdevil.createFrom(devil);
            skillView.Setup(scdevil, false, false, false);

            statusView = Peltevex.Game.Devil.StatusView.Create(statusRoot);
            statusView.Refresh(devil);
            resistView = Peltevex.Game.Devil.ResistView.Create(null, resistRoot);
            resistView.Refresh(devil);

            SwitchDisp();

            // The new marker is added only when the fusion manager reports res as new.
            if (fusionMng.isNewDevil(res))
            {
                Peltevex.Sys.UI.Manager.Create("Prefabs/Common/UI/icon_new", newRoot);
            }

            // Lights the first devil.rarity marks. With rarity 3 and five objects, indices 0 to 2
            // are active and 3 and 4 are hidden.
            for (int i = 0; i < rarityObjList.Count; i++)
            {
                rarityObjList[i].SetActive(i < devil.rarity);
            }
            Game.Devil.GradeView.Create(gradeRoot, devil.grade);

            switchBtn.onClick.AddListener(SwitchDisp);

            // Each pair names two devil types. Side A takes the first stock devil after
            // SelectionPrioritySort, passing 0 as the second argument, and side B passes side A's
            // chosen uniq instead. Both read element [0], so each side needs at least one stock
            // devil.
            pairs = fusionMng.ReverseSearch(res);
            for (int i = 0; i < pairs.Length; i++)
            {
                var ld = fusionMng.SelectionPrioritySort(fusionMng.GetStockDevil(pairs[i].a, 0L));
                var rd = fusionMng.SelectionPrioritySort(fusionMng.GetStockDevil(pairs[i].b, ld[0].uniq));
                pairs[i].uniqA = ld[0].uniq;
                pairs[i].uniqB = rd[0].uniq;
            }

            // Sorting uses the devils just assigned. Because false orders before true, pairs with
            // no locked, defence or gate dungeon ingredient come first. Ties then go to lower arc
            // of A, then of B, lower highest rarity, lower rarity sum, lower rarity of A, lower
            // level sum and smaller level gap. Example: rarities 2 and 3 (max 3) come before 1 and
            // 4 (max 4), although both sum to 5.
            pairs = pairs
                .OrderBy(s => fusionMng.isLock(s.uniqA) || fusionMng.isLock(s.uniqB))
                .ThenBy(s => fusionMng.isDefence(s.uniqA) || fusionMng.isDefence(s.uniqB))
                .ThenBy(s => fusionMng.isGateDungeon(s.uniqA) || fusionMng.isGateDungeon(s.uniqB))
                .ThenBy(s => fusionMng.GetStockDevilUniq(s.uniqA).arc)
                .ThenBy(s => fusionMng.GetStockDevilUniq(s.uniqB).arc)
                .ThenBy(s => Mathf.Max(fusionMng.GetStockDevilUniq(s.uniqA).rarity, fusionMng.GetStockDevilUniq(s.uniqB).rarity))
                .ThenBy(s => fusionMng.GetStockDevilUniq(s.uniqA).rarity + fusionMng.GetStockDevilUniq(s.uniqB).rarity)
                .ThenBy(s => fusionMng.GetStockDevilUniq(s.uniqA).rarity)
                .ThenBy(s => fusionMng.GetStockDevilUniq(s.uniqA).lv + fusionMng.GetStockDevilUniq(s.uniqB).lv)
                .ThenBy(s => Mathf.Abs(fusionMng.GetStockDevilUniq(s.uniqA).lv - fusionMng.GetStockDevilUniq(s.uniqB).lv))
                .ToArray();

            CreateList();

            // Magnetite resource dialog; End destroys it and Restart recreates it.
            resView = Game.PlayerInfo.ResourceView.CreateDialog(Game.PlayerInfo.ResourceType.Mag, transform, Layer.Overlay);

            // No pair is selected yet, so the fusion button starts grey and OnClickFusion ignores
            // presses.
            this.currentPair = null;
            this.btnFusion.onClick.AddListener(OnClickFusion);
            this.btnFusion.image.material = this.greyMat;

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Removes every child under archeRoot; SetArche calls it first so only one archetype icon
        /// is shown.
        /// </summary>
        private void DeleteArche()
        {
            ObjectUtil.destroyChildren(archeRoot);
        }
        private void SetArche(int arche)
        {
            DeleteArche();
            ArcheView.Create(arche, archeRoot, Game.Devil.ArcheView.Size.L);
        }

        /// <summary>
        /// Rows are recycled by the reuse scroll. onStartItem also calls Initialize with the toggle
        /// group before the shared setup that onUpdateItem runs, and indexes outside pairs are
        /// skipped. Each setup stores the index as the row id and calls RefreshToggleList so the
        /// row showing currentPair gets its toggle back.
        /// </summary>
        void CreateList()
        {
            rscr.Clear();
            var cnt = this.pairs.Length;
            ToggleGroup grp = this.content.GetComponent<ToggleGroup>();

            Action<ItemView, Pair, int> _setupItem = (_view, _pair, _idx) =>
            {
                _view.Setup(_pair, grp, fusionMng);
                _view.onClick = this.OnPairSelect;
                _view.onClickIngredient = OnClickIngredient;
                _view.id = _idx;
                _view.onLongPress = this.OnLongPressItem;
                this.RefreshToggleList();
            };

            this.rscr.onStartItem = (idx, go) =>
            {
                if (idx < 0 || idx >= this.pairs.Length)
                {
                    return;
                }

                var view = go.GetComponent<ItemView>();
                view.Initialize(grp);
                _setupItem(view, this.pairs[idx], idx);
            };
            this.rscr.onUpdateItem = (idx, go) =>
            {
                if (idx < 0 || idx >= this.pairs.Length)
                {
                    return;
                }

                var view = go.GetComponent<ItemView>();
                _setupItem(view, this.pairs[idx], idx);
            };

            this.rscr.Setup(cnt);
        }

        void OnClickSkill(Peltevex.Http.DevilSkill.SCSkill skill, bool is_awk)
        {
            if (onClickSkill != null)
            {
                onClickSkill(skill, is_awk);
            }
        }
        /// <summary>
        /// Only selection events are handled, so a deselect leaves the preview on the last selected
        /// pair. The preview fuses the master ids of the two stock devils, converts the SCBD result
        /// to an SCDevil and overrides arc with GetArche for the two uniqs before showing skills.
        /// </summary>
        void OnPairSelect(Pair pair, bool selected)
        {
            if (selected)
            {
                currentPair = pair;
                var devilA = fusionMng.GetStockDevilUniq(pair.uniqA);
                var devilB = fusionMng.GetStockDevilUniq(pair.uniqB);
                var fusedDevil = new Peltevex.Http.Devil.SCBD();
                fusionMng.Fusion(devilA.id, devilB.id, out fusedDevil);
                var scdevil = new Peltevex.Http.Devil.SCDevil();
                scdevil.createFrom(fusedDevil);
                scdevil.arc = fusionMng.GetArche(currentPair.uniqA, currentPair.uniqB);
                skillView.Setup(scdevil, false, false, false);

                // Cost comes from the two stock devils. FusionCheck runs with false here and with
                // true in OnClickFusion for the same pair values.
                var mag = fusionMng.getMagnetite(devilA, devilB);
                bool is_fusion_check = fusionMng.FusionCheck(pair.Uniqs, pair.res, mag, false);
                if (is_fusion_check)
                {
                    // Passing the check makes the button usable and shows the archetype and
                    // predicted level; failing greys the button, clears the archetype and blanks
                    // the level.
                    this.btnFusion.image.material = this.normMat;
                    SetArche(fusionMng.GetArche(currentPair.uniqA, currentPair.uniqB));

                    // Predicted exp is clamped to the exp floor of the maximum level for the
                    // result's rarity before conversion. Any larger exp therefore reads as
                    // GetLevel of that floor.
                    var exp = fusionMng.GetResultExp(currentPair.Uniqs);
                    var maxExp = Context.GetExpFloor(Context.GetDevilMaxLevel(scdevil.rarity));
                    exp = Mathf.Min(exp, maxExp);
                    var resultLevel = Context.GetLevel(exp);
                    resultLv.text = resultLevel.ToString();
                }
                else
                {
                    this.btnFusion.image.material = this.greyMat;
                    DeleteArche();
                    resultLv.text = string.Empty;
                }

                // The magnetite cost text is updated whether or not the check passed.
                TextManager.SetText(magTxt, "fusion_icon_magnetite", mag.ToString());
            }
        }
        /// <summary>
        /// Cost and check are recomputed from currentPair's uniqs at press time rather than reused
        /// from OnPairSelect.
        /// </summary>
        void OnClickFusion()
        {
            if (onPairSelect != null && currentPair != null)
            {
                var devilA = fusionMng.GetStockDevilUniq(currentPair.uniqA);
                var devilB = fusionMng.GetStockDevilUniq(currentPair.uniqB);
                var mag = fusionMng.getMagnetite(devilA, devilB);
                bool is_fusion_check = fusionMng.FusionCheck(currentPair.Uniqs, currentPair.res, mag, true);
                if (is_fusion_check)
                {
                    onPairSelect(currentPair);
                }
            }
        }
        /// <summary>
        /// Passes a row's ingredient click straight to onClickChangeDevil when it is set.
        /// </summary>
        void OnClickIngredient(int itemId, int changeId, long uniq, long oppositeUniq)
        {
            if (onClickChangeDevil != null)
            {
                onClickChangeDevil(itemId, changeId, uniq, oppositeUniq);
            }
        }

        /// <summary>
        /// An icon is invalid when its devil is locked or when the fusion manager marks its uniq as
        /// helper, gate dungeon or defence.
        /// </summary>
        void SetIconValid(IconSBtnView[] icons, int j)
        {
            //Validはじくかどうか
            var is_valid = !(icons[j].Devil.is_lck || fusionMng.isHelper(icons[j].Devil.uniq) || fusionMng.isGateDungeon(icons[j].Devil.uniq) || fusionMng.isDefence(icons[j].Devil.uniq));

            icons[j].SetValid(is_valid);
        }
        /// <summary>
        /// Replaces whichever side holds from, checking A first; if neither matches, the pair stays
        /// as it is. Only a row currently among content's children with that id is set up again.
        /// Other rows pick up the change from pairs when onUpdateItem next runs for them. itemId
        /// must be a valid index into pairs.
        /// </summary>
        public void ChangeDevil(int itemId, int changeId, long from, long to)
        {
            if (pairs[itemId].uniqA == from)
            {
                pairs[itemId].uniqA = to;
            }
            else if (pairs[itemId].uniqB == from)
            {
                pairs[itemId].uniqB = to;
            }

            var listView = System.Array.Find(content.GetComponentsInChildren<ItemView>(), (ItemView T) => T.id == itemId);
            if (listView != null)
            {
                listView.Setup(pairs[itemId], null, fusionMng);
            }
        }
        public void OnLongPressItem(long uniq, Peltevex.Http.Devil.SCDevil[] devils)
        {
            if (onLongPressItem != null)
            {
                onLongPressItem(uniq, devils);
            }
        }
        /// <summary>
        /// Clears every toggle in the group, then turns on only the first row whose
        /// CheckCurrentToggle matches currentPair. Nothing happens while no pair is selected.
        /// </summary>
        public void RefreshToggleList()
        {
            if (currentPair != null)
            {
                var group = content.GetComponent<ToggleGroup>();
                group.SetAllTogglesOff();
                var array = this.content.GetComponentsInChildren<ItemView>();

                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].CheckCurrentToggle(currentPair))
                    {
                        array[i].ToggleOn();
                        break;
                    }
                }
            }
        }

        void Awake()
        {
        }
        void Start()
        {
        }

        void Update()
        {
        }
        /// <summary>
        /// Destroys the info view created in Setup along with this view.
        /// </summary>
        void OnDestroy()
        {
            if (this.infoView != null)
            {
                GameObject.Destroy(this.infoView.gameObject);
                this.infoView = null;
            }
        }
        void OnDisable()
        {

        }

        /// <summary>
        /// Flips between the skill panel and the status, resistance and HP panels, calling Restart
        /// on the views being shown. Setup calls it once and switchBtn calls it on each press.
        /// </summary>
        public void SwitchDisp()
        {
            dispSwitch = !dispSwitch;
            if (dispSwitch)
            {
                skillRoot.gameObject.SetActive(true);
                statusRoot.gameObject.SetActive(false);
                resistRoot.gameObject.SetActive(false);
                hpObj.SetActive(false);
                skillView.Restart();
            }
            else
            {
                skillRoot.gameObject.SetActive(false);
                statusRoot.gameObject.SetActive(true);
                resistRoot.gameObject.SetActive(true);
                hpObj.SetActive(true);
                statusView.Restart();
                resistView.Restart();
            }
        }

        /// <summary>
        /// スタックの悪魔が帰ってきたときに呼び出される
        /// </summary>
        /// <param name="devil"></param>
        public void UpdateDevil(Peltevex.Http.Devil.SCDevil devil)
        {
            // Null is ignored. Every icon in every scroll item whose uniq matches gets its new
            // mark, lock mark and validity refreshed. OnPairSelect is then re-run for that row
            // with its current selection state, which redraws the preview only for a selected row.
            if(devil == null) { return; }
            var views = this.rscr.ItemList;
            for (int v = 0; v < views.Count; v++)
            {
                var icons = views[v].GetComponentsInChildren<IconSBtnView>();
                for (int i = 0; i < icons.Length; i++)
                {
                    var icon = icons[i];
                    if (icon.Devil.uniq == devil.uniq)
                    {
                        icon.SetNew(devil.is_new);
                        icon.DispLock(devil.is_lck);
                        SetIconValid(icons, i);
                        var itemView = views[v].GetComponentInChildren<ItemView>();
                        this.OnPairSelect(itemView.Pair, itemView.IsSelected);
                    }
                }
            }
        }

        /// <summary>
        /// エラーコードが返ってきたときに包含しているすべてのアイコンのValidを更新する
        /// </summary>
        public void UpdateValid()
        {
            // Re-evaluates SetIconValid for every icon in every item the scroll holds, without
            // touching selection or the preview.
            var views = this.rscr.ItemList;
            for (int v = 0; v < views.Count; v++)
            {
                var icons = views[v].GetComponentsInChildren<IconSBtnView>();
                for (int i = 0; i < icons.Length; i++)
                {
                    SetIconValid(icons, i);
                }
            }
        }
    }
}
