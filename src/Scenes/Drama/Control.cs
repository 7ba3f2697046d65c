using UnityEngine;
using TALVORA.Common;
using Peltevex.Game.Drama;

namespace Peltevex.Scenes.Drama
{
	/// <summary>
	/// Control.
	/// </summary>
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// State.
		/// </summary>
		private enum State
		{
			None,
			Init,
			Play,
			Term,
		}
		/// <summary>
		/// mode.
		/// </summary>
		private Mode mode_;

		/// <summary>
		/// シーン.
		/// </summary>
		private Scene scene_;

		/// <summary>
		/// モデル.
		/// </summary>
		private Model model_;

		/// <summary>
		/// ドラマ.
		/// </summary>
		private DramaPlayer dramaPlayer_;

		/// <summary>
		/// OnStart.
		/// </summary>
		public void OnStart()
		{
			// The main menu is removed before playback so it does not stay above the drama.
			Peltevex.Game.MainMenu.Control.Remove ();

			// With no player (failed or missing initialisation) the state goes straight to Term
			// and leaves the scene.
			if (dramaPlayer_ != null) {
				mode_.set (State.Init);
			} else {
				mode_.set (State.Term);
			}
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		/// <param name="path">Path.</param>
		public bool initialize(string path, Peltevex.Http.Drama.DramaResponse response, int flags)
		{
			// Any earlier player is terminated before a new one is built, so only one exists at a
			// time.
			if (null != dramaPlayer_) {
				// 破棄通知.
				dramaPlayer_.Terminate ();
				dramaPlayer_ = null;
			}
			// A missing path or response returns false and leaves no player behind.
			if (string.IsNullOrEmpty (path) || response == null) {
				// 無効なパスが指定された.
				return false;
			}
			// ドラマオブジェクト生成.
			dramaPlayer_ = Peltevex.Game.Drama.View.Create (TALVORA.uGUI.Layer.UI);
			if (dramaPlayer_ != null) {
				dramaPlayer_.Layer = TALVORA.uGUI.Layer.UI;
				// On a failed Initialize the half-built player is terminated and dropped, so later
				// calls see null.
				if (!dramaPlayer_.Initialize (path, response, flags)) {
					// 初期化失敗.
					dramaPlayer_.Terminate ();
					dramaPlayer_ = null;
					return false;
				}
			}
			return true;
		}
		/// <summary>
		///  リソースのリクエスト.
		/// </summary>
		/// <returns>The resources.</returns>
		public int requestResources(int index) 
		{
			if (dramaPlayer_ != null) {
				return dramaPlayer_.RequestResources (index);
			}

			// 破棄通知が出ていた場合でもカウントを返す必要がある.
			return 0;
		}
		/// <summary>
		/// リソースのリクエスト.
		/// </summary>
		/// <returns>The resources.</returns>
		public void requestResources() 
		{
			if (dramaPlayer_ != null) {
				dramaPlayer_.RequestResources ();
			}
		}
		/// <summary>
		/// StartControl.
		/// </summary>
		public void StartControl()
		{
			if (null == dramaPlayer_) {
				mode_.set (State.Term);
				return;
			}
	
		}

		/// <summary>
		/// OnEnd.
		/// </summary>
		public void OnEnd()
		{
			if (null != dramaPlayer_) {
				// 破棄通知.
				dramaPlayer_.Terminate ();
				dramaPlayer_ = null;
			}
		}
		#region StateMethods
		/// <summary>
		/// Init_Init.
		/// </summary>
		private void Init_Init()
		{
			dramaPlayer_.Play (true, false);
			mode_.set (State.Play);
		}
		/// <summary>
		/// Play_Proc.
		/// </summary>
		private void Play_Proc()
		{
			// シナリオの再生待ち.
			int st = dramaPlayer_.Status;
			switch (st) {
			// Status 2 is taken as finished and -1 as failed; either one ends playback.
			case 2:
				mode_.set (State.Term);
				break;
			case -1:
				mode_.set (State.Term);
				break;
			}
		}
		/// <summary>
		/// Term_Init.
		/// </summary>
		private void Term_Init()
		{
			// A nonzero questId means the drama belongs to a quest, so the server is told before
			// the scene moves on.
			if (model_.questId != 0) {
				// クエスト用のドラマ再生終了
				scene_.ConnectDramaQuestEnd ();
			} else {
				scene_.OnNextScene ();
			}
		}
		#endregion	// StateMethods

		/// <summary>
		/// Awake.
		/// </summary>
		private void Awake()
		{
			mode_ = Mode.create<State> (this);
			mode_.init (State.None);
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
		}
	
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			mode_.proc ();
		}

		/// <summary>
		/// OnDestroy.
		/// </summary>
		private void OnDestroy()
		{
			// Only the reference is cleared here; termination is done by OnEnd.
			if (null != dramaPlayer_) {
				dramaPlayer_ = null;
			}
		}
	}
}
