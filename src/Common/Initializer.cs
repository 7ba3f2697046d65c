/*
 * Runs start-up loading as a per-frame state machine: server URLs and HTTP roots, load info into
 * Context, a blocking store dialog when a version up is required, the asset bundle list, bundles
 * tagged init_load, then texts, prerequisites and sound. Network steps park the machine in Wait
 * until their callbacks pick the next state, and a null response retries the same state. The
 * state-named Init methods are not called directly; mode, created in Awake and advanced in Update,
 * reaches them. Reaching None marks completion for IsDone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Peltevex.Common {

	/// <summary>
	/// 初期化クラス
	/// </summary>
	public class Initializer : MonoBehaviour {


		/// <summary>
		/// 状態
		/// </summary>
		private enum State {
			/// <summary>
			/// なし
			/// </summary>
			None,


			/// <summary>
			/// URL取得
			/// </summary>
			GetUrl,

			/// <summary>
			/// ロード情報取得
			/// </summary>
			LoadInfo,
			
			/// <summary>
			/// バージョンアップ
			/// </summary>
			VersionUp,
			
			/// <summary>
			/// AssetBundleリスト取得
			/// </summary>
			AbList,
			
			/// <summary>
			/// ロード
			/// </summary>
			Load,
			
			/// <summary>
			/// 待機
			/// </summary>
			Wait,

			/// <summary>
			/// 完了
			/// </summary>
			Complete,

			/// <summary>
			/// ロードエラー
			/// </summary>
			LoadError,

			/// <summary>
			/// 書き込みエラー
			/// </summary>
			WriteError,

			/// <summary>
			/// デビル立ち絵ロード
			/// </summary>
			LoadDevilIllust,

			/// <summary>
			/// デビル立ち絵ロード完了
			/// </summary>
			CompleteDevilIllust,

			/// <summary>
			/// 破棄
			/// </summary>
			Term,
		}


		/// <summary>
		/// インスタンス
		/// </summary>
		public static Initializer instance = null;


		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static Initializer Instance {
			get { return instance; }
		}

		/// <summary>
		/// モード
		/// </summary>
		private TALVORA.Common.Mode mode = null;
		
		/// <summary>
		/// ロードエラー
		/// </summary>
		private bool loadError = false;
		
		/// <summary>
		/// ライトエラー
		/// </summary>
		private bool writeError = false;
		
		/// <summary>
		/// バージョンアップ
		/// </summary>
		private bool isVersionUp = false;
		
		/// <summary>
		/// 次の状態
		/// </summary>
		private State nextState = State.None;
		
		/// <summary>
		/// URLローダー
		/// </summary>
		private TALVORA.Ab.Loader loader = null;


		/// <summary>
		/// 処理が完了しているか
		/// </summary>
		public bool IsDone {
			// True only in None. Awake starts in GetUrl, so this stays false until a pass
			// completes, an empty load skips ahead, or the write-error dialog closes.
			get { return mode.isState (State.None); }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize() {				
			// Restarts from GetUrl and clears the previous pass's flags; the reused loader from an
			// earlier pass is exited.
			mode.set (State.GetUrl);

			loadError = false;
			writeError = false;
			isVersionUp = false;
			nextState = State.None;
			if (loader != null) {
				loader.Exit();
			}
		}


		/// <summary>
		/// 初期化開始(デビル立ち絵のみ)
		/// </summary>
		public void ChangeModeDevilIllust() {
			// Skips the URL and bundle list steps. TALVORA.Ab.Manager.Initialize is called only in
			// GetUrl_Init, so this relies on an earlier GetUrl pass.
			mode.set (State.LoadDevilIllust);
		}


		/// <summary>
		/// URL取得リクエスト
		/// </summary>
		/// <param name="callback">コールバック</param>
		private void RequestGetUrl(Action<Http.GetUrlResponse> callback) {
			int platform = 2;
			Peltevex.Game.Connect.Request(Http.GetUrlRequest.Create(UnityEngine.Application.version, platform, Static.LanguageServerCode, BundleVersion.GetBundleIdentifier()), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
			{
				// The as cast yields null for a missing or differently typed response, which
				// GetUrl_Init answers by retrying. The response code and error message are not
				// passed on.
				Http.GetUrlResponse res = _res as Http.GetUrlResponse;

				if (callback != null) {
					callback(res);
				}
			},false,false,false);
		}
		
		/// <summary>
		/// ロード情報取得リクエスト
		/// </summary>
		/// <param name="callback">コールバック</param>
		private void RequestLoadInfo(Action<Http.Load.LoadInfoResponse> callback) {
			Peltevex.Game.Connect.Request(Http.Load.LoadInfoRequest.Create(Peltevex.Common.Static.LanguageServerCode), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
			{
				Http.Load.LoadInfoResponse res = _res as Http.Load.LoadInfoResponse;

				if (callback != null) {
					callback(res);
				}
			}, false, false, false);
		}
		
		/// <summary>
		/// URL取得イン
		/// </summary>
		private void GetUrl_Init() {
			// A null response sets GetUrl again, re-sending with no limit or delay. Otherwise
			// server ids, HTTP roots, asset bundle settings and URLs are stored before LoadInfo.
			RequestGetUrl ((Http.GetUrlResponse _res) =>
			{
				if (_res != null) {					
					Static.ServerID = _res.server_id;
					Static.ds = _res.ds;
					TALVORA.Http.Manager.SetServerRoot("sim", _res.base_data_url);
					TALVORA.Http.Manager.SetServerRoot("chat", _res.chat_url);
					TALVORA.Ab.Manager.Initialize(_res.asset_bundle_url, _res.asset_bundle_version, Static.LanguageAssetBundleCode);
					TALVORA.Common.Verbose<TALVORA.Ab.Verbose>.Enabled = true;
					
					Static.WebURL = _res.web_url;
					Static.StoreURL = _res.store_url;
					Static.GdprURL = _res.gdpr_url;
					Static.gdprVer = _res.gdpr_ver;
					Static.ServerRevision = _res.sv_revision;
					Static.ServerBranch = _res.sv_branch;
					SmartBeat.SmartBeat.addExtraData("Simサーバー", _res.base_data_url);
					SmartBeat.SmartBeat.addExtraData("Chatサーバー", _res.chat_url);
					SmartBeat.SmartBeat.addExtraData("サーバーリビジョン", Static.ServerRevision);

					// Read later by VersionUp_Init; any nonzero value counts as required.
					isVersionUp = (_res.is_need_version_up != 0); 
					mode.set (State.LoadInfo);
				} else {
					mode.set (State.GetUrl);
				}
			});

			// Wait does no work; only the response callback moves the machine on.
			mode.set (State.Wait);
		}
		
		/// <summary>
		/// ロード情報取得イン
		/// </summary>
		private void LoadInfo_Init() {
			RequestLoadInfo((Http.Load.LoadInfoResponse _res) =>
			{
				if (_res != null) {					
					Context.loadDevils = _res.devils;
					Context.tips = _res.tips;
					Context.ar_event = _res.ar_event_data;

					mode.set (State.VersionUp);
				} else {
					mode.set (State.LoadInfo);
				}
			});

			mode.set (State.Wait);
		}
		
		/// <summary>
		/// バージョンアップイン
		/// </summary>
		private void VersionUp_Init() {
			// With a version up pending, the machine stays in VersionUp. The store button has
			// isClose false and the back key is blocked, so the dialog only opens Static.StoreURL
			// and no state change follows.
			if(isVersionUp) {
				System.Action _openStoreUrl = () =>
				{
					Application.OpenURL(Static.StoreURL);
				};

				Peltevex.Common.UI.Dialog.Button button = new UI.Dialog.Button();
				button.color = Peltevex.Common.UI.ButtonCommon.Color.Yellow;
				button.size = Peltevex.Common.UI.ButtonCommon.Size.Medium;
				button.text = TALVORA.Text.Manager.GetText("common_store");
				button.isClose = false;
				button.onClick = () =>
				{
					// ストア表示
					_openStoreUrl();
				};

				Peltevex.Common.UI.Dialog.Control dialog = new UI.Dialog.Control(
					null,
					TALVORA.Text.Manager.GetText("common_app_version_up_msg"),
					() =>
					{
						// ストア表示
						_openStoreUrl();
					}, null, Peltevex.Common.UI.Dialog.Size.S, new Peltevex.Common.UI.Dialog.Button[] {
						button
					});
				dialog.dontCloseBackKey = true;
			}
			else {
				mode.set(State.AbList);
			}
		}
		
		/// <summary>
		/// AssetBundleリスト取得イン
		/// </summary>
		private void AbList_Init() {
			// The closures are declared as null first so they can refer to each other: _load
			// passes _complete and _error, and retry dialogs in _error call _load.
			bool error = false;
			System.Action _load = null;
			System.Action _complete = null;
			System.Action<string, System.Exception> _error = null;

			_load = () =>
			{
				error = false;
				TALVORA.Ab.Manager.LoadInitializeData(true, _complete, _error);
			};

			_complete = () =>
			{
				// A completion in an attempt that already failed does not advance; the error
				// dialog decides what happens next.
				if (!error) {
					mode.set(State.Load);
				}
			};

			_error = (string path, System.Exception e) =>
			{
				// エラー
				error = true;

				TALVORA.Ab.Exception ex = e as TALVORA.Ab.Exception;
				// A version error shows a dialog with no close callback, leaving the machine in
				// AbList. Parse and connection errors retry through _load when their dialog
				// closes, and _load resets error.
				if ((ex != null) && (ex.code == TALVORA.Ab.Exception.Code.Version)) {
					// バージョン不正
					string text = TALVORA.Text.Manager.GetText("common_ab_version");
					new Peltevex.Common.UI.DialogError.Control(text);
				}
				else if ((ex != null) && (ex.code == TALVORA.Ab.Exception.Code.Parse)) {
					// 形式不正
					string text = TALVORA.Text.Manager.GetText("common_ab_parse");
					new Peltevex.Common.UI.DialogError.Control(text, 0, null, (int _) =>
					{
						_load();
					});
				}
				else {
					// 接続エラー
					string text = TALVORA.Text.Manager.GetText("common_connect_failed");
					new Peltevex.Common.UI.DialogError.Control(text, 0, null, (int _) =>
					{
						_load();
					});
				}
			};

			_load();
		}
		
		/// <summary>
		/// ロードイン
		/// </summary>
		private void Load_Init() {
			loadError = false;
			writeError = false;

			List<TALVORA.Ab.Data> datalist = new List<TALVORA.Ab.Data>();
			datalist.AddRange(TALVORA.Ab.Manager.GetDataTag(new string[] { "init_load" }));

			// Created once on this object and reused by later passes and by the devil illustration
			// load.
			if (loader == null) {
				loader = TALVORA.Ab.Loader.Create(gameObject.transform, 15.0f);
			}
			loader.Request(datalist);

			if (loader.DataNum > 0) {
				loader.onError = (string _path, TALVORA.Ab.Data _data, System.Exception _e) =>
				{
					loadError = true;
				};

				loader.onFailedWrite = (string _path, TALVORA.Ab.Data _data, System.Exception _e) =>
				{
					writeError = true;
					loader.Exit();
				};

				loader.onFinished = () =>
				{
					// Handlers are cleared first so the shared loader carries no stale callbacks
					// into its next Request. A write error outranks a load error, and a load error
					// stores Load in nextState for the retry dialog.
					loader.onError = null;
					loader.onFailedWrite = null;
					loader.onFinished = null;
					
					if (writeError) {
						mode.set(State.WriteError);
					}
					else {
						if (loadError) {
							nextState = State.Load;
							mode.set(State.LoadError);
						}
						else {
							mode.set(State.Complete);
						}
					}
				};
				
				mode.set (State.Wait);
			}
			else {
				// With nothing to load, Complete_Init is skipped, so ab.txt and prerequisites are
				// not read on this path.
				InitializeSound();
				mode.set(State.None);
			}
		}

		/// <summary>
		/// サウンドの初期化. 初期化済みなら何もしない(キャッシュクリアでClearされた後はやり直す).
		/// </summary>
		private void InitializeSound() {
			Peltevex.Sys.Sound.SE.Player.Initialize();
			Peltevex.Sys.Sound.BGM.Player.Initialize();
			Peltevex.Sys.Sound.Voice.Player.Initialize();
		}
		
		/// <summary>
		/// 完了イン
		/// </summary>
		private void Complete_Init() {
			// ab.txt is added to the text manager as JSON, then both the TextAsset and its bundle
			// are unloaded.
			UnityEngine.TextAsset ab_txt = TALVORA.Ab.Manager.LoadAsset ("ab.txt") as UnityEngine.TextAsset;
			TALVORA.Text.Manager.AddJson (ab_txt.text);
			Resources.UnloadAsset (ab_txt);
			TALVORA.Ab.Manager.Unload ("ab.txt", false);

			TALVORA.Ab.Data prerequisites = TALVORA.Ab.Manager.GetData("prerequisites");
			TALVORA.Common.Singleton<Context>.Instance.AddPrerequisites("prerequisites", prerequisites);
			TALVORA.Ab.Manager.Unload("prerequisites", false);

			InitializeSound();
			mode.set (State.None);
		}
		
		/// <summary>
		/// ロードエラーイン
		/// </summary>
		private void LoadError_Init() {
			string text = TALVORA.Text.Manager.GetText("common_connect_failed");
			new Peltevex.Common.UI.DialogError.Control(text, 0, null, (int _) =>
			{
				// Goes back to nextState, Load or LoadDevilIllust, so closing the dialog retries
				// the failed load.
				mode.set(nextState);
			});
		}
		
		/// <summary>
		/// 書き込みエラーイン
		/// </summary>
		private void WriteError_Init() {
			new Peltevex.Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("common_write_failed"), null, (int _) =>
			{
				UnityEngine.Application.Quit();
				mode.set(State.None);
			}, Peltevex.Common.UI.Dialog.Size.Auto, new Peltevex.Common.UI.Dialog.Button() {
				size = Common.UI.ButtonCommon.Size.Medium,
				color = Common.UI.ButtonCommon.Color.Blue,
				text = TALVORA.Text.Manager.GetText("common_quit"),
			});
		}
		
		/// <summary>
		/// デビル立ち絵ロードイン
		/// </summary>
		private void LoadDevilIllust_Init() {
			loadError = false;
			writeError = false;

			if (loader == null) {
				loader = TALVORA.Ab.Loader.Create(gameObject.transform, 15.0f);
			}
			loader.Request(TALVORA.Ab.Manager.GetData("dvl_ilst_trs"));

			if (loader.DataNum > 0) {
				// Unlike Load_Init, a load error here also exits the loader.
				loader.onError = (string _path, TALVORA.Ab.Data _data, System.Exception _e) =>
				{
					loadError = true;
					loader.Exit();
				};

				loader.onFailedWrite = (string _path, TALVORA.Ab.Data _data, System.Exception _e) =>
				{
					writeError = true;
					loader.Exit();
				};

				loader.onFinished = () =>
				{
					loader.onError = null;
					loader.onFailedWrite = null;
					loader.onFinished = null;
					
					if (writeError) {
						mode.set(State.WriteError);
					}
					else {
						if (loadError) {
							nextState = State.LoadDevilIllust;
							mode.set(State.LoadError);
						}
						else {
							mode.set(State.CompleteDevilIllust);
						}
					}
				};

				mode.set (State.Wait);
			}
			else {
				mode.set(State.None);
			}
		}
		
		/// <summary>
		/// デビル立ち絵ロード完了イン
		/// </summary>
		private void CompleteDevilIllust_Init() {
			Context.ClearDevilIllust();

			TALVORA.Ab.Data dataAsset = TALVORA.Ab.Manager.GetData("dvl_ilst_trs");
			UnityEngine.TextAsset[] textAssets = TALVORA.Ab.Manager.LoadAllAssets<UnityEngine.TextAsset>(dataAsset);
			for (int i = 0; i < textAssets.Length; ++i) {
				// The name without the dvl_ilst_trs_ prefix becomes the key, so an asset named
				// dvl_ilst_trs_a1 fills the list for a1.
				string name = textAssets[i].name.Replace("dvl_ilst_trs_", string.Empty);
				List<Context.DevilIllust> illustList = Context.EntryDevilIllust(name);

				string[] linesAll = textAssets[i].text.Split('\n');
				for (int j = 0; j < linesAll.Length; ++j) {

					string assetName = string.Empty;
					float x = 0.0f;
					float y = 0.0f;
					float scale = 1.0f;
					float moveTime = 0.0f;

					string[] lines = linesAll[j].Split(',');
					// Lines with fewer than five comma fields, such as a trailing blank line, are
					// skipped; extra fields are ignored.
					if (lines.Length < 5) {
						continue;
					}

					assetName = lines[0];
					// Parsing uses the invariant culture, and the float styles accept trailing
					// white space, so a carriage return left by splitting on line feeds still
					// parses. A field that fails to parse gives 0, even for scale, whose default
					// of 1 is overwritten. For example, arm,12.5,-3,1.2,0.5 gives x 12.5, y -3,
					// scale 1.2 and moveTime 0.5.
					float.TryParse(lines[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x);
					float.TryParse(lines[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y);
					float.TryParse(lines[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out scale);
					float.TryParse(lines[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out moveTime);
					illustList.Add(new Context.DevilIllust(assetName, x, y, scale, moveTime));
				}
			}
			TALVORA.Ab.Manager.Unload(dataAsset, false);
			mode.set (State.None);
		}

		/// <summary>
		/// 破棄イン
		/// </summary>
		private void Term_Init() {
			// 初期化クラスを破棄
			Destroy(this.gameObject);
			// Cleared right after destruction is requested, so Instance returns null at once.
			instance = null;
		}

		/// <summary>
		/// アウェイク
		/// </summary>
		private void Awake() {
			// A second Initializer removes only its own component and leaves the first as the
			// static instance.
			if (instance != null) {
				Destroy(this);
				return;
			}

			instance = this;
			mode = TALVORA.Common.Mode.create<State>(this);
			// Loading begins on wake, without a call to Initialize.
			mode.set (State.GetUrl);
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update() {
			mode.proc();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		private void OnDestroy() {
			// Only the registered instance clears the static; duplicates destroyed in Awake leave
			// it.
			if (instance == this) {
				instance = null;
			}
		}
	}

}
