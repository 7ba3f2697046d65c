/*
 * Runs the client side of chat as a singleton state machine. StartChat resets state and enters
 * Entry, which obtains a key. ChatStart uses that key to load the room list and adopt the world
 * channel. GetMessage then polls the server at an interval, sending any queued message and merging
 * received records into the world and guild logs. Channel switches run through the ChangeChannel
 * states, and Pause holds polling. After more than RETRY_TIMES consecutive failures the machine
 * falls back to Entry. Records are wrapped in ChatData, deduplicated by uid and trimmed to
 * m_MessageCapacity oldest-first, and listeners are told through the OnMessage callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TALVORA.Common;
using Language = TALVORA.Text.Manager;
using TALVORA.Http;
using Peltevex.Http.Chat;
using Peltevex.Http.Devil;
using Peltevex.Common;

namespace Peltevex.Sys.Chat
{
	public class ChatManager : Singleton<ChatManager>
	{
        /// <summary>
        /// Room category strings as they appear in the cat field; RoomAttr's regexes also accept
        /// numbered forms of both.
        /// </summary>
        public static readonly string CATEGORY_WORLD = "w";
        public static readonly string CATEGORY_GUILD = "wgl";

        // サーバーリトライ回数
        private const int RETRY_TIMES = 3;

        // メッセージ更新インターバル
        private const float MESSAGE_INTERVAL = 20f;
        // エラー時のメッセージ更新インターバル
        private const float ERROR_INTERVAL = 10f;
        // 手動更新時のインターバル
        private const float MANUAL_INTERVAL = 0.5f;

		// 未接続チャンネル
		private const int NOT_CONNECT_CHANNEL = -1;

		// チャットデータ
		public class ChatData
		{
			public long uid;                   // メッセージID
			public string cat;                 // カテゴリ
			public int user_id;                // ユーザID
			public string user;                // ユーザ名
			public int level;                  // ユーザレベル
			public int smn_id;                 // 表示悪魔ID
			public string msg;                 // メッセージ
			public long msg_ts;                // メッセージ日付
			public sbyte msg_type;             // メッセージタイプ
			public int guild_dvl_id;           // ギルド旗印ID
			public int guild_member_no;        // ギルドメンバー番号

			// ガチャメッセージ用
			public int devil_id;               // 悪魔ID
			public int arche_type;             // アルケータイプ
			public int premium_skill_id;       // プレミアムスキルID

			public int channel;                // チャンネルID
			public bool is_error;              // エラーメッセージ
			public CatFlag catFlag;            // 通常・ギルド用

			/// <summary>
			/// A null cd leaves every copied field at its default, so msg_type is 0 (Normal).
			/// icon_id feeds smn_id only under CatFlag.Normal and guild_dvl_id only under
			/// CatFlag.Guild; the other field stays 0.
			/// </summary>
			public ChatData(SCChatData cd, int channel_, ChatManager.CatFlag catFlag)
			{
				if (cd != null) {
					uid = cd.uid;
					cat = cd.cat;
					user_id = cd.user_id;
					user = cd.user;
					level = cd.level;
					smn_id = (catFlag == CatFlag.Normal) ? cd.icon_id : 0;
					msg = cd.msg;
					msg_ts = cd.msg_ts;
					msg_type = cd.msg_type;

					guild_dvl_id = (catFlag == CatFlag.Guild) ? cd.icon_id : 0;
					guild_member_no = cd.member_no;
				}

				// デフォルト値
				devil_id = 0;
				arche_type = 0;
				premium_skill_id = 0;

				this.catFlag = catFlag;
				this.channel = channel_;

				// ガチャメッセージの場合変更
				if (msg_type == (sbyte)MsgType.Gacha) {
					// The raw msg is parsed here before it is overwritten with the localized
					// announcement.
					GachaMessage();
				}

				// NGワードの場合置き換え
				if (IsNgWord()) {
					guild_member_no = 0;
					user_id = 0;
					msg_type = (sbyte)MsgType.NgWord;
				}

				// 運営の場合置き換え
				if (msg_type == (sbyte)MsgType.SystemGuild) {
					guild_member_no = 0;
					user_id = 0;
				}

			}

			// ユーザチャットまたはシステムメッセージ(ギルド参加)
			public bool IsUserChat()
			{
				// NG-word and SystemGuild entries have user_id zeroed, and error entries carry -1,
				// so none of them count.
				if (msg_type == (sbyte)MsgType.Normal && user_id > 0) return true; else return false;
			}

			// NGワードか
			public bool IsNgWord()
			{
				// Because smn_id is nonzero only under CatFlag.Normal, guild-flagged records never
				// match. Error entries from AddError have a null cat, so they never match either.
				if (msg_ts == 0 && cat == CATEGORY_WORLD && smn_id < 0) return true; else return false;
			}


			// エラーかどうか
			public bool IsError()
			{
				return is_error;
			}

			// ガチャかどうか
			public bool IsGacha()
			{
				return msg_type == (sbyte)MsgType.Gacha;
			}

			// 秘クエかどうか
			public bool IsSecretQuest()
			{
				return msg_type == (sbyte)MsgType.SecretQuest;
			}

			/// <summary>
			/// Reads msg as comma-separated key:value pairs. For example, "id:12,ahche:2,premium:5"
			/// gives devil_id 12, arche_type 2 and premium_skill_id 5. Pairs that do not split into
			/// exactly two parts are skipped, and a repeated key keeps its last value. A missing
			/// key or an unparsable number leaves the field at 0.
			/// </summary>
			void GachaMessage()
			{
				Dictionary<string, string> multiFloigActionDictionary = new Dictionary<string, string> ();

				if (msg != null) {
					string[] pairArray = msg.Split (',');
					foreach (string pair in pairArray) {
						string[] xs = pair.Split (':');
						if(xs.Length == 2)
							multiFloigActionDictionary [xs [0]] = xs [1];
					}
				}

				string buf = string.Empty;

				// 悪魔ID
				if (multiFloigActionDictionary.TryGetValue ("id", out buf)) {
					devil_id = 0;
					int.TryParse (buf, out devil_id);
				}

				// アルケータイプ
				if (multiFloigActionDictionary.TryGetValue ("ahche", out buf)) {
					arche_type = 0;
					int.TryParse (buf, out arche_type);
				}

				// プレミアムスキル
				if (multiFloigActionDictionary.TryGetValue ("premium", out buf)) {
					premium_skill_id = 0;
					int.TryParse (buf, out premium_skill_id);
				}

				string rarity    =string.Empty;
				string race      =string.Empty;
				string dev_name  =string.Empty;
				string archename =string.Empty;

				// If no devil is found, all four strings stay empty, but msg is still replaced
				// with the formatted text.
				SCBD devil = Context.FindDevil(this.devil_id);
				if (devil != null) {
					rarity = devil.rarity.ToString();
					race = Context.FindDevilRaceName(devil.race);
					dev_name = devil.name;
					// Any arche_type outside 1 to 4 gets the basic label.
					switch (arche_type) {
					case 0:
					default:
						archename = TALVORA.Text.Manager.GetText("devil_arche_basic");
						break;
					case 1:
						archename = TALVORA.Text.Manager.GetText("devil_arche_str");
						break;
					case 2:
						archename = TALVORA.Text.Manager.GetText("devil_arche_int");
						break;
					case 3:
						archename = TALVORA.Text.Manager.GetText("devil_arche_dex");
						break;
					case 4:
						archename = TALVORA.Text.Manager.GetText("devil_arche_con");
						break;
					}
				}

				msg = Language.GetText("chat_get_devil", rarity, race, dev_name, archename);
			}
			
		}



		// ギルドルーム取得用フラグ(複数のメッセージから使用可能)
		public enum CatFlag
		{
			/// <summary>
			/// These are bit flags, so All (3) makes AddError post to both the world log and the
			/// guild log.
			/// </summary>
			Error  = 0,
			Normal = 1 << 0,
			Guild  = 1 << 1,
			All    = Normal | Guild,
		}

		// ルーム用パラメータ
		public enum RoomCategory
		{
			/// <summary>
			/// The values double as indexes into roomAtttTable. Error (2) is past the end of that
			/// table.
			/// </summary>
			World = 0,
			Guild,
			Error,
		};
		private class RoomAttr
		{
			public RoomCategory category { get; set; }
			public Regex regex { get; set; }

			/// <summary>
			/// Tests the cat string against each table regex in order and returns the first match.
			/// "w" and "w12" give World, "wgl" and "w3gl7" give Guild, and anything else gives
			/// Error. Both patterns are anchored, so "wgl" cannot match the World pattern. A null
			/// string makes Regex.IsMatch throw.
			/// </summary>
			public static RoomCategory GetCategory(string regex)
			{
				for (int i = 0; i < roomAtttTable.Length; ++i) {
					var attr = roomAtttTable [i];
					if (attr.regex.IsMatch (regex)) {
						return attr.category;
					}
				}
				return RoomCategory.Error;
			}
			public static RoomAttr GetRoomAttribute(RoomCategory category)
			{
				int i = (int)category;
				// Indexes past the table, such as Error, fall back to the World entry.
				return i < roomAtttTable.Length ? roomAtttTable [i] : roomAtttTable [0]; 
			}
		};
		/// <summary>
		/// Entry order must follow the RoomCategory values for GetRoomAttribute's indexing to hold.
		/// </summary>
		private static readonly RoomAttr[] roomAtttTable = new RoomAttr[] {
			new RoomAttr() { category = RoomCategory.World,	regex = new Regex("^w([0-9]*)$") },
			new RoomAttr() { category = RoomCategory.Guild, regex = new Regex("^w([0-9]*)gl([0-9]*)$") },
		};
		// メッセージタイプ
		public enum MsgType : sbyte
		{
			Normal        =   0, // 通常
			Gacha         =   1, // ガチャ
			SecretQuest   =   2, // 秘クエ
			SystemGuild   =   3, // 運営(ギルド)

			/// <summary>
			/// Only ChatData assigns this type. AddMessage filters world records on the server's
			/// raw msg_type (0 to 2), so world SystemGuild records are dropped.
			/// </summary>
			NgWord        = 100, // NGワード
		}

		// チャットステート
		private enum State
		{
			None = 0,
			// エントリー
			Entry,
			/// <summary>
			/// The Wait states have no _Proc method here; the machine idles in them until a request
			/// callback sets the next state.
			/// </summary>
			EntryWait,
			// チャットスタート
			ChatStart,
			ChatStartWait,
			// チャット
			GetMessage,
			GetMessageWait,
			// チャンネル変更
			ChangeChannel,
			ChangeChannelWait,
			//
			Pause,
			Term, // 停止
		}

		/// <summary>
		/// Created in OnSingletonAwake with this instance and the State type; Update calls its proc
		/// every frame.
		/// </summary>
		Mode mode_;

		// 最終アクセス時刻
		private float m_lastAccessTime;

		// リトライ回数
		private int m_retryCount;
		// サーバーからの送信に返ってくるインターバル
		private float m_intervalServer;
		// 即時メッセージ取得フラグ
		private bool m_forceGetMessage;

		// 接続フラグ
		private bool m_isConnect;
		// チャット再接続
		private bool m_isRestartChat;
		/// <summary>
		/// Read only inside SendReset, together with m_isRestartChat.
		/// </summary>
		private bool m_isRestartChatWithClearGuildLog;
		// チャンネル変更
		private bool m_isChangeChannel;

		// ポーズフラグ
		private bool m_isPause;

		private Connect m_connect = new Connect();

		// チャット用
		// チャットリクエスト用
		private class ChatRequestParam
		{
			public string sendCategory;					// 送信時カテゴリ
			public int sendChannel;						// 送信時チャンネル
			public string sendMessage;					// 送信時メッセージ
			public int inputChannel;					// 入力時チャンネル
			public ChatRequestParam()
			{
				sendCategory = string.Empty;			// カテゴリ
				sendChannel = NOT_CONNECT_CHANNEL;		// ルームチャンネル(-1 選択しない)
				sendMessage = string.Empty;				// メッセージ
				inputChannel = NOT_CONNECT_CHANNEL;		// 入力中のチャンネル
			}
			// チャンネルは入力チャンネルが変わった時のみ送信する
			public void SetParam(string category, int channel, string message)
			{
				this.sendCategory = category;

				// The channel is sent only on the first call or when it differs from the previous
				// input; otherwise -1 is sent. For example, calls with 5, 5 and 7 send 5, -1 and
				// 7.
				this.sendChannel = (this.inputChannel < 0) ? channel : ((this.inputChannel != channel) ? channel : NOT_CONNECT_CHANNEL);

				this.sendMessage = message;
				this.inputChannel = channel;
			}
		};

		// チャットチェンジ用
		private class ChatChangeRequestParam
		{
			public string sendCategory;					// 送信時カテゴリ
			public int sendChannel;						// 送信時チャンネル
			public ChatChangeRequestParam()
			{
				sendCategory = string.Empty;			// カテゴリ
				sendChannel = NOT_CONNECT_CHANNEL;		// ルームチャンネル(-1 選択しない)
			}
			public void SetParam(string category, int channel)
			{
				this.sendCategory = category;
				this.sendChannel = channel;
			}
		};

		/// <summary>
		/// Both objects are reused across polls, so a retry can resend the previous request
		/// unchanged.
		/// </summary>
		private ChatRequestParam m_sendChatRequest;
		private ChatChangeRequestParam m_sendChatChangeRequest;

		// チャット情報
		// チャンネル
		private int m_dispChannel = NOT_CONNECT_CHANNEL; // これを基準に置く
		// カテゴリ
		private string m_nowCategory = CATEGORY_WORLD;

		// サーバーから送られてくるキー
		private string m_key = string.Empty;

		// ルームリスト
		private List<SCChatRoom> m_RoomList;

		// メッセージリスト
		private List<ChatData> m_MessageList;
		/// <summary>
		/// The new-arrival lists hold only the latest batch, because each Add method clears them
		/// first. AddChanel clears only the world one.
		/// </summary>
		private List<ChatData> m_MessageNewArrivalsList;

		// ギルドメッセージリスト
		private List<ChatData> m_MessageGuildList;
		private List<ChatData> m_MessageGuildNewArrivalsList;

		// 送信メッセージ
		private string m_sendMessage = string.Empty;
		/// <summary>
		/// This is the upper bound on both logs, and the oldest entries are removed first. A value
		/// of 0 empties a log after every add.
		/// </summary>
		[SerializeField]
		public int m_MessageCapacity;


		public List<SCChatRoom> RoomList { get { return m_RoomList; } }
		public List<ChatData> MessageList { get { return m_MessageList; } }
		public List<ChatData> MessageNewArrivalsList { get { return m_MessageNewArrivalsList; } }
		public List<ChatData> MessageGuildList { get { return m_MessageGuildList; } }
		public List<ChatData> MessageGuildNewArrivalsList { get { return m_MessageGuildNewArrivalsList; } }

		public Action OnRoomListUpdated { get; set; }
		public Action OnMessageUpdated { get; set; }
		public Action OnMessageGuildUpdated { get; set; }

		public int Channel
		{
			// Stored in preferences, with -1 when nothing has been saved.
			get { return Common.Static.getPrefInt(Common.Static.PrefKey.ChatChannel, Sys.Chat.ChatManager.NOT_CONNECT_CHANNEL); }
			// Negative or unchanged values are ignored. Otherwise the channel is saved, the next
			// poll is forced and a change request is queued with the current category. The
			// GetMessage request is dropped by SetMode while a channel change is in progress.
			set {
				int current = Common.Static.getPrefInt(Common.Static.PrefKey.ChatChannel, Sys.Chat.ChatManager.NOT_CONNECT_CHANNEL);
				if(current != value && value >= 0) {
	                Common.Static.setPrefInt(Common.Static.PrefKey.ChatChannel, value);
		            m_forceGetMessage = true;
					m_sendChatChangeRequest.SetParam(m_nowCategory, value);
					SetMode(State.GetMessage);
				}
			}
		}
		public bool ChannelFixed
		{
			// When true, ChatStart asks for the stored Channel instead of -1.
			get { return Common.Static.getPrefBool(Common.Static.PrefKey.ChFix, false); }
			set { Common.Static.setPrefBool(Common.Static.PrefKey.ChFix, value); }
		}
		public string Category
		{
			get { return m_nowCategory; }
			// Null or empty values are ignored, so the previous category stays.
			set { if (!string.IsNullOrEmpty(value)) m_nowCategory = value; }
		}


		public int M_MessageCapacity
		{
			get { return m_MessageCapacity; }
		}


		public String M_SaveMessage
		{
			get;
			set;
		}

		public static void StartChat()
		{
			// Init clears lists created in OnSingletonAwake, so this needs the instance to be
			// awake.
			ChatManager.Instance.Init();
			ChatManager.Instance.m_retryCount = 0;
			ChatManager.Instance.SetMode(State.Entry);
		}

		public static void StopChat()
		{
			// Term_Init immediately drops the machine to None, which does no work until StartChat.
			ChatManager.Instance.SetMode(State.Term);
		}

		public static void Pause(bool isPause = true)
		{
			// This only sets a flag. GetMessage_Proc moves to Pause at its next run, and
			// Pause_Proc resumes once the flag is false.
			ChatManager.Instance.m_isPause = isPause;
		}


        // チャット接続時はtrueを返す
        public static bool IsConnectChatServer()
        {
            return ChatManager.Instance.m_isConnect;
        }


		// チャットの再起動を指示する
		public static void RestartChat(bool isClearGuildLog = true)
		{
			// The restart is deferred. SendReset acts on it when the ChatStart, GetMessage or
			// ChangeChannel init runs, sending the machine back to Entry.
			ChatManager.Instance.m_isRestartChat = true;
			ChatManager.Instance.m_isRestartChatWithClearGuildLog = isClearGuildLog;
		}

		public void ClearGuildLog()
		{
			m_MessageGuildList.Clear();
			m_MessageGuildNewArrivalsList.Clear();
		}

		public void SubmitMessage(string msg, string category = null, int channel = NOT_CONNECT_CHANNEL)
		{
			// A null category means world. The default channel of -1 is ignored by the Channel
			// setter, so the stored channel is kept.
			Category = category ?? CATEGORY_WORLD;
			Channel = channel;
			// The message waits for the next GetMessage_Proc that is not a retry. A second call
			// before then overwrites it, and Entry success discards it.
			m_sendMessage = msg;
			m_forceGetMessage = true;
		}


		public void ChangeChannel(bool isForce = false)
		{
			// Only GetMessage_Proc, between polls, and Pause_Proc act on this flag.
			m_isChangeChannel = true;
		}


		// セットアップ
		private void Init()
		{
			m_isConnect = false;
			m_isRestartChat = false;
			m_isRestartChatWithClearGuildLog = false;

			// 現在の表示チャンネル
			m_dispChannel = NOT_CONNECT_CHANNEL;

			// リトライ回数
			m_retryCount = 0;

			// サーバーとのやり取りで時刻を変えれるところ
			m_intervalServer = 0;

			// キー
			m_key = string.Empty;

			// ルーム情報
			m_RoomList.Clear();

			// チャット情報
			m_MessageList.Clear();
			m_MessageGuildList.Clear();
		}

		// ステートをセットする
		private void SetMode(State state, bool isForce = false)
		{
			if (isForce) {
				mode_.set(state);
				return;
			}
			int currentState = mode_.get ();
			switch (state) {
			case	State.GetMessage		:
            case    State.GetMessageWait    :
				if (currentState == (int)State.ChangeChannel ||
					currentState == (int)State.ChangeChannelWait) {
					return;
				}
				break;
			}
			mode_.set (state);
		}

		/*===================================================
		 * 通信系
		 ===================================================*/
		// Entry時のリクエスト時間間隔
		private float GetIntervalEntry()
		{
			// エラー時はサーバーからの指示は入らない
			return m_retryCount == 0 ? MANUAL_INTERVAL : ERROR_INTERVAL;
		}

		// ChatStart時のリクエスト時間間隔
		private float GetIntervalChatStart()
		{
			// エラー時はサーバーからの指示は入らない
			return GetIntervalEntry();
		}

		// Get時のリクエスト時間間隔
		private float GetIntervalGetMessage()
		{
			// エラー時はサーバーからの指示は入らない
			return m_forceGetMessage ? MANUAL_INTERVAL : m_intervalServer > 0 ? m_intervalServer : (m_retryCount == 0 ? MESSAGE_INTERVAL : ERROR_INTERVAL);
		}

		// ChangeChannel時のリクエスト時間間隔
		private float GetIntervalChangeChannel()
		{
			// エラー時はサーバーからの指示は入らない
			return m_retryCount == 0 ? MANUAL_INTERVAL : ERROR_INTERVAL;
		}

		// リクエストを開始した場合に呼ばれる
		private void SendStart()
		{
		}

		// ステート開始時に呼ばれる
		// 再起動指示があればエントリーに戻す
		private void SendReset()
		{
			// This runs at state start, so a pending restart replaces the state that was just
			// entered with Entry.
			if (m_isRestartChat) {
				m_isRestartChat = false;
				if(m_isRestartChatWithClearGuildLog) {
					m_isRestartChatWithClearGuildLog = false;
					ClearGuildLog();
				}
				SetMode (State.Entry);
			}
		}

		// リクエストが正常になった場合に呼ばれる
		private void SendSuccess()
		{
			m_retryCount = 0;
			m_forceGetMessage = false;
		}

		// リクエストが失敗した場合に呼ばれる
		private void SendFailed()
		{
			++m_retryCount;
			m_forceGetMessage = false;
		}

		// トークを保存する
		private void AddMessage(SCChatData[] chatData, int cannel, RoomCategory sendCategory)
		{
			// Each record is classified by its cat. NG-word records take the category of the
			// request that was sent. World keeps only raw types 0 to 2, guild keeps every type,
			// and Error records are dropped. A uid below 0 is always added; any other uid is
			// skipped when it is already logged. Callbacks fire only if something was added.
			bool hasNewMessage = false;
			bool hasGuildMessage = false;

			m_MessageNewArrivalsList.Clear ();
			m_MessageGuildNewArrivalsList.Clear ();

			foreach (var cd in chatData) {

				RoomCategory category = RoomAttr.GetCategory (cd.cat);
				CatFlag catFlag = (category == RoomCategory.World) ? CatFlag.Normal : (category == RoomCategory.Guild) ? CatFlag.Guild : CatFlag.Error;
				ChatData chatUI = new ChatData(cd, cannel, catFlag);

				// NGワード(ひゅん)の場合はサーバーから送る側と同じ扱いにする
				if(chatUI.IsNgWord()) {
					category = sendCategory;
				}

				switch (category)
				{
				case RoomCategory.World:
					switch (cd.msg_type)
					{
					case 0:	// メッセージ
					case 1: // ガチャ
					case 2: // 秘密クエスト
						if (cd.uid < 0 || m_MessageList.Find(m => m.uid == cd.uid) == null) {
							m_MessageList.Add(chatUI);
							m_MessageNewArrivalsList.Add (chatUI);

							hasNewMessage = true;
						}
						break;
					default:
						break;
					}
					break;
				case RoomCategory.Guild:
					if (cd.uid < 0 || m_MessageGuildList.Find(m => m.uid == cd.uid) == null) {
						m_MessageGuildList.Add(chatUI);
						m_MessageGuildNewArrivalsList.Add (chatUI);
						hasGuildMessage = true;
					}
					break;
				}
			}

			// For example, with capacity 100, a log of 98 that gains 5 entries reaches 103, and
			// the first 3 are removed.
			if (m_MessageList.Count > m_MessageCapacity)
				m_MessageList.RemoveRange (0, m_MessageList.Count - m_MessageCapacity);

			if (m_MessageGuildList.Count > m_MessageCapacity)
				m_MessageGuildList.RemoveRange (0, m_MessageGuildList.Count - m_MessageCapacity);

			if (hasNewMessage && OnMessageUpdated != null)
				OnMessageUpdated ();

			if (hasGuildMessage && OnMessageGuildUpdated != null)
				OnMessageGuildUpdated ();
		}

		// 表示のチャンネルの更新
		private void AddChanel(int cannel)
		{
			m_MessageNewArrivalsList.Clear ();
			// The channel marker has uid -1, so it bypasses deduplication. It has user_id 0, so
			// IsUserChat is false, and its msg is null.
			ChatData chatUI = new ChatData (new SCChatData () { uid = -1 }, cannel, CatFlag.Normal);
			m_MessageList.Add (chatUI);
			m_MessageNewArrivalsList.Add (chatUI);
			
			if (m_MessageList.Count > m_MessageCapacity)
				m_MessageList.RemoveRange (0, m_MessageList.Count - m_MessageCapacity);

			if (OnMessageUpdated != null)
				OnMessageUpdated ();
		}

		// エラーメッセージを保存する
		private void AddError(string error_message, CatFlag catType)
		{
			int cannel = NOT_CONNECT_CHANNEL;
			m_MessageNewArrivalsList.Clear ();
			m_MessageGuildNewArrivalsList.Clear ();

			// The same object goes into both logs when catType is All. Both new-arrival lists are
			// cleared even when only one flag is set.
			ChatData chatUI = new ChatData (new SCChatData() { uid = 0, icon_id = -1, user_id = -1, msg = error_message, user = Language.GetText("chat_error_name") }, cannel, catType);
			if ((catType & CatFlag.Normal) != 0) {
				m_MessageList.Add (chatUI);
				m_MessageNewArrivalsList.Add (chatUI);

				if (m_MessageList.Count > m_MessageCapacity)
					m_MessageList.RemoveRange (0, m_MessageList.Count - m_MessageCapacity);

				if (OnMessageUpdated != null)
					OnMessageUpdated ();
			}
			if ((catType & CatFlag.Guild) != 0) {
				m_MessageGuildList.Add (chatUI);
				m_MessageGuildNewArrivalsList.Add (chatUI);

				if (m_MessageGuildList.Count > m_MessageCapacity)
					m_MessageGuildList.RemoveRange (0, m_MessageGuildList.Count - m_MessageCapacity);

				if (OnMessageGuildUpdated != null)
					OnMessageGuildUpdated ();
			}
		}






		/***********************************************************************
		 * 通信フロー
		 * チャットエントリー
		 * 1 一定間隔(0.5秒)でチャットエントリーを行う
		 * 2 成功した場合はチャット開始
		 ***********************************************************************/
		private void Entry_Proc ()
		{
			// Entry never gives up; after a failure it retries every 10 s. EntryWait is set as
			// soon as the request is issued.
			if (Time.time - m_lastAccessTime > GetIntervalEntry ()) {
				m_connect.RequestChatEntry (
					// 成功 C->
					(res) => {
						if (res != null)
						{
							SendSuccess ();
							// ChatStartリクエストで必要なキーを保管する
							m_key = res.key;

							// Any message queued before the connection was made is discarded.
							m_sendMessage = string.Empty;
							// チャット開始
							SetMode(State.ChatStart);
						}
						else
						{
							SendFailed ();
							// 失敗した場合はエントリーに戻る
							SetMode(State.Entry);
						}
					},
					// 失敗
					() => {
						SendFailed ();
						// 失敗した場合はエントリーに戻る
						SetMode(State.Entry);
					});
				SendStart ();
				m_lastAccessTime = Time.time;
				SetMode(State.EntryWait);
			}
		}

		/***********************************************************************
		 * 通信フロー
		 * チャットスタート(ルーム情報取得)
		 * 1 一定間隔(0.5秒)でチャットスタートを行う
		 * 2 成功した場合はチャット受信へ
		 * 3 失敗した場合3回までチャットスタートを行う
		 * 4 上記3回失敗した場合はチャットエントリーに戻る
		 ***********************************************************************/
		private void ChatStart_Init ()
		{
			SendReset ();
		}
		private void ChatStart_Proc ()
		{
			if (Time.time - m_lastAccessTime > GetIntervalChatStart ()) {
				// Unless the channel is fixed, -1 is sent.
				m_connect.RequestChatStart (m_key, ChannelFixed ? Channel : NOT_CONNECT_CHANNEL,
					// 成功
					(res) => {
						if (res != null)
						{
							m_isConnect = true;
							SendSuccess ();
							// ルーム情報
							m_RoomList.Clear ();
							m_RoomList.AddRange (res.room);

							// ゲームチャット
							SCChatRoom dispRoom = System.Array.Find(res.room, T => T.cat.Equals(CATEGORY_WORLD));
							if(dispRoom != null) {
								if(m_dispChannel != dispRoom.chan) {
									AddChanel(dispRoom.chan);
								}
								m_dispChannel = dispRoom.chan;
								Category = dispRoom.cat;
								Channel = dispRoom.chan;
							}

							// チャットの取得
							m_forceGetMessage = true;
							SetMode(State.GetMessage);
						}
					},
					// 失敗
					() => {
						SendFailed ();
						// SendSuccess in Entry reset the count, so failures 1 to 3 retry ChatStart
						// and the fourth returns to Entry with the 10 s interval.
						if(m_retryCount > RETRY_TIMES) {
							// 失敗した場合はチャットスタートを止める
							SetMode(State.Entry);
						} else {
							// 失敗した場合は再チャンレンジ
							SetMode(State.ChatStart);
						}
					});
				SendStart ();
				m_lastAccessTime = Time.time;
				SetMode(State.ChatStartWait);
			}
		}
		private void ChatStart_Term ()
		{
			// Discards any ChangeChannel request made before the room list arrived.
			m_isChangeChannel = false;
		}

		/***********************************************************************
		 * 通信フロー
		 * チャット受信
		 * 1 一定間隔でチャットの送受信を行う
		 * 2 成功した場合はメッセージを保存
		 *   ギルド情報含む
		 * 3 失敗した場合3回までチャットを取得する
		 * 4 上記3回失敗した場合はエラーを表示してチャットエントリーに戻る
		 ***********************************************************************/
		private void GetMessage_Init ()
		{
			SendReset ();
		}

		private void GetMessage_Proc ()
		{
			// The pause check comes before any poll, so a paused manager sends nothing.
			if (m_isPause) {
				SetMode (State.Pause);
				return;
			}
			if (Time.time - m_lastAccessTime > GetIntervalGetMessage ()) {
				// 送信パラメータの設定
				string sendCategory;
				int sendChannel;
				string sendMessage;
				// Fresh parameters are built only when not retrying, and m_sendMessage is consumed
				// then. Retries resend the stored category, channel and message.
				if (m_retryCount <= 0) {
					m_sendChatRequest.SetParam (m_nowCategory, Channel, m_sendMessage);
					sendCategory = m_sendChatRequest.sendCategory;
					sendChannel = m_sendChatRequest.sendChannel;
					sendMessage = m_sendChatRequest.sendMessage;
					m_sendMessage = string.Empty;
				} else {
					sendCategory = m_sendChatRequest.sendCategory;
					sendChannel = m_sendChatRequest.sendChannel;
					sendMessage = m_sendChatRequest.sendMessage;
				}

				m_connect.RequestChat (sendCategory, sendChannel, sendMessage,
					// 成功
					(res) =>
					{
						if(res != null) {
							SendSuccess();
							m_intervalServer = res.interval;
							// The category of the request, not of the response, decides where
							// NG-word records go.
							AddMessage (res.chat, res.channel, RoomAttr.GetCategory(sendCategory));

							SetMode(State.GetMessage);
						}
					},
					// 失敗
					() =>
					{
						SendFailed();
						// チャットスタート失敗の場合はスタートから始める
						if(m_retryCount > RETRY_TIMES) {
							// On the fourth consecutive failure, an error entry goes to both logs
							// and the machine restarts at Entry.
							AddError(Language.GetText("chat_error_send_server_error"), ChatManager.CatFlag.All);
							// 失敗した場合はチャットスタートを止める
							SetMode(State.Entry);
						} else {
							// 失敗した場合は再チャンレンジ
							SetMode(State.GetMessage);
						}
					});
				SendStart();
				m_lastAccessTime = Time.time;
				SetMode(State.GetMessageWait);
			} else {
                // A pending channel change is checked only while waiting between polls, never in
                // place of a poll that is due.
                if (m_isChangeChannel) {
                	SetMode(State.ChangeChannel);
				}
			}
		}
		/***********************************************************************
		 * 通信フロー
		 * チャンネル変更
		 * 1 一定間隔(0.5秒)でチャンネル変更を行う
		 * 2 成功した場合はチャット受信へ
		 * 3 失敗した場合3回までチャンネル変更を行う
		 * 4 上記3回失敗した場合はエラーを表示してチャットエントリーに戻る
		 ***********************************************************************/
		private void ChangeChannel_Init ()
		{
			SendReset ();
		}
		private void ChangeChannel_Proc ()
		{
			if (Time.time - m_lastAccessTime > GetIntervalChangeChannel ()) {
				int sendChannel;
				string sendCategory;

				if (m_retryCount <= 0) {
					// チャンネルなしの場合は現在のメッセージを表示
					if (m_sendChatChangeRequest.sendChannel < 0) {
						m_sendChatChangeRequest.SetParam (m_nowCategory, NOT_CONNECT_CHANNEL);
					}
					sendCategory = m_sendChatChangeRequest.sendCategory;
					sendChannel = m_sendChatChangeRequest.sendChannel;
				} else {
					sendCategory = m_sendChatChangeRequest.sendCategory;
					sendChannel = m_sendChatChangeRequest.sendChannel;
				}

				m_connect.RequestChatChannelChange (sendCategory, sendChannel,
					// 成功
					(res) => {
						if(res != null) {
							SendSuccess ();
							m_isChangeChannel = false;
							// チャンネル変更
							if(m_dispChannel != res.channel) {
								// The setter queues a change request, and its GetMessage
								// transition is ignored because the machine is in
								// ChangeChannelWait.
								Channel = res.channel; // ここで内部を変更
								m_dispChannel = res.channel;
								// 表示のみ
								AddChanel(res.channel);
							}
							// サーバからのタイミングではなくこっちからなげるタイミングなのでこっちから
							m_forceGetMessage = true;
							// Force is needed because SetMode otherwise refuses GetMessage while
							// in ChangeChannelWait.
							SetMode (State.GetMessage, true);
						}
					},
					// 失敗
					() =>
					{
						SendFailed();
						// チャンネル変更失敗の場合はスタートから始める
						if(m_retryCount > RETRY_TIMES) {
							AddError(Language.GetText("chat_error_send_server_error"), ChatManager.CatFlag.All);
							// 失敗した場合はスタートへ
							SetMode(State.Entry);
						} else {
							// 失敗した場合は再チャンレンジ
							SetMode(State.ChangeChannel);
						}
					});
				SendStart ();
				m_lastAccessTime = Time.time;
				SetMode(State.ChangeChannelWait);
			}
		}

		/***********************************************************************
		 * ポーズ時
		 * 何もしなくする。
		 ***********************************************************************/
		private void Pause_Proc ()
		{
			// Both checks run. If a change is pending, ChangeChannel wins even while paused, and
			// its success leads to GetMessage, which re-enters Pause.
			if (!m_isPause) {
				SetMode (State.GetMessage);
			}
			if (m_isChangeChannel) {
				SetMode (State.ChangeChannel);
			}
		}


		private void Term_Init()
		{
			SetMode (State.None);
		}

		protected override void OnSingletonAwake()
		{
			// Every list and parameter object is created here before any state runs. Init and
			// AddMessage dereference them.
			m_RoomList = new List<SCChatRoom> ();
			m_MessageList = new List<ChatData>();
			m_MessageNewArrivalsList = new List<ChatData>();
			m_MessageGuildList = new List<ChatData>();
			m_MessageGuildNewArrivalsList = new List<ChatData>();

			m_sendChatRequest = new ChatRequestParam ();
			m_sendChatChangeRequest = new ChatChangeRequestParam ();

			mode_ = Mode.create<State> (this);
			mode_.set (State.None);
		}

		private void Update ()
		{
			mode_.proc ();
		}
	}
}
