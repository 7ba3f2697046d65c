/*
 * Parses a stage with its name, an SCInfo, an array of SCFloorInfo and re_id, then offers derived
 * properties over floors. FloorMin and FloorMax scan every floor's num, and IsRaid reports whether
 * any floor has is_raid set; all three require floors to be non-null.
 */
namespace Peltevex.Http.Dungeon {

public class SCStage {
	public string name;
	public Peltevex.Http.Dungeon.SCInfo info;
	public Peltevex.Http.Dungeon.SCFloorInfo[] floors;
	public int re_id;


	public SCStage() {
	}
	public SCStage( TALVORA.Common.Json.Reader __reader ) {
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
		case "name":
			this.name = __reader.GetToken().String;
			break;
		case "info":
			this.info = new Peltevex.Http.Dungeon.SCInfo( __reader );
			break;
		case "floors":
			{
				TALVORA.Common.Json.Token t = __reader.GetToken();
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
				if( t.type == TALVORA.Common.Json.Token.Type.ArrayBegin ) {
					System.Collections.Generic.List<Peltevex.Http.Dungeon.SCFloorInfo> list = new System.Collections.Generic.List<Peltevex.Http.Dungeon.SCFloorInfo>();
					while( true ) {
						t = __reader.GetToken();
						if( t.type == TALVORA.Common.Json.Token.Type.ArrayEnd ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.None ) break;
						if( t.type == TALVORA.Common.Json.Token.Type.Null ) {
							list.Add( null );
							continue;
						}
						
						list.Add( new Peltevex.Http.Dungeon.SCFloorInfo( __reader ) );
					}
					this.floors = list.ToArray();
				}
			}
			break;
		case "re_id":
			this.re_id = __reader.GetToken().Int;
			break;
		default:
			{
				__reader.SkipValue();
			}
			break;
		}
	}

	public int FloorMin {
		get{
			// Starts at int.MaxValue so any floor lowers it; with zero floors the result is
			// int.MaxValue itself. Example: nums 3, 1, 2 give 1.
			int min = int.MaxValue;
			for( int i = 0 ; i < this.floors.Length ; ++i ) {
				if( this.floors[ i ].num < min ) min = this.floors[ i ].num;
			}
			return min;
		}
	}
	public int FloorMax {
		get{
			// Starts at int.MinValue, which is returned unchanged when floors is empty; nums 3, 1,
			// 2 give 3.
			int max = int.MinValue;
			for( int i = 0 ; i < this.floors.Length ; ++i ) {
				if( this.floors[ i ].num > max ) max = this.floors[ i ].num;
			}
			return max;
		}
	}
	public bool IsRaid {
		get{
			// Returns on the first raid floor found; an empty floors array gives false.
			for( int i = 0 ; i < this.floors.Length ; ++i ) {
				if( this.floors[ i ].is_raid ) return true;
			}
			return false;
		}
	}
}

}
