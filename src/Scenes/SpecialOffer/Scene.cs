// Scene.cs

using System;
using UnityEngine;
using Peltevex.Game;
using TALVORA.uGUI;

namespace Peltevex.Scenes.SpecialOffer {
    /// <summary>
    /// Scene lifecycle for the special offer screen. It fetches offers during init and forwards
    /// later phases to control_, skipping them once the fetch reported an error.
    /// </summary>
    public class Scene : Peltevex.Common.Scene.Base
    {
        // -------------------

        Control     control_ = null;
        Model       model_ = null;
        Result      result_ = null;

        /// <summary>
        /// Set from the offer request's error flag. Once true, the start, control and end phases
        /// return early.
        /// </summary>
        private bool    is_error = false;

        // -------------------

        #region Progress

        private readonly uint ProgressID_Connect   = TALVORA.Scene.Base.calcHash( "connect" );

        #endregion

        // -------------------
        // 通信

        Connect         connect_ = new Connect();

        // -------------------

        public override void OnInitScene()
        {
            // control_ is initialised before the fetch. Connect adds a progress entry that its
            // callback marks done.
            this.control_.OnInit();

            this.Connect();
        }

        public override void OnInitSceneWait()
        {
        }

        public override void OnStartScene()
        {
            if( this.is_error == true ) return;

            this.control_.OnStart();
        }

        public override void OnStartSceneWait()
        {
        }

        public override void OnStartControl()
        {
            if( this.is_error == true ) return;

            // Back is enabled only while control runs, and disabled again in OnStopControl.
            this.enableBack = true;

            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            if( this.is_error == true ) return;

            this.enableBack = false;

            this.control_.StopControl();
        }

        public override void OnPrepareEndScene( bool isNextAddScene )
        {
        }

        public override void OnPrepareEndSceneWait()
        {
        }

        public override void OnEndScene()
        {
            if( this.is_error == true ) return;

            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // Clears the special_offer UI group, which holds the dialog and every item card.
            TALVORA.uGUI.Manager.ClearGroup( "special_offer" );
        }

        public override void OnBackScene()
        {
            Peltevex.Sys.Scene.Manager.Back( this.result_, null );
        }

        /// <summary>
        /// 次のシーンへ切り替え
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="attr"></param>
        public void OnNextScene( string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null )
        {
            // An empty or null scene id means going back with result_ instead of changing scene.
            if( string.IsNullOrEmpty( sceneId ) )
            {
                Sys.Scene.Manager.Back( result_, null );
            }
            else
            {
                Sys.Scene.Manager.Change( sceneId, attr, null );
            }
        }

        /// <summary>
        /// シーンを追加
        /// </summary>
        /// <param name="sceneId"></param>
        public void OnAddScene( string sceneId, object arg )
        {
            Sys.Scene.Manager.Add( sceneId, arg, null );
        }

        /// <summary>
        /// Refreshes one growth offer after a purchase. With a response, the model entry is
        /// replaced and onEnd runs. With none, control_ is restarted and onEnd is not called.
        /// </summary>
        public void ConnectBuyEnd(long id, System.Action onEnd)
        {
            this.connect_.RequestGrowupOffer( id, (Http.Home.GrowupOfferResponse res) =>
                    {
                        if( res != null )
                        {
                            model_.UpdateOffer( res.offer_data );
                            if( onEnd != null ) onEnd.Invoke();
                        }
                        else
                        {
                            control_.StartControl();
                        }
                    });
        }

        /// <summary>
        /// 引数を受け取る
        /// </summary>
        /// <param name="arg"></param>
        private void ReceiveArgument( string prevSceneId, Argument arg )
        {
        }

        /// <summary>
        /// 通信
        /// </summary>
        private void Connect()
        {
            this.addProgress( this.ProgressID_Connect );

            this.connect_.RequestOffer( (Http.Offer.SpecialShopResponse res, bool is_error) =>
                    {
                        // The stored flag is what OnStartScene and the later phases check.
                        this.is_error = is_error;

                        if( res != null )
                        {
                            this.model_.Packs = res.packs;
                            this.model_.Growup_offers = res.growup_offer;
                        }
                        else
                        {
                            is_error = true;
                        }

                        // Marked done whatever the response was.
                        setDoneProgress( this.ProgressID_Connect, true );
                    });
        }
    }

}
