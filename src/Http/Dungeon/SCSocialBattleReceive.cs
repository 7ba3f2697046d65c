/*
 * Parses a received social battle: the user object via the SCSocialUser reader constructor and
 * dvl_uniq as a 64-bit value, skipping other keys.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialBattleReceive {
	public Peltevex.Http.Dungeon.SCSocialUser user;
	public long dvl_uniq;


	public SCSocialBattleReceive() {
	}
	public SCSocialBattleReceive( TALVORA.Common.Json.Reader __reader ) {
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
			this.user = new Peltevex.Http.Dungeon.SCSocialUser( __reader );
			break;
		// dvl_uniq is read with Long, unlike the int dvl_id in SCSocialBattleInfo, so it holds
		// 64-bit values.
		case "dvl_uniq":
			this.dvl_uniq = __reader.GetToken().Long;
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
