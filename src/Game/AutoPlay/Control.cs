/*
 * Runs one auto-play session at a time through static state. Create adds a Control under the
 * context object, and its Setup sets the auto-play flag, clears the tally, shows the overlay and
 * adds warnings. Create also drops the frame rate to 10 and hooks client errors. Overlay taps and
 * the back key call Situation, whose report either resumes or stops the session. Result, or a stop
 * from the report, calls Remove to restore the frame rate and tear down the views. It then shows
 * the tally or clears it, and sends an end request.
 */
using TALVORA.Scene;
using TALVORA.Common;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Game.AutoPlay
{
	public class Control : UnityEngine.MonoBehaviour, IBackKey
	{
		const float RETRY_TIME = 5f;
		public static System.Action onFinished;

		/// <summary>
		/// Seconds left before a stored error dialog is closed automatically; OnErrorRetry resets
		/// it to RETRY_TIME.
		/// </summary>
		static float timer = RETRY_TIME;
		static Control instance;
		static View view;
		static ReportView reportView;
		static ResultView resultView;
		static Peltevex.Common.UI.Dialog.View errorDialog;


		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="isDevilMax">悪魔最大で停止するか.</param>
		/// <param name="isMagatamaMax">真アミ最大で停止するか.</param>
		public static Control Create( bool isDevilMax, bool isMagatamaMax )
		{
			// A running session is returned unchanged, and the stop flags passed to this second
			// call are ignored.
			if( instance != null ) return instance;

			UnityEngine.GameObject go = new UnityEngine.GameObject( "auto" );
			go.transform.SetParent( Singleton<Context>.Instance.transform );
			instance = go.AddComponent<Control>();
			instance.Setup( isDevilMax, isMagatamaMax );

			BackKey.Mount( instance );

			//省電力機能
			UnityEngine.Application.targetFrameRate = 10;

			Peltevex.Common.Connect.onClientError += OnErrorRetry;

			return instance;
		}

		/// <summary>
		/// 削除.
		/// </summary>
		public static void Remove()
		{
			if( instance == null ) return;

			BackKey.Unmount( instance );

			//省電力機能
			if( Static.IsPowerSaving )
			{
				UnityEngine.Application.targetFrameRate = 15;
			}
			else
			{
				UnityEngine.Application.targetFrameRate = 30;
			}

			Peltevex.Common.Connect.onClientError -= OnErrorRetry;

			// Views are nulled after removal, so the next Create's Setup starts with a fresh
			// overlay.
			if( view != null )
			{
				view.Remove();
				view = null;
			}

			if( reportView != null )
			{
				reportView.Close();
				reportView = null;
			}

			if( instance != null )
			{
				Destroy( instance.gameObject );
				instance = null;
			}

			// Clears the autoplay UI group that the overlay and report were created in. Result
			// creates its result view only after this call, so that view is not cleared.
			TALVORA.uGUI.Manager.ClearGroup( "autoplay" );

			//自動フラグ.
			Model.isAutoPlay = false;
		}

		/// <summary>
		/// リザルト.
		/// </summary>
		/// <param name="type">停止理由.</param>
		public static void Result( Model.ResultType type )
		{
			if( instance == null ) return;

			//解放.
			Remove();

			// A None reason ends the session silently, with no result view and no end request.
			if( type == Model.ResultType.None ) return;
			string msg = null;

			switch( type )
			{
			case Model.ResultType.ApLess:	msg = "autoplay_result_msg_ap"; break;				//APが足りない.
			case Model.ResultType.EventEnd: msg = "autoplay_result_msg_quest"; break;			//クエスト終了.
			case Model.ResultType.Lose:		msg = "autoplay_result_msg_lose"; break;			//戦闘に敗北.
			case Model.ResultType.DevilFull: msg = "autoplay_result_msg_devil_full"; break;		//悪魔所持数満タン.
			case Model.ResultType.MagatamaFull: msg = "autoplay_result_msg_magatama_full"; break; //真アミ所持数満タン.
			case Model.ResultType.LevelAllMax: msg = "autoplay_result_msg_level_all_max"; break; //HN、パーティ全員レベルマックス.
			case Model.ResultType.LevelSingleMax: msg = "autoplay_result_msg_level_single_max"; break; //HN、指定フォーミュラレベルマックス.
			}

			resultView = ResultView.Create
			(
				Model.PrizeList,
				msg.GetText(),
				Model.Count,
				Model.ConsumeAp,
				PlayerInfo.Model.AP,
				Model.ExpPlayer,
				Model.Exp,
				Model.Macca
			);
			resultView.onClosed = () =>
			{
				if( onFinished != null )
				{
					onFinished();
				}

				//戦績はクリアしておく.
				Model.Clear();
			};

			// The end request carries the numeric reason; for example, Lose sends 3.
			Connect.RequestAutoPlayEnd( (int)type );
		}

		/// <summary>
		/// 現在の状況.
		/// </summary>
		public static void Situation()
		{
			if( instance == null ) return;
			// Taps are ignored while the overlay is hidden, so only one report opens at a time.
			if( !view.IsShow ) return;
			view.Hide();

			reportView = ReportView.Create
			(
				Model.PrizeList,
				Model.Count,
				Model.ConsumeAp,
				PlayerInfo.Model.AP,
				Model.ExpPlayer,
				Model.Exp,
				Model.Macca
			);
			reportView.onClosed = () =>
			{
				// The stop path mirrors Result but shows no result view, and it reports reason 0.
				if( reportView.IsBreak )
				{
					Remove();
					if( onFinished != null )
					{
						onFinished();
					}

					//戦績はクリアしておく.
					Model.Clear();

					Connect.RequestAutoPlayEnd( 0 );
				}
				else
				{
					// Continue shows the overlay again, and its entry animation event sets IsShow
					// back to true.
					if( view != null ) view.Show();
				}
				reportView = null;
			};
		}

		public static void AddWarning( string msg )
		{
			view.AddWarning( msg );
		}

		//戻る or ESC.
		public void OnBackKey()
		{
			Situation();
		}

		void Setup( bool isDevilMax, bool isMagatamaMax )
		{
			//自動フラグ.
			Model.isAutoPlay = true;

			//初期化.
			Model.Clear();

			view = View.Create();
			view.onTap = () =>
			{
				Situation();
			};

			if( isDevilMax )
			{
				AddWarning( "autoplay_devil_full".GetText() );
			}

			if( isMagatamaMax )
			{
				AddWarning( "autoplay_magatama_full".GetText() );
			}
		}

		static void OnErrorRetry( int resCode, Peltevex.Common.UI.Dialog.View dialog )
		{
			// Only response code 0 arms the auto close. The dialog is stored and the countdown
			// restarts at five seconds.
			if( resCode == 0 )
			{
				timer = RETRY_TIME;
				errorDialog = dialog;
			}
		}

		void Update()
		{
			// Uses unscaled time, so Time.timeScale has no effect. When the countdown reaches zero
			// with a stored dialog, that dialog is closed with 0 and the timer stays at 0 until
			// the next code-0 error.
			if( timer > 0 )
			{
				timer -= UnityEngine.Time.unscaledDeltaTime;
				if( timer <= 0 )
				{
					if( errorDialog != null )
					{
						errorDialog.Close( 0 );
						timer = 0;
						errorDialog = null;
					}
				}
			}
		}
	}
}
