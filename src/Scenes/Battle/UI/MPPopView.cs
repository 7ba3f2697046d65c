/*
 * Pops up a "+N" MP gain label. Show activates the view and restarts the popup coroutine, so a new
 * value cuts off any popup still running. The coroutine writes both texts and waits waitTime_,
 * then shows the animator object with the entry trigger. It holds for durationTime_ and fires out,
 * and finally hides the animator object and clears the coroutine handle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Text;

using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI {

	/// <summary>
	/// MP表示
	/// </summary>
	public class MPPopView : MonoBehaviour {
		private const string PrefabName = "battle_mp_pop";

		[SerializeField]
		private Animator animator_;
		[SerializeField]
		private Text txtMain_;
		[SerializeField]
		private Text txtMp_;
		[SerializeField]
		private float waitTime_ = 0.05f;
		[SerializeField]
		private float durationTime_ = 2.27f;
		[SerializeField]
		private float outDurationTime_ = 2.31f;
		[SerializeField]
		private LightMode.Data lightMode_;

		private Coroutine coroutineMPPopup_;

		/// <summary>
		/// ビューを生成する
		/// </summary>
		public static MPPopView Create( Transform root ) {
			var view = Sys.UI.Manager.Create<MPPopView>( ResourcePath.createUI( PrefabName ), root, "battle", null, TALVORA.uGUI.Layer.UI, false );

			view.Setup();

			return view;
		}

		/// <summary>
		/// MPを表示する
		/// </summary>
		public void Show( int mp ) {
			gameObject.SetActive( true );

			if( coroutineMPPopup_ != null ) {
				StopCoroutine( coroutineMPPopup_ );
				// Hiding the animator object here keeps the interrupted popup from staying visible
				// while the new one sits in its initial wait.
				animator_.gameObject.SetActive( false );
			}

			coroutineMPPopup_ = StartCoroutine( PopUpProcess( mp ) );
		}

		/// 初期化
		private void Setup() {
			gameObject.SetActive( false );

			lightMode_.Process();
		}

		/// <summary>
		/// ポップ表示
		/// </summary>
		private IEnumerator PopUpProcess( int mp ) {
			txtMain_.text = SharedStringBuilder.get().AppendFormat( "+{0}", mp ).ToString();
			txtMp_.text = TALVORA.Text.Manager.GetText( "battle_mp" );

			// 表示待ち
			float time = 0.0f;

			while( time <= waitTime_ ) {
				time += Time.deltaTime;

				yield return null;
			}

			animator_.gameObject.SetActive( true );
			animator_.SetTrigger( "entry" );

			// In演出終了待ち
			time = 0.0f;

			while( time <= durationTime_ ) {
				time += Time.deltaTime;

				yield return null;
			}

			// Out演出
			animator_.SetTrigger( "out" );

			// Out演出終了待ち
			while( time <= outDurationTime_ ) {
				// time carries over from the hold, so this loop ends once total time since entry
				// passes outDurationTime_; with the defaults that is about 2.31 - 2.27 = 0.04 s
				// after out fires.
				time += Time.deltaTime;

				yield return null;
			}

			animator_.gameObject.SetActive( false );

			coroutineMPPopup_ = null;
		}

		#region Base methods

		private void Awake() {
		}

		private void Start() {
		}

		private void Update() {
		}

		private void OnDestroy() {
		}

		#endregion //Base methods
	}
}
