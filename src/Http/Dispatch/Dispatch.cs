/*
 * Defines three dispatch server calls and the classes that read their JSON replies. Each request's
 * private constructor runs Setting. Setting fixes the page name, takes the "sim" entries of
 * ServerRoot and UserAgent, sets the encryption key, timeout and GET method, and passes the
 * request to TALVORA.Http.Manager.Add, so Create both builds and registers a request. When reply
 * text arrives, Parse wraps it in a Json.Reader, builds the matching response and copies res_code
 * and msg onto the request. Response classes read their own keys and pass the rest to the base
 * Response parser.
 */
using TALVORA.Http;

namespace Peltevex.Http.Dispatch
{
	//派遣一覧取得。
	public class DispatchRequest : TALVORA.Http.Request {
		/// <summary>
		/// Private, so Create is the only way to get an instance, and building one also registers
		/// it through Setting.
		/// </summary>
		private DispatchRequest()
		{
			this.Setting();
		}

		private void Setting()
		{
			Url = "Dispatch.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			// The list call allows 10.0f, twice the 5.0f used by the reward and set requests.
			TimeoutTime = 10.0f;
			IsPostMethod = false;
			// Registration comes last, after every setting above has been assigned.
			TALVORA.Http.Manager.Add(this);
		}

		public static DispatchRequest Create()
		{
			return new DispatchRequest();
		}
		
		/// <summary>
		/// The list call sends no parameters, so no fields are added.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		/// <summary>
		/// The response is built first so its res_code and msg can be copied to ResCode and ErrMsg
		/// before it is returned.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			DispatchResponse __res = new DispatchResponse(__reader);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}

namespace Peltevex.Http.Dispatch
{
	//派遣一覧取得成功時の処理。
	public class DispatchResponse : TALVORA.Http.Response {
		/// <summary>
		/// 悪魔在庫情報
		/// </summary>
		public Peltevex.Http.Devil.SCDevil[]	stock;
		/// <summary>
		/// 悪魔所持最大数
		/// </summary>
		public int	devil_max;
		/// <summary>
		/// 派遣スロットの現在数
		/// </summary>
		public int	slot_num;
		/// <summary>
		/// 派遣情報
		/// </summary>
		public SCDispatchInfo	info;
		/// <summary>
		/// 施設情報
		/// </summary>
		public Peltevex.Http.Facility.SCFacility	facility;
		/// <summary>
		/// ゲームアシスト情報
		/// </summary>
		public Peltevex.Http.Tutorial.SCInGameTutorial	igt;
		/// <summary>
		/// 派遣先情報
		/// </summary>
		public long[]	dispatches;

		// ディクショナリ
		static System.Collections.Generic.Dictionary<string, int> keyIndexTable = new System.Collections.Generic.Dictionary<string, int>(){
			{ "stock", 0 },
			{ "devil_max", 1 },
			{ "slot_num", 2 },
			{ "info", 3 },
			{ "facility", 4 },
			{ "igt", 5 },
			{ "dispatches", 6 },
		};

		/// <summary>
		/// A null reader leaves every field at its default. There is no parameterless constructor,
		/// so instances come from a reader.
		/// </summary>
		public DispatchResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(__t.GetString(),__reader);
			}
		}

		/// <summary>
		/// Keys not in the switch go to base.__parseResponse rather than SkipValue. Keys such as
		/// res_code and msg, which this class never assigns, are left to the base class.
		/// </summary>
		protected override void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
			// stock stays null unless an ArrayBegin arrives. A null element becomes a null entry,
			// and an Error token keeps what was read so far.
			case "stock":{
					TALVORA.Common.Json.Token __first = __reader.GetToken();
					if(__first.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.Error) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil>__list = new System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil>();
						while(true) {
							TALVORA.Common.Json.Token __t = __reader.GetToken();
							if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Error) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Null) {
								__list.Add(null);
								continue;
							}
							// The element's ObjectBegin has already been consumed, so the SCDevil
							// constructor starts at its first key.
							__list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
						}
						this.stock = __list.ToArray();
					}
				}
				break;
			case "devil_max":
				this.devil_max = __reader.GetToken().Int/* 0 */;
				break;
			case "slot_num":
				this.slot_num = __reader.GetToken().Int/* 0 */;
				break;
			case "info":
				// info, facility and igt are objects whose constructors are called directly, so
				// the reader still stands before their opening token, unlike array elements.
				this.info = new SCDispatchInfo(__reader);
				break;
			case "facility":
				this.facility = new Peltevex.Http.Facility.SCFacility(__reader);
				break;
			case "igt":
				this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
				break;
			// dispatches follows the same first-token rules; an empty [] gives a zero-length
			// array.
			case "dispatches":{
					TALVORA.Common.Json.Token __first = __reader.GetToken();
					if(__first.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.Error) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<long>__list = new System.Collections.Generic.List<long>();
						while(true) {
							TALVORA.Common.Json.Token __t = __reader.GetToken();
							if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Error) {
								break;
							}
							// Elements are read as 64-bit longs, and there is no Null branch for
							// them.
							__list.Add(__t.Long);
						}
						this.dispatches = __list.ToArray();
					}
				}
				break;
			default:
				base.__parseResponse(__key,__reader);
				break;
			}
		}
	}
}

namespace Peltevex.Http.Dispatch
{
	//派遣先への報酬受け取り。
	public class DispatchRewardRequest : TALVORA.Http.Request {
		/// <summary>
		/// Private, like the list request, so Create is the only way in.
		/// </summary>
		private DispatchRewardRequest()
		{
			this.Setting();
		}

		private void Setting()
		{
			Url = "DispatchReward.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			// Timeout is 5.0f, half that of the list call.
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static DispatchRewardRequest Create()
		{
			return new DispatchRewardRequest();
		}
		
		/// <summary>
		/// No parameters are sent for the reward call.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		/// <summary>
		/// Copies res_code and msg onto the request, as DispatchRequest.Parse does.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			DispatchRewardResponse __res = new DispatchRewardResponse(__reader);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}

namespace Peltevex.Http.Dispatch
{
	//派遣先への報酬受け取り成功時の処理。
	public class DispatchRewardResponse : TALVORA.Http.Response {
		/// <summary>
		/// 報酬内容
		/// </summary>
		public Peltevex.Http.Prize.SCPrizeText[]	item;
		/// <summary>
		/// 派遣情報
		/// </summary>
		public SCDispatchInfo	info;

		/// <summary>
		/// A null reader leaves item and info null.
		/// </summary>
		public DispatchRewardResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(__t.GetString(),__reader);
			}
		}

		protected override void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
			// item is built with the same null-entry and Error rules as stock; each non-null
			// element goes to SCPrizeText.
			case "item":{
					TALVORA.Common.Json.Token __first = __reader.GetToken();
					if(__first.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.Error) {
						break;
					}
					else if(__first.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						System.Collections.Generic.List<Peltevex.Http.Prize.SCPrizeText>__list = new System.Collections.Generic.List<Peltevex.Http.Prize.SCPrizeText>();
						while(true) {
							TALVORA.Common.Json.Token __t = __reader.GetToken();
							if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Error) {
								break;
							}
							else if(__t.type == TALVORA.Common.Json.Token.Type.Null) {
								__list.Add(null);
								continue;
							}
							__list.Add(new Peltevex.Http.Prize.SCPrizeText(__reader));
						}
						this.item = __list.ToArray();
					}
				}
				break;
			// info is read by the same SCDispatchInfo constructor as in the list reply.
			case "info":
				this.info = new SCDispatchInfo(__reader);
				break;
			default:
				base.__parseResponse(__key,__reader);
				break;
			}
		}
	}
}

namespace Peltevex.Http.Dispatch
{
	//派遣先への悪魔の派遣、または派遣解除。
	public class DispatchSetRequest : TALVORA.Http.Request {
		/// <summary>
		/// 派遣先Index
		/// </summary>
		public int idx;
		/// <summary>
		/// 派遣解除かどうか(1:解除)
		/// </summary>
		public int is_remove;
		/// <summary>
		/// 派遣する悪魔のUniqID
		/// </summary>
		public long uniq;

		/// <summary>
		/// Leaves idx, is_remove and uniq at 0, which SetupField then sends as "0".
		/// </summary>
		private DispatchSetRequest()
		{
			this.Setting();
		}
		/// <summary>
		/// The fields are assigned before Setting, so they are in place when the request is
		/// registered.
		/// </summary>
		private DispatchSetRequest(int idx, int is_remove, long uniq)
		{
			this.idx = idx;
			this.is_remove = is_remove;
			this.uniq = uniq;
			this.Setting();
		}

		private void Setting()
		{
			Url = "DispatchSet.do";
			this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime = 5.0f;
			IsPostMethod = false;
			TALVORA.Http.Manager.Add(this);
		}

		public static DispatchSetRequest Create()
		{
			return new DispatchSetRequest();
		}
		/// <summary>
		/// The only way to send real values; the parameterless Create sends zeros.
		/// </summary>
		public static DispatchSetRequest Create(int idx, int is_remove, long uniq)
		{
			return new DispatchSetRequest(idx, is_remove, uniq);
		}
		
		/// <summary>
		/// Each field is sent as its decimal text: idx 2, is_remove 1 and uniq 900000000001 become
		/// "2", "1" and "900000000001".
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			__hc.AddField("idx", this.idx.ToString());
			__hc.AddField("is_remove", this.is_remove.ToString());
			__hc.AddField("uniq", this.uniq.ToString());
		}

		/// <summary>
		/// Builds a DispatchSetResponse and copies res_code and msg, as the other requests do.
		/// </summary>
		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
			DispatchSetResponse __res = new DispatchSetResponse(__reader);
			this.ResCode = __res.res_code;
			this.ErrMsg = __res.msg;
			return __res;
		}
	}
}

namespace Peltevex.Http.Dispatch
{
	//派遣登録の処理。
	public class DispatchSetResponse : TALVORA.Http.Response {
		/// <summary>
		/// 派遣情報
		/// </summary>
		public SCDispatchInfo	info;
		/// <summary>
		/// 派遣した悪魔の派遣先ID
		/// </summary>
		public long	dispatch;

		/// <summary>
		/// A null reader leaves info null and dispatch at 0.
		/// </summary>
		public DispatchSetResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(__t.GetString(),__reader);
			}
		}

		protected override void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
			case "info":
				this.info = new SCDispatchInfo(__reader);
				break;
			case "dispatch":
				// dispatch is a single long, read from one token.
				this.dispatch = __reader.GetToken().Long;
				break;
			default:
				base.__parseResponse(__key,__reader);
				break;
			}
		}
	}
}

namespace Peltevex.Http.Dispatch
{
	// 派遣機能
	public class SCDispatchDevil {
		/// <summary>
		/// 派遣している悪魔のID
		/// </summary>
		public long	uniq/* 0 */;
		

		// --- Constructor
		public SCDispatchDevil()
		{
		}

		// --- Constructor
		public SCDispatchDevil(TALVORA.Common.Json.Reader __reader)

		{
			// A null reader leaves uniq at 0.
			if(__reader == null) {
				return;
			}
			while(true) {
				TALVORA.Common.Json.Token __t = __reader.GetToken();
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				}
				if(__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(__t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Json解析
		/// </summary>
		protected virtual void __parseResponse(string __key,TALVORA.Common.Json.Reader __reader)

		{
			// This class has no base parser, so keys not listed go to SkipValue.
			switch(__key) {
			case "uniq":
				this.uniq = __reader.GetToken().Long;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}
	}
}
