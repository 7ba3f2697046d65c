/*
 * Shows the battle item dialog. Create builds the prefab in the "battle_item" group, fills a
 * reusable scroll with ItemView rows and plays the entry animation. Tapping a row passes the item
 * straight to onItemUse. Closing through the back button or Close reaches onClosed only after the
 * entry animation state has exited, except at the lowest graphics quality.
 */
using TALVORA.uGUI;

namespace Peltevex.Scenes.BattleItem
{
	public class View : Utility.MVC.View
	{
		/// <summary>
		/// 閉じた時に飛んでくるコールバック
		/// </summary>
		public System.Action onClosed;
		/// <summary>
		/// アイテムの使用時に飛んでくるコールバック
		/// </summary>
		public System.Action<Common.Item> onItemUse;

		//-----------------
		// Prefab上パラメータ
		//-----------------
		/// <summary>アニメーター</summary>
		[UnityEngine.SerializeField]
		private UnityEngine.Animator animator_;

		/// <summary>スクロールリスト</summary>
		[UnityEngine.SerializeField]
		private ReuseScroll reuseScroll_;

		/// <summary>タイトルテキスト</summary>
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Text titleText_;

		//-----------------
		// Prefab名
		//-----------------
		private const string AnimatorPrefix = "battle_item_list_";

		//-----------------
		// アニメータキー
		//-----------------
		private const string AnimatorKeyEntry = "entry";
		private const string AnimatorKeyOut = "out";

		//----------
		// テキストキー
		//----------
		private const string DialogUITitleKey = "battle_item_title";


		//----------
		// 戻るボタン
		//----------
		Common.UI.ButtonBack backButton_;

		// アイテムリスト
		private Common.Item[] items_;

		/// <summary>
		/// Set when the entry animation state exits. It gates closing.
		/// </summary>
		bool isEntryEnd_ = false;

		public static View Create(Common.Item[] items)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/BattleItem/UI/item_dlg", null, "battle_item");
			view.Setup(items);
			view.Entry();
			return view;
		}

		public void Close()
		{
			this.OnClose();
		}

		/// <summary>
		/// There is no confirmation step, and a click forwards the item immediately.
		/// </summary>
		private void OnItemClick(Common.Item item)
		{
			this.OnItemUseYes(item);
		}

		private void OnItemUseYes(Common.Item item)
		{
			if (this.onItemUse != null)
			{
				this.onItemUse(item);
			}
		}

		//----------------
		// データ設定
		//----------------
		private void Setup(Common.Item[] items)
		{
			this.items_ = items;
			this.titleText_.text = TALVORA.Text.Manager.GetText(DialogUITitleKey);
			reuseScroll_.Clear();
			// 生成コールバック
			reuseScroll_.onStartItem = (int index, UnityEngine.GameObject gameObject) =>
			{

				// Indexes outside the item array are ignored, so those rows are left as they were.
				if (this.items_ == null || this.items_.Length <= index || index < 0)
				{
					return;
				}

				if (gameObject == null) return;

				var item = gameObject.GetComponent<ItemView>();

				// A newly started row gets Setup, the click handler and the entry animation.
				item.Setup(this.items_[index]);
				item.OnClick = this.OnItemClick;
				item.OnAnimatorEntry();
			};
			// 更新コールバック
			reuseScroll_.onUpdateItem = (int index, UnityEngine.GameObject gameObject) =>
			{
				if (this.items_ == null || this.items_.Length <= index || index < 0)
				{
					return;
				}

				if (gameObject == null) return;

				var item = gameObject.GetComponent<ItemView>();
				// A recycled row is only refreshed and keeps the OnClick it received when it
				// started.
				item.Refresh(this.items_[index]);
				item.OnAnimatorStay();
			};

			// A null item list yields zero rows.
			reuseScroll_.Setup((this.items_ != null ? this.items_.Length : 0));

			// 戻るボタンの生成
			this.backButton_ = Peltevex.Common.UI.ButtonBack.Create(this.transform, null);
			// 閉じるボタン
			this.backButton_.onClick = this.OnClose;
			
			// アニメータコールバック
			var animatorBehaviour = this.animator_.GetBehaviour<Scenes.Battle.AnimatorStateMachine>();
			animatorBehaviour.EventOnStateExit += (UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) =>
							{
								// State names are matched literally, so renaming the animator
								// states breaks the close gating.
								if(stateInfo.IsName("battle_item_list_entry"))
								{
									this.OnAnimatorEntry();
								}
								else if(stateInfo.IsName("battle_item_list_out"))
								{
									this.OnAnimatorOut();
								}
							};
		}

		//----------
		// 表示
		//----------
		private void Entry()
		{
			this.animator_.SetTrigger(AnimatorKeyEntry);
		}

		//-------------
		// 入場アニメ終了コールバック
		//-------------
		private void OnAnimatorEntry()
		{
			this.isEntryEnd_ = true;
		}

		//------------
		// 閉じるボタン処理
		//------------
		private void OnClose()
		{
			
			// 軽減モードならば強制的に開く
			var _inst = Common.Context.Instance;
			// At the lowest graphics quality, closing does not wait for the entry animation.
			if (_inst != null && _inst.GraphicsQuality == Utility.ShaderSet.GraphicsQualityLevel.Lowest)
			{
				this.isEntryEnd_ = true;
			}

			// Close requests made before the entry ends are dropped, not queued.
			if (this.isEntryEnd_ == false)
			{
				return;
			}

			if (this.onClosed != null)
			{
				this.onClosed();
			}
		}
		
		//-------------
		// 出場アニメ終了コールバック
		//-------------
		private void OnAnimatorOut()
		{
		}
	}
}
