/*
 * Parses the result of a box action: an int result code, one Prize.SCPrize reward built on the
 * shared reader, and dp_dmg_per, with unknown keys skipped.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialBoxResult {
	public int result;
	public Peltevex.Http.Prize.SCPrize reward;
	public int dp_dmg_per;


	public SCSocialBoxResult() {
	}
	public SCSocialBoxResult( TALVORA.Common.Json.Reader __reader ) {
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
		case "result":
			this.result = __reader.GetToken().Int;
			break;
		case "reward":
			// The reward object is consumed by the SCPrize constructor before control returns to
			// this object's key loop.
			this.reward = new Peltevex.Http.Prize.SCPrize( __reader );
			break;
		case "dp_dmg_per":
			this.dp_dmg_per = __reader.GetToken().Int;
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
