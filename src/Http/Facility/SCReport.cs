/*
 * Holds a resource report: a long timestamp and three SCReportItem arrays under "mgs", "mcs" and
 * "aps". The constructor walks the object's keys. Each array is read by its own copy of the same
 * loop, and unknown keys are skipped so the reader stays on the next key.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Facility
{

public class SCReport 
{
	public long date_ts; // 再計算日時
	public SCReportItem[] mgs; // 生産情報
	public SCReportItem[] mcs; // 消費情報
	public SCReportItem[] aps; // ｷｬﾗﾎﾟｽ
	public SCReport()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCReport(TALVORA.Common.Json.Reader __reader)
	{
		// A null reader leaves date_ts 0 and all three arrays null.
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
		    case "date_ts":
			this.date_ts = __reader.GetToken().Long;
			break;

		    case "mgs":
			// ArrayEnd or None after the key leaves mgs null. ArrayBegin starts element parsing.
			// Any other token, such as a JSON null, is consumed and ignored.
			var __token_mgs = __reader.GetToken();
			if (__token_mgs.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_mgs.type == Token.Type.None) { break; }
        	if (__token_mgs.type == Token.Type.ArrayBegin) {
	            var ___mgsList = new List<SCReportItem>();
	            // A Null element adds a null entry, and anything else hands the reader to
	            // SCReportItem. For example, [{"name":"a","num":3},null] gives two entries, the
	            // second one null.
	            for (;;)
	            {
	                __token_mgs = __reader.GetToken();
	                if (__token_mgs.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_mgs.type == Token.Type.None) {
	                    break;
	                } else if (__token_mgs.type == Token.Type.Null) {
	                    ___mgsList.Add(null);
	                } else {
	                    ___mgsList.Add(new SCReportItem(__reader));	/// get as typename object}
	                }
	            }
	
	            // An empty array [] yields a zero-length array rather than null.
	            this.mgs = ___mgsList.ToArray();
			}
			break;

		    case "mcs":
			// The same rules as mgs, with a separate list, so the three arrays never share
			// entries.
			var __token_mcs = __reader.GetToken();
			if (__token_mcs.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_mcs.type == Token.Type.None) { break; }
        	if (__token_mcs.type == Token.Type.ArrayBegin) {
	            var ___mcsList = new List<SCReportItem>();
	            for (;;)
	            {
	                __token_mcs = __reader.GetToken();
	                if (__token_mcs.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_mcs.type == Token.Type.None) {
	                    break;
	                } else if (__token_mcs.type == Token.Type.Null) {
	                    ___mcsList.Add(null);
	                } else {
	                    ___mcsList.Add(new SCReportItem(__reader));	/// get as typename object}
	                }
	            }
	
	            this.mcs = ___mcsList.ToArray();
			}
			break;

		    case "aps":
			// The same rules again, filling aps.
			var __token_aps = __reader.GetToken();
			if (__token_aps.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_aps.type == Token.Type.None) { break; }
        	if (__token_aps.type == Token.Type.ArrayBegin) {
	            var ___apsList = new List<SCReportItem>();
	            for (;;)
	            {
	                __token_aps = __reader.GetToken();
	                if (__token_aps.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_aps.type == Token.Type.None) {
	                    break;
	                } else if (__token_aps.type == Token.Type.Null) {
	                    ___apsList.Add(null);
	                } else {
	                    ___apsList.Add(new SCReportItem(__reader));	/// get as typename object}
	                }
	            }
	
	            this.aps = ___apsList.ToArray();
			}
			break;

		    default:
			__reader.SkipValue();
			break;
		}
	}

}


}// Http
