/*
 * Parses a news entry with priority, floor, text and gk_devil_id and gk_state values from the JSON
 * reader; the constructor's loop hands each key to __parseResponse, and keys it does not list are
 * passed over with SkipValue.
 */
namespace Peltevex.Http.Dungeon {

public class SCNews {
	public int priority;
	public int floor;
	public string news;
	public int gk_devil_id;
	public int gk_state;


	public SCNews() {
	}
	public SCNews( TALVORA.Common.Json.Reader __reader ) {
		if( __reader == null ) return;

		while( true ) {
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) continue;
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) break;
			__parseResponse( t.GetString(), __reader );
		}
	}

	/// <summary>
	/// Fields whose key is absent keep their defaults, so an entry without gk_state reads as 0.
	/// </summary>
	protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader ) {
		switch( __key ) {
		case "priority":
			this.priority = __reader.GetToken().Int;
			break;
		case "floor":
			this.floor = __reader.GetToken().Int;
			break;
		case "news":
			this.news = __reader.GetToken().String;
			break;
		case "gk_devil_id":
			this.gk_devil_id = __reader.GetToken().Int;
			break;
		case "gk_state":
			this.gk_state = __reader.GetToken().Int;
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
