/*
 * Parses one effect object inside SCMoonAge.eff, copying eff_id, eff_param and eff_desc from the
 * shared JSON reader and skipping any other key's value.
 */
namespace Peltevex.Http.Dungeon {

public class SCMoonEffect {
	public int eff_id;
	public int eff_param;
	public string eff_desc;


	public SCMoonEffect() {
	}
	public SCMoonEffect( TALVORA.Common.Json.Reader __reader ) {
		if( __reader == null ) return;

		while( true ) {
			TALVORA.Common.Json.Token t = __reader.GetToken();
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectBegin ) continue;
			if( t.type == TALVORA.Common.Json.Token.Type.ObjectEnd ) break;
			__parseResponse( t.GetString(), __reader );
		}
	}

	/// <summary>
	/// Each known case reads a single value token; a key missing from the response leaves its field
	/// at 0 or null.
	/// </summary>
	protected virtual void __parseResponse( string __key, TALVORA.Common.Json.Reader __reader ) {
		switch( __key ) {
		case "eff_id":
			this.eff_id = __reader.GetToken().Int;
			break;
		case "eff_param":
			this.eff_param = __reader.GetToken().Int;
			break;
		case "eff_desc":
			this.eff_desc = __reader.GetToken().String;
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
