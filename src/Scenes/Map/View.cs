/*
 * Shows the scrollable map. Create loads the map prefab and runs Setup, which builds an ItemView
 * for each dungeon that has a matching prefab anchor, routes item clicks to onDungeon or
 * onCharaQuest, sets up the balloon PeopleView and plays the entry animation. A Mode state machine
 * over State is created in Awake, and Update calls its proc each frame; the private methods named
 * State_Init, State_Proc and State_Term hold each state's logic. Public Focus, FocusPanel,
 * FocusStory and Back compute scroll targets and switch state. Each motion eases the content
 * toward its goal and then switches to Wait, and on arrival CheckOrder shows pending orders.
 * OpenAnim then plays one new-dungeon animation and fires onEndOrder.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using Peltevex.Utility;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys;
using Peltevex.Http.Map;
using Peltevex.Game;
using Peltevex.Game.Social;


namespace Peltevex.Scenes.Map
{
	using Button = UnityEngine.UI.Button;
	public class View : Peltevex.Utility.MVC.View
	{
		#region --- DEFINE ---

		//--------------------------------------------------
		//	CLASS
		//--------------------------------------------------
		[Serializable]
		public class Dungeon
		{
			/// <summary>
			/// id is matched against SCDungeon.id; trs is both the parent for the dungeon's
			/// ItemView and the point that the focus motions bring into place.
			/// </summary>
			public int id;
			public Transform trs;
		}


		//--------------------------------------------------
		//	ENUMERATOR
		//--------------------------------------------------
		private enum State
		{
			Move = 0,
			Focus,			// フォーカス状態（パネルの所に移動：初回）
			FocusStory,		// ストーリーからの戻ってきた演出
			/// <summary>
			/// The resting state that every finished motion switches to.
			/// </summary>
			Wait,
			Back,			// パネル選択から戻ってきた演出
			Return,
		}
	#endregion

		public Action<Http.Map.SCDungeon> onDungeon = null;
		/// <summary>
		/// Used only for dungeons whose type is 9; all other clicks, and type 9 when this is unset,
		/// go to onDungeon.
		/// </summary>
		public Action<Http.Map.SCDungeon> onCharaQuest = null;
		public Action onQuick = null;
		public Action onFocusFinished = null;
		public Action onBackFinished = null;
		public Action<int, Http.Map.SCActivity> onTriManClick = null;
		/// <summary>
		/// Fired once OpenAnim has finished, or at once if no dungeon needs an open animation.
		/// </summary>
		public Action onEndOrder = null;

		// ボタン
		[SerializeField]
		private Button btnQuickList = null;

		// マップ画像 
		[SerializeField]
		private RawImage rimg = null;
		
		// ダンジョンリスト
		[SerializeField]
		private Dungeon[] dungeonArray = null;
		
		[SerializeField]
		private ScrollRect scrollRect = null;
		// スクロールエリア
		[SerializeField]
		private RectTransform rtrsScroll = null;
		// スクロール位置モーション
		[SerializeField]
		private RectTransform rtrsContent = null;
		
		// フォーカス
		[SerializeField]
		private RectTransform rtrsFocus = null;
		// パネルフォーカス
		[SerializeField]
		private RectTransform rtrsFocusPanel = null;
		// ストーリーフォーカス
		[SerializeField]
		private RectTransform rtrsFocusStory = null;

		// 当たり領域
		[SerializeField]
		private RectTransform rtrsHitRect = null;

		[SerializeField]
		private Animator anim = null;

		//	絆UI
		[SerializeField]
		private PeopleView peopleView = null;
		[SerializeField]
		private Transform peopleViewRoot = null;

		[SerializeField]
		private RectTransform rtrsFocusFit = null;
		[SerializeField]
		private RectTransform rtrsFocusNoneFit = null;
		[SerializeField]
		private RectTransform rtrsFocusLimit = null;
        [SerializeField]
        private GameObject igt_back_focus_trs = null;

        // ダンジョンアイテム
        private ItemView[] itemViewArray; 

		// アニメーション状態
		private Mode mode = null;
		
		// スクロール目標位置
		private Vector3 targetPos;
		
		/// <summary>
		/// Content position at the start of a motion. Back returns to it, fully or in y only;
		/// FocusPanel keeps its previous y.
		/// </summary>
		private Vector3 originPos;
		private Vector3 stackPos;
		
		/// <summary>
		/// Chooses the Back motion: true eases the whole position back to originPos, false eases
		/// only y.
		/// </summary>
		private bool isBackX = false; 
		
		private Action onStoryFocusFinish = null;
		
		/// <summary>
		/// Arrival point for the story focus: the target's x with the origin's y, which matches the
		/// goal used in FocusStory_Proc.
		/// </summary>
		private Vector3 check_story_pos = new Vector3( 0f, 0f, 0f);

		//ScrollMax
		private float limitX;
		
		// 先行受取の報酬(クエストが連続してある場合があるためクリア報酬を次のクリアで出さない様にデータを保存しておく）
		private Http.Prize.SCPrize clear_reward = null;
		//クリア報酬クリック時のコールバック
		private Action onRecieveReward = null;
		
		// アニメーションが終わってるか
		private bool is_anim_end = false;
		public bool Is_anim_end
		{
			get { return is_anim_end; }
		}

		/// <summary>
		/// Set when a clear-reward dialog is created, and reset to null by CheckOrder. Back_Proc
		/// runs CheckOrder only while this is null, because the dialog has been given CheckOrder
		/// itself.
		/// </summary>
		private Peltevex.Game.RewardDialog.View first_prize_view = null;
		
		public static View Create(Http.Map.SCDungeon[] scDungeons, Http.Map.SCActivity[] activity_list , Http.Prize.SCPrize clear_reward , Action onRecieveReward)
		{
			// Added to the "map" UI group, which Map Scene clears when it is destroyed.
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Map/map_bg", null, "map", null, TALVORA.uGUI.Layer.UI, false);
			view.Setup(scDungeons, activity_list, clear_reward, onRecieveReward);     
			return view;
		}

		// 終了アニメーション
		public void End()
		{
			// Clearing the opposite trigger keeps a pending "entry" from firing after "out";
			// Restart does the reverse.
			anim.ResetTrigger("entry");
			anim.SetTrigger("out");
		}
		// 再開アニメーション
		public void Restart()
		{
			anim.ResetTrigger("out");
			anim.SetTrigger("entry");
		}

		/// <summary>クイック一覧ボタンの表示切替</summary>
		public void SetQuick(bool set)
		{
			this.btnQuickList.gameObject.SetActive( set );
		}

		// ダンジョンへフォーカス
		public void Focus(Http.Map.SCDungeon scDungeon)
		{
			// シーンＩＤから対応する情報を探します
			Dungeon dungeon = Array.Find(this.dungeonArray, (Dungeon t) => {
				return (t.id == scDungeon.id);
			});
			if(dungeon == null)
			{
				return;
			}
			this.Focus(dungeon);
		}

		// ダンジョンへフォーカス
		public void Focus(Dungeon dungeon)
		{
			// The offset moves the dungeon anchor onto rtrsFocus. For example, focus at (100,0)
			// and anchor at (300,50) give diff (-200,-50), so the target is the content position
			// shifted left by 200 and down by 50.
			Vector3 diff = this.rtrsFocus.position - dungeon.trs.position;
			this.originPos = this.rtrsContent.position;
			this.targetPos = this.originPos + diff;
			// フォーカスのモードへ
			this.mode.set(State.Focus);
		}
		
		// パネルへフォーカス
		public void FocusPanel(Http.Map.SCDungeon scDungeon)
		{
			// シーンＩＤから対応する情報を探します
			Dungeon dungeon = Array.Find(this.dungeonArray, (Dungeon t) => {
				return (t.id == scDungeon.id);
			});
			if(dungeon == null)
			{
				return;
			}
			this.FocusPanel(dungeon);
		}
		
		// パネルへフォーカス
		public void FocusPanel(Dungeon dungeon)
		{
			Vector3 diff = this.rtrsFocusPanel.position - dungeon.trs.position;
			// Unlike Focus, the origin keeps its previous y, so a later Back eases y back to where
			// it was before the panel focus.
			this.originPos = new Vector3(this.rtrsContent.position.x, this.originPos.y);
			this.targetPos = this.originPos + diff;
			// フォーカスのモードへ
			this.mode.set(State.Focus); 
		}

		// ストーリーへフォーカス（戻り時）
		public void FocusStory(Http.Map.SCDungeon scDungeon,bool is_anim)
		{
			// ドラマ再生から戻り
			if(scDungeon == null)
			{
				// ここで処理を終わらせる
				this.is_anim_end = true;
				// A null dungeon means a plain return from drama: no motion and no CheckOrder,
				// only a direct switch to Wait.
				this.mode.set(State.Wait);
				return ;
			}
			// With is_anim false, animation counts as finished straight away, while the focus
			// motion still runs.
			this.is_anim_end = !is_anim;//演出をしないなら戻る
			// シーンＩＤから対応する情報を探します
			Dungeon dungeon = Array.Find(this.dungeonArray, (Dungeon t) => {
				return (t.id == scDungeon.id);
			});
			if(dungeon == null)
			{
				return;
			}
			this.FocusStory(dungeon);
		}
		
		// ストーリーへフォーカス(戻り時)
		public void FocusStory(Dungeon dungeon)
		{
			Vector3 diff = this.rtrsFocusStory.position - dungeon.trs.position;
			this.originPos = this.rtrsContent.position;
			this.targetPos = this.originPos + diff;
			// フォーカスのモードへ
			this.mode.set(State.FocusStory); 
		}
		
		// パネル選択終了後の戻り
		public void Back()
		{
			this.mode.set(State.Back);
		}
		
		public void EnableScroll(bool value)
		{
			this.scrollRect.enabled = value;
		}
		
		public void StartBalloon(bool ignorePeople , bool canReaction)
		{
			if (peopleView != null ) {
				peopleView.Restart(ignorePeople , canReaction);
			}
		}
		
		public void StopBalloon()
		{
			if (peopleView != null ) {
				peopleView.Stop();
			}
		}
		public void DeleteAllBalloon(bool ignorePeople = false)
		{
			if (peopleView != null ) {
				peopleView.DeleteAll(ignorePeople);
			}
			
		}
		
		public void TutorialSet()
		{
			// Index 0 is the first item actually created, since Setup has already removed the null
			// slots.
			itemViewArray[0].TutorialSet();
		}
		
		public void SetIsBackX(bool isSet)
		{
			
			isBackX = isSet;
		}
		public RectTransform GetHitRect()
		{
			return rtrsHitRect;
		}

		// 報酬格納データを渡して、ふきだし生成 ボタン表示
		public void CreateRewardItem(Peltevex.Game.Social.TriManView.RewardArg rewardArg )
		{
			peopleView.CreateRewardItem(rewardArg);
		}


		public void UpdateRewordEffect( bool canReaction )
		{
			peopleView.UpdateRewordEffect( canReaction );
		}

		public void SetIgtEclipseTag(bool is_active)
		{
			// Toggles the tag between "tutorial_tgt_node_0" and "Untagged" according to is_active.
			igt_back_focus_trs.tag = is_active ? "tutorial_tgt_node_0" : "Untagged";
		}
		#region --- PRIVATE ---

		// マップの設定
		private void Setup(SCDungeon[] scDungeons, SCActivity[] activity_list, Http.Prize.SCPrize clear_reward, Action onRecieveReward)
		{
			this.clear_reward = clear_reward;
			this.onRecieveReward = onRecieveReward;

			btnQuickList.onClick.AddListener(() => {
				if(this.onQuick != null)
				{
					this.onQuick();
				}
			});

			// マップ画像
			Peltevex.Common.UI.ImageLoader.Request(this.rimg, "map.png");

			// アイテムの生成
			this.itemViewArray = new ItemView[scDungeons.Length];
			// Slots in itemViewArray for ids missing from the prefab stay null here and are
			// removed after the loop, so the hit-rect loop and OpenAnim only see created items.
			for(int i = 0; i < this.dungeonArray.Length && i < scDungeons.Length; ++i)
			{
				// The loop stops at the shorter array. With 5 prefab anchors and 7 dungeons, only
				// the first 5 dungeons are considered, even if a later id has an anchor.
				Http.Map.SCDungeon scDungeon = scDungeons[i];
				Dungeon dungeon = Array.Find(this.dungeonArray, (Dungeon t) => {
					return (t.id == scDungeon.id);
				});
				if(dungeon == null){ continue; }
				this.itemViewArray[i] = ItemView.Create(scDungeon, dungeon.trs);
				this.itemViewArray[i].onClick = (Http.Map.SCDungeon _scDungeon) => {

					// The type test uses the dungeon captured by the loop, not the callback's
					// argument.
					if (this.onCharaQuest != null && scDungeon.type == 9)
					{
						this.onCharaQuest(_scDungeon);
					}
					else if (this.onDungeon != null)
					{
						this.onDungeon(_scDungeon);
					}
				};
			}


			this.itemViewArray = Array.FindAll(this.itemViewArray, (ItemView v) => v != null);

			// ふきだしの設定
			var hitRectArray = new RectTransform[this.itemViewArray.Length];
			// Each item's hit rect goes into the HitParam that is given to peopleView along with
			// the activity list.
			for( int i = 0; i < this.itemViewArray.Length; ++i ) {
				hitRectArray[i] = itemViewArray[i].GetHitRect();
			}
			

			var hitParam = new PlacePeople.HitParam( rtrsHitRect , hitRectArray , peopleViewRoot , rtrsScroll );

			this.peopleView.SetParam( hitParam , activity_list );
			this.peopleView.onTriManClick = ( int idx , Http.Map.SCActivity activity ) => {
                if (this.onTriManClick != null)
                {
                    this.onTriManClick(idx, activity);
                }
            };


			// 開始
			this.anim.SetTrigger("entry");
		}
        /// <summary>
        /// Only the first item flagged is_add is animated per call, and its flag is cleared so that
        /// item is not animated again. Completion then sets is_anim_end and fires onEndOrder; if no
        /// item is flagged, both happen at once.
        /// </summary>
        private void OpenAnim()
        {
            for (int i = 0; i < this.itemViewArray.Length; ++i)
            {
                if(this.itemViewArray[i].Dungeon.is_add)
                {
                    this.itemViewArray[i].Dungeon.is_add = false;
                    this.itemViewArray[i].OpenAnim(() => {
                        is_anim_end = true;
                        if(this.onEndOrder != null)
                        {
                            this.onEndOrder();
                        }
                    });
                    return;
                }
            }
            this.is_anim_end = true;
            if(this.onEndOrder != null)
            {
                this.onEndOrder();
            }
        }
		
		// クリア報酬
		private void CheckOrder(int i = 0)
		{
			first_prize_view = null;
			Http.Mission.SCOrder[] reward = Peltevex.Game.Order.Model.Pop();
			if(reward != null)
			{
				Peltevex.Game.Order.Control order = Peltevex.Game.Order.Control.Create(reward);
				order.onFinished = () => {
					OpenAnim();
				};
			}
			else
			{
				OpenAnim();
			}
		}

		// 初期状態
		private void Move_Init()
		{
			this.originPos = this.rtrsContent.position;
		}
		
		// 通常の移動
		private void Move_Proc()
		{
		}

		// フォーカスモード初期状態
		private void Focus_Init()
		{
			// Animation counts as finished as soon as a normal focus begins.
			is_anim_end = true;
		}
		
		// フォーカスモード
		private void Focus_Proc()
		{
			// 徐々に補間
			this.rtrsContent.position = Vector2.Lerp(this.rtrsContent.position, this.targetPos, 0.2f);

			//Axisが変わらない様に下にある移動途中に右端へのチェック項目をフォーカスに移動。
			Vector2 diff = this.rtrsContent.position - this.targetPos;
			//右端が0以上にはならないように
			if (this.rtrsContent.anchoredPosition.x > 0) {
				this.rtrsContent.anchoredPosition = new Vector2(0, this.rtrsContent.anchoredPosition.y);
			}
			//左も矩形の中に入る限界超えないように
			this.limitX = -(this.rtrsFocusLimit.sizeDelta.x - (this.rtrsFocusFit.rect.xMax - this.rtrsFocusNoneFit.rect.xMax) *2); 
			if (this.rtrsContent.anchoredPosition.x <this.limitX) {
				this.rtrsContent.anchoredPosition = new Vector2(this.limitX, this.rtrsContent.anchoredPosition.y);
			}


			//右端を制限してもmagnitudeはスライドでズレるのでチェック入れとく。
			// ほぼ座標が近くなったら
			if( diff.magnitude < 0.1f ){
				// 座標を固定
				this.rtrsContent.position = this.targetPos;

				if (this.rtrsContent.anchoredPosition.x > 0) {
					this.rtrsContent.anchoredPosition = new Vector2(0, this.rtrsContent.anchoredPosition.y);
				}
				
				// 待機状態へ
				this.mode.set(State.Wait);
				
				// フォーカス終了後にオーダーをチェック
				this.CheckOrder();
				
				if(this.onFocusFinished != null){
					this.onFocusFinished();
				}
			}
		}
		
		// ストーリーフォーカス初期化
		private void FocusStory_Init()
		{
			// ここで制限をかける
			this.scrollRect.enabled = false;
			
			// Uses the targetPos and originPos that FocusStory set before switching state.
			this.check_story_pos.x = this.targetPos.x;
			this.check_story_pos.y = this.originPos.y;
		}
		
		// ストーリーフォーカスモード
		private void FocusStory_Proc()
		{
			// ストーリードラマのみ特別な処理
			// 横だけいって縦はもとに戻したい
			this.rtrsContent.position = Vector2.Lerp(new Vector2(this.rtrsContent.position.x, this.rtrsContent.position.y), new Vector2(this.targetPos.x, this.originPos.y), 0.2f);
			
			// スクロールしすぎ防止
			Vector2 diff = this.rtrsContent.position - this.check_story_pos;

			//Axisが変わらない様に、移動途中に右端へのチェック項目をフォーカスに移動。
			//右端が0以上にはならないように
			if (this.rtrsContent.anchoredPosition.x > 0) {
				this.rtrsContent.anchoredPosition = new Vector2(0, this.rtrsContent.anchoredPosition.y);
				// Zeroing x when clamped lets arrival depend on y alone, because a clamped x can
				// never reach the story target.
				diff.x = 0;
			}
			//左も矩形の中に入る限界超えないように
			this.limitX = -(this.rtrsFocusLimit.sizeDelta.x - (this.rtrsFocusFit.rect.xMax - this.rtrsFocusNoneFit.rect.xMax) *2); 
			if (this.rtrsContent.anchoredPosition.x <this.limitX) {
				this.rtrsContent.anchoredPosition = new Vector2(this.limitX, this.rtrsContent.anchoredPosition.y);
				diff.x = 0;
			}

			//右左を制限してもmagnitudeはスライドでズレるのでチェック入れとく。
			if(diff.magnitude < 0.1f)
			{
				// Scrolling, which FocusStory_Init disabled, is enabled again on arrival.
				this.scrollRect.enabled = true;
				this.mode.set(State.Wait);
				
				// クリア報酬がある場合
				if (clear_reward != null) {
					// ドラマからの戻りの場合　クリアリワードを表示する
					first_prize_view = Peltevex.Game.RewardDialog.View.Create(clear_reward,CheckOrder,Peltevex.Game.RewardDialog.View.Type.FirstPrize,"map");

					if(this.onRecieveReward != null)
					{
						this.onRecieveReward();
					}

					this.first_prize_view.onLongPressItem = (Http.Prize.SCPrize prize) => {
						if( prize != null )
						{
							Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
						}
					};
				}
				else {
					// With no clear reward, the order check runs at once.
					CheckOrder();
				}


				if(this.onFocusFinished != null)
				{
					this.onFocusFinished();
				}
			}
		}
		private void FocusStory_Term()
		{
		}
		
		// バック初期化
		private void Back_Init()
		{
			// ここで制限をかける
			this.scrollRect.enabled = false;
			is_anim_end = true;
		}

		// バックモード
		private void Back_Proc()
		{
			// ホームと落下穴だと移動する方向が違う
			if( isBackX ){
				this.rtrsContent.position = Vector2.Lerp(this.rtrsContent.position, this.originPos, 0.2f);
			
				// スクロールしすぎ防止
				Vector2 diff = this.rtrsContent.position - this.originPos;
				// Arrival snaps to originPos, switches to Wait and runs CheckOrder unless a reward
				// dialog still owns that step.
				if(diff.magnitude < 0.1f)
				{
					this.is_anim_end = true;
					this.rtrsContent.position = this.originPos;
					this.mode.set(State.Wait);
					if (this.first_prize_view == null) {
						this.CheckOrder();
					}
					
					if(this.onBackFinished != null)
					{
						this.onBackFinished();
					}
				}
			}else{
				this.rtrsContent.position = Vector2.Lerp( new Vector2(this.rtrsContent.position.x, this.rtrsContent.position.y) , new Vector2(this.rtrsContent.position.x, this.originPos.y) , 0.2f);

				
				// The check is one-sided. For example, with origin y 10, content at 9.8 gives 0.2
				// < 0.3 and counts as arrived, and content above the origin counts at once.
				if ( (this.originPos.y - this.rtrsContent.position.y) < 0.3f ) {
					this.rtrsContent.position = new Vector2(this.rtrsContent.position.x, this.originPos.y);
					// The origin takes the current x, so a later Back starts from the position the
					// user scrolled to.
					this.originPos = this.rtrsContent.position;
					this.mode.set(State.Wait);

					if (this.first_prize_view == null) {
						this.CheckOrder();
					}
					
					if(this.onBackFinished != null)
					{
						this.onBackFinished();
					}
				}
			}
		}
		
		// バック終了時処理
		private void Back_Term()
		{
			this.scrollRect.enabled = true;
		}

	#endregion
		#region --- EVENT ---
		
		// 初期化
		private void Awake()
		{
			// The first state is Move, whose Init records the starting content position as
			// originPos.
			this.mode = Mode.create<State>(this);
			this.mode.set(State.Move);
		}

		private void Start()
		{
		}
		
		private void Update()
		{
			// Each frame runs the current state's work through the mode object.
			this.mode.proc();
		}

		private void OnDestroy()
		{
		}
		
		#endregion
	}
}
