/*
 * Sends a user rename call to the "sim" server and reads its JSON reply. Create runs a private
 * constructor whose Setting fills in the connection settings and registers the request with the
 * manager. SetupField adds name as the only field, and Parse builds a UserRenameResponse and
 * copies its result code and message onto the request.
 */
using UnityEngine;
using System;

namespace Peltevex.Http.User
{
////ユーザー名変更
public class UserRenameRequest : TALVORA.Http.Request
{
	public string name;
	protected override void SetupField( TALVORA.Http.Connection __hc )
	{
		__hc.AddField( "name", name );
	}
	
	private UserRenameRequest() { Setting(); }
	
	private UserRenameRequest( string name ) { this.name=name; Setting(); }
	
	private void Setting()
    {
        Url				    = "UserRename.do";
        Server				= TALVORA.Http.Manager.ServerRoot["sim"];
        UserAgent			= TALVORA.Http.Manager.UserAgent["sim"];
        EncryptKey			= TALVORA.Http.Manager.AccountEncryptKey;
        TimeoutTime		    = 5.0f;
        IsPostMethod		= false;

		// Registration happens during construction, so each Create call queues a request at once.
		// With the no-argument Create, name stays null unless it is assigned afterward.
		TALVORA.Http.Manager.Add( this );
	}
	
	public static UserRenameRequest Create()
	{
		return new UserRenameRequest();
	}
	
	public static UserRenameRequest Create( string name )
	{
		return new UserRenameRequest( name );
	}
	
	protected override TALVORA.Http.Response Parse( string __text )
	{
		var __reader = new TALVORA.Common.Json.Reader( __text );
		UserRenameResponse __result = new UserRenameResponse( __reader );
		
		ResCode = __result.res_code;
		ErrMsg = __result.msg;
		return __result;

	}

}

public class UserRenameResponse : TALVORA.Http.Response
{
	
	
	public UserRenameResponse( TALVORA.Common.Json.Reader __reader )
	{
		if( __reader == null ) return;
		while( true )
		{
			var __token = __reader.GetToken();
			if( __token.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) { continue; }
			if( __token.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) { break; }
			// Every token other than an object brace is taken as a key. This class handles no keys
			// itself, so each one goes to the base parser.
			__parseResponse( __token.GetString(), __reader );
			continue;
		};
	}
	
	protected override void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader )
	{
		switch( __key )
		{

		default: base.__parseResponse( __key, __reader ); break;
		}
	}
}
}
