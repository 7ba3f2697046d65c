/*
 * Builds one result-screen row that shows up to ROW_NUM prizes from a shared prize array, starting
 * at a given index. Create instantiates the prefab, stores the model and runs Setup. Setup makes a
 * Game.Prize.Control for each slot, adds item tags, and, for magatama prizes found in the context,
 * either shows a sold marker or attaches a tap handler. Tapping such a prize opens
 * MagatamaSimple.View. Its sell toggle updates this row's sell marker, then the Model's sell list,
 * then the onClickSell listener. Entry and Out forward to every control Setup built.
 */
using Peltevex.Common.Scene;
using Peltevex.Game.Prize;
using Peltevex.Http.Magatama;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;
using Peltevex.Scenes.MagatamaSimple;
using Peltevex.Sys.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Text;

namespace Peltevex.Scenes.Result.Page
{
    /// <summary>
    /// リザルト表示用の行.
    /// </summary>
    public class RowItemView : MonoBehaviour, IAnim
    {
        /// <summary>行毎アイテム表示数.</summary>
        public const int ROW_NUM = 4;

        /// <summary>悪魔売却のボタン押下のイベント.</summary>
        public Action<SCMagatama, int, bool> onClickSell;

        /// <summary>
        /// All three slot arrays are indexed by position within the row (0 to ROW_NUM-1), not by
        /// prize index, and each must hold as many entries as the slots the row uses.
        /// </summary>
        [SerializeField] private Transform[] trsItems;
        [SerializeField] private Transform[] trsTags;
        [SerializeField] private Transform[] trsSells;

        private List<Game.Prize.Control> animControl = new List<Game.Prize.Control>();
        private SCPrizeEx[] prizes;
        /// <summary>
        /// Keyed by absolute index into prizes, so OnClickMagatama can map the index a control
        /// reports back to that control.
        /// </summary>
        private Dictionary<int, Game.Prize.Control> dicIndexToPrizeCtrl = new Dictionary<int, Game.Prize.Control>();

        private Model model_;

        /// <summary>
        /// 生成する.
        /// </summary>
        /// <param name="prizes">アイテム.</param>
        /// <param name="tags">アイテムタグ.</param>
        /// <param name="startIndex">表示する prizes の start index</param>
        /// <param name="parent">親.</param>
        public static RowItemView Create(Model model, SCPrizeEx[] prizes, SCItemTag[] tags, int startIndex, Transform parent, string group)
        {
            var row = Sys.UI.Manager.Create<RowItemView>("Prefabs/Result/result_row_item", parent, group, null, Layer.UI, false);

            // model_ has to be assigned before Setup because Setup reads model_.is_magatama_sell
            // for magatama slots.
            row.model_ = model;
            row.Setup(prizes, startIndex, tags);
            return row;
        }

        /// <summary>
        /// タグを付ける.
        /// </summary>
        /// <param name="index">行のインデックス.</param>
        /// <param name="tag">タグ.</param>
        public void SetTag(int index, string tag)
        {
            // Indexes past the tag slots are ignored instead of throwing.
            if (index < this.trsTags.Length)
            {
                this.trsTags[index].tag = tag;
            }
        }

        /// <summary>
        /// アニメ開始.
        /// </summary>
        public void Entry()
        {
            foreach(var item in animControl)
            {
                item.Entry();
            }
        }

        /// <summary>
        /// アウトアニメ.
        /// </summary>
        public void Out()
        {
            foreach (var item in animControl)
            {
                item.Out();
            }
        }

        //========================================
        // PRIVATE METHODS

        private void Setup(SCPrizeEx[] prizes, int startIndex, SCItemTag[] tags)
        {
            this.prizes = prizes;

            var stIndex = startIndex;
            // Clamped so the last row may be partial: with 10 prizes and startIndex 8, endIndex is
            // 10 and only slots 0 and 1 are filled.
            var endIndex = Mathf.Min(startIndex + ROW_NUM, prizes.Length);

            int row = 0;
            for(var i = stIndex; i < endIndex; i++)
            {
                // Only bonus prizes get the localized bonus label; others pass an empty string.
                var bonus = (prizes[i].is_bonus) ? TALVORA.Text.Manager.GetText("battle_result_item_bonus") : string.Empty;

                var ctrl = new Game.Prize.Control(prizes[i], this.trsItems[row], string.Empty, true, false, false, bonus);
                // Index stores the absolute prize index, which the click callbacks pass back to
                // OnClickMagatama.
                ctrl.Index = i;
                this.animControl.Add(ctrl);
                this.dicIndexToPrizeCtrl[i] = ctrl;

                if (tags != null)
                {
                    // Tags match on the absolute prize index i, not the slot; a prize without a
                    // tag entry gets no tag.
                    var data = Array.Find(tags, (T)=> { return T.item_index == i; });
                    if (data != null)
                    {
                        var disp = ItemTag.DispType.Item;

                        if (prizes[i].type == ((int)Http.Prize.Type.Devil))
                        {
                            disp = ItemTag.DispType.Devil;
                        }
                        ItemTag.Create(data.text, (ItemTag.IDType)(data.id), disp, this.trsTags[row], string.Empty);

                    }
                }

                SCBD magData = null;
                var mgtm = prizes[i].mgtm;
                if (mgtm != null)
                {
                    magData = Peltevex.Common.Context.FindMagatama(mgtm.id);
                }

                // Only prizes whose magatama is found in the context get sell handling; other
                // prizes keep the control's default handlers.
                if ((mgtm != null) && (magData != null))
                {
                    // When the server reports the magatama as already sold, the slot shows the
                    // sold marker and both handlers are cleared before disabling, so no sell view
                    // can open from it.
                    if (this.model_.is_magatama_sell)
                    {
                        ItemSellTag.CreateSold(this.trsSells[row]);
                        ctrl.onClick = null;
                        ctrl.onLongPress = null;
                        ctrl.Disable();
                    }
                    else
                    {
                        ctrl.onClick = this.OnClickMagatama;
                        ctrl.onLongPress = this.OnClickMagatama;
                    }
                }

                row++;
            }
        }

        private void OnClickMagatama(SCPrize prize, int index)
        {
            Game.Prize.Control control;
            // An index with no control is ignored; the cast relies on the prize being one of the
            // SCPrizeEx entries Setup passed in.
            if (this.dicIndexToPrizeCtrl.TryGetValue(index, out control))
            {
                this.SetupMagatama(control, index, ((SCPrizeEx)prize).mgtm);
            }
        }

        private void SetupMagatama(Game.Prize.Control prizeCtrl, int index, SCMagatama magatama)
        {
            // While the buildup-magatama menu is locked, the view opens without sell controls and
            // no onSell callback is attached.
            if (Peltevex.Common.Context.IsLock(Peltevex.Server.Define.LockMenu.FACILITY_BUILDUP_MAGATAMA))
            {
                MagatamaSimple.View.Create(magatama, false, false, model_.MagatamaSellRate);
                return;
            }

           // The current sell state comes from the Model, so reopening the view shows the last
           // choice.
           var isSell = this.model_.IsSellMagatama(magatama.uniq);
           var view = MagatamaSimple.View.Create(magatama, true, isSell, model_.MagatamaSellRate);

            // The row's marker is updated first, then the Model's sell list, then the outside
            // listener with the absolute prize index.
            view.onSell = (_mgtm, _sell) =>
            {
                this.SetSell(_mgtm, _sell);

                if (_sell)
                {
                    this.model_.AddSellMagatama(_mgtm.uniq);
                }
                else
                {
                    this.model_.RemoveSellMagatama(_mgtm.uniq);
                }
                
                if (this.onClickSell != null)
                {
                    this.onClickSell(_mgtm, index, _sell);
                }
            };
        }

        private void SetSell(SCMagatama mgtm, bool isSell)
        {
            // Finds the position of the matching magatama in the full prizes array; % ROW_NUM then
            // turns it into a slot, e.g. prize 6 gives slot 2, which matches Setup's slot when the
            // row began at a multiple of ROW_NUM.
            var index = Array.FindIndex(this.prizes, (t)=> { return t.mgtm == mgtm; });

            if (index >= 0)
            {
                index %= ROW_NUM;
            }

            if ( (index >= 0) && (index < this.trsSells.Length) && (this.trsSells[index] != null))
            {
                if (isSell)
                {
                    // The sell tag is created once, on the first sell; later toggles only show or
                    // hide it.
                    if (this.trsSells[index].childCount == 0)
                    {
                        ItemSellTag.Create(this.trsSells[index]);
                    }
                }

                this.trsSells[index].gameObject.SetActive(isSell);
            }
        }
    }
}
