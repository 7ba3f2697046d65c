/*
 * Runs the title screen: it wires the view's buttons and, once start is pressed, drives a state
 * machine through account check, registration when no account is stored, login, base-data download
 * and chat start. It then changes to the scene the login chose. Each step's Init method moves
 * mode_ to the next state, often from inside a server callback, and a null response hands control
 * to Static.ReturnInit. The login callback copies the server's session, user and tutorial data
 * into shared static and singleton state that later scenes read. nextScene_ and attr are set by
 * the start button, refined by the tutorial step and consumed in Term_Init.
 */
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Common;
using Peltevex.Common.AR;
using Peltevex.Common.InAppPurchase;
using Peltevex.Game;
using Peltevex.Game.BaseData;
using Peltevex.Game.DevilList;
using Peltevex.Game.GMDialog;
using Peltevex.Game.Setting.Graphic;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Offer;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Drama;
using Peltevex.Scenes.Load;
using Peltevex.Scenes.Naming;
using Peltevex.Scenes.Title;
using Peltevex.Scenes.Title.Setting;
using Peltevex.Scenes.Transfer;
using Peltevex.Sys.Chat;
using Peltevex.Sys.Plugin;
using UnityEngine;

namespace Peltevex.Scenes.Title
{
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// States are entered through mode_.set. The private methods named after them with an Init
		/// suffix hold each state's work, and this class never calls them directly.
		/// </summary>
		private enum State
		{
			None,
			CheckAccount,
			ConnectRegistAccount,
			ConnectLogin,
			ConnectBaseData,
			ConnectChat,
			Wait,
			Term
		}

		private Scene scene_;

		private View view_;

		private Mode mode_;

		private Connect connect_;

		/// <summary>
		/// "Home" from the start button unless the login's tutorial step replaces it; Term_Init
		/// passes it to the scene change.
		/// </summary>
		private string nextScene_;

		/// <summary>
		/// Scene-change attributes paired with nextScene_. The start button and the tutorial switch
		/// overwrite it, and Term_Init fills in its argument for tutorial steps 1 and 2.
		/// </summary>
		private Sys.Scene.Attribute attr;

		/// <summary>
		/// Set only by the login callback and read by the base-data and final states, so those
		/// states depend on a successful login having run first.
		/// </summary>
		private LoginData loginData;

		public void OnInit()
		{
			global::Peltevex.Common.AR.ARController.RestoreGraphicsQuality();
			global::Peltevex.Common.UI.FlyText.View.Create();
		}

		public void OnStart(Connect connect)
		{
			global::Peltevex.Game.MainMenu.Control.Remove();
			global::Peltevex.Sys.Sound.BGM.Player.Play("bgm_title", false);

			// The view and the Connect are taken only on the first start, so later starts reuse
			// the existing view and ignore the connect argument.
			if (view_ == null)
			{
				connect_ = connect;
				view_ = View.Create(Static.Account);
			}
		}

		public void StartControl()
		{
			// Start does no network work itself; it presets the destination to Home and lets
			// CheckAccount choose between registration and login.
			view_.onClickStart = delegate
			{
				attr = Peltevex.Sys.Scene.Attribute.NoReturnFade;
				attr.arg = new global::Peltevex.Scenes.Home.Argument(true);
				nextScene_ = "Home";
				mode_.set(State.CheckAccount);
			};
			view_.onClickAccountTransfer = delegate
			{
				scene_.OnAddScene("Transfer");
			};
			view_.onCacheClear = delegate
			{
				new global::Peltevex.Common.UI.Dialog.Control(null, global::TALVORA.Text.Manager.GetText("cache_clear_confirm_msg_title"), null, delegate (int _value)
				{
					// Only a dialog value of 1 clears anything. The sound players and cached asset
					// bundles are then dropped, and the game restarts at Logo with the scene stack
					// cleared and unloading requested.
					if (_value == 1)
					{
						global::Peltevex.Sys.Sound.BGM.Player.Clear();
						global::Peltevex.Sys.Sound.SE.Player.Clear();
						global::Peltevex.Sys.Sound.Voice.Player.Clear();
						global::TALVORA.Ab.Manager.UnloadAll(false);
						global::TALVORA.Ab.Manager.RemoveCaches();
						global::TALVORA.Ab.Manager.Clear();
						attr = Peltevex.Sys.Scene.Attribute.NoReturn;
						attr.clearStack = true;
						attr.unload = true;
						scene_.OnNextScene("Logo", attr);
					}
				}, Peltevex.Common.UI.Dialog.Size.Auto, Peltevex.Common.UI.Dialog.Button.OkCancel);
			};

			view_.onClickRule = delegate
			{
				scene_.OnAddScene("Rule");
			};
			view_.onClickSetting = delegate
			{
				scene_.OnAddScene("Title.Setting");
			};

			view_.onClickDownload = delegate
			{
				global::Peltevex.Sys.Scene.Attribute attribute = Peltevex.Sys.Scene.Attribute.Backable;
				scene_.OnNextScene("Download", attribute);
			};

			view_.onClickARBtn = delegate
			{
				global::Peltevex.Sys.Scene.Attribute attribute = Peltevex.Sys.Scene.Attribute.Backable;
				scene_.OnNextScene("ARTalkTGS", attribute);
			};
		}

		public void StopControl()
		{
			view_.onClickStart = null;
			view_.onClickAccountTransfer = null;
			view_.onCacheClear = null;
			view_.onClickRule = null;
			view_.onClickSetting = null;
			view_.onClickDownload = null;
		}

		public void OnEnd()
		{
		}

		private void CheckAccount_Init()
		{
			// A null or empty stored account sends the flow to registration first; both paths end
			// in ConnectLogin.
			if (string.IsNullOrEmpty(global::Peltevex.Common.Static.Account))
			{
				mode_.set(State.ConnectRegistAccount);
			}
			else
			{
				mode_.set(State.ConnectLogin);
			}
		}

		private void ConnectRegistAccount_Init()
		{
			// With the button handlers cleared, presses during the pending request do nothing, so
			// start cannot begin the flow a second time.
			StopControl();
			connect_.RequestResist(delegate(RegistAccountResponse _res)
			{
				if (_res != null)
				{
					// These three AR preference values are read before SetAccount and written back
					// after it. A non-null list or a finished tutorial therefore carries over to
					// the new account, but a false finish flag is not written back.
					string BackUp = global::Peltevex.Common.AR.TalkPlayerPrefs.GetBackUpCompList();
					bool Finish = global::Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorial();
					string BackUpSuccess = global::Peltevex.Common.AR.TalkPlayerPrefs.GetBackUpSuccessList();

					global::Peltevex.Common.Static.SetAccount(_res.account_id, _res.uuid, _res.transfer_id);

					if (BackUp != null)
					{
						global::Peltevex.Common.AR.TalkPlayerPrefs.SetBackUpCompList(BackUp);
					}
					if (Finish)
					{
						global::Peltevex.Common.AR.TalkPlayerPrefs.FinishTutorial();
						global::Peltevex.Common.AR.TalkPlayerPrefs.FinishTutorialFirst();
					}
					if (BackUpSuccess != null)
					{
						global::Peltevex.Common.AR.TalkPlayerPrefs.SetBackUpSuccess(BackUpSuccess);
					}

					mode_.set(State.ConnectLogin);
				}
				else
				{
					// No state is set on failure; Static.ReturnInit takes over.
					Static.ReturnInit();
				}
			});
		}

		private void ConnectLogin_Init()
		{
			string account = Static.Account;
			// After a registration, the stored account here is the one SetAccount has just saved.
			string secureID = Static.GetSecureID(account);
			// The handler is built first and runs only from the login callback below, once a
			// non-null response has been copied into LoginData.
			System.Action<LoginData> _loginAction = delegate (LoginData data)
			{
				loginData = data;
				// The base-data versions are saved here and also kept in loginData for
				// ConnectBaseData_Init.
				global::Peltevex.Game.BaseData.Connect.SaveBaseDataVersionType(data.bd_versions);
				global::TALVORA.Text.Manager.SetSystemData("user_name", data.user_name);
				global::TALVORA.Text.Manager.SetSystemData("rank_name", data.rank_name);
				global::Peltevex.Game.PlayerInfo.Model.User.gnd = data.gnd;
				// Step 4 sends the player to Facility with Argument(false, true, false), and step
				// 6 goes to the same scene with a last argument of true. A step outside 1 to 6
				// keeps the Home destination and attributes set by the start button.
				switch (data.tutorial_step)
				{
					case 1:
					case 2:
						{
							// Steps 1 and 2 both go to Drama with no argument yet; Term_Init fills
							// attr.arg with the tutorial drama chain.
							nextScene_ = "Drama";
							attr = Peltevex.Sys.Scene.Attribute.NoReturnFade;
							attr.unload = true;
							break;
						}
					case 3:
						{
							nextScene_ = "Map";
							attr = Peltevex.Sys.Scene.Attribute.NoReturn;
							attr.arg = new global::Peltevex.Scenes.Map.Argument();
							break;
						}
					case 4:
						{
							nextScene_ = "Facility";
							attr = Peltevex.Sys.Scene.Attribute.NoReturn;
							attr.arg = new Facility.Argument(false, true, false);
							break;
						}
					case 5:
						{
							nextScene_ = "Society";
							attr = Peltevex.Sys.Scene.Attribute.NoReturn;
							attr.arg = new Society.Argument(true);
							break;
						}
					case 6:
						{
							nextScene_ = "Facility";
							attr = Peltevex.Sys.Scene.Attribute.NoReturn;
							attr.arg = new Facility.Argument(false, true, true);
							break;
						}
				}
				// The encryption key and session id go into the HTTP manager before the flow moves
				// on to any state that makes further requests.
				TALVORA.Http.Manager.AccountEncryptKey = data.ek;
				TALVORA.Http.Manager.SessionID = data.sid;
				Static.UserID = data.user_id;
				global::Peltevex.Game.PlayerInfo.Model.UpdateUserID(data.user_id);

				if (!string.IsNullOrEmpty(data.transfer_id))
				{
					global::Peltevex.Common.Static.TransferID = data.transfer_id;
				}


				global::Peltevex.Common.Context.tipsLv = data.tips_lv;
				global::Peltevex.Common.Context.igt_list = data.igt_list;
				global::Peltevex.Common.Context.capacity_up = data.capacity_up;
				global::Peltevex.Game.DevilList.Model.SetOwnDevilNum(data.devil_num);
				global::Peltevex.Common.Context.isAgeEntry = data.is_age_entry;
				global::Peltevex.Common.Context.login_bonus_ts = data.login_bonus_ts;
				global::Peltevex.Common.InAppPurchase.Control.ofr_gch = data.ofr_gch;
				global::Peltevex.Common.InAppPurchase.Control.ofr_gch_next = data.next_ofr_gch;

				//アカウント情報が書き換わる
				if (!string.IsNullOrEmpty(data.account))
				{
					// The server-supplied account replaces the stored one before the reward SDKs
					// below are started with Static.Account.
					Static.Account = data.account;

					new global::Peltevex.Common.UI.Dialog.Control(null, global::TALVORA.Text.Manager.GetText("title_account_modify_msg"), null, null, global::Peltevex.Common.UI.Dialog.Size.Auto, global::Peltevex.Common.UI.Dialog.Button.Close);
				}

				if (!string.IsNullOrEmpty(data.uuid))
				{
					Static.UUID = data.uuid;
				}

				// The Noah, Pnote, Atom and Playbit managers are started without waiting for them.
				// Noah's results are ignored, while Atom and Playbit store any info message and
				// mark it as new when it is non-empty.
				TALVORA.Common.Singleton<TALVORA.NoahPass.Noah.Manager>.Instance.StartInitializeReward(Static.Account, new TALVORA.NoahPass.Noah.Manager.HttpRequestDelegate(global::Peltevex.Sys.Plugin.Connect.RequestBack), delegate (global::TALVORA.HttpRequest.Noah.RegistNoahIdResponse res_)
				{
				}, delegate (int err_code, string err_msg)
				{
				});

				TALVORA.Common.Singleton<TALVORA.NoahPass.Pnote.Manager>.Instance.StartInitialize(Static.PNOTE_APP_KEY, Static.PnoteSecretKey, Static.Account);

				TALVORA.Common.Singleton<TALVORA.NoahPass.Atom.Manager>.Instance.StartInitialize(Static.AtomCustomScheme, new TALVORA.NoahPass.Atom.Manager.HttpRequestDelegate(global::Peltevex.Sys.Plugin.Connect.Request), delegate (global::TALVORA.HttpRequest.Atom.AtomRewardResponse res_)
				{
					Peltevex.Common.Static.AtomRewardMessage = res_.info_msg;
					Peltevex.Common.Static.HasNewAtomRewardMessage = !string.IsNullOrEmpty(res_.info_msg);
				}, delegate (int err_code, string err_msg)
				{
				});

				TALVORA.Common.Singleton<TALVORA.NoahPass.Playbit.Manager>.Instance.StartInitialize(Static.PlaybitCustomScheme, new TALVORA.NoahPass.Playbit.Manager.HttpRequestDelegate(global::Peltevex.Sys.Plugin.Connect.Request), delegate (global::TALVORA.HttpRequest.Playbit.PlaybitRewardResponse _res)
				{
					Peltevex.Common.Static.PlaybitRewardMessage = _res.info_msg;
					Peltevex.Common.Static.HasNewPlaybitRewardMessage = !string.IsNullOrEmpty(_res.info_msg);
				}, (int _code, string _msg) =>
				{
				});

				global::Peltevex.Common.Context.isLogin = true;

				global::Peltevex.Common.Static.isDisableAR = data.disable_ar;

				// Three paths lead to ConnectBaseData: after the GM message dialog closes, after
				// the version dialog returns a value other than 1, or at once when neither dialog
				// applies.
				if (!string.IsNullOrEmpty(data.gm_msg))
				{
					global::Peltevex.Game.GMDialog.View view = global::Peltevex.Game.GMDialog.View.Create(data.gm_msg);
					view.onClosed = delegate
					{
						mode_.set(State.ConnectBaseData);
					};
				}
				else if (data.latest_version != Application.version)
				{
					global::Peltevex.Common.UI.Dialog.Button close = global::Peltevex.Common.UI.Dialog.Button.Close;
					global::Peltevex.Common.UI.Dialog.Button button = new global::Peltevex.Common.UI.Dialog.Button();
					button.color = global::Peltevex.Common.UI.ButtonCommon.Color.Yellow;
					button.size = global::Peltevex.Common.UI.ButtonCommon.Size.Medium;
					button.text = global::TALVORA.Text.Manager.GetText("common_store");
					button.isClose = false;
					button.onClick = delegate
					{
						Application.OpenURL(global::Peltevex.Common.Static.StoreURL);
					};
					// Any version string that differs from Application.version, older or newer,
					// shows this dialog, because the strings are compared only for equality.
					new global::Peltevex.Common.UI.Dialog.Control(null, global::TALVORA.Text.Manager.GetText("game_app_version_up_msg"), null, delegate (int _value)
					{
						// A value of 1 leaves the state machine where it is; any other value
						// continues the flow.
						if (_value != 1)
						{
							mode_.set(State.ConnectBaseData);
						}
					}, global::Peltevex.Common.UI.Dialog.Size.M, close, button);
				}
				else
				{
					mode_.set(State.ConnectBaseData);
				}

				// These run after the next state has been set or its dialog shown; StopControl
				// keeps the title buttons inactive for the rest of the flow.
				StopControl();
				global::Peltevex.Game.SafetyNet.Control.Exec();
			};

			// Application.version goes in as the check code, the language server code as lang, and
			// the asset-bundle data version as ab_ver.
			connect_.RequestLogin(account, Static.UUID, secureID, Application.version, Static.LanguageServerCode, TALVORA.Ab.Manager.DataVersion, delegate (LoginResponse _res)
			{
				if (_res != null)
				{
					// The response fields are copied by position, so their order must match the
					// LoginData constructor's parameter list.
					_loginAction(new LoginData(
						_res.sid, null, _res.user_id, _res.user_name, _res.rank_name, _res.gnd,
						_res.tutorial_step, _res.tutorial_quest_name, _res.tutorial_quest_id, _res.basedata_version, _res.tips_lv, _res.igt_list,
						_res.capacity_up,
						_res.devil_num, _res.is_age_entry, _res.rand_names,
						_res.tutorial_prefix, _res.latest_version,
						_res.login_bonus_ts,
						_res.ofr_gch, _res.next_ofr_gch,
						_res.ek, _res.gm_msg,
						_res.disable_ar, _res.account, _res.uuid));
				}
				else
				{
					Static.ReturnInit();
				}
			});
		}

		private void ConnectBaseData_Init()
		{
			StopControl();
			// Base data is fetched for the versions the login returned, and only its completion
			// callback advances the flow to chat.
			global::Peltevex.Game.BaseData.Connect.GetBaseDataStart(loginData.bd_versions, 0, delegate
			{
				mode_.set(State.ConnectChat);
			});
		}

		private void ConnectChat_Init()
		{
			ChatManager.StartChat();
			// Chat is started and paused at once, then the flow goes straight to Term in the same
			// call.
			ChatManager.Pause(true);
			mode_.set(State.Term);
		}

		private void Term_Init()
		{
			// Step 1 chains scenes through arguments. Drama plays TutorialPrefix + "001" (a prefix
			// of "tut_" gives "tut_001") and then goes to Naming with the login's random names.
			if (loginData.tutorial_step == 1)
			{
				Sys.Scene.Attribute attribute = Peltevex.Sys.Scene.Attribute.NoReturnFade;
				attribute.unload = true;
				attribute.arg = new global::Peltevex.Scenes.Naming.Argument(loginData.rand_names);
				attr.arg = new global::Peltevex.Scenes.Drama.Argument(Static.TutorialPrefix + "001", "Naming", attribute);
				// Each branch that changes scene also resets mode_ to None and starts in-app
				// purchasing.
				scene_.OnNextScene(nextScene_, attr);
				mode_.set(State.None);
				global::Peltevex.Common.InAppPurchase.Control.OnStart();
			}
			else if (loginData.tutorial_step == 2)
			{
				global::Peltevex.Scenes.Battle.Connect battleConnect = new global::Peltevex.Scenes.Battle.Connect();
				// Step 2 first requests the tutorial battle. Only a zero code with a response
				// builds the chain of Drama "002", then Load for the battle's asset bundles, then
				// Battle with the quest id and name from login.
				battleConnect.RequestTutorialEntry(delegate (global::TALVORA.Http.Response _res, int _code, string _msg)
				{
					if (_code == 0 && _res != null)
					{
						Sys.Scene.Attribute attribute = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
						attribute.arg = new global::Peltevex.Scenes.Battle.Argument(_res, loginData.tutorial_quest_id, loginData.tutorial_quest_name, 1, 0, 0, false, false, false, false);
						TutorialBattleEntryResponse res = _res as TutorialBattleEntryResponse;
						Sys.Scene.Attribute attribute2 = Peltevex.Sys.Scene.Attribute.NoReturnFade;
						attribute2.unload = true;
						attribute2.arg = new global::Peltevex.Scenes.Load.Argument(global::Peltevex.Game.Load.Model.GetBattleAssetBundle(res.btl_bd, res.stage_name, res.parties, res.enemies, res.enemy_src, res.item, res.helper, null, null, null, null, false), "Battle", attribute);
						attr.arg = new global::Peltevex.Scenes.Drama.Argument(Static.TutorialPrefix + "002", "Load", attribute2);
						scene_.OnNextScene(nextScene_, attr);
						mode_.set(State.None);
						global::Peltevex.Common.InAppPurchase.Control.OnStart();
					}
					else
					{
						Static.ReturnInit();
					}
				});
			}
			else
			{
				scene_.OnNextScene(nextScene_, attr);
				mode_.set(State.None);
				global::Peltevex.Common.InAppPurchase.Control.OnStart();
			}
		}

		private void Awake()
		{
			// The mode is built over the State enum with this component and stays at None until
			// the start button sets CheckAccount.
			mode_ = Mode.create<State>(this);
			mode_.set(State.None);
		}

		private void Update()
		{
			// Unity calls this once per frame, and mode_ does its per-frame processing here.
			mode_.proc();
		}

		/// <summary>
		/// Keeps the login fields needed after the callback; the base-data versions, tutorial step,
		/// quest data and random names are read again in later states.
		/// </summary>
		private class LoginData
		{
			public string sid;

			public string transfer_id;

			public int user_id;

			public string user_name;

			public string rank_name;

			public int gnd;

			public int tutorial_step;

			public string tutorial_quest_name;

			public int tutorial_quest_id;

			public SCBDVersion[] bd_versions;

			public int tips_lv;

			public int[] igt_list;

			public SCCapacityUp capacity_up;

			public int devil_num;

			public bool is_age_entry;

			public string[] rand_names;

			public string latest_version;

			public long login_bonus_ts;

			public SCOfferGacha ofr_gch;

			public SCOfferGachaNext next_ofr_gch;
			public string ek;

			public string gm_msg;

			public bool disable_ar;

			public string account;
			public string uuid;

			public LoginData(string sid, string transfer_id, int user_id, string user_name, string rank_name, int gnd, int tutorial_step, string tutorial_quest_name, int tutorial_quest_id, SCBDVersion[] bd_versions, int tips_lv, int[] igt_list, SCCapacityUp capacity_up,
					int devil_num, bool is_age_entry, string[] rand_names, string tutorial_prefix, string latest_version, long login_bonus_ts,
					SCOfferGacha ofr_gch,  SCOfferGachaNext next_ofr_gch, string ek, string gm_msg,
					bool disable_ar, string account, string uuid)
			{
				this.sid = sid;
				this.transfer_id = transfer_id;
				this.user_id = user_id;
				this.user_name = user_name;
				this.rank_name = rank_name;
				this.gnd = gnd;
				this.tutorial_step = tutorial_step;
				this.tutorial_quest_name = tutorial_quest_name;
				this.tutorial_quest_id = tutorial_quest_id;
				this.bd_versions = bd_versions;
				this.tips_lv = tips_lv;
				this.igt_list = igt_list;
				this.capacity_up = capacity_up;
				this.devil_num = devil_num;
				this.is_age_entry = is_age_entry;
				this.rand_names = rand_names;
				// Constructing LoginData has a side effect: it writes the tutorial prefix into
				// Static.TutorialPrefix, which Term_Init uses to build drama names.
				Static.TutorialPrefix = tutorial_prefix;
				this.latest_version = latest_version;
				this.login_bonus_ts = login_bonus_ts;
				this.ofr_gch = ofr_gch;
				this.next_ofr_gch = next_ofr_gch;
				this.ek = ek;
				this.gm_msg = gm_msg;
				this.disable_ar = disable_ar;
				this.account = account;
				this.uuid = uuid;
			}
		}
	}
}
