/*
 * Wraps the game's shared request call for the devil review screens: each method builds one
 * request from its arguments, sends it through Peltevex.Game.Connect.Request, casts the reply to
 * the matching response type and passes it to the caller's callback. Only the initial review fetch
 * records a result code, in the public error flag, which Scene reads later to skip its lifecycle
 * steps after a failed load. Scene creates one instance and passes it to Control, so both share
 * that flag.
 */
using UnityEngine;
using TALVORA.Http;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview {
    public class Connect {
        /// <summary>
        /// Only RequestDevilReview sets this; it stays false until that call returns a nonzero
        /// result code.
        /// </summary>
        public bool error = false;

        public Connect() {
        }

        public void RequestDevilReview(int devil_id, System.Action<DevilReviewResponse> callback) {
            Peltevex.Game.Connect.Request(
                DevilReviewRequest.Create(devil_id),
                (Response _res, int _res_code, string _error_msg) => {
                    // The cast yields null if the reply is missing or of another type, so the
                    // callback must handle null.
                    var res = _res as DevilReviewResponse;
                    error = false;
                    if (_res_code != 0) {
                        error = true;
                    }
                    if (null != callback) {
                        callback(res);
                    }
                }
            );
       }

        public void RequestDevilReviewSend(int devil_id, string msg, bool is_open, System.Action<DevilReviewSendResponse> callback) {
            Peltevex.Game.Connect.Request(
                DevilReviewSendRequest.Create(devil_id, msg, is_open ? 1 : 0),
                (Response _res, int _res_code, string _error_msg) => {
                    var res = _res as DevilReviewSendResponse;
                    if (null != callback) {
                        callback(res);
                    }
                }
            );
       }

        public void RequestDevilReviewLike(long msg_id, System.Action<DevilReviewLikeResponse> callback) {
            Peltevex.Game.Connect.Request(
                DevilReviewLikeRequest.Create(msg_id),
                (Response _res, int _res_code, string _error_msg) => {
                    var res = _res as DevilReviewLikeResponse;
                    if (null != callback) {
                        callback(res);
                    }
                }
            );
       }

        public void RequestDevilReviewDelete(long msg_id, System.Action<DevilReviewDeleteResponse> callback) {
            Peltevex.Game.Connect.Request(
                DevilReviewDeleteRequest.Create(msg_id),
                (Response _res, int _res_code, string _error_msg) => {
                    var res = _res as DevilReviewDeleteResponse;
                    if (null != callback) {
                        callback(res);
                    }
                }
            );
       }

        public void RequestDevilReviewInfo(long msg_id, System.Action<DevilReviewInfoResponse> callback) {
            Peltevex.Game.Connect.Request(
                DevilReviewInfoRequest.Create(msg_id),
                (Response _res, int _res_code, string _error_msg) => {
                    var res = _res as DevilReviewInfoResponse;
                    if (null != callback) {
                        callback(res);
                    }
                }
            );
       }
    }
}
