/*
 * Drives the magatama equip screen by building its view, wiring the view's callbacks to
 * sub-scenes, and running the in-game tutorial dramas. On its first call, OnStart sorts the model,
 * creates the view and the info bar, and may start a drama; on later calls it shows the view again
 * and refreshes the list according to flags that OnEnd set when a sub-scene opened. StartControl
 * hooks the view callbacks, and StopControl clears them, and each callback opens a sub-scene
 * through scene_.OnAddScene. In a tutorial, OnTutorialStart plays a drama. Its end callback,
 * OnTutorialEnd, either starts the next index, waits for a user action that resumes through
 * OnTutorialSetMaga, OnTutorialEnhMaga or OnTutorialRemMaga, or finishes through TutorialEndProc.
 */
using Peltevex.Game;
using Peltevex.Http.Magatama;
using Peltevex.Http.Mission;
using DialogButton = Peltevex.Common.UI.Dialog.Button;
using System.Collections;
using UnityEngine;
using TALVORA;
using System.Collections.Generic;
using CommonButton = Peltevex.Common.UI.ButtonCommon;


namespace Peltevex.Scenes.Magatama.Equip {
    public class Control : MonoBehaviour {

        /// <summary>
        /// Holds a size, a color and a label for one dialog button; CreateDialogButton copies each
        /// of these into a DialogButton.
        /// </summary>
        struct DialogButtonParam {
            public CommonButton.Size size;
            public CommonButton.Color color;
            public string text;
            public DialogButtonParam( CommonButton.Size size, CommonButton.Color color, string text ) { this.size = size; this.color = color; this.text = text; }
        }

        private Scene scene_;
        private Model model_;
        private View  view_;
        private TALVORA.Common.Mode mode_;
        private InfoBarView info_bar;
        /// <summary>
        /// Index of the drama line that is showing now, set by OnTutorialStart. The Set, Remove and
        /// Enhance sub-scenes get tutorialIdx+1 so they can continue from the next line.
        /// </summary>
        private int tutorialIdx;
        /// <summary>
        /// Transform of the object tagged "scene", captured on the first OnStart and cleared in
        /// OnDestroy so no destroyed object stays referenced.
        /// </summary>
        public static Transform SceneObject;
        /** ソート・フィルター操作終了後にリストを再構築しない */
        private bool noUpdateList;
        /** 強化画面終了後にリストの見た目を再構築しない */
        private bool noResetList;

        
        public void OnInit(){}
        /// <summary>
        /// Runs on every scene start, including each return from a sub-scene; a null view_ is what
        /// marks the first start.
        /// </summary>
        public void OnStart(){
            
            Game.MainMenu.Control.Remove();

            if( view_ == null ) {
                
                var scene = GameObject.FindGameObjectWithTag("scene");
                if( scene != null ) {
                    SceneObject = scene.transform;
                }
                
                // A tutorial skips sorting and filtering, so the list keeps the model's order.
                if(!model_.isTutorial){
                    model_.SortAndFilter();
                }
                view_ = View.Create(model_, model_.Devils, Game.DevilList.Model.DevilMax,
                                    model_.DevilSortName, model_.MagaSortName, model_.EnableMagaFilter);

                info_bar = InfoBarView.Create(TALVORA.Text.Manager.GetText("magatama_info_2"),view_.transform);

                view_.ScreenInfoUpdate();

                // Picks the first drama index by tutorial id: 306 starts at 3, 319 starts at 2 and
                // any other id starts at 1. These match Model's TUTORIAL_MAGA_START_IDX,
                // TUTORIAL_MAGA_SET_EFFECT_START and TUTORIAL_SINGLE_START_IDX.
                if(model_.isTutorial){
                    int serif = 0;
                    switch(model_.igt.id){
                        case 306:serif = 3;break;
                        case 319:serif = 2;break;
                        default: serif = 1;break;
                    }
                    OnTutorialStart(serif);
                }

            } else {
                
                // Shows the canvas again, because OnEnd hid it for sub-scenes in its default case.
                view_.GetComponent<Canvas>().enabled = true;
                // noUpdateList is set only after preview screens, which cannot change the list, so
                // those returns skip re-sorting. noResetList keeps the item visuals after Enhance.
                if( noUpdateList == false ) {
                    view_.ChangeSort( model_.MagaSortName, model_.EnableMagaFilter );
                    view_.Restart( model_.Devils, noResetList );
                }
                
                
                // Both flags are cleared so that each one applies to a single return only.
                noUpdateList = false;
                noResetList  = false;
                
            }
            
        }

        public void SetDevil( long uniq ) {
            view_.SetInitialDevil( uniq );
        }

        /// <summary>
        /// Formats the index as a three-digit prefix, for example 8 becomes "008", and passes it to
        /// the view and to the drama player.
        /// </summary>
        private void OnTutorialStart(int idx){
            tutorialIdx = idx;            
            string prfx = string.Format("{0:D3}",idx);

            view_.OnTutorialDramaStart(prfx);

            // Only ids 320 and 325 forward the drama's skip flag to OnTutorialEnd; every other id
            // drops it, so is_skip stays false.
            switch(model_.igt.id){
                case 320:
                case 325:
                    Game.Drama.ViewOnDrama.Create(model_.igt,prfx,(is_skip)=>OnTutorialEnd(idx,is_skip),(tag)=>OnTutorialTap(idx,tag),null,false,TALVORA.uGUI.Layer.Overlay);
                    break;
                default:
                    Game.Drama.ViewOnDrama.Create(model_.igt,prfx,(is_skip)=>OnTutorialEnd(idx),(tag)=>OnTutorialTap(idx,tag),null,false,TALVORA.uGUI.Layer.Overlay);
                    break;
            }
        }

        private void OnTutorialTap(int idx, string tag){
            view_.InvokeDramaTap(idx,tag);
        }

        /// <summary>
        /// Runs when a drama finishes. Tutorials 306 and 319 either chain to the next index or
        /// stop, and any other id ends the tutorial at once and clears model_.igt.
        /// </summary>
        private void OnTutorialEnd(int idx, bool is_skip = false){
            switch(model_.igt.id){            
                case 306: //装備チュートリアル
                    view_.OnTutorialDramaEnd(idx);
                    // For 306, ending index 3 starts 4. Indexes 4, 9 and 13 start nothing and wait
                    // for the player's action, which resumes through OnTutorialSetMaga or
                    // OnTutorialEnhMaga. Index 16 is the last one and finishes through
                    // TutorialEndProc.
                    switch(idx){
                        case 13: //装備中マガタマ強化
                        case  4: //編集リスト悪魔選択から
                        case  9: //装備リスト悪魔選択から
                            break;
                        case 16: //編集リスト悪魔選択から(マガタマ外す)
                            StartCoroutine(TutorialEndProc());
                            break;
                        default:
                            OnTutorialStart(idx+1);
                            break;
                    }
                    break;

                case 319: //マガタマ固定値チュートリアル
                    view_.OnTutorialDramaEnd(idx);
                    // Index 14 is the last step for 319; every earlier index moves straight on to
                    // the next one.
                    if( idx == 14 ) {
                        StartCoroutine(TutorialEndProc());
                    } else {
                        OnTutorialStart(idx+1);
                    }
                    break;
                default:
                    Game.Drama.ViewOnDrama.End();
                    Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);//チュートリアル終了通知
                    model_.igt = null;
                    break;
            }
        }

        /// <summary>
        /// Closes the drama and sends the end notice with the base devil's uniq, then waits for its
        /// callback. After that it runs any pending orders and reloads the magatama if orders ran.
        /// </summary>
        private IEnumerator TutorialEndProc() {
            Game.Drama.ViewOnDrama.End();
            bool done = false;
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(0, false, () => done = true, null, model_.base_devil.uniq);//チュートリアル終了通知
            while( done == false ) yield return null;
            // The igt id has to be read before igt is cleared on the next line; for 306 this
            // leaves the screen for Facility.
            if( model_.igt.id == 306 ) scene_.OnNextSceneTutorial();
            model_.igt = null;

            // オーダー取得

            bool orderFinished = false;
            bool orderExec = false;
            // A null from Pop means no orders are pending, so the wait ends at once and the
            // magatama reload is skipped.
            SCOrder[] orders = Game.Order.Model.Pop();
            if( orders != null) {
                orderExec = true;
                Game.Order.Control control = Game.Order.Control.Create(orders);
                control.onFinished = () => orderFinished = true;
            } else orderFinished = true;
            while( orderFinished == false ) yield return null;
            if( orderExec ) {
                // マガタマ取得
                yield return scene_.ConnectMagatama();
                view_.RefreshMaga();
            }
        }

        public void Reset() {
            view_.Reset();
        }

        /// <summary>
        /// The callback given to the view sets model_.base_devil to the returned devil, so the
        /// model takes the new devil when the view calls it.
        /// </summary>
        public void OnMagaSet(Http.Devil.SCDevil result_dv){
            view_.OnMagaSet( result_dv, () => model_.base_devil = result_dv );
        }

        public void OnMagaRemove() {
            view_.OnMagaRemove();
        }

        private void OnClickBack() {
            // The view returns false when it has consumed the back press itself; only true leaves
            // the scene.
            if( view_.OnBack() )
                scene_.OnBackScene();
        }

        /// <summary>
        /// Resumes the drama after a magatama is set. Tutorial 306 always goes on at index 8. In
        /// 319 the next index depends on the current one: 5 goes to 6, 9 to 10 and 13 to 14, and
        /// any other index starts nothing.
        /// </summary>
        public void OnTutorialSetMaga(){
            if(model_.isTutorial) {
                if(model_.igt.id == 306) {
                    Game.Drama.ViewOnDrama.End();
                    OnTutorialStart(8);
                } else if(model_.igt.id == 319) {
                    string prfx = string.Format("{0:D3}", tutorialIdx);
                    Game.Drama.ViewOnDrama.End();
                    switch(prfx) {
                        case "005":
                            OnTutorialStart(6);
                            break;
                        case "009":
                            OnTutorialStart(10);
                            break;
                        case "013":
                            OnTutorialStart(14);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Resumes at index 12 after an enhance. It is reached through Scene's Enhance result even
        /// when the enhance did not happen.
        /// </summary>
        public void OnTutorialEnhMaga(){
            if(model_.isTutorial) {
                Game.Drama.ViewOnDrama.End();
                OnTutorialStart(12);
            }
        }
        /// <summary>
        /// Resumes at index 16 after a removal. In tutorial 306, the end of that drama runs
        /// TutorialEndProc.
        /// </summary>
        public void OnTutorialRemMaga(){
            if(model_.isTutorial) {
                Game.Drama.ViewOnDrama.End();
                OnTutorialStart(16);
            }
        }

        /// <summary>
        /// Hooks ten view callbacks; StopControl clears the same ten, so the view cannot raise
        /// input while a sub-scene owns control.
        /// </summary>
        public void StartControl() {
            view_.onSetMaga       = OnSetMaga;
            view_.onEnhanceMaga   = OnEnhanceMaga;
            view_.onRemoveMaga    = OnRemoveMaga;
            view_.onSellMaga      = OnSellMaga;
            view_.onClickBack     = OnClickBack;
            view_.onClickDevilSort= OnClickDevilSort;
            view_.onClickMagaSort = OnClickMagaSort;
            view_.onLongPressDevil= OnLongPressDevil;
            view_.onLongPressMaga = OnLongPressMaga;
            view_.onSetEff        = OnSetEffList;
        }

        public void StopControl() {
            view_.onClickDevilSort   = null;
            view_.onClickMagaSort    = null;
            view_.onLongPressDevil   = null;
            view_.onLongPressMaga    = null;
            view_.onSellMaga         = null;
            view_.onSetMaga          = null;
            view_.onEnhanceMaga      = null;
            view_.onRemoveMaga       = null;
            view_.onClickBack        = null;
            view_.onSetEff           = null;
            // Closes the info bar and drops it; it is created only in the first branch of OnStart.
            if( info_bar != null ) { info_bar.Close(); info_bar = null; }
        }

        /// <summary>
        /// nextSceneId is the id recorded by Scene.OnAddScene, or empty if no sub-scene was added.
        /// Dialog-like scenes keep the canvas visible and give a full refresh on return. Enhance
        /// keeps the item visuals, and preview screens skip the refresh. Every other id, including
        /// SortFilter and the empty string, hides the canvas until the next OnStart.
        /// </summary>
        public void OnEnd(string nextSceneId) {
            if( view_ != null ) {
                switch( nextSceneId ) {
                    case "Dialog":
                    case "Magatama.Confirm":
                    case "Magatama.Detail":
                    case "Magatama.Sell":
                    case "Magatama.Set":
                    case "Magatama.Remove":
                        break;
                    case "Magatama.Enhance": 
                        noResetList = true;
                        break;
                    case "DevilSimple":
                    case "MagatamaSimple":
                    case "Magatama.SeriesEffectList":
                        noUpdateList = true;
                        break;
                    
                    case "SortFilter": //ソート・フィルター操作後に一覧を表示しなおす
                    default:
                        view_.GetComponent<Canvas>().enabled = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one DialogButton for each parameter, in the same order; an empty input gives an
        /// empty array.
        /// </summary>
        static DialogButton[] CreateDialogButton( DialogButtonParam[] btn ) {
            DialogButton[] list = new DialogButton[btn.Length];
            for( int i = 0; i < btn.Length; i++ ) {
                list[ i ] = new DialogButton();
                list[ i ].size = btn[ i ].size;
                list[ i ].color = btn[ i ].color;
                list[ i ].text = btn[ i ].text;
            }
            return list;
        }
        
        /// <summary>
        /// Opens SortFilter with the devil-list sort state, passing the same FilterIndex for every
        /// tab. The final numeric argument is 0 here and 1 for magatama; Scene.ReceiveResult
        /// applies a result of type 0 to devils and type 1 to magatama.
        /// </summary>
        void OnClickDevilSort() {


            SortFilter.Argument arg = SortFilter.Argument.Create(
                model_.sortItems,
                (int) model_.SortIndex,
                model_.IsAscend,
                (int)model_.FilterType,
                false,
                model_.FilterIndex,
                model_.filterItems1, model_.filterTab1, model_.FilterIndex,
                model_.filterItems2, model_.filterTab2, model_.FilterIndex,
                model_.filterItems3, model_.filterTab3, model_.FilterIndex,
                model_.filterItems4, model_.filterTab4,
                model_.filterMsg,
                0,
                0,
                null);

            scene_.OnAddScene("SortFilter", arg);
        }

        void OnClickMagaSort() {

            // The magatama filter has five tabs, each with its own index and a label from a text
            // key.
            SortFilter.Argument arg = SortFilter.Argument.Create(
                model_.MagaSortItems,
                (int)model_.MagaSortIndex,
                model_.IsMagaAscend,
                (int)model_.MagaFilterType,
                true,
                model_.MagaFilterIndex1,
                model_.MagaFilterItems1, TALVORA.Text.Manager.GetText( "magatama_filter_tab_series" ), model_.MagaFilterIndex2,
                model_.MagaFilterItems2, TALVORA.Text.Manager.GetText( "magatama_filter_tab_rarity" ), model_.MagaFilterIndex3,
                model_.MagaFilterItems3, TALVORA.Text.Manager.GetText( "magatama_filter_tab_main_param" ), model_.MagaFilterIndex4,
                model_.MagaFilterItems4, TALVORA.Text.Manager.GetText( "magatama_filter_tab_sub_param" ), model_.MagaFilterIndex5,
                model_.MagaFilterItems5, TALVORA.Text.Manager.GetText( "magatama_filter_tab_opt_param" ),
                model_.MagaFilterMsg,
                0,
                1,
                null);

            scene_.OnAddScene("SortFilter", arg);
        }

        private void OnLongPressDevil( Http.Devil.SCDevil devil ) {
            // Long presses open preview screens; OnEnd sets noUpdateList for these, so returning
            // from them does not rebuild the list.
            scene_.OnAddScene("DevilSimple", DevilSimple.Argument.SelfDevil( devil, true, true ) );
        }

        private void OnLongPressMaga( SCMagatama maga ) {
            scene_.OnAddScene("MagatamaSimple", new MagatamaSimple.Argument( maga, false, false ) );
        }

        void OnSellMaga( SCMagatama maga )
        {
            // Wraps the single magatama in an array for the sell screen, together with the model's
            // bonus rate.
            scene_.OnAddScene("Magatama.Sell", new Sell.Argument( new SCMagatama[] { maga }, model_.GetSellBonusRate(), null ));
        }

        /// <summary>
        /// In a tutorial, closes the current drama and hands the tutorial, its prefix and the next
        /// index to the Set scene; outside a tutorial these stay null, empty and 0.
        /// </summary>
        private void OnSetMaga( SCMagatama maga ) {
            bool is_tutorial = false;
            string prfx = string.Empty;
            int serif = 0;
            Http.Tutorial.SCInGameTutorial igt = null;
            if(model_.isTutorial) {
                igt = model_.igt;
                prfx = model_.igt.prfx;
                serif = tutorialIdx+1;
                is_tutorial = true;
                Game.Drama.ViewOnDrama.End();
            } 
            scene_.OnAddScene( "Magatama.Set", new Set.Argument( model_.base_devil, maga, is_tutorial, igt, prfx, serif ) );
        }
        
        private void OnRemoveMaga( SCMagatama maga ) {
            // The cost is computed here and passed on, together with the owned money and both
            // discounts, so the Remove scene can show the price.
            int cost = model_.RemoveCost( maga );

            Http.Tutorial.SCInGameTutorial igt = null;
            string prfx = string.Empty;
            int serif = 0;
            if(model_.isTutorial) {
                igt = model_.igt;
                prfx = model_.igt.prfx;
                serif = tutorialIdx+1;
                Game.Drama.ViewOnDrama.End();
            }
            scene_.OnAddScene( "Magatama.Remove", new Peltevex.Scenes.Magatama.Remove.Argument( model_.base_devil, maga.part, 
                model_.GetOwnMoney(), cost, model_.GetDiscount(), model_.EventRemoveDiscount(), model_.isTutorial, igt, prfx, serif ) );
        }

        private void OnEnhanceMaga(SCMagatama maga ) {
            Http.Tutorial.SCInGameTutorial igt = null;
            string prfx = string.Empty;
            int serif = 0;
            if(model_.isTutorial) {
                igt = model_.igt;
                prfx = model_.igt.prfx;
                serif = tutorialIdx+1;
                Game.Drama.ViewOnDrama.End();
            } 
            // The enhance screen gets the model's price table for this magatama along with the
            // money and discounts, plus the same tutorial data as Set and Remove.
            var arg = new Enhance.Argument( maga, model_.base_devil, model_.GetOwnMoney(),
                        model_.EnhancePriceTbl( maga ), model_.GetDiscount(), model_.EventEnhanceDiscount(), model_.isTutorial, igt, prfx, serif );
            scene_.OnAddScene( "Magatama.Enhance", arg );

            
        }

        /// <summary>
        /// Opens the series effect list; OnEnd marks it as not needing a list rebuild.
        /// </summary>
        private void OnSetEffList() {
            scene_.OnAddScene( "Magatama.SeriesEffectList", new SeriesEffectList.Argument() );
        }
        private void OnDestroy() {
            SceneObject = null;
        }
    }
}
