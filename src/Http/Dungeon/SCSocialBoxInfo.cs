/*
 * Parses a box description with two Prize.SCPrize values, jack and hit, plus key_count and
 * key_flag; prize objects are parsed in place by the SCPrize reader constructor on the shared
 * reader.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialBoxInfo {
	public Peltevex.Http.Prize.SCPrize jack;
	public Peltevex.Http.Prize.SCPrize hit;
	public int key_count;
	public uint key_flag;


	public SCSocialBoxInfo() {
	}
	public SCSocialBoxInfo( TALVORA.Common.Json.Reader __reader ) {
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
		case "jack":
			this.jack = new Peltevex.Http.Prize.SCPrize( __reader );
			break;
		case "hit":
			this.hit = new Peltevex.Http.Prize.SCPrize( __reader );
			break;
		case "key_count":
			this.key_count = __reader.GetToken().Int;
			break;
		case "key_flag":
			// key_flag is read as an unsigned 32-bit value with Uint, so a set top bit does not
			// make it negative.
			this.key_flag = __reader.GetToken().Uint;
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
