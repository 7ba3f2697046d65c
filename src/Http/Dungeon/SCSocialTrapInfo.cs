/*
 * Reads a trap description with type, res_lv and hp_dmg_per, all ints, from one JSON object
 * through the shared reader loop.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialTrapInfo {
	public int type;
	public int res_lv;
	public int hp_dmg_per;


	public SCSocialTrapInfo() {
	}
	public SCSocialTrapInfo( TALVORA.Common.Json.Reader __reader ) {
		if( __reader == null ) return;

		while( true ) {
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) continue;
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) break;
			__parseResponse( t.GetString(), __reader );
		}
	}

	/// <summary>
	/// Each of the three known keys reads a single token; any other key's value goes to SkipValue.
	/// </summary>
	protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader ) {
		switch( __key ) {
		case "type":
			this.type = __reader.GetToken().Int;
			break;
		case "res_lv":
			this.res_lv = __reader.GetToken().Int;
			break;
		case "hp_dmg_per":
			this.hp_dmg_per = __reader.GetToken().Int;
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
