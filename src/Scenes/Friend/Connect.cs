/*
 * Sends the friend-related server requests: list, accept, refuse, delete, offer, cancel offer and
 * search. Each response is cast to its expected type and passed to the caller's callback.
 */
using System;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Utility;
using Peltevex.Http.Friend;
using Peltevex.Game;

namespace Peltevex.Scenes.Friend {
	public class Connect {

		/// <summary>
		/// Only RequestFriend sets this, and it sets it after the callback has run. A callback
		/// reading it therefore sees the result of the previous request.
		/// </summary>
		public bool error;

		public void RequestFriend(Action<FriendResponse> callback) {
			Game.Connect.Request(FriendRequest.Create(), (_res, _res_code, _error_msg) => {
				// The as cast yields null when the response is missing or of another type, and
				// that null is still passed to the callback.
				var res = _res as FriendResponse;
				if (callback != null) {
					callback(res);
				}
				this.error = (_res_code != 0);
			}, true);
		}

		public void RequestAcceptFriend(int user_id, Action<FriendAcceptResponse> callback) {
			Game.Connect.Request(FriendAcceptRequest.Create(user_id), (_res, _res_code, _error_msg) => {
				// The result code and error message are ignored here, so the callback has to
				// handle a null response itself.
				var res = _res as FriendAcceptResponse;
				if (callback != null) {
					callback(res);
				}
			}, true);
		}

		public void RequestRefuseFriend(int user_id, Action<FriendRefuseResponse> callback) {
			Game.Connect.Request(FriendRefuseRequest.Create(user_id), (_res, _res_code, _error_msg) => {
				var res = _res as FriendRefuseResponse;
				if (callback != null) {
					callback(res);
				}
			}, true);
		}

		public void RequestDeleteFriend(int user_id, Action<FriendDeleteResponse> callback) {
			Game.Connect.Request(FriendDeleteRequest.Create(user_id), (_res, _res_code, _error_msg) => {
				var res = _res as FriendDeleteResponse;
				if (callback != null) {
					callback(res);
				}
			}, true);
		}

		public void RequestFriendOffer(int user_id, int route, Action<FriendOfferResponse> callback) {
			// route is forwarded unchanged to FriendOfferRequest.Create together with the target
			// user.
			Game.Connect.Request(FriendOfferRequest.Create(user_id, route), (_res, _res_code, _error_msg) => {
				var res = _res as FriendOfferResponse;
				if (callback != null) {
					callback(res);
				}
			}, true);
		}

		public void RequestDeleteFriendOffer(int user_id, Action<FriendOfferDeleteResponse> callback) {
			Game.Connect.Request(FriendOfferDeleteRequest.Create(user_id), (_res, _res_code, _error_msg) => {
				var res = _res as FriendOfferDeleteResponse;
				if (callback != null) {
					callback(res);
				}
			}, true);
		}

		public void RequestSearchFriend(string fid, Action<FriendSearchResponse> callback) {
			// The fid string is passed as is, with no empty or format check before the request.
			Game.Connect.Request(FriendSearchRequest.Create(fid), (_res, _res_code, _error_msg) => {
				var res = _res as FriendSearchResponse;
				if (callback != null) {
					callback(res);
				}
			}, true);
		}

	}
}
