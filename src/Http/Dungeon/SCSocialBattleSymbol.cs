/*
 * Reads a pos and devil_id pair from one JSON object; both are ints, and an absent key leaves 0.
 */
namespace Peltevex.Http.Dungeon {

public class SCSocialBattleSymbol {
	public int pos;
	public int devil_id;


	public SCSocialBattleSymbol() {
	}
	/// <summary>
	/// A null reader returns an object with both fields 0; otherwise tokens are read until the
	/// object's ObjectEnd.
	/// </summary>
	public SCSocialBattleSymbol( TALVORA.Common.Json.Reader __reader ) {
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
		case "devil_id":
			this.devil_id = __reader.GetToken().Int;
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
