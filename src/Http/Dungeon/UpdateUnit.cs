/*
 * Reads a pos and unit pair from one JSON object, with unit taken as a 64-bit Long, through the
 * same key-by-key reader loop used across this namespace.
 */
namespace Peltevex.Http.Dungeon {

public class UpdateUnit {
	public int pos;
	public long unit;


	public UpdateUnit() {
	}
	/// <summary>
	/// A null reader leaves pos and unit at 0.
	/// </summary>
	public UpdateUnit( TALVORA.Common.Json.Reader __reader ) {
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
		case "pos":
			this.pos = __reader.GetToken().Int;
			break;
		case "unit":
			this.unit = __reader.GetToken().Long;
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
