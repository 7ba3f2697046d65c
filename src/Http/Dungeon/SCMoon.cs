/*
 * Builds an SCMoon from a TALVORA JSON token stream: the reader constructor consumes tokens up to
 * the closing brace and passes each key to __parseResponse, which reads that key's value. Elements
 * of ages are parsed by the SCMoonAge reader constructor on the same reader, so each parser must
 * leave the stream just past its own value.
 */
namespace Peltevex.Http.Dungeon {

public class SCMoon {
	public int cur;
	public int max;
	public int next;
	public long next_change_ts;
	public Peltevex.Http.Dungeon.SCMoonAge[] ages;


	public SCMoon() {
	}
	/// <summary>
	/// A null reader leaves every field at its default; keys not listed in __parseResponse have
	/// their value passed to SkipValue.
	/// </summary>
	public SCMoon( TALVORA.Common.Json.Reader __reader ) {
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
		case "cur":
			this.cur = __reader.GetToken().Int;
			break;
		case "max":
			this.max = __reader.GetToken().Int;
			break;
		case "next":
			this.next = __reader.GetToken().Int;
			break;
		case "next_change_ts":
			this.next_change_ts = __reader.GetToken().Long;
			break;
		case "ages":
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				// If ages is not an array (for example a JSON null), only that one token is read
				// and ages keeps its previous value; an empty array [] gives a zero-length array,
				// not null.
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<Peltevex.Http.Dungeon.SCMoonAge> list = new System.Collections.Generic.List<Peltevex.Http.Dungeon.SCMoonAge>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.Null ) {
							list.Add( null );
							continue;
						}
						
						list.Add( new Peltevex.Http.Dungeon.SCMoonAge( __reader ) );
					}
					this.ages = list.ToArray();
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
