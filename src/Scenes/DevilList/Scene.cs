/*
 * Lifecycle for the registered devil list. It plays the home BGM on start and forwards start,
 * control and end to Control. On destroy it lets Control report watched devils, removes the party
 * background and clears the devil_list UI group. ReceiveArgument resets the model to order sort,
 * descending, race filter, then applies the argument's message, tutorial and focus. The
 * ReceiveResult overloads handle the Devil scene, which drops the tutorial, and SortFilter, which
 * applies a new sort, filter and order and re-sorts.
 */
using System;
using UnityEngine;
using Peltevex;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Common.Scene;
using Peltevex.Game.DevilList;
using Peltevex.Game;
using Peltevex.Scenes.Devil;
using Peltevex.Scenes.SortFilter;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Fusion;
using TALVORA.Scene;
using Peltevex.Utility.MVC;
using Peltevex.Sys;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;

namespace Peltevex.Scenes.DevilList
{
    /// <summary>
    /// 登録悪魔一覧シーン
    /// </summary>
    public class Scene : Peltevex.Common.Scene.Base
    {
        Control control_ = null;

        // 同期
        Model model_ = null;

        // 結果
        Result result_ = null;

        // 初期化
        override public void OnInitScene ()
        {
            control_.OnInit();
        }

	    override public void OnStartScene()
	    {
		    Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");
		    control_.OnStart();
	    }

        override public void OnStartControl ()
        {
            enableBack = true;
            control_.StartControl();
        }

        override public void OnStopControl ()
        {
            enableBack = false;
            control_.StopControl();
        }

        // 終了
        override public void OnEndScene ()
        {
	        // The focus is written back into the incoming Argument so a return with it restores
	        // the row. This is skipped when attr.arg is not a DevilList Argument.
	        var arg = attr.arg as Argument;
	        if (arg != null)
	        {
		        arg.focus = model_.focusIndex;
	        }
            control_.OnEnd();
        }

	    protected override void OnOverrideDestroyScene()
	    {
		    control_.OnOverrideDestroy();
		    Game.Party.BG.Remove();
		    TALVORA.uGUI.Manager.ClearGroup("devil_list");
	    }

	    override public void OnBackScene()
        {
            base.OnBackScene();
        }
        
        // ------------------------------
        public void OnNextScene (string sceneId = null, Peltevex.Sys.Scene.Attribute attr=null)
        {
            // A missing id means going back with result_. Otherwise the named scene is entered
            // with attr.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        // ------------------------------
        public void OnAddScene (string sceneId, object arg=null)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        // ------------------------------
        // シーン間で共有するモデルを設定
        void ReceiveArgument (string prevSceneId, Argument arg)
        {
            // Initialize runs before the argument values are copied, so the message, tutorial and
            // focus set below are not reset by it.
            model_.Initialize(
                "DevilList",
                Model.Sort.Order,
                Model.Order.Descend,
                Model.Filter.Race
                );
            model_.Desc = arg.msg;
            model_.igt  = arg.igt;
            model_.focusIndex = arg.focus;
        }
        
        // ------------------------------
        void ReceiveResult (string prevSceneId, string resultSceneId, Peltevex.Scenes.Devil.Result res)
        {
            // After the Devil scene returns, the tutorial reference is dropped, so later checks of
            // model_.igt find none.
            model_.igt = null;

        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
        {
            // Only the first filter index from the result is used. SetOrder runs before
            // SortAndFilter so the new order applies to the re-sort.
            model_.SortIndex = (Peltevex.Game.DevilList.Model.Sort)res.sortIndex;
            model_.FilterType = (Peltevex.Game.DevilList.Model.Filter)res.filterType;
            model_.FilterIndex = res.filterIndex1;
            model_.SetOrder(res.ascend);
            model_.SortAndFilter();
        }
    }
}
