/*
 * Parses a raid battle target's name, hp and hp_max from one JSON object through the reader loop
 * and __parseResponse, skipping unrecognized keys.
 */
namespace Peltevex.Http.Dungeon {

public class SCRaidBattleInfo {
	public string name;
	public int hp;
	public int hp_max;


	public SCRaidBattleInfo() {
	}
	public SCRaidBattleInfo( TALVORA.Common.Json.Reader __reader ) {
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
		case "name":
			this.name = __reader.GetToken().String;
			break;
		// hp and hp_max are read separately; no relation between them is enforced here, and an
		// absent key leaves 0.
		case "hp":
			this.hp = __reader.GetToken().Int;
			break;
		case "hp_max":
			this.hp_max = __reader.GetToken().Int;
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
