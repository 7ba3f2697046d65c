/*
 * Fills desc, end_time, key_now and key_max from one JSON object; the constructor loop ends at
 * ObjectEnd and __parseResponse reads the value for each recognized key.
 */
namespace Peltevex.Http.Dungeon {

public class SCNewTrapInfo {
	public string desc;
	public long end_time;
	public int key_now;
	public int key_max;


	public SCNewTrapInfo() {
	}
	/// <summary>
	/// A null reader constructs an object with every field at its default: desc null and all
	/// numbers 0.
	/// </summary>
	public SCNewTrapInfo( TALVORA.Common.Json.Reader __reader ) {
		if( __reader == null ) return;

		while( true ) {
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) continue;
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) break;
			__parseResponse( t.GetString(), __reader );
		}
	}

	protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader ) {
		switch( __key ) {
		case "desc":
			this.desc = __reader.GetToken().String;
			break;
		case "end_time":
			this.end_time = __reader.GetToken().Long;
			break;
		case "key_now":
			this.key_now = __reader.GetToken().Int;
			break;
		case "key_max":
			this.key_max = __reader.GetToken().Int;
			break;
		default:
			{
				__reader.SkipValue();
			}
			break;
		}
	}
}

}
