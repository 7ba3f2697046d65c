/*
 * Parses the reward-claim reply. The constructor walks the top-level JSON object key by key, and
 * __parseResponse reads reward_id as an int and info_msg as a string, passing any other key to the
 * base response.
 */
using System;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace TALVORA.HttpRequest.Atom
{
	//! @brief ATOMアプリ誘致補償請求レスポンス [/atom/AtomReward.do]
	public class AtomRewardResponse : TALVORA.Http.Response
	{
		// アイテムid
		public int reward_id;
		// 情報メッセージ
		public string info_msg;
		public AtomRewardResponse(TALVORA.Common.Json.Reader __reader)
		{ 
			#region 簡易パース
			// With a null reader, reward_id stays 0 and info_msg stays null.
			if(__reader == null)
			{
				return;
			}

			while(true)
			{
				// Each pass reads a key token, and __parseResponse consumes its value before the
				// loop reads the next token.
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
				default:
					base.__parseResponse(__key, __reader);
				break;
			}
		}
	}
}
