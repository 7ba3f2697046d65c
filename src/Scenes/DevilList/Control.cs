/*
 * Argument carries a message, an in-game tutorial and a focused row index into the devil list
 * scene. Control builds the list view on the first OnStart; later OnStart calls only refresh sort,
 * filter and devil data. StartControl wires the back button, the sort-and-filter sub-scene,
 * opening a devil's detail scene and the capacity-up dialog. StopControl removes those handlers.
 * On destroy, devils the view recorded as watched are passed to Connect.RequestDevilWatch in one
 * call.
 */
using System;
using TALVORA.Scene;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.DevilCapup;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Game.Drama;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Party;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.SortFilter;
using Result = Peltevex.Scenes.Devil.Result;
using Peltevex.Common;
using Peltevex.Scenes.Devil;
using Peltevex.Scenes.Shop;
using Peltevex.Scenes.DungeonSelect;
using Peltevex.Sys.Scene;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scenes.Home;

namespace Peltevex.Scenes.DevilList
{
    public class Argument
    {
        public string msg;
        public SCInGameTutorial igt;
        /// <summary>
        /// This is the row index to focus. Scene copies the model's focusIndex back into it when
        /// the scene ends, so the same Argument carries the position back in.
        /// </summary>
        public int focus;

        public Argument(string msg, SCInGameTutorial igt = null, int focus = 0){
            this.msg = msg;
            this.igt = igt;
            this.focus = focus;
        }
    }

    /// <summary>
    /// 一覧制御
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_ = null;
        private Model model_ = null;
        private Game.DevilList.View view_ = null;
        ButtonBack btnBack_ = null;
        
        
        // -------------------------------------------
        // 初期化
        public void OnInit()
        {
        }

        // -------------------------------------------
        public void OnStart()
        {
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party);

            if (view_ == null)
            {
                BG.Create();

                // While tutorial 201 is playing, sort and filter are cleared before the view is
                // built, so the view starts with the default order.
                if (Game.Tutorial.Utility.IsPlay(model_.igt, 201))
                {
                    model_.ClearSortFilter();
                }

                view_ = Game.DevilList.View.Create(
                    model_.Devils,
                    Model.DevilNum,
                    Model.DevilMax,
                    0,
                    model_.SortIndex,
                    model_.SortName,
                    model_.FilterIndex,
                    model_.IsAscend,
                    model_.focusIndex
                );

                view_.EnableCardCapacityUp(true);
                view_.SetStateCardCapacityUp();

                // 説明ダイアログ
                InfoView.Create(model_.Desc,"devil_list");
                btnBack_ = ButtonBack.Create(view_.transform);

                // The tutorial step starts only after the view and back button exist. A tap on it
                // goes to OnTutorialTap.
                if (Game.Tutorial.Utility.IsPlay(model_.igt, 201))
                {
                    Game.Tutorial.Utility.Play(model_.igt, 201, "002", null, OnTutorialTap);
                }
            }
            // 再描画
            else
            {
                // On a revisit the existing view is re-sorted, re-filtered and refilled from the
                // model. The SortFilter result has already applied any new settings to the model.
                view_.ChangeSort(model_.SortName);
                view_.EnableFilter(model_.EnableFilter);
                view_.SetupDevil(model_.Devils, Model.DevilNum, Model.DevilMax, 0 , model_.SortIndex);
                
            }
        }

        // -------------------------------------------
        public void StartControl()
        {
            btnBack_.onClick = () => { scene_.OnBackScene(); };
            
            // The model's current sort and filter state is handed over, and all four filter groups
            // receive the same FilterIndex. The choice comes back through Scene.ReceiveResult for
            // SortFilter.Result.
            view_.onSort     = () =>
            {
                // ソート＆フィルタシーン用に引数を生成
                var arg = Peltevex.Scenes.SortFilter.Argument.Create(
                    model_.sortItems,
                    (int)model_.SortIndex,
                    model_.IsAscend,
                    (int)model_.FilterType,
                    false,
                    model_.FilterIndex,
                    model_.filterItems1,
                    model_.filterTab1,
                    model_.FilterIndex,
                    model_.filterItems2,
                    model_.filterTab2,
                    model_.FilterIndex,
                    model_.filterItems3,
                    model_.filterTab3,
                    model_.FilterIndex,
                    model_.filterItems4,
                    model_.filterTab4,
                    model_.filterMsg,
                    0,
                    0
                );

                scene_.OnAddScene("SortFilter", arg);
            };

            // Click and long press share one handler. The tapped devil's index becomes the focus
            // so the list can return to it; if the devil is not found, focus is unchanged.
            view_.onClick    = view_.onLongPress = (devil) =>
            {
                int index = Array.FindIndex(model_.Devils, t => t == devil); 

                if (index >= 0)
                {
                    model_.focusIndex = index;
                }

                var attr = Peltevex.Sys.Scene.Attribute.Backable;
                // The Devil scene receives the chosen devil's uniq id together with the uniq ids
                // of the whole list.
                attr.arg = new Peltevex.Scenes.Devil.Argument(devil.uniq, model_.DevilUniqIds, -1, true, null, false, null, true);
                scene_.OnNextScene("Devil", attr);
            };
            
            view_.onClickCardCapacityUp = () =>
            {
	            var arg = Peltevex.Game.DevilCapup.Control.Create(true);
	            // List handlers are detached while the capacity-up dialog is open. onFinished
	            // attaches them again.
	            StopControl();
	            arg.onFinished = () =>
		            StartControl();
	            // A new maximum updates the count display and the state of the capacity-up button.
	            arg.onUpdate = (maxNum) =>
	            {
		            view_.RefreshDevilMax(maxNum);
		            view_.SetStateCardCapacityUp();
		            
	            };
	            arg.onShop = () =>
	            {
		            var attr = Peltevex.Sys.Scene.Attribute.Backable; 
		            attr.arg = new Peltevex.Scenes.Shop.Argument(false); 
		            scene_.OnNextScene("Shop", attr);
	            };
            };

        }

        // -------------------------------------------
        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onSort = null;
            view_.onClick = null;
            view_.onLongPress = null;
            view_.onClickCardCapacityUp = null;
        }

        // -------------------------------------------
        public void OnEnd()
        {
        }

        // -------------------------------------------
        public void OnOverrideDestroy ()
        {
            // If no devils were watched, no request is made.
            var watches = view_.WatchedNewDevilList;

	        if (watches.Count > 0)
	        {
		        var ids = new long[watches.Count];
		        for (int i = 0; i < ids.Length; i++)
		        {
			        ids[i] = watches[i].uniq;
		        }
	            
	            Game.DevilList.Connect.RequestDevilWatch(ids);
	        }
        }

        // -------------------------------------------
        private void OnTutorialTap (string tag)
        {
            // Ends the drama overlay, then opens the first devil in the list with model_.igt
            // passed along. The list must not be empty here.
            ViewOnDrama.End();

            var attr = Peltevex.Sys.Scene.Attribute.Backable;
            attr.arg = new Peltevex.Scenes.Devil.Argument(model_.Devils[0].uniq, model_.DevilUniqIds, -1, true, model_.igt, false, null, false);

            scene_.OnNextScene("Devil", attr);
        }
    }
}
