/*
 * Parses another player's profile: identity, rank, level and experience values, an int array of
 * devils, a party of Devil.SCDevil objects, and leader values. The constructor loop passes each
 * key to __parseResponse; party elements are built by the SCDevil reader constructor on the same
 * reader, so the stream advances through each nested object. SCSocialBattleInfo and
 * SCSocialBattleReceive call this constructor for their user field.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialUser {
	public int user_id;
	public string name;
	public int summoner_id;
	public string rank;
	public string rank_name;
	public int user_lv;
	public bool is_friend;
	public int exp;
	public int now_lv_exp;
	public int next_lv_exp;
	public int[] devils;
	public Peltevex.Http.Devil.SCDevil[] party;
	public int leader_id;
	public int leader_lv;
	public int leader_rare;

	private static System.Collections.Generic.Dictionary<string, int> crk;

	public SCSocialUser() {
	}
	public SCSocialUser( TALVORA.Common.Json.Reader __reader ) {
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
		case "user_id":
			this.user_id = __reader.GetToken().Int;
			break;
		case "name":
			this.name = __reader.GetToken().String;
			break;
		case "summoner_id":
			this.summoner_id = __reader.GetToken().Int;
			break;
		case "rank":
			this.rank = __reader.GetToken().String;
			break;
		case "rank_name":
			this.rank_name = __reader.GetToken().String;
			break;
		case "user_lv":
			this.user_lv = __reader.GetToken().Int;
			break;
		case "is_friend":
			// is_friend uses the token's Bool accessor; an absent key leaves false.
			this.is_friend = __reader.GetToken().Bool;
			break;
		case "exp":
			this.exp = __reader.GetToken().Int;
			break;
		// exp, now_lv_exp and next_lv_exp are three independent ints read from the response;
		// nothing here derives one from the others.
		case "now_lv_exp":
			this.now_lv_exp = __reader.GetToken().Int;
			break;
		case "next_lv_exp":
			this.next_lv_exp = __reader.GetToken().Int;
			break;
		case "devils":
			{
				// devils and party share one shape: a non-array value is a single token and leaves
				// the field unchanged, while [] gives an empty array.
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						// Int elements have no Null case: every token before ArrayEnd or None is
						// added through Int.
						list.Add( t.Int );
					}
					this.devils = list.ToArray();
				}
			}
			break;
		case "party":
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil> list = new System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						// A JSON null party slot stays as a null SCDevil entry, keeping slot
						// positions aligned with the response.
						if( t.type == TALVORA.Common.Json.Token.Type.Null ) {
							list.Add( null );
							continue;
						}
						
						list.Add( new Peltevex.Http.Devil.SCDevil( __reader ) );
					}
					this.party = list.ToArray();
				}
			}
			break;
		case "leader_id":
			this.leader_id = __reader.GetToken().Int;
			break;
		case "leader_lv":
			this.leader_lv = __reader.GetToken().Int;
			break;
		case "leader_rare":
			this.leader_rare = __reader.GetToken().Int;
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
