/*
 * Parses the playbit reward reply by walking the top-level JSON object key by key. __parseResponse
 * reads reward_id as an int, info_msg as a string and already_acquired as a bool, and leaves any
 * other key to the base response.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Playbit
{
	//! @brief ｐｌａｙｂｉｔプロモーション補償請求レスポンス [/playbit/PlaybitReward.do]
	public class PlaybitRewardResponse : TALVORA.Http.Response
	{
		// アイテムid
		public int reward_id;
		// 情報メッセージ
		public string info_msg;
		// 補償取得済みフラグ
		public bool already_acquired;
		public PlaybitRewardResponse(TALVORA.Common.Json.Reader __reader)
		{ 
			#region 簡易パース
			// A null reader leaves reward_id 0, info_msg null and already_acquired false.
			if(__reader == null)
			{
				return;
			}

			while(true)
			{
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)/* '{' */
				{
					continue;
				}
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)/* '}' */
				{
					break;
				}
				string key = token.GetString();
				__parseResponse(key, __reader);
			}
			#endregion
		}
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) 
		{
			switch (__key)
			{
				case "reward_id":
					reward_id = __reader.GetToken().Int;
					break;
				case "info_msg":
					info_msg = __reader.GetToken().String;
					break;
				case "already_acquired":
					// Keys absent from the reply keep their defaults, so a missing
					// already_acquired reads as false.
					already_acquired = __reader.GetToken().Bool;
					break;
				default:
					base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
