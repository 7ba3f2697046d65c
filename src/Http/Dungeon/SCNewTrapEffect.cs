/*
 * Reads a trap-effect object (type, end_time, desc) from the JSON reader, field by field through
 * __parseResponse, until its ObjectEnd.
 */
namespace Peltevex.Http.Dungeon {

public class SCNewTrapEffect {
	public int type;
	public long end_time;
	public string desc;


	public SCNewTrapEffect() {
	}
	public SCNewTrapEffect( TALVORA.Common.Json.Reader __reader ) {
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
		case "type":
			this.type = __reader.GetToken().Int;
			break;
		// end_time is read with Long rather than Int, so values outside the 32-bit range are kept
		// whole.
		case "end_time":
			this.end_time = __reader.GetToken().Long;
			break;
		case "desc":
			this.desc = __reader.GetToken().String;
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
