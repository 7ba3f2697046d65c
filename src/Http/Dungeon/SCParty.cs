/*
 * Holds a summoner id and a list of devil ids, filled either from a JSON object or by copying from
 * Peltevex.Http.Party.SCParty. Transfer applies the copy constructor to a whole array, producing
 * one Dungeon.SCParty per source entry in the same order.
 */
namespace Peltevex.Http.Dungeon {

public class SCParty {
	public int summoner;
	public long[] devils;


	public SCParty() {
	}
	public SCParty( TALVORA.Common.Json.Reader __reader ) {
		if( __reader == null ) return;

		while( true ) {
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) continue;
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) break;
			__parseResponse( t.GetString(), __reader );
		}
	}
	/// <summary>
	/// Uses only from.data[0], so from.data must have at least one element; devils gets a new array
	/// holding that entry's values.
	/// </summary>
	public SCParty( Peltevex.Http.Party.SCParty from ) {
		this.summoner = from.summoner;
		this.devils = new long[ from.data[0].devils.Length ];
		System.Array.Copy( from.data[0].devils, this.devils, this.devils.Length );
	}

	protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader ) {
		switch( __key ) {
		case "summoner":
			this.summoner = __reader.GetToken().Int;
			break;
		case "devils":
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<long> list = new System.Collections.Generic.List<long>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						// Every token other than ArrayEnd or None is taken as a Long element.
						list.Add( t.Long );
					}
					this.devils = list.ToArray();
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

	/// <summary>
	/// from must be non-null; an empty input gives an empty result.
	/// </summary>
	public static Peltevex.Http.Dungeon.SCParty[] Transfer( Peltevex.Http.Party.SCParty[] from ) {
		Peltevex.Http.Dungeon.SCParty[] list = new Peltevex.Http.Dungeon.SCParty[ from.Length ];
		for( int i = 0 ; i < list.Length ; ++i ) {
			list[i] = new Peltevex.Http.Dungeon.SCParty( from[i] );
		}
		return list;
	}
}

}
