/*
 * Sends the drama-end request. The selection entries are split into parallel id and select arrays,
 * and lnc_pts is laid alongside them: missing entries become 0 and extra ones are dropped. When
 * the response arrives, error reflects the response code and then onEnd is called.
 */
using System;
using TALVORA.Http;
using Peltevex.Http.Drama;

namespace Peltevex.Game.Drama
{
	/// <summary>
	/// ドラマ：コネクト
	/// </summary>
	public class Connect
	{
		/// <summary>
		/// Reset to false on every response and set to true when the result code is nonzero. It is
		/// valid to read once onEnd runs.
		/// </summary>
		public bool error = false;

		public void RequestDramaEnd(
			string pass_,
			SCSelect[] select_data,
			int[] lnc_pts,
			Action onEnd
		){
			int[] id = new int[select_data.Length];
			int[] select = new int[select_data.Length];
			int[] lnc_pt = new int[select_data.Length];
			for (int idx = 0; idx < select_data.Length; idx++)
			{
				id[idx] = select_data[idx].id;
				select[idx] = select_data[idx].select;
				// With 3 selections and lnc_pts of length 1, the points become {lnc_pts[0], 0, 0}.
				if (idx < lnc_pts.Length)
				{
					lnc_pt[idx] = lnc_pts[idx];
				}
				else
				{
					lnc_pt[idx] = 0;
				}
			}

			Game.Connect.Request(
				DramaEndRequest.Create(pass_, id, select, lnc_pt),
				(Response _res, int _res_code, string _error_msg) => {
					error = false;
				
					if (_res_code != 0)
					{
						error = true;
					}
					
					if (onEnd != null)
					{
						onEnd();
					}
				},
				true,
				false,
				false
			);
		}
	}
}
