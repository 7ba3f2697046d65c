/*
 * Logs in using the text from a single input field, then prepares game data before handing over to
 * the drama picker. Setup sets HTTP defaults and wires the button. A click sends a
 * DbgLoginRequest; on reply the code initializes asset data, stores user fields and fetches base
 * data. Download then queues the assets tagged init_download and init_load and waits, through
 * manager listeners, for loading to end. Complete merges a text table, registers prerequisites,
 * resets the three sound players and calls BaseScene.SetDramaSelect with the player's name.
 */
using UIButton = UnityEngine.UI.Button;
using Peltevex.Server;
using Peltevex.Http;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Common.UI.DialogError;
using Peltevex.Game.BaseData;
using static Peltevex.Game.PlayerInfo.Model;
using TALVORA.Common.NativePlugin;
using TALVORA.Ab;
using TALVORA.Text;
using Peltevex.Http.Dbg;
using Peltevex.Http.Drama;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.Voice;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using Exception = System.Exception;
using UnityEngine.UI;
namespace Peltevex.Tools.DramaViewer
{
	public class Login : MonoBehaviour
	{
		public UIButton buttonLogin;
		public InputField loginInput;
		public GameObject goWarnig;
		public GameObject goNowLoading;
		private BaseScene base_;
		public void Setup(BaseScene base_)
		{
			this.base_ = base_;
			gameObject.SetActive(true);
			TALVORA.Http.Manager.SetUserAgent("sim", "Example Web Client for D2SMTL 2018");
			TALVORA.Http.Manager.DefaultEncryptKey = "__ENCRYPT_KEY_PLACEHOLDER__";
			// No earlier listener is removed, so calling Setup twice makes one click send two
			// logins.
			buttonLogin.onClick.AddListener(onClickLogin);
			// The warning stays visible and the loading indicator hidden until Download swaps
			// them.
			goWarnig.SetActive(true);
			goNowLoading.SetActive(false);
		}

		private void onClickLogin()
		{
			var user_id = loginInput.text;
			var password = loginInput.text;
			var secureId = Peltevex.Common.Static.GetSecureID(user_id);
			int user_type = 1;
			user_type = 2;
			var countryCode = DeviceInfo.GetDeviceCountryCode();
			var data_version = TALVORA.Ab.Manager.DataVersion;
			base_.Connect_.Request(
				DbgLoginRequest.Create(
					user_id,
					password,
					secureId,
					Application.version,
					Peltevex.Common.Static.LanguageServerCode,
					user_type, countryCode, data_version, Peltevex.Common.Static.BundleId),
				(res, _res_code, _error_msg) =>
				{
					//アセットデータ初期化
					//ロードデータ初期化→暗号化データ作成
					TALVORA.Ab.Manager.LoadInitializeData(true, () =>
					{
						var player_name = string.Empty;
						// Only a DbgLoginResponse continues; any other or null reply stops here
						// silently, and the warning stays on screen.
						if (res is DbgLoginResponse lr)
						{
							player_name = lr.user_name;
							TALVORA.Text.Manager.SetSystemData("user_name", player_name);
							User.gnd = lr.gnd;
							// Download runs only after the base data fetch finishes, and the name
							// is passed along to Complete.
							Peltevex.Game.BaseData.Connect.GetBaseDataStart(lr.basedata_version, 0, () =>
							{
								Download(player_name);
							});
						}
					}, (path, e) =>
					{
						// If loading the initial data fails, the connect-failed text is shown in
						// an error dialog; nothing retries.
						string text = TALVORA.Text.Manager.GetText("common_connect_failed");
						new Peltevex.Common.UI.DialogError.Control(text);
					});
				}
			);
		}

		private void Download(string name)
		{
			goWarnig.SetActive(false);
			goNowLoading.SetActive(true);
			// Starts both transfers, then either finishes at once when nothing is pending or waits
			// for the load-finished event.
			Action<List<Data>, List<Data>> dl = (_downloadList, _loadList) =>
			 {
				 TALVORA.Ab.Manager.Download(_downloadList, null);
				 TALVORA.Ab.Manager.Load(_loadList, null, false);
				 // LoadDataNum is read right after queuing; zero or less means nothing is
				 // outstanding, so Complete runs synchronously.
				 if (TALVORA.Ab.Manager.LoadDataNum <= 0)
				 {
					 Complete(name);
				 }
				 else
				 {
					 //ロード最初
					 Action _finished = null;
					 Action<string, Data, Exception> _loadError = null;
					 Action<string, Data, Exception> _writeError = null;
					 _loadError = (_path, _data, _e) =>
					 {
					 };
					 _writeError = (_path, _data, _e) =>
					 {
					 };
					 _finished = () =>
					 {
						 // All three listeners are removed before Complete, so a later
						 // load-finished event can't run Complete a second time.
						 TALVORA.Ab.Manager.RemoveLoadFinishedListener(_finished);
						 TALVORA.Ab.Manager.RemoveLoadErrorListener(_loadError);
						 TALVORA.Ab.Manager.RemoveFailedWriteListener(_writeError);
						 Complete(name);
					 };
					 TALVORA.Ab.Manager.AddLoadFinishedListener(_finished);
					 TALVORA.Ab.Manager.AddLoadErrorListener(_loadError);
					 TALVORA.Ab.Manager.AddFailedWriteListener(_writeError);
				 }
			 };

			var dlList = new List<Data>();
			var ldList = new List<Data>();
			GetFirstDataList(dlList, ldList);
			TALVORA.Ab.Manager.CheckState(dlList);
			TALVORA.Ab.Manager.CheckState(ldList);

			var dlSize = 0;
			for (int i = 0; i < dlList.Count; i++)
			{
				if (false == dlList[i].IsNeedDownload)
				{
					continue;
				}
				dlSize += dlList[i].size;
			}
			for (int i = 0; i < ldList.Count; i++)
			{
				if (false == ldList[i].IsNeedDownload)
				{
					continue;
				}
				dlSize += ldList[i].size;
			}

			dl(dlList, ldList);
		}

		private void Complete(string name)
		{
			// Loads ab.txt as a TextAsset and merges its JSON into the text manager, then releases
			// both the asset and its bundle entry.
			var assetName = "ab.txt";
			var tmpText = TALVORA.Ab.Manager.LoadAsset(assetName) as TextAsset;
			TALVORA.Text.Manager.AddJson(tmpText.text);
			Resources.UnloadAsset(tmpText);
			TALVORA.Ab.Manager.Unload(assetName, false);
			var data = TALVORA.Ab.Manager.GetData("prerequisites");
			TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.AddPrerequisites("prerequisites", data);

			Peltevex.Sys.Sound.SE.Player.Clear();
			Peltevex.Sys.Sound.BGM.Player.Clear();
			Peltevex.Sys.Sound.Voice.Player.Clear();
			Peltevex.Sys.Sound.SE.Player.Initialize();
			Peltevex.Sys.Sound.BGM.Player.Initialize();
			Peltevex.Sys.Sound.Voice.Player.Initialize();
			// Hides the loading indicator and passes the player name on; the picker shows it in
			// its greeting.
			goNowLoading.SetActive(false);
			base_.SetDramaSelect(name);
		}

		/// <summary>
		/// Appends to the given lists rather than replacing their contents.
		/// </summary>
		private void GetFirstDataList(List<Data> dlList, List<Data> ldList)
		{
			dlList.AddRange(TALVORA.Ab.Manager.GetDataTag("init_download"));
			ldList.AddRange(TALVORA.Ab.Manager.GetDataTag("init_load"));
		}
    }
}
