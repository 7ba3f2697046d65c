/*
 * Defines two server calls for selling devils and the replies they parse. DevilSaleRequest is a
 * GET with no parameters; its reply, read by DevilSaleResponse, carries an SCDevil stock array,
 * the devil cap, several arrays of long devil ids, a helper id, two SCItem values and a tutorial
 * object. DevilSaleExecRequest is a POST that sends the chosen ids and reads back prize entries.
 * Each request configures itself and registers with Manager while it is being constructed, and
 * each Parse copies res_code and msg from the reply onto the request.
 */
using System;
using System.Text;
using System.Collections.Generic;
using TALVORA.Http;

namespace Peltevex.Http.DevilSale
{
	/// <summary>悪魔売却の情報取得API</summary>
	public class DevilSaleRequest : Request {
		/// <summary>デフォルトコンストラクタ</summary>
		private DevilSaleRequest() : base() { Setting(); }
		
		/// <summary>初期設定</summary>
		private void Setting()
		{
			// These settings are shared by every instance: the sim entries of the server and
			// user-agent tables, the account encryption key, a 10-second timeout and GET.
			// Manager.Add registers the request during construction, so Create hands back an
			// instance that is already registered.
			this.Url             = "DevilSale.do";
			this.Server          = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent       = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey      = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime     = 10.0f;
			this.IsPostMethod    = false;
			Manager.Add(this);
		}
		
		/// <summary>インスタンス作成 [GET]</summary>
		public static DevilSaleRequest Create()
		{
			// The constructor is private, so this is the only way to obtain an instance.
			return new DevilSaleRequest();
		}

		/// <summary>
		/// The GET carries no parameters, so nothing is added to the connection.
		/// </summary>
		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}
		
		protected override Response Parse(string __text)
		{
			// The whole reply text is parsed into DevilSaleResponse before anything is returned.
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);

			DevilSaleResponse res = new DevilSaleResponse (reader);

			//接続切れ対策のためのヘッダチェック用パラメータ
			this.ResCode = res.res_code;
			// msg is copied alongside res_code, so the request itself carries the reply's error
			// text.
			this.ErrMsg = res.msg;
			return res;
		}
	}


	public class DevilSaleResponse : TALVORA.Http.Response {
		/** 現在の価格となった3魔ID */
		public Peltevex.Http.Devil.SCDevil[] stock;
		/** 悪魔の所持上限数 */
		public int devil_max;
		/** パーティ悪魔のID */
		public long[] parties;
		/// <summary>
		/// Like parties, these arrays hold long ids read from JSON number arrays, and each stays
		/// null when its key is absent.
		/// </summary>
		public long[] dungeon_parties;
			public long[] defence_parties;
		
			public long[] dispatch_devils;
		
			public long[] skl_edt_devils;
		
			public long helper;
		
		/** 所持G */
		public Peltevex.Http.Item.SCItem money;
		/** 所持火打ち箱 */
		public Peltevex.Http.Item.SCItem ticket;
		/** インゲーム system_flag202  hight_devil_sale_explain  高値売却説明済み（Flag202済の場合は送信しない） */
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;


		/// <summary>
		/// This uses the same key loop as the data classes: ObjectBegin is skipped, ObjectEnd stops
		/// the loop, and other tokens are taken as keys. A null reader leaves every field at its
		/// default.
		/// </summary>
		public DevilSaleResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			for(;;)
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(t.GetString(), __reader);
			}
		}

		/// <summary>
		/// Handles this reply's own keys. Any other key goes to base.__parseResponse instead of
		/// being skipped here.
		/// </summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
				case "stock": // SCDevil [].
				{ 
					// ArrayEnd or None as the first token leaves stock unset. ArrayBegin reads
					// SCDevil objects until ArrayEnd and keeps JSON nulls as null slots.
					TALVORA.Common.Json.Token t = __reader.GetToken();

					if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					if (t.type == TALVORA.Common.Json.Token.Type.None) break;

					if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{				
						List<Peltevex.Http.Devil.SCDevil> __list = new List<Peltevex.Http.Devil.SCDevil>();
						for(;;)
						{
							t = __reader.GetToken();

							if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							if (t.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}

							if (t.type == TALVORA.Common.Json.Token.Type.Null)
							{
								__list.Add(null);
								continue;
							}
							
							__list.Add(new Peltevex.Http.Devil.SCDevil(__reader));
						}					
						stock = __list.ToArray();
					}
				}
				break;
				case "devil_max": // u4.
					devil_max = __reader.GetToken().Int;
					break;
				case "parties": // u4 [].
					{ 
						// Each element is read as a long from a single token, and there is no Null
						// branch, unlike stock; [101, 205] gives a two-element array.
						TALVORA.Common.Json.Token t = __reader.GetToken();
						
						if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
						if (t.type == TALVORA.Common.Json.Token.Type.None) break;
						
						if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{				
							List<long> __list = new List<long>();
							for(;;)
							{
								t = __reader.GetToken();
								
								if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
								{
									break;
								}
								if (t.type == TALVORA.Common.Json.Token.Type.None)
								{
									break;
								}
								
								__list.Add(t.Long);
							}					
							parties = __list.ToArray();
						}
					}
					break;
				// dungeon_parties, defence_parties, dispatch_devils and skl_edt_devils below
				// repeat the parties handling for their own fields.
				case "dungeon_parties": // u4 [].
				{ 
					TALVORA.Common.Json.Token t = __reader.GetToken();
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					if (t.type == TALVORA.Common.Json.Token.Type.None) break;
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{				
						List<long> __list = new List<long>();
						for(;;)
						{
							t = __reader.GetToken();
							
							if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							if (t.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}
							
							__list.Add(t.Long);
						}					
						dungeon_parties = __list.ToArray();
					}
				}
				break;
				case "defence_parties": // u4 [].
				{ 
					TALVORA.Common.Json.Token t = __reader.GetToken();
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					if (t.type == TALVORA.Common.Json.Token.Type.None) break;
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{				
						List<long> __list = new List<long>();
						for(;;)
						{
							t = __reader.GetToken();
							
							if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							if (t.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}
							
							__list.Add(t.Long);
						}					
						defence_parties = __list.ToArray();
					}
				}
				break;
				case "dispatch_devils": // u4 [].
				{ 
					TALVORA.Common.Json.Token t = __reader.GetToken();
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					if (t.type == TALVORA.Common.Json.Token.Type.None) break;
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{				
						List<long> __list = new List<long>();
						for(;;)
						{
							t = __reader.GetToken();
							
							if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							if (t.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}
							
							__list.Add(t.Long);
						}					
						dispatch_devils = __list.ToArray();
					}
				}
				break;
				case "skl_edt_devils": // u4 [].
				{ 
					TALVORA.Common.Json.Token t = __reader.GetToken();
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					if (t.type == TALVORA.Common.Json.Token.Type.None) break;
					
					if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{				
						List<long> __list = new List<long>();
						for(;;)
						{
							t = __reader.GetToken();
							
							if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							if (t.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}
							
							__list.Add(t.Long);
						}					
						skl_edt_devils = __list.ToArray();
					}
				}
				break;
					case "helper": // u8.
						helper = __reader.GetToken().Long;
						break;
				case "money": // DevilMoney object.
					// The object's opening token has not been read yet when this nested
					// constructor starts, unlike array elements, where the loop reads it first.
					money = new Peltevex.Http.Item.SCItem(__reader);
					break;
				case "ticket": // DevilTicket object.
					ticket = new Peltevex.Http.Item.SCItem(__reader);
					break;
				case "igt": // InGameTutorial object.
					// As with money and ticket, igt is set only when its key is present and
					// otherwise stays null.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
} // end of namespace.




namespace Peltevex.Http.DevilSale
{
	
	/// <summary>悪魔売却の実行API</summary>
	public class DevilSaleExecRequest : Request {
		/** 悪魔のUniqueid */
		public long[] devils;
		
		/// <summary>デフォルトコンストラクタ</summary>
		private DevilSaleExecRequest() : base() { Setting(); }
		
		/// <summary>デフォルトコンストラクタ</summary>
		/// <parm name="devils">【必須】悪魔のUniqueid</parm>
		private DevilSaleExecRequest(long[] devils)
			: base()
		{
			// The array is kept by reference, so the ids sent are the ones it holds when
			// SetupField runs.
			this.devils = devils;
			Setting();
		}
		
		/// <summary>初期設定</summary>
		private void Setting()
		{
			// A POST with a 5-second timeout, half the 10 seconds of the info call; like
			// DevilSaleRequest, it registers itself with Manager during construction.
			this.Url          = "DevilSaleExec.do";
			this.Server       = TALVORA.Http.Manager.ServerRoot["sim"];
			this.UserAgent    = TALVORA.Http.Manager.UserAgent["sim"];
			this.EncryptKey   = TALVORA.Http.Manager.AccountEncryptKey;
			this.TimeoutTime  = 5.0f;
			this.IsPostMethod = true;
			Manager.Add(this);
		}
		
		/// <summary>インスタンス作成  [POST]</summary>
		public static DevilSaleExecRequest Create()
		{
			// Leaves devils null, in which case SetupField adds no fields; devils is public, so it
			// can still be assigned afterwards.
			return new DevilSaleExecRequest();
		}

		/// <summary>インスタンス作成  [POST]</summary>
		/// <parm name="devils">【必須】悪魔のUniqueid</parm>
		public static DevilSaleExecRequest Create(long[] devils)
		{
			return new DevilSaleExecRequest(devils);
		}

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
			// Each id becomes its own devils field, so {101, 205} posts devils=101 and devils=205
			// as a repeated key rather than one joined value. A null or empty array sends no
			// field.
			if (this.devils != null)
			{
				for (int i = 0; i < this.devils.Length; ++i)
				{
					__hc.AddField("devils", this.devils[i].ToString());
				}
			}
		}
		
		protected override Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader reader = new TALVORA.Common.Json.Reader(__text);
			
			// Parsing and the ResCode and ErrMsg hand-off work as in DevilSaleRequest.Parse.
			DevilSaleExecResponse res = new DevilSaleExecResponse (reader);
			
			//接続切れ対策のためのヘッダチェック用パラメータ
			this.ResCode = res.res_code;
			this.ErrMsg = res.msg;
			return res;
		}
	}


	public class DevilSaleExecResponse : TALVORA.Http.Response {
		/** 景品/報酬 */
		public Peltevex.Http.Prize.SCPrizeText[] item;


		public DevilSaleExecResponse(TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			for(;;)
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
				{
					continue;
				}
				if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(t.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key)
			{
				case "item": // SCPrizeText [].
				{ 
					// The array rules match stock: nulls are kept as null slots, ArrayEnd or None
					// as the first token leaves item unset, and SCPrizeText parses each element
					// from the reader.
					TALVORA.Common.Json.Token t = __reader.GetToken();

					if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
					if (t.type == TALVORA.Common.Json.Token.Type.None) break;

					if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
					{				
						List<Peltevex.Http.Prize.SCPrizeText> __list = new List<Peltevex.Http.Prize.SCPrizeText>();
						for(;;)
						{
							t = __reader.GetToken();

							if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
							{
								break;
							}
							if (t.type == TALVORA.Common.Json.Token.Type.None)
							{
								break;
							}

							if (t.type == TALVORA.Common.Json.Token.Type.Null)
							{
								__list.Add(null);
								continue;
							}
							
							__list.Add(new Peltevex.Http.Prize.SCPrizeText(__reader));
						}					
						item = __list.ToArray();
					}
				}
				break;
				default:
					// Other keys go to the base parser, as in DevilSaleResponse.
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}
} // end of namespace.
