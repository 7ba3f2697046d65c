/*
 * Parses a social battle entry: user is built by the SCSocialUser reader constructor, dvl_id is a
 * plain int, and reward is an array of Prize.SCPrize objects, each constructed on the same reader,
 * so nested parsers advance the shared token stream in place.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialBattleInfo {
	public Peltevex.Http.Dungeon.SCSocialUser user;
	public int dvl_id;
	public Peltevex.Http.Prize.SCPrize[] reward;


	public SCSocialBattleInfo() {
	}
	public SCSocialBattleInfo( TALVORA.Common.Json.Reader __reader ) {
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
		case "user":
			// The SCSocialUser constructor reads the whole user object through its ObjectEnd, so
			// the loop in this constructor resumes at the next key.
			this.user = new Peltevex.Http.Dungeon.SCSocialUser( __reader );
			break;
		case "dvl_id":
			this.dvl_id = __reader.GetToken().Int;
			break;
		case "reward":
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<Peltevex.Http.Prize.SCPrize> list = new System.Collections.Generic.List<Peltevex.Http.Prize.SCPrize>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						// JSON nulls in reward become null entries rather than being dropped, so
						// callers must null-check elements.
						if( t.type == TALVORA.Common.Json.Token.Type.Null ) {
							list.Add( null );
							continue;
						}
						
						list.Add( new Peltevex.Http.Prize.SCPrize( __reader ) );
					}
					this.reward = list.ToArray();
				}
			}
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
