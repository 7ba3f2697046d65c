using Peltevex.Common.UI;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Log
{
	/// <summary>
	/// コントロールクラス
	/// </summary>
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// シーンクラス
		/// </summary>
		/// <value>The scene.</value>
		private Scene scene_ = null;

		/// <summary>
		/// モデルクラス
		/// </summary>
		/// <value>The model.</value>
		private Model model_ = null;

		/// <summary>
		/// ビュークラス
		/// </summary>
		/// <value>The view.</value>
		private View view = null;

		/// <summary>
		/// 戻るボタン
		/// </summary>
		/// <value>The button back.</value>
		private ButtonBack btnBack = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Control() { }

		/// <summary>
		/// 初期化
		/// </summary>
		public void OnInit() { }

		/// <summary>
		/// 開始
		/// </summary>
		public void OnStart()
		{
			// The view and back button are created once; a later start reuses them without
			// reloading logs.
			if (this.view == null){
				
				//ビュー生成
				this.view = View.Create(model_.logs);

				//戻るボタン
				this.btnBack = ButtonBack.Create(this.view.transform);
			}
		}

		/// <summary>
		/// コントロール開始
		/// </summary>
		public void StartControl()
		{
			//戻る
			this.btnBack.onClick = () => {
				// Back leaves through OnNextScene with no id, which returns to the previous scene.
				scene_.OnNextScene();
			};
		}

		/// <summary>
		/// コントロール終了
		/// </summary>
		public void StopControl()
		{
			// btnBack must exist, so StopControl cannot run before OnStart.
			this.btnBack.onClick = null;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void OnEnd(){}

	}

}//end of namespace Peltevex.Scenes.Guild.Log
