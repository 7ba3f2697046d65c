/*
 * Builds an SCMoonAge, one entry of SCMoon.ages, from the shared JSON reader; __parseResponse
 * reads num, desc and sec directly and fills eff by calling the SCMoonEffect reader constructor
 * once per array element.
 */
namespace Peltevex.Http.Dungeon {

public class SCMoonAge {
	public int num;
	public string desc;
	public int sec;
	public Peltevex.Http.Dungeon.SCMoonEffect[] eff;


	public SCMoonAge() {
	}
	/// <summary>
	/// Returns right after reading the matching ObjectEnd, which lets the ages loop in SCMoon go on
	/// with the next element token.
	/// </summary>
	public SCMoonAge( TALVORA.Common.Json.Reader __reader ) {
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
		case "num":
			this.num = __reader.GetToken().Int;
			break;
		case "desc":
			this.desc = __reader.GetToken().String;
			break;
		case "sec":
			this.sec = __reader.GetToken().Int;
			break;
		case "eff":
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<Peltevex.Http.Dungeon.SCMoonEffect> list = new System.Collections.Generic.List<Peltevex.Http.Dungeon.SCMoonEffect>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						// A JSON null element is kept as a null entry, so eff indexes match the
						// array positions in the response.
						if( t.type == TALVORA.Common.Json.Token.Type.Null ) {
							list.Add( null );
							continue;
						}
						
						list.Add( new Peltevex.Http.Dungeon.SCMoonEffect( __reader ) );
					}
					this.eff = list.ToArray();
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
