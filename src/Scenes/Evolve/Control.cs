/*
 * Runs the evolve selection screen. OnStart builds the view on the first entry and, on later
 * returns, refreshes it according to the overlay scene that closed. StartControl and StopControl
 * attach and detach the view callbacks, which open the filter, devil, item and confirm scenes. The
 * static SceneObject holds the scene root so later evolve steps can find its 3D view, and it is
 * cleared on destroy. When no base devil is chosen, devils that can be rarity-evolved and then
 * items are passed to SortSelected.
 */
using System.Collections;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Evolve
{
	public class Control: MonoBehaviour
	{
        /// <summary>
        /// Transform of the object tagged "scene"; DoEvolve.Control reads it to get the
        /// Buildup.View3D component.
        /// </summary>
        public static Transform SceneObject;

        private Scene scene_;
        private Model model_;
        private View view_;
        /// <summary>
        /// Kept so StopControl can close a same-devil warning that is still open.
        /// </summary>
        private Peltevex.Common.UI.Dialog.View commonDialog;

        private struct DialogButtonParam
        {
            public Common.UI.ButtonCommon.Size size;
            public Common.UI.ButtonCommon.Color color;
            public string text;

            public DialogButtonParam(Common.UI.ButtonCommon.Size size, Common.UI.ButtonCommon.Color color, string text)
            {
                this.size = size;
                this.color = color;
                this.text = text;
            }
        }

        /// <summary>
        /// Copies each param into a new Dialog.Button, keeping the length and order of the input.
        /// </summary>
        private static Peltevex.Common.UI.Dialog.Button[] CreateDialogButton(DialogButtonParam[] btn)
        {
            Peltevex.Common.UI.Dialog.Button[] buttons = new Peltevex.Common.UI.Dialog.Button[btn.Length];
            for (int i = 0; i < btn.Length; ++i)
            {
                buttons[i] = new Peltevex.Common.UI.Dialog.Button();
                buttons[i].size = btn[i].size;
                buttons[i].color = btn[i].color;
                buttons[i].text = btn[i].text;
            }

            return buttons;
        }

        /// <summary>
        /// Coroutine that opens the same-devil warning with cancel and OK buttons. rep holds -1
        /// until the dialog callback writes the pressed id; the loop yields one frame at a time
        /// until then and finally passes that id to replyAction.
        /// </summary>
        IEnumerator SameDevilProc(long uniq, int idx, System.Action<int> replyAction)
        {
            int rep = -1;
            commonDialog = Common.UI.Dialog.View.Create(
                string.Empty,
                TALVORA.Text.Manager.GetText("evolve_same_devil_warn"),
                (int id) => { rep = id; },
                Common.UI.Dialog.Size.S,
                 Layer.Overlay,CreateDialogButton
                 ( 
                  new DialogButtonParam[]
                     {
                         new DialogButtonParam(
                             Common.UI.ButtonCommon.Size.Medium, 
                             Common.UI.ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("common_cancel")),
                         new DialogButtonParam(
                             Common.UI.ButtonCommon.Size.Medium, 
                             Common.UI.ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("common_ok"))
                     }));
 
            while (rep == -1)
            {
                yield return null;
            }
            replyAction(rep);
        }

		//==================================================
		// unity
		//==================================================

		/// <summary>
		/// 初期化に必要なものを読み込む
		/// </summary>
        public void OnInit()
        {
        }

        public void OnStart(string addSceneName)
        {
            Peltevex.Game.Chat.Control.Close();
            Peltevex.Game.MainMenu.Control.Remove();

            if (view_ == null)
            {
                var obj = GameObject.FindGameObjectWithTag("scene");
                if (obj != null)
                {
                    SceneObject = obj.transform;
                }

                // In the tutorial, sort order and filter are pinned before the first
                // SortAndFilter, so the list follows a fixed order.
                if (model_.isTutorial)
                {
                    model_.SetOrder(false);
                    model_.SortIndex = Game.DevilList.Model.Sort.Order;
                    model_.FilterIndex = 0;
                }

                model_.SortAndFilter();

                // ベース悪魔がいなかったら、レアリティ強化可能なものを自動で素材選択し並び替え
                if (model_.base_devil == null)
                {
                    SortEnableEvolve();
                }

                // Creates the view only on the first entry; later entries take the else branch and
                // reuse it.
                view_ = View.Create(
                    model_,
                    model_.Devils,
                    model_.SortName,
                    model_.EnableFilter);
                InfoBarView.Create(TALVORA.Text.Manager.GetText("evolve_info_1"), view_.transform);
                view_.ScreenInfoUpdate();

                // チュートリアルのみ合成確認へ強制遷移のドラマ再生（ドラマ後アクションは何もなし）
                if (model_.isTutorial)
                {
                    // Only in the tutorial, plays drama "002", with no actions after it.
                    Peltevex.Game.Drama.ViewOnDrama
                        .Create(model_.igt, "002", null, null, null);
                }
            }
            else
            {
                // 強制遷移作る悪魔のチュートリアル以外は
                if (!model_.isTutorial)
                {
                    // Skipped in the tutorial, so its pinned sort stays as it is.
                    view_.ChangeSort(
                        model_.SortName,
                        model_.EnableFilter);
                }

                // ベース悪魔がいなかったら、レアリティ強化可能なものを自動で素材選択し並び替え
                if (model_.base_devil == null)
                {
                    SortEnableEvolve();
                }

                // DevilSimple, DevilSkillSimple and ItemSimple are the overlays opened by long
                // presses, so returning from them leaves the view as it was. Any other return
                // re-enables the canvas and restarts the view with the current devils.
                if (addSceneName != "DevilSimple" && addSceneName != "DevilSkillSimple" && addSceneName != "ItemSimple")
                {
                    view_.GetComponent<Canvas>().enabled = true;
                    view_.Restart(model_.Devils);
                }
                else if (model_.updateDevil != null)
                {
                    view_.UpdateDevil(model_.updateDevil);
                    // Cleared after it is applied, so the update is shown only once.
                    model_.updateDevil = null;
                }
            }
        }

        /// <summary>
        /// 状態をリセットする
        /// </summary>
        public void Reset()
        {
            view_.Reset();
        }

		/// <summary>
		/// コントロールを開始する
		/// </summary>
		public void StartControl()
		{
            view_.onClickFilter = OnClickFilter;
            view_.onEvolveOk = OnClickOk;
            view_.onClickBack = () =>
            {
                scene_.OnBackScene();
            };
            view_.onLongPressDevil = OnLongPressDevil;
            view_.onLongPressItem = OnLongPressItem;
            view_.onSameDevil = SameDevilProc;
            view_.onClickDevil = OnClickDevil;
		}

		/// <summary>
		/// コントロールを終了する
		/// </summary>
		public void StopControl()
		{
            // Detaches every callback that StartControl set, so the view cannot start scene
            // changes while control is stopped.
            view_.onClickFilter = null;
            view_.onEvolveOk = null;
            view_.onClickBack = null;
            view_.onLongPressDevil = null;
            view_.onLongPressItem = null;
            view_.onSameDevil = null;
            view_.onClickDevil = null;

            if (commonDialog != null)
            {
                // Closes a warning that is still open, passing -1.
                commonDialog.Close(-1);
                commonDialog = null;
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void OnEnd(string nextSceneId)
        {
            // Mirrors OnStart: going to the confirm step only hides the info bar, the long-press
            // overlays leave everything up, and any other scene ends the view and disables its
            // canvas.
            switch (nextSceneId)
            {
                case "Evolve.Confirm":
                    view_.InfoHide();
                    break;

                case "ItemSimple":
                case "DevilSimple":
                case "DevilSkillSimple":
                    break;
                default:
                    view_.End();
                    view_.GetComponent<Canvas>().enabled = false;
                    break;
            }
        }

		//==================================================
        void SortEnableEvolve()
        {
            // First passes devils at max level that are not yet max rarity to SortSelected, then
            // passes every item entry to it, in that order.
            System.Collections.Generic.List<long> list = new System.Collections.Generic.List<long>();
            if (model_.Devils != null)
            {
                for (int i = 0; i < model_.Devils.Length; ++i)
                {
                    SCDevil dev = model_.Devils[i];
                    if (model_.isMaxLevel(dev.uniq) && !model_.isMaxRarity(dev.uniq))
                    {
                        list.Add(dev.uniq);
                    }
                }
                model_.SortSelected(list.ToArray());
                list.Clear();
                for (int i = 0; i < model_.Devils.Length; ++i)
                {
                    SCDevil dev = model_.Devils[i];
                    if (dev.isItem)
                    {
                        list.Add(dev.uniq);
                    }
                }
                model_.SortSelected(list.ToArray());
            }
        }

        /// <summary>
        /// Stores the chosen base, ingredient devils and ingredient items in the model, then opens
        /// the confirm scene with an argument built from that model.
        /// </summary>
        void OnClickOk(SCDevil base_devil, long[] ingr_uniq, System.Collections.Generic.Dictionary<int,int> ingr_item)
		{
            model_.base_devil = base_devil;
            model_.ingredient_devil = ingr_uniq;
            model_.ingredient_devil_item = ingr_item;

            Confirm.Argument arg = new Confirm.Argument(model_);
            scene_.OnAddScene("Evolve.Confirm", arg);
        }

        void OnClickFilter()
        {
            // The same FilterIndex is passed for all four filter tabs.
            var argSort = Scenes.SortFilter.Argument.Create(
                model_.sortItems, (int)model_.SortIndex, model_.IsAscend,
                (int)model_.FilterType, false,
                model_.FilterIndex, model_.filterItems1, model_.filterTab1,
                model_.FilterIndex, model_.filterItems2, model_.filterTab2,
                model_.FilterIndex, model_.filterItems3, model_.filterTab3,
                model_.FilterIndex, model_.filterItems4, model_.filterTab4,
                model_.filterMsg);
            scene_.OnAddScene("SortFilter", argSort);
        }

        void OnLongPressDevil(SCDevil devil)
        {
            var devilArgs = DevilSimple.Argument.SelfDevil(devil, true, true);
            scene_.OnAddScene("DevilSimple", devilArgs);
        }

        void OnLongPressItem(SCDevil devil)
        {
            ItemSimple.Argument arg = new ItemSimple.Argument(devil.Prize, false);
            scene_.OnAddScene("ItemSimple", arg);
        }

        void OnClickDevil(bool isBase)
        {
            // Choosing the base re-sorts around evolvable devils; any other click re-applies the
            // normal sort and filter.
            if (isBase) SortEnableEvolve();else model_.SortAndFilter();
        }

        void OnDestroy()
        {
            // Clears the shared static so DoEvolve.Control cannot reach a destroyed scene root.
            SceneObject = null;
        }
    }
}
