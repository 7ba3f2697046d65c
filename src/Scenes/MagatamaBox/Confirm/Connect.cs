/*
 * Wraps two server requests, item use and present receipt, each built from ids plus part and
 * series. Each passes the typed response to the caller's callback. After each response it records
 * in error whether the result code was non-zero.
 */
namespace Peltevex.Scenes.MagatamaBox.Confirm
{
    using Http.Item;
	using Http.Present;
    using System;

    /// <summary>
    /// ネットワークデータアクセス.
    /// </summary>
    public class Connect
    {
		/// <summary>
		/// 通信エラー.
		/// </summary>
		public bool error = false;
		
        /// <summary>
        /// アイテム使うの通信.
        /// </summary>
        /// <param name="id">ID.</param>
        /// <param name="num">使用数.</param>
        /// <param name="parts_id">パーツ.</param>
        /// <param name="series_id">シリーズ.</param>
        /// <param name="callback">コールバック</param>
        public void RequestItemUse(int id, int num, int parts_id, int series_id, Action<ItemUseResponse> callback)
        {
            Game.Connect.Request(ItemUseRequest.Create(id, num, parts_id, series_id), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
				// The as cast yields null when the response is not of the expected type, so the
				// callback may receive null.
				var res = _res as Http.Item.ItemUseResponse;

                if (callback != null)
                {
                    callback(res);
                }
				// error is updated only after the callback returns. Code inside the callback still
				// sees the previous request's value, so error must be read afterwards.
				error = false;
				if(_res_code != 0)
				{
					error = true;
				}
            }, true, false, false);
        }

		/// <summary>
        /// プレゼント受け取りの通信.
		/// </summary>
        /// <param name="presentId">プレゼントID.</param>
        /// <param name="type">タイプ.</param>
        /// <param name="parts_id">パーツ.</param>
        /// <param name="series_id">シリーズ.</param>
        /// <param name="callback">コールバック</param>
        public void RequestPresentRecv(long[] presentId, int type, int parts_id, int series_id, Action<PresentRecvResponse> callback)
        {
            Game.Connect.Request(PresentRecvRequest.Create(presentId, type, parts_id, series_id), (TALVORA.Http.Response _res, int _res_code, string _error_msg) =>
            {
				var res = _res as Http.Present.PresentRecvResponse;

                if (callback != null)
                {
                    callback(res);
                }
				error = false;
				if(_res_code != 0)
				{
					error = true;
				}
            }, true, false, false);
        }
	}
}
