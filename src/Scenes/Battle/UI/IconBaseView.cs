/*
 * Cycles a status icon through every configured state that a unit currently has. Derived views
 * supply the status through DoIconUpdate, and IconUpdate shows or closes the view when it changes,
 * treating BadNone as nothing to show. Setup registers a repeating unscaled 2-second timer in
 * group 1 that advances to the next matching icon while shown, and OnDestroy removes it. Set scans
 * icons_ from a start index, wrapping around, and takes the first entry that
 * BattleCommon.Flag.IsExist accepts against the current status.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// アイコンビュー情報.
	/// </summary>
	[Serializable]
	public class IconViewInfo {
		/// アイコン画像
		[SerializeField]
		private Sprite sprite_;

		/// 状態
		[SerializeField]
		private Const.Devil.Status status_;

		public Sprite Spr {
			get { return sprite_; }
		}

		public Const.Devil.Status Status {
			get { return status_; }
		}
	}

	/// <summary>
	/// ベースアイコンビュー.
	/// </summary>
	public abstract class IconBaseView<T> : Base<T>
		where T : IconBaseView<T> {

		/// タイマーグループ.
		private const int TimerGroup = 1;

		/// アイコン切り替え間隔.
		private const float IconInterval = 2.0f;
	
		/// アイコン画像
		[SerializeField]
		private Image imgIcon_;
		
		/// 状態情報.
		[SerializeField]
		private IconViewInfo[] icons_;

		/// 現在の状態.
		private Const.Devil.Status status_;

		/// タイムコンポーネント.
		private Peltevex.Scenes.Battle.TimeAct.IComponent timeCompoinet_;
		
		/// 現在インデックス.
		private int currIndex_;

		/// <summary>展開中か</summary>
		public bool IsShow { get; private set; }

		/// <summary>
		/// Show 派生クラス呼ぶ関数.
		/// </summary>
		protected abstract void DoShow();
		
		/// <summary>
		/// Close 派生クラス呼ぶ関数.
		/// </summary>
		protected abstract void DoClose();
		
		/// <summary>
		/// 派生クラス呼ぶ関数.
		/// </summary>
		protected abstract Const.Devil.Status DoIconUpdate(ModelDevil devil);

		
		/// <summary>
		/// アイコン群更新
		/// </summary>
		public void IconUpdate(ModelDevil devil) {
			// アイコン更新
			var status = DoIconUpdate(devil);
			
			// 変化がなければ何もせず終了
			if (status_ == status) {
				// An unchanged status returns early, so a status whose icon failed to show is not
				// retried until it changes.
				return;
			}
			
			// If the view is already shown, the icon is not re-picked here; the next timer tick
			// uses the new status.
			status_ = status;

			if (status == Const.Devil.Status.BadNone)   {
				if (IsShow)
				{
					Close();
				}
			}
			else if (!IsShow) {
				Show();
			}
		}
		
		/// <summary>初期化.</summary>
		protected override void Setup() {
			var gm = BattleCommon.Singleton<GameManager>.Instance;

			// アイコンインターバルタイマー
			gm.Timer.AddCompositeWithUnScaleInterval(TimerGroup, IconInterval);
			// While hidden, the tick does nothing; while shown, it advances one icon each
			// interval.
			timeCompoinet_ = new Peltevex.Scenes.Battle.TimeAct.FunctorComponent(
				new Functor(() => {
				if(!IsShow)
				{
					return;
				}
				
				Next();
				
			}));
			
			gm.Timer.AddComponent(TimerGroup, timeCompoinet_);
		}
		
		/// <summary>
		/// Show.
		/// </summary>
		protected void Show() {
			// 表示可能なインデックス探索
			if (!Head())
			{
				// If no icon matches, the view stays hidden even though status_ already holds the
				// new value.
				return;
			}
			
			SetActive(true);
			
			DoShow();					
			IsShow = true;
		}

		/// <summary>
		/// Close.
		/// </summary>
		protected void Close() {
			DoClose();
			
			// Clearing the status and index means the next Show starts the scan from the first
			// icon.
			status_ = Const.Devil.Status.BadNone;
			currIndex_ = 0;
			IsShow = false;
			SetActive(false);						
		}
				
		/// <summary>
		/// ヘッドに移動.
		/// </summary>
		protected bool Head() {
			return Set(0);
		}

		/// <summary>
		/// ネクストに移動.
		/// </summary>
		protected bool Next() {
			// The index past the last entry wraps to 0 through the modulo in Set.
			return Set(currIndex_+1);
		}

		/// <summary>
		/// セット.
		/// </summary>
		protected bool Set(int startIndex) {
			// 指定位置から 全索引ぶん回る
			for (int i = 0, max = icons_.Length; i < max; ++i) {
				// 候補地索引
				var index = (startIndex + i) % icons_.Length;
				if (BattleCommon.Flag.IsExist(icons_[index].Status, status_)) {
					// 現在インデックスに設定
					currIndex_ = index;
					// 状態画像を変更
					imgIcon_.sprite = icons_[currIndex_].Spr;
					return true;
				}
			}
			
			// With no match, currIndex_ and the sprite keep their previous values.
			return false;
		}
			
		/// <summary>アウェイク.</summary>
		void Awake() {
			// The view starts hidden, and only Show activates it.
			SetActive(false);
		}

		/// <summary>
		/// アップデート.
		/// </summary>
		void Update() {
		}

		/// <summary>
		/// 削除.
		/// </summary>
		 void OnDestroy()	{
			// This removes the timer component that Setup added to the same group.
			TimeManager.SafeRemoveComponent(TimerGroup, timeCompoinet_);
		}
	}
}
