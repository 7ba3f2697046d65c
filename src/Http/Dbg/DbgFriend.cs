/*
 * Builds a parameterless, non-POST request to a debug friend-registration endpoint and turns its
 * JSON reply into a typed response. The private constructor configures the request and registers
 * it with the HTTP manager, and Create is the only shown way to reach it. Parse later builds the
 * response, which walks the reply object key by key, then copies its result code and message back
 * onto the request.
 */
using Peltevex.Http.Party;

namespace Peltevex.Http.Dbg
{
	//=========================================================================
	/**
	*/
	public class DbgFriendRegistRequest : TALVORA.Http.Request
	{
		private DbgFriendRegistRequest()
		{
			this.Setting();
		}

		private void Setting()
		{
			this.Url = "dbg/DbgFriendRegist.do";
			this.Server = TALVORA.Http.Manager.ServerRoot ["sim"];
			this.UserAgent = TALVORA.Http.Manager.UserAgent ["sim"];
			this.EncryptKey = string.Empty;
			this.TimeoutTime = 5.0f;
			this.IsPostMethod = false;
			// Registration happens inside the constructor, so each instance made through Create is
			// handed to the manager as soon as it exists.
			TALVORA.Http.Manager.Add(this);
		}

		public static DbgFriendRegistRequest Create()
		{
			return ( new DbgFriendRegistRequest() );
		}

		protected override void SetupField( TALVORA.Http.Connection __hc )
		{
		}

		protected override TALVORA.Http.Response Parse( string __text )
		{
			TALVORA.Common.Json.Reader			__jsonRead = new TALVORA.Common.Json.Reader(__text);
			DbgFriendRegistResponse	__response = new DbgFriendRegistResponse( __jsonRead );

			// Copies the result code and message held by the response onto the request, so both
			// objects carry the outcome.
			this.ResCode = __response.res_code;
			this.ErrMsg = __response.msg;

			return( __response );
		}
	}

	//=========================================================================
	/**
	*/
	public class DbgFriendRegistResponse : TALVORA.Http.Response
	{
		public SCHelper[]	helpers;
		public int			helper_max;

		//-------------------------------------------------------------------------
		/**
		*/
		public DbgFriendRegistResponse
		(
			TALVORA.Common.Json.Reader __reader
		)
		{
			if( __reader == null )	return;
			// Reads tokens until the top-level object closes: the opening brace is skipped, and
			// any other token is taken as a key whose value the per-key parser consumes.
			while( true )
			{
				TALVORA.Common.Json.Token	__token = __reader.GetToken();
				if( __token.type == TALVORA.Common.Json.Token.Type.ObjectBegin )	continue;
				if( __token.type == TALVORA.Common.Json.Token.Type.ObjectEnd )	break;
				__parseResponse( __token.GetString(), __reader );
			}
		}

		//-------------------------------------------------------------------------
		/**
		*/
		protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
		{
			switch( __key )
			{
			case "helpers":
				{
					TALVORA.Common.Json.Token	__token = __reader.GetToken();
					// An ArrayEnd or Error token where the array should open leaves helpers at
					// null, not an empty array.
					if( __token.type == TALVORA.Common.Json.Token.Type.ArrayEnd )
					{
						; break;
					}
					if( __token.type == TALVORA.Common.Json.Token.Type.Error )
					{
						; break;
					}
					if( __token.type == TALVORA.Common.Json.Token.Type.ArrayBegin )
					{
						System.Collections.Generic.List<SCHelper>	__list = new System.Collections.Generic.List<SCHelper>();
						while( true )
						{
							__token = __reader.GetToken();
							if( __token.type == TALVORA.Common.Json.Token.Type.ArrayEnd )	break;
							if( __token.type == TALVORA.Common.Json.Token.Type.Error )	break;
							// A JSON null entry keeps its slot as a null element, so [obj, null]
							// gives a two-element array.
							if( __token.type == TALVORA.Common.Json.Token.Type.Null )
							{
								__list.Add( null );
								continue;
							}
							__list.Add( new SCHelper(__reader) );
						}
						this.helpers = __list.ToArray();
					}
				}
				break;

			case "helper_max":
				this.helper_max = __reader.GetToken().Int;
				break;

			default:
				base.__parseResponse( __key, __reader );
				break;
			}
		}
	}
}
