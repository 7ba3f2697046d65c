/*
 * Runs the asset download screen as a state machine held in mode. Awake sets State.None, and
 * Update calls mode.proc every frame. Handlers are named after a State with an _Init or _Proc
 * suffix, and transitions go through mode.set or mode.init. After the view's entry animation, Init
 * calls DownloadAll, which works out what is missing, asks the user and starts the download. While
 * it loads, Wait, Change and Download rotate the devil picture shown. The error flags set by the
 * Manager listeners decide which end state follows once loading finishes.
 */
using UnityEngine;
using TALVORA.Common;
using TALVORA.Ab;
using TALVORA.uGUI;
using Peltevex.Common;
using System.Collections.Generic;

using Data = TALVORA.Ab.Data;
using Exception = System.Exception;
using Manager = TALVORA.Ab.Manager;
using TextManager = TALVORA.Text.Manager;
using DialogError = Peltevex.Common.UI.DialogError;

namespace Peltevex.Scenes.Download
{
	/// <summary>
	/// Control部 プロンプト
	/// </summary>
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// Minimum number of seconds a devil picture stays on screen. It is counted with unscaled
		/// time.
		/// </summary>
		private const float DEVIL_CHANGE_TIME = 5f;

		private Scene	scene_;
		private Model	model_;
		private View	view_;
		
		/// <summary>
		/// Created in Awake, so it exists before OnStart or any callback can call set on it.
		/// </summary>
		private Mode	mode;
		
		//--------------------------------
		// private method
		//--------------------------------

		/// <summary>
		/// 状態
		/// </summary>
		private enum State
		{
			None,
			Init,
			Wait,
			Change,
			Download,
			Complete,
			LoadError,
			WriteError,
			HashError,
		}

		/// <summary>
		/// 起動関数.
		/// </summary>
		public void OnInit()
		{
		}
	
		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();

			//	Viewの作成
			if(view_ == null) 
			{
				view_ = View.Create();
				view_.onAnimated = () =>
				{
					// The state machine leaves None only after the view finishes its opening
					// animation.
					mode.set(State.Init);
				};
			}
		}

		public void StartControl()
		{
			view_.onAbort = () => {
				// The handler clears itself first so a second abort signal is ignored. The abort
				// flag keeps Complete_Init from showing the completion dialog.
				view_.onAbort = null;
				abort = true;
				Manager.Abort();
				view_.Playing = false;

				var dialog = new Common.UI.Dialog.Control(null,
					TextManager.GetText("load_abort_msg"),
					null,
                    (_) => 
                    {
						scene_.OnNextScene(null, null);
					},
                    Common.UI.Dialog.Size.S,
					Common.UI.Dialog.Button.Close);
			};
		}

		public void StopControl()
		{
			// Once control stops, abort requests from the view are no longer handled.
			view_.onAbort = null;
		}

		/// <summary>
		/// 終了開始関数。
		/// </summary>
		public void OnEnd()
		{
		}
		
		//--------------------------------
		// process of mode
		//--------------------------------

		/// <summary>
		/// 初期化
		/// </summary>
		void Init_Init()
		{
			// Flags are reset here because the LoadError retry returns to this state. Stale flags
			// would otherwise pick the wrong end state.
			view_.Clear();
			view_.Playing = false;
			loadError = false;
			writeError = false;
			hashError = false;
			DownloadAll();
			view_.DispAnalyze(false);
		}
		
		/// <summary>
		/// ダウンロード待ち
		/// </summary>
		void Wait_Proc()
		{
			view_.Progress = Manager.LoadProgress;
			// Waits until a devil list exists and the texture for the current index has arrived.
			// That texture is loaded by Scene.LoadAB on the first pass and by Change_Init
			// afterwards.
			if(Context.loadDevils != null && Context.loadDevils.Length > 0 && Context.loadDevils[model_.devilIndex].texture != null)
			{
				mode.init(State.Change);
			}
		}
		
		/// <summary>
		/// 画像変更
		/// </summary>
		void Change_Init()
		{
			view_.ChangeDevil(Context.loadDevils[model_.devilIndex]);
			// The shown index is saved so LoadError_Init can restore it on retry.
			model_.prevDevilIndex = model_.devilIndex;
			// The integer Range excludes its upper bound, so a length of 3 gives 0, 1 or 2. The
			// same devil may be picked twice in a row.
			model_.devilIndex = Random.Range(0, Context.loadDevils.Length);
			string path = Static.GetImageFilePath(Static.Icon.DevilMedium, Context.loadDevils[model_.devilIndex].img);
			LoadProxy proxy = gameObject.AddComponent<LoadProxy>();
			proxy.onLoaded = (Object _obj, LoadProxy _proxy) =>
			{
				// The callback fills the picked entry, which lets Download_Proc end its wait.
				Context.loadDevils[model_.devilIndex].texture = _obj as Texture2D;
			};
			ProxyManager.Load(path, proxy, true, false);
			mode.set(State.Download);
		}
		
		/// <summary>
		/// 次のデビルの画像ダウンロード待ち
		/// </summary>
		void Download_Init()
		{
			// Restarts the display countdown for the picture just shown.
			timer = DEVIL_CHANGE_TIME;
		}
		
		/// <summary>
		/// ダウンロード待ち
		/// </summary>
		void Download_Proc()
		{
			view_.Progress = Manager.LoadProgress;
			timer -= Time.unscaledDeltaTime;
			// The swap needs both the full interval and the next texture. A slow load keeps the
			// current picture on screen past five seconds.
			if(timer <= 0 && Context.loadDevils[model_.devilIndex].texture != null)
			{
				timer = DEVIL_CHANGE_TIME;
				mode.set(State.Change);
			}
		}

		/// <summary>
		/// ダウンロード完了
		/// </summary>
		void Complete_Init()
		{
			view_.Progress = 1;
			view_.Complete();
			
			// latest is set when DownloadAll found nothing to fetch. After an abort, neither
			// dialog is shown.
			if(latest)
			{
				Common.UI.Dialog.Control dialog = new Common.UI.Dialog.Control(null,
					TextManager.GetText("load_latest"),
					null,
					(_value) => 
					{
						scene_.OnNextScene(null, null);
					},
					Common.UI.Dialog.Size.S,
					Common.UI.Dialog.Button.Close);
			}
			else
			if(abort == false)
			{
				// Set only when a real download finished without abort or error.
				Static.DownloadAll = true;
				Common.UI.Dialog.Control dialog = new Common.UI.Dialog.Control(null,
					TextManager.GetText("load_complete_main"),
					null,
					(_value) => 
					{
						scene_.OnNextScene(null, null);
					},
					Common.UI.Dialog.Size.S,
					Common.UI.Dialog.Button.Close);
			}

			// Leaves the state machine idle. Each dialog's callback then moves on to the next
			// scene.
			mode.set(State.None);
		}
		
		/// <summary>
		/// ダウンロード失敗
		/// </summary>
		void LoadError_Init()
		{
			view_.Clear();
			view_.Playing = false;
			string message = TextManager.GetText("common_connect_failed");
			DialogError.Control dialog = new DialogError.Control(message, 0, null, (_value) => 
			{
				// Change_Init may already have moved devilIndex to an entry whose texture never
				// loaded. Restoring the previous index lets Wait_Proc find a ready picture.
				mode.set(State.Init);
				model_.devilIndex = model_.prevDevilIndex;
			});
		}
		
		/// <summary>
		/// ファイル書き込み失敗
		/// </summary>
		void WriteError_Init()
		{
			view_.Clear();
			view_.Playing = false;
			Common.UI.Dialog.Control dialog = new Common.UI.Dialog.Control(null, TextManager.GetText("common_write_failed"), null, (_value) => 
			{
				// The only way out of this dialog is to quit the application.
				Application.Quit();
				mode.set(State.None);
			},
			Common.UI.Dialog.Size.Auto,
			new Common.UI.Dialog.Button()
			{
				size = Peltevex.Common.UI.ButtonCommon.Size.Medium,
				color = Peltevex.Common.UI.ButtonCommon.Color.Blue,
				text = TextManager.GetText("common_quit"),
			}
			);
		}
		
		/// <summary>
		/// Abハッシュ確認失敗
		/// </summary>
		void HashError_Init()
		{
			view_.Clear();
			view_.Playing = false;
			string message = TextManager.GetText("common_ab_hash_error");
			DialogError.Control dialog = new DialogError.Control(message, 0, null, (_value) => 
			{
				// A hash failure is not retried here. The callback calls Static.ReturnInit
				// instead.
				Static.ReturnInit();
				mode.set(State.None);
			});
		}

		/// <summary>
		/// 初回データリストの取得
		/// </summary>
		private void GetFirstDataList(List<Data> dlList, List<Data> ldList)
		{
			// The two tags are kept in separate lists, but DownloadAll passes the same list for
			// both.
			dlList.AddRange(Manager.GetDataTag("init_download"));
			ldList.AddRange(Manager.GetDataTag("init_load"));
		}

		/// <summary>
		/// 初回データダウンロード
		/// </summary>
		private void DownloadFirst()
		{
			System.Action<List<Data>, List<Data>> _action = (List<Data> _downloadList, List<Data> _loadList) =>
			{
				Manager.Download(_downloadList);
				Manager.Load(_loadList);
 
				if(Manager.LoadDataNum <= 0)
				{
					//	ロードするアセットがないので終了
					mode.set(State.Complete);
				}
				else
				{
					view_.Playing = true;
					System.Action _finished = null;
					System.Action<string, Data, Exception> _loadError = null;
					System.Action<string, Data, Exception> _writeError = null;
					//	for load error
					_loadError = (string _path, Data _data, Exception _e) => 
					{
						TALVORA.Ab.Exception abe = _e as TALVORA.Ab.Exception;
						if(abe != null && abe.code == TALVORA.Ab.Exception.Code.Hash)
						{
							hashError = true;
						}
						else
						{
							loadError = true;
						}
					};
					//	for failed write
					_writeError = (string _path, Data _data, Exception _e) => 
					{
						writeError = true;
					};
					_finished = () =>
					{
						Manager.RemoveLoadFinishedListener(_finished);
						Manager.RemoveLoadErrorListener(_loadError);
						Manager.RemoveFailedWriteListener(_writeError);
						if(writeError)
						{
							mode.set(State.WriteError);
						}
						else
						if(loadError)
						{
							mode.set(State.LoadError);
						}
						else
						if(hashError)
						{
							mode.set(State.HashError);
						}
						else
						{
							mode.set(State.Complete);
						}
					};
					
					Manager.AddLoadFinishedListener(_finished);
					Manager.AddLoadErrorListener(_loadError);
					Manager.AddFailedWriteListener(_writeError);

					mode.set(State.Wait);
				}
			};
			
			List<Data> listDownload = new List<Data>();
			List<Data> listLoad = new List<Data>();
			GetFirstDataList(listDownload, listLoad);

			//	取得すべきデータのステータスを確認しておく
			Manager.CheckState(listDownload);
			Manager.CheckState(listLoad);

			//	読込対象のアセット取得
			int dataSize = 0;
			for(int i=0; i<listDownload.Count; i++)
			{
				if(!listDownload[i].IsNeedDownload)	//	未DLなら
					continue;
				dataSize += listDownload[i].size;
			}
			for(int i=0; i<listLoad.Count; i++)
			{
				if(!listLoad[i].IsNeedDownload)		//	未DLなら
					continue;
				dataSize += listLoad[i].size;
			}
			float dataSizeKB = Mathf.Ceil((float)dataSize * 0.01f * 0.001f) / 10;

			if(dataSize == 0)
			{
				//	何らかの理由でダウンロード対象がない場合はスルー
				_action(listDownload, listLoad);
			}
			else
			{
				//	ダウンロードするか、しないで起動するかを確認する
				Common.UI.Dialog.Control dialog = new Common.UI.Dialog.Control(
					null,
					TextManager.GetText("load_confirm_msg",
						TextManager.GetText("load_confirm_msg_first"),
						string.Format("{0:f1}", dataSizeKB)),
					null,
					(_value) =>
					{
						_action(listDownload, listLoad);
					},
					Common.UI.Dialog.Size.Auto,
					Common.UI.Dialog.Button.Ok);
			}
		}

		/// <summary>
		/// 全データダウンロード
		/// </summary>
		private void DownloadAll()
		{
			//	ダウンロードするかしないかを選択させる
			System.Action<List<Data>> _action = (List<Data> _downloadList) =>
			{
				// Starts the download and registers three listeners. The error listeners only set
				// flags. The finished listener removes all three and picks the next state from the
				// flags.
				view_.Playing = true;
				Manager.Download(_downloadList);
				System.Action _finished = null;
				System.Action<string, Data, Exception> _loadError = null;
				System.Action<string, Data, Exception> _writeError = null;
				//	for load error
				_loadError = (string _path, Data _data, Exception _e) => 
				{
					TALVORA.Ab.Exception abe = _e as TALVORA.Ab.Exception;
					// Hash failures get their own flag and dialog. Every other load exception
					// counts as a load error.
					if(abe != null && abe.code == TALVORA.Ab.Exception.Code.Hash)
					{
						hashError = true;
					}
					else
					{
						loadError = true;
					}
				};
				//	for failed write
				_writeError = (string _path, Data _data, Exception _e) => 
				{
					writeError = true;
				};
				_finished = () =>
				{
					// Each listener removes itself before the state changes, so a retry through
					// Init registers a fresh set without doubling up.
					Manager.RemoveLoadFinishedListener(_finished);
					Manager.RemoveLoadErrorListener(_loadError);
					Manager.RemoveFailedWriteListener(_writeError);
					// When several errors occur, a write error wins over a load error, which wins
					// over a hash error.
					if(writeError)
					{
						mode.set(State.WriteError);
					}
					else
					if(loadError)
					{
						mode.set(State.LoadError);
					}
					else
					if(hashError)
					{
						mode.set(State.HashError);
					}
					else
					{
						mode.set(State.Complete);
					}
				};
				
				Manager.AddLoadFinishedListener(_finished);
				Manager.AddLoadErrorListener(_loadError);
				Manager.AddFailedWriteListener(_writeError);

				mode.set(State.Wait);
			};

			// Works on a copy, so the Manager's own list is not modified.
			List<Data> storageSaveList = new List<Data>(Manager.StorageSaveDataList);

			// Collects data that must be excluded from this download. drama_voice is added only
			// when automatic voice deletion is on, and the two init tags are always added.
			List<Data> firstList = new List<Data>();
			//	音声の自動削除チェック
			if(Static.getPrefBool(Static.PrefKey.DeleteVoiceAuto, false))
			{
				firstList.AddRange(Manager.GetDataTag("drama_voice"));
			}
			
			GetFirstDataList(firstList, firstList);
			
			//	取得すべきデータのステータスを確認しておく
			List<Data> downloadData = new List<Data>();
			// Keeps only entries that still need downloading and are not in the excluded list.
			// CheckState runs first so IsNeedDownload is current.
			for(int i=0; i<storageSaveList.Count; i++)
			{
				Manager.CheckState(storageSaveList[i]);
				if(!storageSaveList[i].IsNeedDownload)
					continue;
				if(firstList.Contains(storageSaveList[i]))
					continue;
				downloadData.Add(storageSaveList[i]);
			}
			//	念のためリストでも取得しておく
			Manager.CheckState(downloadData);

			//	読込対象のアセット取得
			int dataSize = 0;
			for(int i=0; i<downloadData.Count; i++)
			{
				if(!downloadData[i].IsNeedDownload)	//	未DLなら
					continue;
				dataSize += downloadData[i].size;
			}
			// dataSize is in bytes, and the result counts millions of bytes rounded up to one
			// decimal. For example, 2,345,678 bytes × 0.00001 = 23.45678, the ceiling is 24, and
			// dividing by 10 gives 2.4, shown as "2.4".
			float dataSizeKB = Mathf.Ceil((float)dataSize * 0.01f * 0.001f) / 10;

			if(dataSize == 0)
			{
				//	ダウンロードするものがないので終了
				latest = true;
				mode.set(State.Complete);
			}
			else
			{
				//	ダウンロードするか、しないで起動するかを確認する
				Common.UI.Dialog.Control dialog = new Common.UI.Dialog.Control(
					null,
					TextManager.GetText("load_confirm_msg",
						TextManager.GetText("load_confirm_msg_all"),
						string.Format("{0:f1}", dataSizeKB)),
					null,
					(_value) =>
					{
						// A value of 1 means the user accepted, and the download starts. Any other
						// value leaves the scene without downloading.
						if(_value == 1)
						{
							_action(downloadData);
						}
						else
						{
							scene_.OnNextScene(null, null);
						}
					},
					Common.UI.Dialog.Size.Auto,
					Common.UI.Dialog.Button.OkCancel);
			}
		}
		
		/// <summary>
		/// These fields are shared between the listener closures and the state handlers. Init_Init
		/// resets the error flags, but not abort or latest.
		/// </summary>
		bool abort;
		bool loadError;
		bool writeError;
		bool hashError;
		bool latest;
		float timer;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// The machine starts in None and does nothing until the view's onAnimated moves it to
			// Init.
			mode = Mode.create<State>(this);
			mode.set(State.None);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			mode.proc();
		}
	}
}
