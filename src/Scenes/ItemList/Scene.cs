/*
 * Runs the item list scene. On init it registers a connect progress entry and requests the item
 * list; the response either initializes the model or, when null, returns to the title, and in both
 * cases the progress is marked done. Start and control steps are skipped while connect_.error is
 * set. Child scenes report back through ReceiveResult overloads, chosen by result type, which
 * adjust the model's tab, focus or sort settings. Item use and exchange requests go through
 * Connect and call the caller's callback on success, or restart control input on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys;
using Peltevex.Scenes;
using Peltevex.Scenes.Devil;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Item;
using Peltevex.Common;
using Peltevex.Http.Gacha;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;


namespace Peltevex.Scenes.ItemList
{
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// Hash of "connect" that names the progress entry the request callbacks mark as done.
        /// </summary>
        readonly uint ProgressID_Connect = calcHash("connect");

        Control control_;
        Model model_;
        Result result_;

        Connect connect_ = new Connect();

        public Scene() { }

        public override void OnInitScene()
        {
            addProgress(ProgressID_Connect);
            control_.OnInit();
            Connect();
        }

        public override void OnStartScene()
        {
            if(connect_.error)
            {
                return;
            }
            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home", false);

            // Copies the last used item id and index from the scene argument into the model.
            if (model_.arg != null)
            {
                model_.last_use_item_id = model_.arg.last_use_item_id;
                model_.first_idx = model_.arg.last_use_item_idx;
            }

            control_.OnStart();
        }

        public override void OnStartControl()
        {
            if(connect_.error)
            {
                return;
            }
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            Game.Menu.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("item_list");
        }

        /// <summary>
        /// Goes back only when the control allows it.
        /// </summary>
        public override void OnBackScene()
        {
            if(control_.IsBack() == false)
               return;

            base.OnBackScene();
        }

        /// <summary>
        /// With no scene id it goes back and hands result_ to the previous scene; otherwise it
        /// changes scene with the given attribute.
        /// </summary>
        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }
        public void ConnectItemUse(int id, int num, Action<int, int, int> callback)
        {
            // On success, passes the request's id and count and the response's param1 to callback;
            // on a null response, control restarts so input resumes. Either way the progress entry
            // is marked done.
            connect_.RequestItemUse(id, num, _res =>
            {
                if (_res != null)
                {
                    callback(id, num, _res.param1);
                }else{
                    control_.StartControl();
                }
                setDoneProgress(ProgressID_Connect, true);
            });
        }

        public void ConnectExchangeSell(int id, int num, Action<int, int, SCExchangeSell> callback)
        {
            // Same flow as ConnectItemUse, but passes the response's usr data.
            connect_.RequestExchangeSell(id, num, _res =>{
                if (_res != null)
                {
                    callback(id, num, _res.usr);
                }else{
                    control_.StartControl();
                }
                setDoneProgress(ProgressID_Connect, true);
            });
        }

		#region ReceiveResult

		void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.arg = arg;

            model_.last_use_item_id = arg.last_use_item_id;
            model_.first_idx = arg.last_use_item_idx;
        }
		/// <summary>
		/// Writes the SortFilter choices through the model setters, which save them to preferences,
		/// then raises IsSort; only filterIndex1 is used as the mask.
		/// </summary>
		void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			model_.SortIndex = (Model.Sort)res.sortIndex;
            model_.SetOrder(res.ascend);
            model_.FilterType = (Model.Filter)res.filterType;
            model_.FilterIndex = res.filterIndex1;

            model_.SortExec();
		}
		void Connect()
		{
            connect_.RequestItemList(_res =>
			{
                if (_res != null)
                {
                    model_.Initialize(_res.item_list, _res.devils, _res.summoners);
                    model_.igt = _res.igt;
				}
                else
                {
                    Peltevex.Common.Static.ReturnTitle();
                }


				setDoneProgress(ProgressID_Connect, true);
			});
		}

        /// <summary>
        /// Returning from devil selection reopens on the devil tab at the focus that scene
        /// reported.
        /// </summary>
        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.ItemList.SelectDevil.Result res)
        {
            model_.First_tab = Tab.devil_items;
            model_.first_idx = res.list_focus;
        }
        /// <summary>
        /// Returning from summoner selection reopens on the use tab at the index that scene
        /// reported.
        /// </summary>
        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.ItemList.SelectSummoner.Result res)
        {
            model_.First_tab = Tab.use_items;
            model_.first_idx = res.list_idx;
        }
        
       #endregion
    }
}
