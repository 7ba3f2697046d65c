/*
 * Runs a battle conversation with one enemy as a state machine that Proc steps once per frame.
 * Init starts in Message, or in InitViewer when viewing. Message shows a greeting, Camera frames
 * the target, and Connect either sends a talk request or uses the response given to Init.
 * OnReceiveResponse stores the talk list, contract and trade data and picks Heal, Damage or Next.
 * Next feeds each entry to Skit (paged text) or Question (choices), and goes back to Connect for
 * another server round once the list runs out. A concluded result leads to Result and then End,
 * which sets result_.end for the caller; Term must run to unregister the touch handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Peltevex.Scenes.Battle.Talk.UI;

using Peltevex.Common.UI;
using static Peltevex.Common.SE;

using Dialog = Peltevex.Common.UI.Dialog;



namespace Peltevex.Scenes.Battle.Talk {
    /// <summary>
    /// 会話処理のコントロール.
    /// </summary>
    public class Control {
        /// <summary>
        /// 会話初期化時の待機時間.
        /// </summary>
        private const float TalkInitWaitTime = 0.5f;

        /// <summary>
        /// 契約書が無い時の結果コード(サーバーの戦闘ブロック 14001～ の続き).
        /// </summary>
        private const int ResCodeTalkContractZero = 14015;

        /// <summary>
        /// ステートの定義.
        /// </summary>
        private enum State {
            Select,     // 会話対象選択.
            CanNotTalk, // 会話不可.
            Camera,     // カメラ制御.
            Message,    // 会話開始コメント.
            Connect,    // サーバーと通信中.
            InitViewer,

            Next,
            Skit,   // 会話コメント中.
            Question,   // 選択肢問題.
            Heal,   // HP回復演出
            Damage, // ダメージ演出

            Result,     // フェードイン
            End         // 終了してViewに任せる.
        }

        /// <summary>
        /// 会話結果.
        /// </summary>
        public class Result {
            public bool            end         = false;

            /// <summary>
            /// Cast straight from the server's integer result, so the enum order must match the
            /// server's numbering; for example Fail is 4, the same value Damage_Proc writes into
            /// talkResult_.
            /// </summary>
            public TalkResult       talkResult  = TalkResult.None;

            public ModelDevil       tgtDevil    = null;

            public enum TalkResult {
                None,           // 未設定.
                Success,        // 仲魔にしました.
                GreatSuccess,   // 大成功
                ContractSuccess,// 契約に成功
                Fail,           // 会話失敗.
                DevilMax,       // 仲魔一杯
                Escape,         // 逃げられた
                End,            // 捨台詞
                Cancel          // 会話を中止
            }
        }

        /// <summary>
        /// 選択肢.
        /// </summary>
        /// <remarks>
        /// 会話時の選択肢.
        /// </remarks>
        public struct Question {
            public int id;
            public string text;
            /// <summary>
            /// Sacrifice entries attached to this choice, copied from the server's select data.
            /// </summary>
            public Http.Battle.SCTalkSacrifice[] damage; // ダメージ情報
            public Question( int aId, string aText , Http.Battle.SCTalkSacrifice[] damage ) {
                this.id     = aId;
                this.text   = aText;
                this.damage = damage;
            }
        }

        /// <summary>
        /// 初期化パラメータ.
        /// </summary>
        public struct InitParam {
            public UI.View talkView;
            public View view3D;
            public Model model;
            public ModelDevil currentDevil;
            public bool isBossWave;
            public bool isViewer;
            public ModelDevil tgtDevil;
            public int talkType;
            public Http.Battle.BattleTalkResponse response;
        };

        public Result           result_  = new Result();

        /// <summary>
        /// State machine over State with this object as owner; Proc advances it and Term shuts it
        /// down.
        /// </summary>
        private TALVORA.Common.Mode            mode_;

        /// <summary>
        /// 会話画面Viewへの参照.
        /// </summary>
        private UI.View          talkView_;

        /// <summary>
        /// 3Dのビューへの参照.
        /// </summary>
        private View          battleView_;

        /// <summary>
        /// 通信.
        /// </summary>
        private Connect         connect_;

        /// <summary>
        /// ゲーム管理.
        /// </summary>
        private Model           model_;

        /// <summary>
        /// 汎用.
        /// </summary>
        private IEnumerator     enumerator_;

        /// <summary>
        /// タッチ検出用.
        /// </summary>
        private bool            touchUpdated_           = false;

        /// <summary>
        /// 会話元の悪魔.
        /// </summary>
        private ModelDevil      currentDevil_;

        /// <summary>
        /// 会話相手.
        /// </summary>
        private ModelDevil      tgtDevil_;

        /// <summary>
        /// 会話リスト
        /// </summary>
        private Http.Battle.SCTalk[]  talks_      = null;

        /// <summary>
        /// 現在の会話インデックス.
        /// </summary>
        private int             talkNum_          = 0;

        /// <summary>
        /// 現在の会話情報
        /// </summary>
        private Http.Battle.SCTalk  currTalk_     = default(Http.Battle.SCTalk);

        /// <summary>
        /// 会話結果.
        /// </summary>
        private int talkResult_     = 0;

        /// <summary>
        /// 会話の種類、SCBattleBase.TalkTypeを参照
        /// </summary>
        private int talkType_       = 0;

        /// <summary>
        /// Passed to cameraSetWaitCamera in End_Init.
        /// </summary>
        private bool isBossWave_;

        /// <summary>
        /// select_id of the last chosen option, sent with the next talk request.
        /// </summary>
        private int questionSelect_ = 0;

        /// <summary>
        /// 1 when OnClick predicts that the chosen option's sacrifices kill the whole party,
        /// otherwise 0; it is sent with the request and checked in OnReceiveResponse.
        /// </summary>
        private int isAllDead_      = 0;

        /// <summary>
        /// 会話相手を非表示まで待機.
        /// </summary>
        private float           waitTime_;

        /// <summary>
        /// Becomes true after the player confirms ContractDialog; it is sent as 1 or 0 with the
        /// request and keeps the contract button enabled past Skit.
        /// </summary>
        CodeStage.AntiCheat.ObscuredTypes.ObscuredBool is_contract;
        int contract_id;
        /// <summary>
        /// Contracts held; onClickContract opens the use dialog only when this is at least
        /// contract_need.
        /// </summary>
        int contract_num;
        int contract_need;

        /// <summary>
        /// Replaced with an empty item whose num is 0 when the server sends none, so Question_Init
        /// can always read its id and num.
        /// </summary>
        Http.Item.SCItem                    req_item;
        private int req_item_num;

        /// <summary>
        /// The option that triggered the wipe-out prediction; its damage is used when the server
        /// response carries none.
        /// </summary>
        Http.Battle.SCSelect                select_;

        Http.Battle.SCTalkRecover[]         recover_;
        Http.Battle.SCTalkSacrifice[]       damage_;

        /// <summary>
        /// Response handed in through Init; the first Connect_Init uses it once and clears it, so
        /// later rounds go to the server.
        /// </summary>
        Http.Battle.BattleTalkResponse      argResponse_;

        private bool isViewer_;

        /// <summary>
        /// Starts at B, the enum's zero value, and tutorial drama callbacks move it forward.
        /// </summary>
        private TutorialStep mTutorialStep;

        /// <summary>
        /// Pages of the current message; skitIndex_ marks the page on screen.
        /// </summary>
        private string[] skits_;

        private int skitIndex_;

        /// <summary>
        /// Kept false while ReturnAction plays the recruit exit; Result_Proc waits for it to turn
        /// true.
        /// </summary>
        private bool returnAction;

        /// <summary>
        /// Message_Init uses this and IsRespect to choose the greeting text.
        /// </summary>
        public bool IsNormal {
            get {
                return this.talkType_ == (int)Http.Battle.BattleTalkRequest.TalkType.normal;
            }
        }

        public bool IsRespect {
            get {
                return this.talkType_ == (int)Http.Battle.BattleTalkRequest.TalkType.respect;
            }
        }

        /// <summary>
        /// Must run before Proc; it registers a touch handler that only Term unregisters.
        /// </summary>
        public void Init( InitParam param ) {
            this.talkView_      = param.talkView;
            this.battleView_    = param.view3D;
            this.model_         = param.model;
            this.currentDevil_  = param.currentDevil;
            this.isBossWave_    = param.isBossWave;
            this.isViewer_      = param.isViewer;
            this.argResponse_   = param.response;
            this.connect_       = new Connect();
            this.talkType_      = param.talkType;

            this.touchUpdated_  = false;
            TALVORA.Touch.Manager.RegisterStart(new TALVORA.Touch.Manager.SingleAction(this.OnTouchDown));

            this.talks_         = null;
            this.talkNum_       = 0;

            this.talkView_.onClickContract = onClickContract;
            this.is_contract    = false;


            this.mode_ = TALVORA.Common.Mode.create<State>( this );
            // In viewer mode tgtDevil_ stays unset, and Connect_Init sends nothing.
            if( this.isViewer_ ) {
                // 視聴
                this.mode_.set( State.InitViewer );
            } else {
                // 会話
                this.mode_.set( State.Message );
                this.tgtDevil_   = param.tgtDevil;
                this.talkView_.SetDevilName( this.tgtDevil_.Name );
            }
        }

        /// <summary>
        /// Call once per frame; touchUpdated_ is cleared only after the state has had the chance to
        /// read it.
        /// </summary>
        public void Proc() {

            // ステートベースの処理
            this.mode_.proc();

            // タッチ関連は終了
            this.touchUpdated_ = false;

        }

        public void Term() {
            TALVORA.Touch.Manager.UnRegisterStart(new TALVORA.Touch.Manager.SingleAction(this.OnTouchDown));

            this.mode_.term();

            // Returns the chat system to its battle root when the conversation is torn down.
            Game.Chat.Control.ChangeRoot(Game.Chat.Scene.Battle);
        }

        /// <summary>
        /// Taps are ignored while a drama view is open, so taps on tutorial drama do not advance
        /// the conversation.
        /// </summary>
        public void OnBackTouchUp() {
            if(Game.Drama.ViewOnDrama.GetInstance() != null) {
                return;
            }
            this.touchUpdated_ = true;
        }

        private void OnTouchDown(TALVORA.Touch.Info info) {
            
            if(Peltevex.Game.Drama.ViewOnDrama.GetInstance() != null) {
                return;
            }
        }

        // 会話不可処理
        // ステート開始時
        private void CanNotTalk_Init() {
            // 会話可能か悩む
            bool can_talk = false;
            // 会話した敵の名前
            string name = this.tgtDevil_.Name;

            // ボス敵かどうか
            bool is_boss = this.tgtDevil_.IsBoss;

            // テキストメッセージ
            if( is_boss ) {
                string message = TALVORA.Text.Manager.GetText( "battle_talk_boss_not_talk", new object[]{name} );
                this.talkView_.Description(message);
            }else if( can_talk ) {
                string message = TALVORA.Text.Manager.GetText( "battle_talk_weak_not_talk", new object[]{name} );
                this.talkView_.Description(message);
            }else {
                this.talkView_.EndDescription();
                this.mode_.set(State.Camera);
            }
            this.waitTime_ = 0f;
        }

        /// <summary>
        /// Example: a tap at 0.3 s is ignored, a tap at 1.0 s ends the conversation, and with no
        /// tap it ends once waitTime_ passes 2 s, each time with Cancel.
        /// </summary>
        private void CanNotTalk_Proc() {
            this.waitTime_ += UnityEngine.Time.deltaTime;

            // やっぱり待機時間がある
            if(this.waitTime_ < Control.TalkInitWaitTime) {
                return;
            }

            if(this.touchUpdated_ || 2f < this.waitTime_) {
                // 会話失敗で終了する.
                this.result_.talkResult = Result.TalkResult.Cancel; // 戻る命令
                this.mode_.set(State.End);
            }
        }

        /// <summary>
        /// 選択した敵と会話カメラ.
        /// </summary>
        private void Camera_Init() {

            // Indexed by the target's SizeType, so 0 is small, 1 is normal and 2 is large; a size
            // outside 0 to 2 would throw.
            CameraType[] anCameraTypes = new CameraType[] {
                CameraType.CAM_TALK_S,      // サイズが小さい敵
                CameraType.CAM_TALK,        // 通常の敵
                CameraType.CAM_TALK_L,      // 大きい敵
            };

            // カメラをスキルアクション用の物に変更
            // カメラアクションによる場所・アングルの自動修正無し
            this.battleView_.SetUseCalcCameraParam(false);
            this.battleView_.setEnemyTarget( this.tgtDevil_.Index );
            this.battleView_.getCameraActionEnumerator(anCameraTypes[this.tgtDevil_.SizeType],
                                                       this.model_.EnemyGroup);

            // Leaves only the target enemy visible, without gauges, for the close-up.
            this.battleView_.hideGroup( ModelGroup.GroupType.Player );
            this.battleView_.showOneUnit( this.tgtDevil_, true, true, false );
            this.battleView_.hideGroupGauge( ModelGroup.GroupType.Enemy );
            this.battleView_.RemoveConditionEffects( this.tgtDevil_ );    // 条件効果をすべて消して装備させる（表示演出が出ないように効果を削除しておく）
            this.battleView_.PlayModelAnim(this.tgtDevil_, View.AnimationID.Idle);

            // 悪魔は残像？が消えるタイミングが遅いので、待機時間を入れる。
            this.enumerator_ = BattleCommon.WaitActionWithParam( 1f, () => {
                            Transform transform = Game.DevilAttributes.find(
                                                                this.battleView_.getUnitGameObject(this.tgtDevil_).gob_ ,
                                                                Game.Battle.Effect.HEAD );
                            if( null != transform ) {
                                this.battleView_.SetFeelPos( this.tgtDevil_, transform.position );
                            }
                        }, true );
        }

        /// <summary>
        /// Moves to Connect once the waiting enumerator has finished.
        /// </summary>
        private void Camera_Proc() {
            if( this.enumerator_ != null && this.enumerator_.MoveNext() ) {
                return;
            }
            this.enumerator_ = null;

            this.mode_.set( State.Connect );
        }

        private void Camera_Term() {

        }

        /// <summary>
        /// 会話開始挨拶.
        /// </summary>
        private void Message_Init() {
            // Target index -1 clears the battle UI's target selection while talking.
            EventManager.SafeTrigger<Peltevex.Scenes.Battle.UI.EventTargetUpdate>(new Peltevex.Scenes.Battle.UI.EventTargetUpdate { targetIndex = -1 });

            // 誰に挨拶したか
            if(this.IsNormal || this.IsRespect) {
                this.talkView_.Description( TALVORA.Text.Manager.GetText( "battle_talk_start_to", new object[]{} ) );
            }else {
                this.talkView_.Description( TALVORA.Text.Manager.GetText( "battle_talk_start_from", new object[]{} ) );
            }

            this.waitTime_ = 0;
        }

        /// <summary>
        /// Shows the greeting for 2 seconds and then moves to Camera; Message_Term removes the text
        /// as it leaves.
        /// </summary>
        private void Message_Proc() {
            this.waitTime_ += UnityEngine.Time.deltaTime;

            if( this.waitTime_ < 2f ) {
                return;
            }

            this.mode_.set(State.Camera);
        }

        private void Message_Term() {
            this.talkView_.EndDescription();
        }

        /// <summary>
        /// Both branches end in OnReceiveResponse, which picks the next state, so Connect_Proc only
        /// waits; with a preset response, the state change happens inside this Init.
        /// </summary>
        private void Connect_Init() {
            // Uniq 0 is sent when there is no target.
            long uniq = tgtDevil_ != null ? tgtDevil_.Uniq : 0;
            int qSelect = questionSelect_;

            if( !this.isViewer_ ) {
                if( this.argResponse_ != null ) {
                    this.talkView_.InitTitle( this.tgtDevil_.TribeName, this.tgtDevil_.Name );
                    // The response given at Init is handled as if the server had answered with
                    // code 0.
                    this.OnReceiveResponse( this.argResponse_, 0, string.Empty );
                    this.argResponse_ = null;
                }else {
                    this.connect_.RequestTalk(
                        uniq,
                        qSelect,
                        this.talkType_,
                        this.is_contract ? 1 : 0,
                        this.isAllDead_, 
                        null,
                        this.OnReceiveResponse
                    );
                    this.talkView_.InitTitle( this.tgtDevil_.TribeName, this.tgtDevil_.Name );
                }
            }
        }
        private void Connect_Proc() {
        }

        private void Connect_Term() {

        }

        /// <summary>
        /// A null response sends the game back to the title screen; otherwise the talk data is
        /// stored and exactly one follow-up state is chosen.
        /// </summary>
        private void OnReceiveResponse( TALVORA.Http.Response response, int code, string message ) {
            if(code == ResCodeTalkContractZero) {
                this.is_contract = false;
                this.mode_.init(State.Skit);
                return;
            }
            if( response != null ) {
                Http.Battle.BattleTalkResponse r = response as Http.Battle.BattleTalkResponse;
                // Marks the party as full when the server reports the card limit.
                if(r.is_card_max) {
                    model_.IsDevilFull = true;
                }

                // A new talk list restarts consumption from its first entry.
                this.talks_     = r.talk_list;
                this.talkNum_   = 0;

                this.talkResult_    = r.result;

                // 契約
                this.contract_id                = r.need_contract.id;
                this.contract_need              = r.need_contract.num;
                this.contract_num               = r.current_contract;
                // When a contract is in use, the contract count is taken from the item that
                // model_.ResetItem returns for need_contract, if that item exists.
                if(this.is_contract) {
                    this.talkView_.InteractableContact();
                    var item = this.model_.ResetItem(r.need_contract);
                    if(item != null) {
                        this.contract_num = (int)item.Num;
                    }
                }
                this.talkView_.ShowContract( this.contract_id, this.contract_need, this.contract_num, this.is_contract );

                // 物品交換
                this.req_item                   = r.req_item;
                if(this.req_item == null) {
                    this.req_item = new Http.Item.SCItem();
                    this.req_item.num = 0;
                }
                this.req_item_num               = r.current_item_num;

                // 物品を獲得
                this.model_.addItem(r.get_item);

                // 会話結果
                this.result_.talkResult         = (Result.TalkResult)r.result;

                // HP回復
                this.recover_   = r.recover;
                // Heal comes first, then Damage, then the wipe-out fallback, then Next; one
                // response shows at most one effect, and Heal and Damage both continue to Next
                // afterwards.
                if(this.recover_ != null && 0 < this.recover_.Length) {
                    this.mode_.set(State.Heal);
                    return;
                }
                // ダメージ
                this.damage_    = r.damage;
                if(this.damage_ != null && 0 < this.damage_.Length) {
                    this.mode_.set(State.Damage);
                    return;
                }
                //全滅時で且つ、選択生贄ダメージ選択肢の場合は...
                if(this.isAllDead_ == 1 && select_ != null && select_.damage != null && 0 < select_.damage.Length){
                    this.damage_ = this.select_.damage;
                    this.mode_.set( State.Damage );
                    return;
                }

                // Shows the server's score on the target's feel indicator.
                battleView_.showFeel( tgtDevil_.Index, r.score );

                //最後に会話相手の状態異常を復元しておく
                this.model_.TalkTargetReset();

                this.mode_.set( State.Next );

            }else {
                Peltevex.Common.Static.ReturnTitle();
                return;
            }
        }

        /// <summary>
        /// Handles the debug talk response the same way, but always shows the contract as unused
        /// and adds no items.
        /// </summary>
        private void OnReceiveDbgResponse( TALVORA.Http.Response response, int code, string message ) {
            if( response != null ) {
                Http.Dbg.DbgTalkResponse r = response as Http.Dbg.DbgTalkResponse;
                this.talks_     = r.talk_list;
                this.talkNum_   = 0;

                this.talkResult_    = r.result;

                // 契約
                this.contract_id                = r.need_contract.id;
                this.contract_need              = r.need_contract.num;
                this.contract_num               = r.current_contract;

                // 物品交換
                this.req_item                   = r.req_item;
                if(this.req_item == null) {
                    this.req_item = new Http.Item.SCItem();
                    this.req_item.num = 0;
                }
                this.req_item_num               = r.current_item_num;

                // 会話結果
                this.result_.talkResult         = (Result.TalkResult)r.result;

                // 契約の表示
                this.talkView_.ShowContract( this.contract_id, this.contract_need, this.contract_num, false );

                // HP回復
                this.recover_   = r.recover;
                if(this.recover_ != null && 0 < this.recover_.Length) {
                    this.mode_.set(State.Heal);
                    return;
                }
                // ダメージ
                if(this.damage_ != null && 0 < this.damage_.Length) {
                    this.mode_.set(State.Damage);
                    return;
                }

                this.mode_.set( State.Next );
            }
        }

        /// <summary>
        /// Example with three entries: three calls take entries 0 to 2, and the fourth finds
        /// talkNum_ == 3 and returns to Connect, which sends questionSelect_.
        /// </summary>
        private void Next_Init() {
            if( this.talkNum_ < this.talks_.Length ) {
                this.currTalk_  = this.talks_[this.talkNum_];
                ++this.talkNum_;

                // An entry with no text either asks its choices at once or is passed over by
                // entering Next again.
                if( this.currTalk_.msg == string.Empty ) {
                    // Only a non-null select list with at least one choice goes to Question.
                    if( this.currTalk_.select_list != null && 0 < this.currTalk_.select_list.Length ) {
                        this.mode_.set( State.Question );
                    }else {
                        this.mode_.set( State.Next );
                    }
                }else {
                    this.mode_.set( State.Skit );
                }
            }else {
                this.mode_.set( State.Connect );
            }
        }

        /// <summary>
        /// The devil's name is shown only for character lines; the CreateSkit pages always hold at
        /// least one element, so index 0 is valid.
        /// </summary>
        private void Skit_Init() {

            if( this.currTalk_.is_character_talk ) {
                this.talkView_.SetDevilName( this.tgtDevil_.Name );
            }else {
                this.talkView_.SetDevilName( string.Empty );
            }

            this.skits_     = this.CreateSkit();
            this.skitIndex_ = 0;

            this.talkView_.PlaySkit( this.skits_[this.skitIndex_] );
            this.talkView_.EnableContract();
        }

        /// <summary>
        /// A tap, or auto mode, first finishes the typing of the current page and then advances to
        /// the next page; after the last page, the state is chosen from the result and the choices.
        /// </summary>
        private void Skit_Proc() {
            if( this.touchUpdated_ || this.IsAuto() ) {
                if( !this.talkView_.IsSkitComplete() ) {
                    this.talkView_.SetSkitComplete();
                }else {
                    // 改ページ
                    ++this.skitIndex_;
                    if( this.skitIndex_ < this.skits_.Length ) {
                        this.talkView_.PlaySkit( this.skits_[this.skitIndex_] );
                    }else {

                        // Example: with talkResult_ 1 and every entry consumed, it goes to Result;
                        // with result 0, it goes to Next or Question depending on whether choices
                        // exist.
                        if( 0 != talkResult_ && talkNum_ >= talks_.Length ) {
                            this.mode_.set( State.Result );
                        }else if( this.currTalk_.select_list == null || this.currTalk_.select_list.Length == 0 ) {
                            this.mode_.set( State.Next );
                        }else {
                            this.mode_.set( State.Question );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Once a contract is in use, the contract button stays enabled.
        /// </summary>
        private void Skit_Term() {
            if(!is_contract) {
                this.talkView_.DisableContract();
            }
        }

        /// <summary>
        /// Example: "A\r\n[page]B\n" splits into "A" and "B"; trailing CR and LF are trimmed from
        /// each page.
        /// </summary>
        private string[] CreateSkit() {
            // [page]でカットして、改行コードを末尾は削る
            string[] skits = Regex.Split( currTalk_.msg, @"\[page\]" );
            for( int idx = 0; idx < skits.Length; ++idx ) {
                skits[idx] = skits[idx].TrimEnd( '\r', '\n' );
            }
            return skits;
        }

        #region 質問

        /// <summary>
        /// During the talk tutorial, step B plays drama "002" and moves to C, and step C plays
        /// "003" and moves to D once the fourth entry has been consumed.
        /// </summary>
        private void Question_Init() {
            var talkTutorial = model_.FindIngameTutorialData((int)Http.Tutorial.IngameTutorialID.Talk);

            if(talkTutorial != null && mTutorialStep == TutorialStep.B) {
                var dramaView = Game.Drama.ViewOnDrama.Create(talkTutorial, "002", (bool is_skip) => {
                    this.mTutorialStep = TutorialStep.C;
                }, null, null);
                if(dramaView != null) {
                    dramaView.IsEnableChat = false;
                }
            }

            if(talkTutorial != null && mTutorialStep == TutorialStep.C && talkNum_ == 4){
                var dramaView = Game.Drama.ViewOnDrama.Create(talkTutorial, "003", (bool is_skip) => {
                    this.mTutorialStep = TutorialStep.D;
                }, null, null);
                if(dramaView != null) {
                    dramaView.IsEnableChat = false;
                }
            }

            this.talkView_.SetSkitArrow(false);
            this.talkView_.Question( CreateQuestion() );
            // OnClick is hooked to the view here; Question_Proc calls it directly in auto mode.
            this.talkView_.onClick = OnClick;
            talkView_.EnableContract();

            // req_item is never null here because OnReceiveResponse substitutes an empty item.
            this.talkView_.ShowTrade(req_item.id, req_item.num, req_item_num);
        }

        /// <summary>
        /// id indexes select_list; the table maps it to a view slot, so with up to three choices
        /// slots 0 to 2 are used, and with four, index 2 goes to slot 3 and index 3 to slot 4.
        /// </summary>
        private void OnClick( int id ) {
            var select = currTalk_.select_list[id];
            questionSelect_ = select.select_id;

            int row = 0;
            int[,] array = new int[,] {
                {0,1,2,-1},
                {0,1,3,4}
            };
            if(currTalk_.select_list.Length > 3) {
                row = 1;
            }

            this.talkView_.EndQuestion(array[row, id]);

            // Predicts a wipe-out: each dead member counts once, and a living member named by a
            // sacrifice counts when its damage would reach its HP; if the count reaches the party
            // size, isAllDead_ becomes 1 and the option is kept.
            isAllDead_ = 0;
            if(select.damage != null) {
                ModelGroup[] playerGroups = model_.PlayerGroups;

                var deathIds = new List<long>();

                foreach(var sacrifice in select.damage) {
                    if(sacrifice == null) {
                        continue;
                    }
                    for(int idx = 0; idx < model_.PlayerGroup.Length; ++idx) {
                        var it = model_.PlayerGroup[idx];
                        if(it.IsDead()) {
                            // 死んでた
                            if(deathIds.FindIndex(_id => _id == it.Uniq) == -1) {
                                deathIds.Add(it.Uniq);
                            }
                        } else {
                            // 未死亡状態
                            // そのキャラが対象か
                            if(it.Uniq == sacrifice.devil_uniq) {
                                // 死亡判定計算
                                var dmg = (int)(sacrifice.damage_rate * it.HPMax / 100.0f);
                                if(dmg >= it.HP && deathIds.FindIndex(_id => _id == it.Uniq) == -1) {
                                    deathIds.Add(it.Uniq);
                                }
                            }
                        }
                    }
                }

                if(model_.PlayerGroup.Length <= deathIds.Count()) {
                    isAllDead_ = 1;
                    select_ = select;
                }
            }

            this.mode_.set( State.Next );
        }

        /// <summary>
        /// Auto mode always picks the top choice.
        /// </summary>
        private void Question_Proc() {
            if(IsAuto()) {
                OnClick(0); // 一番上の選択肢を選ぶ
            }
        }

        private void Question_Term() {
            this.talkView_.DisableContract();
            this.talkView_.HideTrade();
        }

        private Question[] CreateQuestion() {
            Question[] ret = new Question[currTalk_.select_list.Length];
            for(int idx = 0; idx < currTalk_.select_list.Length; ++idx) {
                var currSelect = currTalk_.select_list[idx];
                ret[idx] = new Question(currSelect.select_id, currSelect.text, currSelect.damage);
            }

            return ret;
        }
        #endregion 質問

        #region HP回復

        private void Heal_Init() {
            this.talkView_.ShowHeal();
        }

        /// <summary>
        /// After the heal animation ends, every living member named in recover_ gains recover_rate
        /// percent of max HP; for example, rate 30 with HPMax 150 gives 45.
        /// </summary>
        private void Heal_Proc() {
            if(!this.talkView_.IsHealEnd()) {
                return;
            }

            if( this.recover_ != null ) {
              foreach( Http.Battle.SCTalkRecover temp in this.recover_ ) {
                for( int idx = 0; idx < model_.PlayerGroup.Length; ++idx ) {
                    var it = model_.PlayerGroup[idx];
                    if( it.IsDead() ) {
                        continue;
                    }

                    if(it.Uniq == temp.devil_uniq) {
                        this.model_.PlayerGroup[ idx ].incHP( (int)( temp.recover_rate * it.HPMax / 100.0f ), false );
                    }
                }
              }
            }

            this.mode_.set( State.Next );
        }

        private void Heal_Term() {
            this.talkView_.HideHeal();
        }

        #endregion HP回復

        #region ダメージ

        private void Damage_Init() {
            this.talkView_.ShowDamage();
        }

        /// <summary>
        /// After the damage animation, every living member named in damage_ loses damage_rate
        /// percent of max HP; for example, rate 40 with HPMax 250 gives -100. Dead members are then
        /// cleared and redrawn, and the status UI is refreshed.
        /// </summary>
        private void Damage_Proc() {
            if(!this.talkView_.IsDamageEnd()) {
                return;
            }

            if(damage_ != null) {
                GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
                ModelGroup[] playerGroups = model_.PlayerGroups;

                foreach(Http.Battle.SCTalkSacrifice temp in damage_) {
                    for(int idx = 0; idx < model_.PlayerGroup.Length; ++idx) {
                        var it = model_.PlayerGroup[idx];
                        if(it.IsDead()) {
                            continue;
                        }

                        if(it.Uniq == temp.devil_uniq) {
                            var dmg = (int)(-(float)(temp.damage_rate * it.HPMax) / 100.0f);
                            it.incHP(dmg, true);
                        }
                    }
                }

                // 死んでいる味方の表示を消す
                for(int idx = 0; idx < model_.PlayerGroup.Length; ++idx) {
                    var it = model_.PlayerGroup[idx];
                    if(it.IsDead()) {
                        // 条件を全て解除して更新
                        it.ClearAllCondition();
                        battleView_.setDead(battleView_.getUnitGameObject(it).gob_);
                    }
                }

                EventPlayerStatusRefresh refresh = new EventPlayerStatusRefresh();
                refresh.isAnimation = false;
                EventManager.SafeTrigger<EventPlayerStatusRefresh>( refresh );
            }

            // 生贄による死亡
            if( this.model_.PlayerGroup.isAllDead() ) {
                this.result_.talkResult = Result.TalkResult.Fail;
                this.talkResult_        = 4;
                this.model_.destroyParty(0);

                //全滅したので会話相手の状態異常は戻さない
                this.model_.TalkTargetRecover();

                this.mode_.set( State.Result );
            }else {
                this.mode_.set( State.Next );
            }
        }

        private void Damage_Term() {
            this.talkView_.HideDamage();
        }


        #endregion ダメージ

        #region 結果

        /// <summary>
        /// Results 1, 2 and 3 count as recruitment; waitTime_ becomes a deadline 2 seconds ahead,
        /// and the exit coroutine runs on talkView_.
        /// </summary>
        private void Result_Init() {
            // リクルート成功した.
            if(
                this.talkResult_ == (int)Result.TalkResult.Success ||
                this.talkResult_ == (int)Result.TalkResult.GreatSuccess ||
                this.talkResult_ == (int)Result.TalkResult.ContractSuccess
                ) {
                this.talkView_.Description( TALVORA.Text.Manager.GetText("battle_talk_success") );
                GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
                gameManager.Sound.PlaySE(Sound.SE_SYS_CMN.BTL_GET_DVL);
                this.waitTime_ = Time.time + 2f;
                this.result_.tgtDevil = this.tgtDevil_;
                this.talkView_.StartCoroutine(ReturnAction());
            } else {
                // Other results restore the target's condition effects and go straight to End.
                this.battleView_.RestoreConditionEffects( this.tgtDevil_ );  // 条件効果を元に戻しておく
                this.mode_.set( State.End );
            }
        }

        /// <summary>
        /// Takes the recruited devil out of battle: it is marked talk-dead, its HP is brought to 0,
        /// analysis flags are set, and the return-unit action plays before the unit is hidden and
        /// returnAction turns true.
        /// </summary>
        private IEnumerator ReturnAction()
        {
            this.talkView_.EndSkit();

            if(this.tgtDevil_ == null) {
                returnAction = true;
                yield break;
            }
            returnAction = false;

            // 仲魔になったので、戦闘からは除外する
            this.result_.tgtDevil.IsTalkDead = true;

            this.result_.tgtDevil.incHP( -this.tgtDevil_.HP, true );
            this.battleView_.updateUnit( this.tgtDevil_, null, false );

            var ana = this.tgtDevil_.Analyze;
            int exAttribute = 0;
            // Builds a flag mask over attribute indices 0 to 8, skipping the none and almighty
            // indices.
            for(int i = 0; i < 9; ++i) {
                // 通常、火氷雷闇以外
                if(i == Server.Define.Game.ATTRIBUTE_NONE || i == Server.Define.Game.ATTRIBUTE_ALMIGHTY) {
                    continue;
                }
                exAttribute |= Game.Attribute.toFlag(i);
            }

            // 捨台詞のあとはStartやReturn状態ではないために解析ボタンを表示していなかったので、ここでも更新
            if(ana != null) {
                this.tgtDevil_.UpdateAnalyze(exAttribute);
            }

            // 待機.
            ViewCamera camera = this.battleView_.viewCameara;
            if(camera != null) {
                camera.stop();
            }

            this.enumerator_ = this.battleView_.getActionReturnUnitEnumerator(tgtDevil_ );
            // Waits 0.5 s, then steps the return action once per frame until it finishes.
            yield return new WaitForSeconds(0.5f);
            while(this.enumerator_.MoveNext()) {
                yield return null;
            }
            this.enumerator_ = null;
            this.battleView_.enemyUnits_[ this.tgtDevil_.Index ].SetActive(false);

            returnAction = true;

            var talkTutorial = model_.FindIngameTutorialData((int)Http.Tutorial.IngameTutorialID.Talk);
            // Step D of the talk tutorial plays drama "004" after recruitment and then re-enables
            // chat control.
            if(talkTutorial != null && mTutorialStep == TutorialStep.D) {
                var dramaView = Game.Drama.ViewOnDrama.Create(talkTutorial, "004", (bool is_skip) => {
                    this.mTutorialStep = TutorialStep.D;
                    Peltevex.Game.Chat.Control.EnableControl();

                }, null, null);
                if(dramaView != null) {
                    dramaView.IsEnableChat = false;
                }
            }
        }

        /// <summary>
        /// Leaves only when no drama is open, the exit coroutine has finished and the 2-second
        /// deadline has passed; it then finishes the talk tutorial if its data is present.
        /// </summary>
        private void Result_Proc() {
            if(Game.Drama.ViewOnDrama.GetInstance() != null) {
                return;
            }
            if( returnAction && this.waitTime_ < Time.time ) {
                this.mode_.set( State.End );
            
                var talkTutorial = model_.FindIngameTutorialData((int)Http.Tutorial.IngameTutorialID.Talk);
                if(talkTutorial != null) {
                    model_.FinishIngameTutorialData((int)Http.Tutorial.IngameTutorialID.Talk);
                    Game.Drama.ViewOnDrama.End();
                    Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(0, false );
                }
            }
        }

        /// <summary>
        /// Restores the player's unit and the enemies, and removes every talk UI element that
        /// Result left on screen.
        /// </summary>
        private void Result_Term() {
            if( this.battleView_ != null ) {
                if( this.currentDevil_ != null ) {
                    this.battleView_.showOneUnit( this.currentDevil_, true, true, false );
                }
                this.battleView_.ShowEnemy(true, true, true);
            }
            this.talkView_.EndDescription();
            this.talkView_.EndSkit();
            this.talkView_.TermTitle();
            this.talkView_.HideContract();
            this.talkView_.HideTrade();
        }


        #endregion 結果

        #region End

        /// <summary>
        /// result_.end signals the caller that the conversation is over; the wait camera is set
        /// only while enemies remain alive.
        /// </summary>
        private void End_Init() {
            this.battleView_.SetFeelActive( false );
            this.result_.end = true;

            // このままだと戻った先で wait_camera が反映されないので、ここで
            if( this.model_ != null && this.model_.EnemyGroup.LiveCount > 0 ) {
                this.battleView_.cameraSetWaitCamera( this.currentDevil_, this.isBossWave_ );
            }
        }

        private void End_Proc() {

        }

        private void End_Term() {
        }

        #endregion End
        /// <summary>
        /// With too few contracts, it shows a message; otherwise confirming the dialog with value 1
        /// ends the question display, returns to Connect and marks the contract as in use.
        /// </summary>
        private void onClickContract() {
            if(contract_need > contract_num) {
                Common.UI.Dialog.Button[] button = new Common.UI.Dialog.Button[1];
                button[0] = Common.UI.Dialog.Button.Ok;
                var control = new Common.UI.Dialog.Control(null, "契約書が不足しています\n契約書はショップで購入できます", null, null
                  , Common.UI.Dialog.Size.S, button);
            } else {
                var dialog = new ContractDialog(contract_need, null, (selected) => {
                    if(selected == ContractDialog.BtnClickOK) {
                        this.talkView_.EndQuestion(-1);
                        this.mode_.set(State.Connect);
                        this.is_contract = true;
                    }
                } );
            }
        }

        /// <summary>
        /// Global auto-play takes priority; otherwise the target's talk setting must be Auto and
        /// auto mode must be enabled.
        /// </summary>
        private bool IsAuto() {
            // オートプレイを優先
            if(Game.AutoPlay.Model.isAutoPlay) {
                return true;
            }

            var tgtAutoMode = AutoMode.GetTalkAutoType(tgtDevil_);
            return tgtAutoMode == AutoMode.TalkAutoType.Auto && AutoMode.Enable;
        }

#region Sequcne
        /// <summary>
        /// B is the zero value, so mTutorialStep starts at B.
        /// </summary>
        private enum TutorialStep : int {
            B,
            C,
            D,
        }
#endregion
    }
}
