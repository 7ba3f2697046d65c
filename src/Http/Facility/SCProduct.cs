/*
 * Holds a facility's product settings read from JSON: an item id, an hourly rate, a cap and a
 * display minimum. SCFacility uses these to estimate stock and map status. Unknown keys are
 * skipped.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class SCProduct 
{
	public int item_id; // アイテムID
	public float resource_value; // 毎時当たりの生産量
	public int resource_max; // 最大生産量
	public int map_min_value; // マップ上に表示できる最小値
	public SCProduct()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCProduct(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader leaves every field 0, which SCFacility then reads as a 0 cap and a 0
		// minimum.
		if (__reader == null) { return; }

		for (;;)
		{
			var __token = __reader.GetToken();
			if (__token.type == Token.Type.ObjectBegin) { continue; }
			if (__token.type == Token.Type.ObjectEnd) { break; }
			__parseResponse( __token.GetString(), __reader);
		}
	}

	protected virtual void __parseResponse(string __key, Reader __reader)
	{
		switch (__key)
		{
		    case "item_id":
			this.item_id = __reader.GetToken().Int;
			break;

		    case "resource_value":
			// Read as a float, so fractional hourly rates are kept; SCFacility truncates only the
			// computed stock.
			this.resource_value = __reader.GetToken().Float;
			break;

		    case "resource_max":
			this.resource_max = __reader.GetToken().Int;
			break;

		    case "map_min_value":
			this.map_min_value = __reader.GetToken().Int;
			break;

		    default:
			__reader.SkipValue();
			break;
		}
	}

}


}// Http
