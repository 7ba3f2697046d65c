/*
 * Runs the battle item selection. OnStart creates the view once from the model's items.
 * StartControl attaches the handlers and StopControl removes them. Closing returns without a
 * choice, while using an item first stores its ID in the result and then returns. The back button
 * and the back key both only ask the view to close.
 */
namespace Peltevex.Scenes.BattleItem
{
	public class Control : UnityEngine.MonoBehaviour , TALVORA.Scene.IBackKey
	{
		// Scene
		Scene scene_;

		// データ
		Model model_;

		// 結果
		Result result_;

		// 画面
		View view_;


		// 初期化
		public void OnInit()
		{
		}

		// 開始
		public void OnStart()
		{
			if (this.view_ == null)
			{
				this.view_ = View.Create(this.model_.battleItems);
				this.mode_.set(State.Wait);
			}
		}

		public void StartControl()
		{
			this.view_.onClosed = ()=>
            {
				this.scene_.OnNextScene();
            };
			this.view_.onItemUse = (Common.Item item) => 
            {
				// The ID is written before navigation so the result passed back already carries
				// it.
				this.result_.itemID = (int)item.ID;
                this.scene_.OnNextScene();
            };
		}

		public void StopControl()
		{
			this.view_.onClosed = null;
			this.view_.onItemUse = null;
		}

		// 終了
		public void OnEnd()
		{

		}

		// 戻るボタン
		public void OnBack()
		{
			this.view_.Close();
		}

		public void OnBackKey()
		{
			this.view_.Close();
		}



		// モードベース処理
		TALVORA.Common.Mode mode_;
		enum State
		{
			None,
			Init,
			Wait,
			Term,
		};

		void Init_Init()
		{
		}

		void Wait_Init()
		{
		}

		void Wait_Proc()
		{
		}


		void Term_Init()
		{
			mode_.set(State.None);
		}

		void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<Control.State>(this);
			mode_.set(State.None);


			// Registration here is paired with Unmount in OnDestroy.
			TALVORA.Scene.BackKey.Mount(this);
		}

		void Update()
		{
			mode_.proc();
		}

		void OnDestroy()
		{
			TALVORA.Scene.BackKey.Unmount(this);
		}
	}
}
