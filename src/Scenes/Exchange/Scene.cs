/*
 * Hosts the exchange screen in the scene framework, working through its Control and model fields
 * and a request wrapper. Initialisation registers a connect progress entry and runs a coroutine
 * that loads the starting tab's list, then marks the progress done when the callback fires. If
 * that request failed, the start, control and end hooks return early, because the screen was never
 * built and a title or map change is under way. The scene also runs the society exchange request
 * for Control and copies arguments and BuyDialog results into the model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Exchange
{
	public class Scene : Peltevex.Common.Scene.Base
	{
        public enum SceneType
        {
            Society,
            Pvp,
            None
        }

        private Control control_;
        private Model model_;
		private Result result_;

		private Connect connect_ = new Connect();
		/// <summary>
		/// Added in OnInitScene and marked done by the Connect coroutine.
		/// </summary>
		readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

		public Scene()
		{
		}

		public override void OnInitScene()
		{
			this.addProgress( this.ProgressID_Connect );

			this.control_.OnInit();

			this.startCoroutine("connect", this.Connect());
		}

		public override void OnInitSceneWait()
		{
		}

		public override void OnStartScene()
		{
			// A failed initial request leaves no view, so nothing is started.
			if( this.connect_.error )
			{
				return;
			}

			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");

			this.control_.OnStart();
		}

		public override void OnStartSceneWait()
		{
		}

		public override void OnStartControl()
		{
			if( this.connect_.error )
			{
				return;
			}

			this.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			if( this.connect_.error )
			{
				return;
			}

			this.enableBack = false;
			this.control_.StopControl();
		}


		public override void OnPrepareEndScene(bool isNextAddScene)
		{
		}

		public override void OnPrepareEndSceneWait()
		{
		}

		public override void OnEndScene()
		{
			if( this.connect_.error )
			{
				return;
			}

			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// Removes the background created in Control.OnStart and the UI group the view was
			// created in.
			Game.Party.BG.Remove();
			TALVORA.uGUI.Manager.ClearGroup("exchange");
		}

		public override void OnBackScene()
		{
			// Control blocks back while an exchange request is running.
			if( this.control_ == null || this.control_.IsBack() )
			{
				Peltevex.Sys.Scene.Manager.Back(this.result_);
			}
		}

		public void OnNextScene( string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null )
		{
			if (string.IsNullOrEmpty( sceneId ) ) {
				Peltevex.Sys.Scene.Manager.Back( this.result_ );
			} else {
				Peltevex.Sys.Scene.Manager.Change( sceneId, attr );
			}
		}

		public void OnAddScene( string sceneId, object arg )
		{
			Peltevex.Sys.Scene.Manager.Add( sceneId, arg );
		}

        /// <summary>
        /// On success the society list and fame are replaced before onEndConnect runs. On failure
        /// control restarts so the player can try again.
        /// </summary>
        public void ConnectRecieve(long uniq, System.Action onEndConnect)
        {            
            this.connect_.RequestExchangeExec(
                uniq,
                (Peltevex.Http.Society.SocietyExchangeExecResponse _res) => {
                    if(_res != null)
                    {
                        this.model_.exchange_res.exchange_list = _res.exchange_list;
                        Game.PlayerInfo.Model.SetFame(_res.fame);
                        if(onEndConnect != null)
                        {
                            onEndConnect();
                        }
                    }
                    else
                    {
                        this.control_.StartControl();
                    }
                }
            );
        }

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
            this.model_.currentTab = arg.type;
            this.model_.igt = arg.igt;
			// A fresh entry clears any earlier purchase flag.
			this.model_.receiveIsBuy = false;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.BuyDialog.Result _res)
		{
			// Runs when BuyDialog returns. A returned list replaces the PvP list so the refreshed
			// view shows the new counts.
			this.model_.receiveIsBuy = _res.isBuy;
            if (_res.item_list != null)
            {
                this.model_.pvp_exchange_res.item_list = _res.item_list;
            }
		}

		/// <summary>
		/// Fetches only the starting tab; the other tab loads on its first switch in Control.
		/// Progress is marked done even after a failure.
		/// </summary>
		private System.Collections.IEnumerator Connect()
		{
			bool isDone = false;

			switch(this.model_.currentTab)
			{
				case SceneType.Society:
					this.connect_.RequestExchange(
						(Peltevex.Http.Society.SocietyExchangeResponse _res) => {
							if(_res != null)
							{
								this.model_.exchange_res = _res;
								Game.PlayerInfo.Model.SetFame(_res.fame);
							}
							else
							{
								Peltevex.Common.Static.ReturnTitle();
							}

							isDone = true;
						}
					);
					break;

				case SceneType.Pvp:
					this.connect_.PvpExchange(
						(Peltevex.Http.Pvp.PvpExchangeResponse _res, int _res_code) => {
							if(_res != null)
							{
								this.model_.pvp_exchange_res = _res;
								Game.PlayerInfo.Model.SetPvpCoin(_res.pvp_coin);
							}
							// A code that sends the player to the map has already changed scene there.
							else if (!Game.Pvp.Utility.IsTransToMap(_res_code, false))
							{
								Peltevex.Common.Static.ReturnTitle();
							}

							isDone = true;
						}
					);
					break;
			}

			// Waits one frame at a time until the callback has run.
			while (!isDone)
			{
				yield return null;
			}

			this.setDoneProgress(this.ProgressID_Connect, true);
		}
	}
}
