/*
 * Builds and drives the devil picker list for the magatama screens. Create loads the prefab and
 * runs Setup, which builds the sort/filter button and fills a ReuseScroll with rows of devil
 * icons. Row callbacks forward taps and long presses to the public onResultSelect and
 * onLongPressItem actions, and each icon gets one status mark from the Model's dungeon, defence,
 * helper and party checks. End hides the canvas and Restart shows it again, rebuilding the list
 * only when the devil order changed or a rebuild is forced. The model must be set before any list
 * work, because row setup reads its sort and tutorial state.
 */
using System;
using System.Linq;
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Text;
using Peltevex.Http.Magatama;
using Peltevex.Http.Devil;
using Peltevex.Game.DevilList;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Magatama.SelectDevil
{
	public class View: Utility.MVC.View
    {
        [SerializeField]
        Animator anim;

        [SerializeField]
        Transform content;

        [SerializeField]
        Transform filterRoot;
        /// <summary>
        /// Created in Setup under filterRoot and null until then, so Restart and ChangeSort need
        /// Setup to have run first.
        /// </summary>
        Game.SortFilter.Button viewFilter;

        [SerializeField]
        ReuseScroll rscr;

        /// <summary>
        /// Receives the uniq of the tapped devil, not the devil object.
        /// </summary>
        public Action<long> onResultSelect;
        public Action<SCDevil> onLongPressItem;
        public Action onClickFilter;

        Model model;


        #region Create
        /// <summary>
        /// Setup runs right after the view is created under the magatama_select_devil group, so the
        /// returned view already has its list built.
        /// </summary>
        static public View Create(SCDevil[] devils, string sortName, bool filter, Model _model)
        {
            // 生成
            View view = Sys.UI.Manager.Create<View>(
                "Prefabs/Magatama/magatama_select_devil_ui", null,
                "magatama_select_devil");

            // セットアップ
            view.Setup(devils, sortName, filter, _model);

            return view;
        }
        #endregion Create

        public void End() {
            // Only the Canvas is disabled, so the objects and the built list remain for Restart to
            // show again.
            GetComponent<Canvas>().enabled = false; // disable all
        }

        public void Restart(SCDevil[] devils, bool forceRefresh = false) {
            GetComponent<Canvas>().enabled = true;
            anim.SetTrigger("entry");
            // Icons already under content are restarted before any list rebuild.
            foreach (var item in content.GetComponentsInChildren<IconSBtnView>()) {
                item.Restart();
            }

            // 悪魔リスト作り直し
            if (model.tutorialEquip) {
                model.tutorialEquip = false;
                RefreshDevils(devils);
            }
            else if (devils != null && (needRefresh(devils) || forceRefresh)) {
                RefreshDevils(devils);
            }

            // Sort and filter are reapplied and the button made usable unless the in-game tutorial
            // with id 319 is active.
            if (null == model.igt || model.igt.id != 319) {
                ChangeSort(model.SortName, model.EnableFilter);
                viewFilter.SetInteractabled(true);
            }

            // UIリフレッシュ
            if (devils != null) {
                // The count text is only refreshed when a devil array was passed.
                viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", DevilList.Model.DevilNum, DevilList.Model.DevilMax));
            }
            viewFilter.OnEntry();
        }

        private bool needRefresh(SCDevil[] devils) {
            // Compares the uniq sequences; a different count or order, e.g. [3,1,2] against
            // [1,2,3], makes this return true.
            long[] origin = (from X in devils select X.uniq).ToArray();
            long[] current = (from X in content.GetComponentsInChildren<IconSBtnView>() select X.Devil.uniq).ToArray();
            return !origin.SequenceEqual(current);
        }

        public void ChangeSort(string sortName, bool filter) {
            viewFilter.ChangeSort(sortName);
            viewFilter.EnableFilter(filter);
        }

        private void Setup(SCDevil[] devils, string sortName, bool filter, Model _model) {
            this.model = _model;

            // During tutorial 319 the sort button starts non-interactable and only shows the sort
            // name, without applying sort or filter.
            bool needChangeInteractable = model.isTutorial && model.tutorialID == 319;

            viewFilter = Game.SortFilter.Button.Create(filterRoot, sortName, !needChangeInteractable);
            viewFilter.onClickFilter = OnClickFilter;
            viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", DevilList.Model.DevilNum, DevilList.Model.DevilMax));

            if (needChangeInteractable) {
                viewFilter.SetInteractabled(false);
                viewFilter.SetTxtSort(model.SortName);
            } else {
                ChangeSort(sortName, filter);
            }

            // 悪魔リストを並び替え (ソート用Prefab)
            RefreshDevils(devils);

            // UIセットアップ
            anim.SetTrigger("entry");
        }

        private void RefreshDevils(SCDevil[] devils) {
            rscr.Clear();
            // Icons show skill points when sorting by SkillPt and level otherwise.
            var viewtype = model.SortIndex == DevilList.Model.Sort.SkillPt ? IconSBtnView.ViewType.SkillPt : IconSBtnView.ViewType.Lv;
            // Rounds up to whole rows: if LineView.NUM were 5, 12 devils give (12+4)/5 = 3 rows,
            // and 0 devils give 0 rows.
            int num = (devils.Length + LineView.NUM - 1) / LineView.NUM;
            // The same callback fills rows when first created and when reused, so a reused row
            // gets the devils, handlers and status marks for its new index.
            rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) =>
            {
                var lineView = go.GetComponent<LineView>();
                // Row idx shows the devils starting at index idx * LineView.NUM.
                lineView.Setup(devils, idx * LineView.NUM, null, null, null, viewtype);
                lineView.onClick = OnSelectDevil;
                lineView.onLongPress = OnLongPressItem;

                foreach (var btn in lineView.GetComponentsInChildren<IconSBtnView>()) {
                    SelectableCheck(btn);
                }

                // チュートリアル（合成ガイド）対応
                if (idx == 0 && model.isTutorial) {
                    var firstIcon = lineView.GetComponentInChildren<IconSBtnView>();
                    firstIcon.tag = "tutorial_tgt_node_0";
                }
            };

            // リスト生成
            rscr.Setup(num, 0);
        }

        private void SelectableCheck(IconSBtnView btn) {
            // Only the first matching status is applied, checked in the order dungeon, defence,
            // helper, party.
            if (model.isGateDungeon(btn.Devil.uniq)) {
                // チュートリアル（合成ガイド）対応
                bool skip = false;
                // In tutorials 306 and 319 a dungeon devil gets no mark at all, since the else-if
                // chain stops at this branch.
                if (model.isTutorial) {
                    switch (model.tutorialID) {
                    case 306:
                    case 319:
                        skip = true;
                        break;
                    default:
                        break;
                    }
                }

                // チュートリアルじゃないなら、ダンジョン設定
                if (!skip) {
                    btn.SetDungeon();
                    // The icon's invalid callback shows a floating message naming the dungeon as
                    // the reason.
                    btn.onInvalid = (SCDevil dv) => {
                        Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("magatama_because_dungeon"));
                    };
                }
            } else if (model.isDefence(btn.Devil.uniq)) {
                btn.SetDefence();
            } else if (model.isHelper(btn.Devil.uniq)) {
                btn.SetHelper();
            } else if (model.isInParty(btn.Devil.uniq)) {
                btn.SetParty();
            }
        }

        private void OnClickFilter() {
            if (onClickFilter != null)
                onClickFilter();
        }

        private void OnSelectDevil(SCDevil devil) {
            if (onResultSelect != null) onResultSelect(devil.uniq);
        }

        private void OnLongPressItem(SCDevil devil) {
            if (onLongPressItem != null)
                onLongPressItem(devil);
        }

        #region ドラマ用
        public void OnDramaStart() {
        }

        public void OnDramaTap(string tag) {
            // Finds the icon tagged in RefreshDevils, clears the tag so the same lookup cannot
            // find it again, and fires its click handler as a tap would.
            GameObject aim = GameObject.FindGameObjectWithTag(tag);
            aim.tag = "Untagged";
            var view = aim.GetComponent<IconSBtnView>();
            view.onClick(view.Devil);
        }
        #endregion ドラマ用

        /// <summary>
        /// Only icons in rscr.ItemList are searched, so a devil without a built row is left
        /// unchanged.
        /// </summary>
        public void UpdateDevil(SCDevil devil) {
            if (null == devil)
                return;

            IconSBtnView btn = null;
            foreach (var item in rscr.ItemList) {
                var iconList = item.GetComponentsInChildren<IconSBtnView>();
                btn = Array.Find(iconList, (IconSBtnView t) => {
                    return t.Devil.uniq == devil.uniq;
                });
                if (btn != null)
                    break;
            }

            // ボタン見た目ちょっと変更
            if (btn != null) {
                // Reapplies the new and lock badges, then the status mark from SelectableCheck.
                btn.SetNew(devil.is_new);
                btn.DispLock(devil.is_lck);
            }

            // 合成に利用できない処理
            if (btn != null)
                SelectableCheck(btn);
        }
    }
}
