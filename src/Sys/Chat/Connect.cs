/*
 * Wraps the four chat server calls. Each one builds a typed request and casts the generic response
 * to its own type before handing it to the caller. Every failure path reaches the caller's single
 * parameterless error action. Request attaches the shared handlers: on success it updates the
 * global wait time and server time, then reports code 0 with a null message.
 */
using System;
using UnityEngine;
using TALVORA.Http;
using TALVORA.Common;
using Peltevex.Http.Chat;
using Peltevex.Common;

namespace Peltevex.Sys.Chat
{
	public class Connect
	{
		// チャットエントリー
		public void RequestChatEntry(
			Action<ChatEntryResponse> callback,
			Action error
		)
		{
			Request(
				Peltevex.Http.Chat.ChatEntryRequest.Create(),
				(_res, _res_code, _error_msg) => {
					// `as` yields null on a type mismatch. ChatManager's Entry handler treats null
					// as a failure.
					var res = _res as ChatEntryResponse;
					if(callback != null) callback(res);
				},
				error,
				false);
		}


		// チャット開始
		public void RequestChatStart(
			string key,
			int channel,
			Action<ChatStartResponse> callback,
			Action error
		)
		{
			Request(
				Peltevex.Http.Chat.ChatStartRequest.Create(key, channel),
				(_res, _res_code, _error_msg) => {
					var res = _res as ChatStartResponse;
					if(callback != null) callback(res);
				},
				error);
		}

		// チャット送受信
		public void RequestChat(
			string category,
			int channel,
			string message,
			Action<ChatResponse> callback,
			Action error
		)
		{
			Request(
				Peltevex.Http.Chat.ChatRequest.Create(category, channel, message),
				(_res, _res_code, _error_msg) => {
					var res = _res as ChatResponse;
					if(callback != null) callback(res);
				},
				error,
				true);
		}

		public void RequestChatChannelChange(
			string category,
			int channel,
			Action<ChatChannelChangeResponse> callback,
			Action error
		)
		{
			Request(
				Peltevex.Http.Chat.ChatChannelChangeRequest.Create(category, channel),
				(_res, _res_code, _error_msg) => {
					var res = _res as ChatChannelChangeResponse;
					if(callback != null) callback(res);
				},
				error);
		}




		//-------------------------------------------
		// 以下は通信の共通処理
		//-------------------------------------------
		public static void Request(
			Request req,
			Action<Response, int, string> finished,
			Action onError = null,
			bool isDisableLog = false)
		{
			req.onSuccess += (_res)=>
			{
				// The server's client_wait is stored in the shared static field for all requests.
				TALVORA.Http.Request.waitTime = _res.client_wait;
				// A server_time of 0 is skipped.
				if (_res.server_time != 0) {
					TALVORA.Common.Time.Manager.AddResponseTime(_res.server_time, 0f);
				}
				if (finished != null) finished (_res, 0, null);
			};
			// The error code and message are discarded because onError takes no arguments.
			req.onError += (int res_code, string msg)=>
			{
				if (onError != null) onError ();
			};
			// One delegate serves the unavailable, client-error, timeout and abort events alike.
			Action<Request> err = (Request request)=>
			{
				if (onError != null) onError ();
			};
			req.onUnavailable += err;
			req.onClientError += err;
			req.onTimeout += err;
			req.onAbort += err;
		}
	}
}
