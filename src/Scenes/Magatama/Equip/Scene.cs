/*
 * Runs the equip scene's lifecycle and its data loading. OnInitScene starts parallel jobs, each
 * tracked by a progress id: the magatama and notification requests when no response was passed in,
 * the stage asset bundle, and the voice data. The Loading coroutine shows an indicator if these
 * jobs take longer than one second. The lifecycle callbacks forward to Control and return early
 * after a request or bundle error. OnAddScene records which sub-scene opened so OnEndScene can
 * tell Control, and the ReceiveResult overloads apply each sub-scene's result to the model and to
 * result_ before refreshing the view.
 */
using System.Collections;
using UnityEngine;
using TALVORA;
using Peltevex.Sys;
using Peltevex.Game;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Notification;
using UnityEngine.SceneManagement;
using Peltevex.Sys.Sound;
using Peltevex.Common.UI;
using Model = Peltevex.Scenes.Magatama.Equip.Model;
using Control = Peltevex.Scenes.Magatama.Equip.Control;
using Result = Peltevex.Scenes.Magatama.Equip.Result;
using Argument = Peltevex.Scenes.Magatama.Equip.Argument;

namespace Peltevex.Scenes.Magatama.Equip {
    public class Scene : Common.Scene.Base {

        private Control  control_;
        private Model    model_;
        private Result result_;

        ///////////////////////////////

        private readonly uint ProgressID_Connect      = TALVORA.Scene.Base.calcHash("connect");
        private readonly uint ProgressID_Ab           = TALVORA.Scene.Base.calcHash("ab");
        private readonly uint ProgressID_Buildup      = TALVORA.Scene.Base.calcHash("buildup");
        private readonly uint ProgressID_ConnectNotice= TALVORA.Scene.Base.calcHash("connect_notice");
        private readonly uint ProgressID_Voice        = TALVORA.Scene.Base.calcHash("voice");

        /// <summary>
        /// Replaced by a new Connect for each magatama request; its error flag gates the lifecycle
        /// callbacks and Loading.
        /// </summary>
        private Connect connect_      = new Connect();

        bool loadedStage;  //< ステージのロード完了
        AsyncOperation asyncStage;
        bool inheriteStage;  //< ステージロードを別シーンから引き継いだか
        /// <summary>
        /// Uniq of the devil to select first, taken from the argument and applied once in
        /// OnStartScene.
        /// </summary>
        long initDevil;

        /// <summary>
        /// Id of the last sub-scene added; OnEndScene passes it to Control and then clears it.
        /// </summary>
        string add_scene = string.Empty;

        /// <summary>
        /// Response passed in by the caller; when it is null, OnInitScene fetches the data itself.
        /// </summary>
        MagatamaResponse resp;
        bool abError = false;

        Argument arg = null;


        public override void OnInitScene() {

            control_.OnInit();

            // The true argument marks the magatama request as an equip request; ConnectMagatama
            // sends false.
            if( resp == null ) { // マガタマ画面へのジャンプ
                addProgress( ProgressID_Connect );
                Connect( true );
            }
            else {
                model_.Initialize(resp);
            }

            // 背景ロード
            addProgress( ProgressID_Ab );
            LoadAB();

            // ボイスのロード
            LoadVoice();
            
            // Registered after all progress ids, so Loading waits for every job started above.
            startCoroutine( "Loading", Loading() );
        }


        public override void OnDestroyedPrevScene() {
            // Starts the stage load only if the stage was not inherited and no async load exists
            // yet.
            if(inheriteStage==false && asyncStage==null ) {
                startCoroutine( "buildup", LoadBuildup() );
            }
        }
        

        public override void OnStartScene() {
            if( connect_.error || abError ) return;
            Sys.Sound.BGM.Player.DownloadAndPlay( "bgm_fusion", false );
            Sys.Sound.Voice.Player.AddCueSheet( Peltevex.Game.Facility.Serif.CueSheetName );

            control_.OnStart();
            // Selects the initial devil once and then zeroes it, so later returns from sub-scenes
            // do not select it again.
            if( initDevil != 0 ) {
                control_.SetDevil( initDevil );
                initDevil = 0;
            }
        }

        public override void OnStartControl() {
            if( connect_.error || abError ) return;
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl() {
            if( connect_.error || abError ) return;
            enableBack = false;
            control_.StopControl();

            // level up, growth があるマガタマIDを送って、最後チェックしてもらう
            var usedMagas = model_.GetUsedMaga();
            // Skips the request when no magatama was used.
            if( 0 < usedMagas.Length )
            {
                connect_.RequestMagatamaChecked( usedMagas );
            }
        }

        public override void OnEndScene() {
            if( connect_.error || abError ) {

                return;
            }

            // Clearing add_scene means that an end with no added sub-scene reaches Control's
            // default case and hides the canvas.
            control_.OnEnd( add_scene );
            add_scene = string.Empty;
        }
        
        protected override void OnOverrideDestroyScene() {
            
            // Unloads the stage only when this scene loaded it; an inherited stage is left in
            // place.
            if( inheriteStage == false ) {
                SceneManager.LoadScene( "empty" );
                TALVORA.Ab.Manager.Unload( "buildup.unity", false );
            }
            Sys.Sound.Voice.Player.RemoveCueSheet( Peltevex.Game.Facility.Serif.CueSheetName );
            // Copies the model's notification list back into the argument object received in
            // ReceiveArgument.
            arg.notification_list = model_.Notification_list;
            TALVORA.uGUI.Manager.ClearGroup( "magatama" );
        }
        


        public override void OnBackScene() {
            // Returns result_, so the previous scene receives every devil changed here.
            Sys.Scene.Manager.Back( result_ );
        }

        public void OnNextScene( string sceneId=null, Sys.Scene.Attribute attr=null ) {
            // A null or empty id goes back instead of changing scene.
            if( string.IsNullOrEmpty( sceneId ))
                Sys.Scene.Manager.Back();
            else
                Sys.Scene.Manager.Change( sceneId, attr );
        }
        public void OnNextSceneTutorial() {
            // Leaves for Facility with NoReturn, so back cannot return to this screen after the
            // equip tutorial.
            Sys.Scene.Manager.Change( "Facility", Sys.Scene.Attribute.NoReturn );
        }

        public void OnAddScene( string sceneId, object arg=null ) {
            // Records the id before adding the sub-scene so that OnEndScene, which the add
            // triggers, can read it.
            add_scene = sceneId;
            Sys.Scene.Manager.Add( sceneId, arg );
        }

        

        void ReceiveArgument( string prevSceneId, Argument arg ) {
            // Keeps the argument so OnOverrideDestroyScene can write the notification list back
            // into it.
            this.arg        = arg;
            initDevil           = arg.uniq;
            resp   = arg.resp;
            result_.uniq                = arg.uniq;
            model_.Notification_list    = arg.notification_list;
            model_.tutorialEquip   = arg.tutorialEquip;
        }

        void ReceiveResult( string prevSceneId, string resultSceneId, SortFilter.Result res ) {
            // Type 1 updates the magatama sort and filter fields without re-sorting here; Control
            // re-sorts on return through ChangeSort. Type 0 updates the devil fields and runs
            // SortAndFilter at once. Any other type changes nothing.
            if( res.type == 1 ) {
                model_.MagaSortIndex    = (Model.MagaSort)res.sortIndex;
                model_.MagaFilterType   = (Model.MagaFilter)res.filterType;
                model_.MagaFilterIndex1 = res.filterIndex1;
                model_.MagaFilterIndex2 = res.filterIndex2;
                model_.MagaFilterIndex3 = res.filterIndex3;
                model_.MagaFilterIndex4 = res.filterIndex4;
                model_.MagaFilterIndex5 = res.filterIndex5;
                model_.SetMagaOrder( res.ascend );
            } else if( res.type == 0 ) {
                model_.SortIndex   = (Peltevex.Game.DevilList.Model.Sort)res.sortIndex;
                model_.FilterType  = (Peltevex.Game.DevilList.Model.Filter)res.filterType;
                model_.FilterIndex = res.filterIndex1;
                model_.SetOrder( res.ascend );
                model_.SortAndFilter();
            }
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Sell.Result res) {
            // The model and view change only when the sale happened.
            if( res.sold ) {
                model_.OnMagaSold( res.maga, res.sold_price );
                control_.Reset();
            }
        }
        void ReceiveResult(string prevSceneId, string resultSceneId, Set.Result res) {
            // The model is updated and the view reset before the tutorial resumes and before
            // Control.OnMagaSet passes the view the new devil.
            if( res.is_set ) {
                model_.RefreshMagatama( res.mgtms );
                result_.AddDevil( res.result_devil );
                model_.OnMagaSet( res.result_devil, res.maga_uniq );
                control_.Reset();
                if(model_.isTutorial){
                    control_.OnTutorialSetMaga();
                }
                control_.OnMagaSet( res.result_devil );
            }
        }
        void ReceiveResult( string prevSceneId, string resultSceneId, Remove.Result res ) {
            if( res.removed ) {
                model_.RefreshMagatama( res.mgtms );
                result_.AddDevil( res.result_devil );
                model_.OnMagaRemove( res.result_devil, res.maga, res.makka );
                control_.Reset();
                control_.OnMagaRemove();
            }
            // The tutorial resumes even if the removal did not happen.
            if( model_.isTutorial ) {
                control_.OnTutorialRemMaga();
            }
        }
        void ReceiveResult( string prevSceneId, string resultSceneId, Enhance.Result res ) {
            if( res.enhanced ) {
                result_.AddDevil(res.result_devil);
                model_.OnMagaEnhance( res.result_maga, res.result_devil, res.makka );
                control_.Reset();
            }
            if(model_.isTutorial){
                control_.OnTutorialEnhMaga();
            }
        }
        

        void Connect(bool is_equip = false) {
            // Marks the connect job as not done until the request callback finishes.
            setDoneProgress( ProgressID_Connect, false );

            //マガタマ
            connect_ = new Connect();
            
            // On failure the scene goes back, but the progress is still marked done so Loading
            // stops waiting and then exits on the error flag.
            connect_.RequestMagatama( (res, res_code) => {
                if( res_code == 0 ) {
                    model_.Initialize(res);
                } else {
                    OnBackScene();      
                }

                setDoneProgress( ProgressID_Connect );
            }, is_equip);

            //通知
            addProgress( ProgressID_ConnectNotice );
            var notification_request = new Game.Notifications.Connect();
            // Notifications load in parallel under their own progress id; a null response leaves
            // the model's list unchanged.
            notification_request.RequestNotification(1,
            (_res, _res_code) => {
                if( _res != null )
                {
                    model_.Notification_list = _res.notifications;
                }

                setDoneProgress( ProgressID_ConnectNotice );
            });
        }

        /// <summary>
        /// マガタマ取得コネクト
        /// </summary>
        /// <returns></returns>
        public IEnumerator ConnectMagatama()
        {
            // Coroutine used by Control.TutorialEndProc after orders have run. It replaces
            // connect_ with a new request and refreshes the model only when the response holds at
            // least one magatama.
            bool req_done = false;
            connect_ = new Connect();
            connect_.RequestMagatama((res, resCode) =>
                                     {
                                         if( resCode == 0 )
                                         {
                                             if (res.mgtms != null && 0<res.mgtms.Length ) model_.RefreshMagatama( res.mgtms );
                                         }
                                         else
                                         {
                                             OnBackScene();
                                         }

                                         req_done = true;
                                     }, false);

            while( !req_done )
                yield return null;
        }

        /// <summary>
        /// If an object tagged "scene" named "buildup" already exists, the stage is inherited and
        /// nothing is loaded. Otherwise the bundle loads and abError records the outcome.
        /// </summary>
        void LoadAB() {
            var tags = GameObject.FindGameObjectsWithTag("scene");
            if( System.Array.Exists( tags, T => T.name == "buildup" ) ) {
                loadedStage   = true;
                inheriteStage = true;
                setDoneProgress( ProgressID_Ab );
            } else {
                
                addProgress( ProgressID_Buildup );
                TALVORA.Ab.Manager.Load( TALVORA.Ab.Manager.GetData("buildup.unity"), null, false );
                Peltevex.Common.AbInitLoader.Setup((_success)=>{
                    loadedStage = true;
                    abError     = ! _success;
                    setDoneProgress( ProgressID_Ab );
                    // On failure the buildup job is removed so that isDoneProgressAll can still
                    // complete.
                    if( abError )
                        removeProgress( ProgressID_Buildup );
                });
            }
        }
        void LoadVoice() {
            addProgress( ProgressID_Voice );
            TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData(), null);
            // The voice job is marked done whether or not the setup succeeds.
            Peltevex.Common.AbInitLoader.Setup( (_) => {
                setDoneProgress( ProgressID_Voice );
            }); 
        }
        /// <summary>
        /// Waits for the bundle, stops if it failed, then loads the Unity scene "buildup"
        /// asynchronously and marks the buildup job done when it finishes.
        /// </summary>
        IEnumerator LoadBuildup() {
            while( loadedStage==false ) yield return null;
            if( abError ) yield break;
            asyncStage = SceneManager.LoadSceneAsync( "buildup" );
            if(asyncStage==null) yield break;
            while( asyncStage.isDone==false ) yield return null;

            setDoneProgress( ProgressID_Buildup );
        }

        /// <summary>
        /// Waits for the connect job and stops on any error. For example, if every job finishes 0.6
        /// s later, the one-second grace ends early and no indicator shows; if jobs are still
        /// running after one second, the indicator stays until all are done.
        /// </summary>
        IEnumerator Loading() {

            // メニューデータ取得
            while( !checkDoneProgress( ProgressID_Connect ) ) yield return null;
            if( connect_.error || abError ) yield break;

            float currentTime = Time.realtimeSinceStartup;

            float waitTime = currentTime + 1.0f;
            while( Time.realtimeSinceStartup < waitTime ) {
                if( isDoneProgressAll() ) { yield break; }
                yield return null;
            }

            bool isIndicator = false;
            if( !isDoneProgressAll() ) {
                Indicator.Start();
                isIndicator = true;
            }

            while( !isDoneProgressAll() ) yield return null;

            if( isIndicator ) {
                Indicator.Stop();
                isIndicator = false;
            }
        }
      
    }
}
