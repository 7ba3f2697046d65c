/*
 * Connects the scene lifecycle to Control. Starting and stopping control toggles back handling
 * along with the view's handlers. Destroying the scene clears the "battle_item" UI group that the
 * view is created in.
 */
namespace Peltevex.Scenes.BattleItem
{
	// 戦闘アイテム選択
	//============================================================

	public class Scene : Peltevex.Common.Scene.Base {
		public const string Name = "BattleItem";

		// コントロール
	    Control control_;

		// データ
	    Model model_;
		
		// 結果
	    Result result_;


	    // 初期化
		public override void OnInitScene() {
			this.control_.OnInit();
		}
	    // 開始
		public override void OnStartScene() {
			this.control_.OnStart();
		}

		public override void OnStartControl() {
			base.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl() {
			base.enableBack = false;
			this.control_.StopControl();
		}

		// 終了
		public override void OnEndScene() {
			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene() {
			TALVORA.uGUI.Manager.ClearGroup("battle_item");
		}

		public override void OnBackScene() {
			this.control_.OnBack();
		}

		public void OnNextScene( string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			// A null or empty id goes back and passes result_; any other id changes to that scene.
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(this.result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		protected override void ReceiveArgument(string prevSceneId, object arg) {
			base.ReceiveArgument(prevSceneId, arg);
			// With `as`, any argument that is not an item array becomes null, which the view then
			// lists as zero rows.
			this.model_.battleItems = arg as Peltevex.Common.Item[];
		}
	}
}
