/*
 * Defines the guild HTTP calls and the data their replies carry. Each request class is built only
 * through its static Create factory. Its constructor stores the arguments in public fields, then
 * Setting fills in the endpoint, the "sim" server and user agent, the account key and a 5.0f
 * timeout, and registers the request with TALVORA.Http.Manager. SetupField turns the public fields
 * into string form fields. Parse wraps the reply text in a JSON reader, builds the matching
 * response and copies its res_code and msg into ResCode and ErrMsg. Responses and SC classes share
 * one streaming pattern: a constructor loop reads keys from the shared reader and hands each one
 * to a virtual __parseResponse, which must consume exactly that key's value so the next token read
 * is the next key.
 */
namespace Peltevex
{
namespace Http
{
namespace Guild
{
		/// <summary>
		/// Result of a member removal. The two nested objects below are filled from the "member"
		/// and "symbol" keys, and every other key goes to the base Response parser.
		/// </summary>
		public class GuildMemberRemoveResponse : TALVORA.Http.Response
		{
			/// <summary>
			/// Both fields stay null when the reply lacks their key or the reader is null, so
			/// callers must check them before use.
			/// </summary>
			public		SCMember	member;
			public		SCSymbol	symbol;

			///
			public GuildMemberRemoveResponse( TALVORA.Common.Json.Reader	__reader )
			{
				// A null reader leaves the fields declared here at their defaults.
				if( __reader == null) { return; }

				// Reads key tokens until the closing ObjectEnd of this object. Tokens come one at
				// a time from the shared reader, so the loop depends on __parseResponse leaving
				// the reader just past each value. If a value were left unread, its first token
				// would be taken as the next key.
				while( true)
				{
					var		t	= __reader.GetToken();
					// The opening brace is skipped rather than required. The constructor therefore
					// works whether the reader sits before the object's ObjectBegin (at the top
					// level or after a key) or already past it (for array elements whose
					// ObjectBegin the caller consumed).
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					// GetString on the key token gives the property name. Dispatch is virtual, so
					// a subclass override sees each key first.
					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					case 	"member":
						// The nested constructor runs its own loop on the same reader and stops at
						// the nested ObjectEnd. After it returns, the outer loop continues with
						// the next key of this response.
						member = new SCMember( __reader);
						break;
					case 	"symbol":
						symbol = new SCSymbol( __reader);
						break;
					default:
						// Unhandled keys, including the res_code and msg that Parse copies out,
						// are left to the base Response parser.
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildMemberWatch.do carrying a single id. The other request classes below
		/// follow the same layout with a different endpoint and fields.
		/// </summary>
		public class GuildMemberWatchRequest : TALVORA.Http.Request
		{
			public int	id;

			/// <summary>
			/// Constructors are private, so instances come only from Create. Each constructor ends
			/// in Setting, which registers the object with the manager.
			/// </summary>
			GuildMemberWatchRequest()
			{
				Setting();
			}

			GuildMemberWatchRequest( int id)
			{
				// The field is set before Setting runs, so the request already holds its id when
				// Manager.Add receives it.
				this.id = id;
				Setting();
			}

			/// <summary>
			/// Configures the endpoint and connection options. Server and UserAgent are looked up
			/// under the "sim" key of the manager's tables. EncryptKey takes the account key the
			/// manager holds at construction time.
			/// </summary>
			private void Setting()
			{
				Url			= "GuildMemberWatch.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				// Every request in this namespace uses the same 5.0f timeout and sets IsPostMethod
				// to false.
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				// Registration is the last step, after every option above is set. Because it
				// happens in the constructor, calling Create is enough to hand the request to the
				// manager.
				TALVORA.Http.Manager.Add( this);
			}


			/// <summary>
			/// The parameterless form registers a request whose id is 0. Assigning the public field
			/// afterwards changes what is sent only if SetupField runs after the assignment.
			/// </summary>
			public static GuildMemberWatchRequest Create()
			{
				return new GuildMemberWatchRequest();
			}

			public static GuildMemberWatchRequest Create( int id )
			{
				return new GuildMemberWatchRequest( id );
			}


			/// <summary>
			/// Turns the public fields into form fields, with every value passed as a string.
			/// </summary>
			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			// For example, id 1234 becomes the field id=1234. int.ToString uses the current
			// culture, which affects only the sign of negative ids.
			__hc.AddField( "id", id.ToString() );

			}

			/// <summary>
			/// Turns the raw reply text into the typed response. The reader is created over the
			/// whole text, and the response constructor consumes the top-level object from it.
			/// </summary>
			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				var		res		= new GuildMemberWatchResponse( json );

				// The status code and message parsed by the base Response are mirrored onto the
				// request, so callers can read them without casting the returned response.
				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		/// <summary>
		/// Reply to GuildMemberWatch.do. It declares no fields of its own, so everything in the
		/// reply goes to the base Response parser.
		/// </summary>
		public class GuildMemberWatchResponse : TALVORA.Http.Response
		{
			///
			public GuildMemberWatchResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					// No keys are handled here; the switch only forwards to the base parser, which
					// reads the status fields.
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildOffer.do, with the same shape as the member-watch request: one id field
		/// and the same Setting values.
		/// </summary>
		public class GuildOfferRequest : TALVORA.Http.Request
		{
			public int	id;

			GuildOfferRequest()
			{
				Setting();
			}

			GuildOfferRequest( int id)
			{
				this.id = id;
				Setting();
			}

			private void Setting()
			{
				Url			= "GuildOffer.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				TALVORA.Http.Manager.Add( this);
			}


			public static GuildOfferRequest Create()
			{
				return new GuildOfferRequest();
			}

			public static GuildOfferRequest Create( int id )
			{
				return new GuildOfferRequest( id );
			}


			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			__hc.AddField( "id", id.ToString() );

			}

			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				// The reply is parsed as GuildOfferResponse, which keeps only the base status
				// fields.
				var		res		= new GuildOfferResponse( json );

				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		public class GuildOfferResponse : TALVORA.Http.Response
		{
			///
			public GuildOfferResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildReport.do carrying an id and a free-text msg.
		/// </summary>
		public class GuildReportRequest : TALVORA.Http.Request
		{
			public int	id;
			public string	msg;

			GuildReportRequest()
			{
				Setting();
			}

			GuildReportRequest( int id, string msg)
			{
				this.id = id;
				this.msg = msg;
				Setting();
			}

			private void Setting()
			{
				Url			= "GuildReport.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				TALVORA.Http.Manager.Add( this);
			}


			public static GuildReportRequest Create()
			{
				return new GuildReportRequest();
			}

			public static GuildReportRequest Create( int id, string msg )
			{
				return new GuildReportRequest( id, msg );
			}


			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			__hc.AddField( "id", id.ToString() );
			// msg is passed to AddField as stored, including null, with no conversion here.
			__hc.AddField( "msg", msg );

			}

			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				var		res		= new GuildReportResponse( json );

				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		/// <summary>
		/// Reply to GuildReport.do. Its report field holds the parsed "report" object and stays
		/// null if the key is absent.
		/// </summary>
		public class GuildReportResponse : TALVORA.Http.Response
		{
			public		SCReport	report;

			///
			public GuildReportResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					case 	"report":
						report = new SCReport( __reader);
						break;
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildReportWatch.do with a single id. Its reply carries only the base status
		/// fields.
		/// </summary>
		public class GuildReportWatchRequest : TALVORA.Http.Request
		{
			public int	id;

			GuildReportWatchRequest()
			{
				Setting();
			}

			GuildReportWatchRequest( int id)
			{
				this.id = id;
				Setting();
			}

			private void Setting()
			{
				Url			= "GuildReportWatch.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				TALVORA.Http.Manager.Add( this);
			}


			public static GuildReportWatchRequest Create()
			{
				return new GuildReportWatchRequest();
			}

			public static GuildReportWatchRequest Create( int id )
			{
				return new GuildReportWatchRequest( id );
			}


			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			__hc.AddField( "id", id.ToString() );

			}

			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				var		res		= new GuildReportWatchResponse( json );

				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		public class GuildReportWatchResponse : TALVORA.Http.Response
		{
			///
			public GuildReportWatchResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildSearch.do with four filter fields. The name goes out unchanged and the
		/// three ints as decimal strings.
		/// </summary>
		public class GuildSearchRequest : TALVORA.Http.Request
		{
			public string	name;
			public int	style;
			public int	entry;
			public int	is_join;

			GuildSearchRequest()
			{
				Setting();
			}

			GuildSearchRequest( string name, int style, int entry, int is_join)
			{
				this.name = name;
				this.style = style;
				this.entry = entry;
				this.is_join = is_join;
				Setting();
			}

			private void Setting()
			{
				Url			= "GuildSearch.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				TALVORA.Http.Manager.Add( this);
			}


			public static GuildSearchRequest Create()
			{
				return new GuildSearchRequest();
			}

			/// <summary>
			/// For example, Create("abc", 1, 0, 1) registers a request whose SetupField adds
			/// name=abc, style=1, entry=0 and is_join=1. is_join is an int, so any value, not only
			/// 0 or 1, is passed through.
			/// </summary>
			public static GuildSearchRequest Create( string name, int style, int entry, int is_join )
			{
				return new GuildSearchRequest( name, style, entry, is_join );
			}


			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			__hc.AddField( "name", name );
			__hc.AddField( "style", style.ToString() );
			__hc.AddField( "entry", entry.ToString() );
			__hc.AddField( "is_join", is_join.ToString() );

			}

			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				var		res		= new GuildSearchResponse( json );

				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		/// <summary>
		/// Reply to GuildSearch.do. The match list lives in guild.data, and guild stays null when
		/// the reply has no "guild" key.
		/// </summary>
		public class GuildSearchResponse : TALVORA.Http.Response
		{
			public		SCGuild	guild;

			///
			public GuildSearchResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					case 	"guild":
						guild = new SCGuild( __reader);
						break;
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildSettingWatch.do with a single id and a status-only reply.
		/// </summary>
		public class GuildSettingWatchRequest : TALVORA.Http.Request
		{
			public int	id;

			GuildSettingWatchRequest()
			{
				Setting();
			}

			GuildSettingWatchRequest( int id)
			{
				this.id = id;
				Setting();
			}

			private void Setting()
			{
				Url			= "GuildSettingWatch.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				TALVORA.Http.Manager.Add( this);
			}


			public static GuildSettingWatchRequest Create()
			{
				return new GuildSettingWatchRequest();
			}

			public static GuildSettingWatchRequest Create( int id )
			{
				return new GuildSettingWatchRequest( id );
			}


			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			__hc.AddField( "id", id.ToString() );

			}

			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				var		res		= new GuildSettingWatchResponse( json );

				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		public class GuildSettingWatchResponse : TALVORA.Http.Response
		{
			///
			public GuildSettingWatchResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Request for GuildSymbolSet.do, where symbol is an int sent next to the id.
		/// </summary>
		public class GuildSymbolSetRequest : TALVORA.Http.Request
		{
			public int	id;
			public int	symbol;

			GuildSymbolSetRequest()
			{
				Setting();
			}

			GuildSymbolSetRequest( int id, int symbol)
			{
				this.id = id;
				this.symbol = symbol;
				Setting();
			}

			private void Setting()
			{
				Url			= "GuildSymbolSet.do";
				Server		= TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent	= TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey	= TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5.0f;
				
				IsPostMethod = false;
				
				TALVORA.Http.Manager.Add( this);
			}


			public static GuildSymbolSetRequest Create()
			{
				return new GuildSymbolSetRequest();
			}

			public static GuildSymbolSetRequest Create( int id, int symbol )
			{
				return new GuildSymbolSetRequest( id, symbol );
			}


			protected override void SetupField( TALVORA.Http.Connection __hc )
			{
			__hc.AddField( "id", id.ToString() );
			// For example, Create(7, 3) adds id=7 and symbol=3.
			__hc.AddField( "symbol", symbol.ToString() );

			}

			protected override TALVORA.Http.Response Parse( string __text )
			{
				var		json	= new TALVORA.Common.Json.Reader( __text );
				var		res		= new GuildSymbolSetResponse( json );

				ResCode	= res.res_code;
				ErrMsg	= res.msg;
				return res;
			}
		}


		/// <summary>
		/// Reply to GuildSymbolSet.do, carrying only the base status fields.
		/// </summary>
		public class GuildSymbolSetResponse : TALVORA.Http.Response
		{
			///
			public GuildSymbolSetResponse( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
					default:
						base.__parseResponse( __key, __reader);
						break;
				}
			}
		}


		/// <summary>
		/// Holds a list of strings parsed from the "data" key; any other key is skipped.
		/// </summary>
		public class SCActivity
		{
			public		string[]	data;


			/// <summary>
			/// The parameterless constructor leaves data null.
			/// </summary>
			public SCActivity()
			{
			}

			///
			public SCActivity( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				// This type has no base parser, unlike the response classes, so unknown keys are
				// skipped here instead of forwarded.
				switch( __key)
				{
				case "data":
					{
						// The first token after the key decides the shape. ArrayBegin starts
						// element reading, and ArrayEnd or None end the case at once. Any other
						// single-token value, such as null, is consumed and ignored, leaving data
						// unchanged.
						TALVORA.Common.Json.Token	t	= __reader.GetToken();
						// A break inside this block leaves the switch statement, not a loop, so
						// data keeps its previous value.
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{
							var		tmp_list	= new System.Collections.Generic.List<string>();
							while( true)
							{
								t	= __reader.GetToken();
								if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								// None also stops the element loop, so input that ends mid-array
								// still yields the elements read so far.
								if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								tmp_list.Add( t.String);
							}
							// An empty JSON array gives a zero-length array rather than null, so
							// callers can tell an empty list from a missing one.
							data	= tmp_list.ToArray();
						}
					}
					break;
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// Parses an "id" integer and an integer array under "list"; any other key is skipped.
		/// </summary>
		public class SCAvator
		{
			public		int	id;
			public		int[]	list;


			public SCAvator()
			{
			}

			///
			public SCAvator( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "id":
					id	= __reader.GetToken().Int;
					break;
				case "list":
					{
						TALVORA.Common.Json.Token	t	= __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{
							var		tmp_list	= new System.Collections.Generic.List<int>();
							while( true)
							{
								t	= __reader.GetToken();
								if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// Each element token is converted with Int, so [3, 5] gives list
								// {3, 5}.
								tmp_list.Add( t.Int);
							}
							list	= tmp_list.ToArray();
						}
					}
					break;
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// Wraps the guild list found under "data". Each entry is an SCGuildData or null.
		/// </summary>
		public class SCGuild
		{
			public		SCGuildData[]	data;


			public SCGuild()
			{
			}

			///
			public SCGuild( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "data":
					{
						TALVORA.Common.Json.Token	t	= __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{
							var		tmp_list	= new System.Collections.Generic.List<SCGuildData>();
							while( true)
							{
								t	= __reader.GetToken();
								if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// A JSON null element keeps its place as a null entry, so indexes
								// match the reply. For example, [ {...}, null ] gives a
								// two-element array whose second entry is null.
								if( t.type == TALVORA.Common.Json.Token.Type.Null)
								{
									tmp_list.Add( null);
								}
								else
								{
									// The element's ObjectBegin was already consumed by GetToken
									// above. The SCGuildData constructor starts at the first key
									// and stops at the element's ObjectEnd, which works because
									// its loop treats ObjectBegin as optional.
									tmp_list.Add( new SCGuildData( __reader));
								}
							}
							data	= tmp_list.ToArray();
						}
					}
					break;
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// One guild entry. It adds symbol, member count and leader fields to those of SCInfo and
		/// SCData. Each key is tried in this class first and then falls back up the chain.
		/// </summary>
		public class SCGuildData : SCInfo
		{
			public		int	symbol;
			public		int	member_num;
			public		int	leader_id;
			public		string	leader_name;


			public SCGuildData()
			{
			}

			///
			public SCGuildData( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "symbol":
					symbol	= __reader.GetToken().Int;
					break;
				case "member_num":
					member_num	= __reader.GetToken().Int;
					break;
				case "leader_id":
					leader_id	= __reader.GetToken().Int;
					break;
				case "leader_name":
					leader_name	= __reader.GetToken().String;
					break;
				default:
					// Keys not listed here go to SCInfo, which passes its own unknown keys on to
					// SCData.
					base.__parseResponse( __key, __reader);
					break;
				}
			}
		}


		/// <summary>
		/// Shared guild description fields. It can be built from a reader directly, or as the base
		/// of SCGuildData, in which case its own reader constructor is not run.
		/// </summary>
		public class SCInfo : SCData
		{
			public		string	comment;
			public		int	style;
			public		int	entry;
			public		bool	is_new;
			public		int	member_max;


			public SCInfo()
			{
			}

			///
			public SCInfo( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "comment":
					comment	= __reader.GetToken().String;
					break;
				case "style":
					style	= __reader.GetToken().Int;
					break;
				case "entry":
					entry	= __reader.GetToken().Int;
					break;
				case "is_new":
					is_new	= __reader.GetToken().Bool;
					break;
				case "member_max":
					member_max	= __reader.GetToken().Int;
					break;
				default:
					// Keys not handled here go to SCData's parser, which decides what happens to
					// keys no class in the chain knows.
					base.__parseResponse( __key, __reader);
					break;
				}
			}
		}


		/// <summary>
		/// Log list: entries under "data" plus an is_new flag. The two keys may arrive in either
		/// order because each is matched by name.
		/// </summary>
		public class SCLog
		{
			public		SCLogData[]	data;
			public		bool	is_new;


			public SCLog()
			{
			}

			///
			public SCLog( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "data":
					{
						TALVORA.Common.Json.Token	t	= __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{
							var		tmp_list	= new System.Collections.Generic.List<SCLogData>();
							while( true)
							{
								t	= __reader.GetToken();
								if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.Null)
								{
									tmp_list.Add( null);
								}
								else
								{
									// Each object element is parsed in place by SCLogData. Null
									// elements are kept as null entries, as in SCGuild.
									tmp_list.Add( new SCLogData( __reader));
								}
							}
							data	= tmp_list.ToArray();
						}
					}
					break;
				case "is_new":
					is_new	= __reader.GetToken().Bool;
					break;
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// One log line: a message and a long ts. Both stay at their defaults, null and 0, when
		/// their keys are missing.
		/// </summary>
		public class SCLogData
		{
			public		string	msg;
			public		long	ts;


			public SCLogData()
			{
			}

			///
			public SCLogData( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "msg":
					msg	= __reader.GetToken().String;
					break;
				case "ts":
					ts	= __reader.GetToken().Long;
					break;
				default:
					// Unknown keys have their value passed to SkipValue, so the loop's next
					// GetToken reads a key rather than part of that value.
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// Member list under "data", filled the same way as the guild list: object elements become
		/// SCMemberData and JSON nulls stay null.
		/// </summary>
		public class SCMember
		{
			public		SCMemberData[]	data;


			public SCMember()
			{
			}

			///
			public SCMember( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "data":
					{
						TALVORA.Common.Json.Token	t	= __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{
							var		tmp_list	= new System.Collections.Generic.List<SCMemberData>();
							while( true)
							{
								t	= __reader.GetToken();
								if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.Null)
								{
									tmp_list.Add( null);
								}
								else
								{
									// The element's ObjectBegin is already consumed, so
									// SCMemberData starts reading at its first key.
									tmp_list.Add( new SCMemberData( __reader));
								}
							}
							data	= tmp_list.ToArray();
						}
					}
					break;
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// One member's fields. login_ts is read as a long and the other numbers as ints, and any
		/// missing key leaves its field at the default.
		/// </summary>
		public class SCMemberData
		{
			public		int	no;
			public		int	user_id;
			public		string	name;
			public		string	comment;
			public		long	login_ts;
			public		int	position;
			public		int	avator_id;
			public		bool	is_new;

			public SCMemberData()
			{
			}

			///
			public SCMemberData( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "no":
					no	= __reader.GetToken().Int;
					break;
				case "user_id":
					user_id	= __reader.GetToken().Int;
					break;
				case "name":
					name	= __reader.GetToken().String;
					break;
				case "comment":
					comment	= __reader.GetToken().String;
					break;
				case "login_ts":
					login_ts	= __reader.GetToken().Long;
					break;
				case "position":
					position	= __reader.GetToken().Int;
					break;
				case "avator_id":
					avator_id	= __reader.GetToken().Int;
					break;
				case "is_new":
					is_new	= __reader.GetToken().Bool;
					break;
				// Skipping keeps the reader aligned when a reply carries keys this class does not
				// know.
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// Report list with an is_new flag, parsed like SCLog but with SCReportData entries.
		/// </summary>
		public class SCReport
		{
			public		SCReportData[]	data;
			public		bool	is_new;


			public SCReport()
			{
			}

			///
			public SCReport( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "data":
					{
						TALVORA.Common.Json.Token	t	= __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
						{
							var		tmp_list	= new System.Collections.Generic.List<SCReportData>();
							while( true)
							{
								t	= __reader.GetToken();
								if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if( t.type == TALVORA.Common.Json.Token.Type.Null)
								{
									tmp_list.Add( null);
								}
								else
								{
									// Each non-null element is parsed by SCReportData, starting at
									// its first key.
									tmp_list.Add( new SCReportData( __reader));
								}
							}
							data	= tmp_list.ToArray();
						}
					}
					break;
				case "is_new":
					is_new	= __reader.GetToken().Bool;
					break;
				default:
					__reader.SkipValue();
					break;
				}
			}
		}


		/// <summary>
		/// One report entry, with the same msg and long ts layout as SCLogData.
		/// </summary>
		public class SCReportData
		{
			public		string	msg;
			public		long	ts;


			public SCReportData()
			{
			}

			///
			public SCReportData( TALVORA.Common.Json.Reader	__reader )
			{
				if( __reader == null) { return; }

				while( true)
				{
					var		t	= __reader.GetToken();
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
					if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }

					__parseResponse( t.GetString(), __reader);
				}
			}

			/// 
			protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
			{
				switch( __key)
				{
				case "msg":
					msg	= __reader.GetToken().String;
					break;
				case "ts":
					ts	= __reader.GetToken().Long;
					break;
				default:
					// Unknown keys are skipped so the next token read is a key.
					__reader.SkipValue();
					break;
				}
			}
		}
}
}
}
