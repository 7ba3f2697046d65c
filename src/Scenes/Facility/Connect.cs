/*
 * Wraps three facility server requests. Each one casts the generic response to its specific type
 * and hands it, with the result code, to an optional callback. The facility and tutorial-facility
 * requests also record in error whether the code was non-zero; the harvest request leaves error as
 * it was.
 */
using Peltevex.Http.Facility;
using Peltevex.Http.Tutorial;
using TALVORA.Common;
using TALVORA.Http;
using System;
using UnityEngine;
using Peltevex.Game;

namespace Peltevex.Scenes.Facility
{
    public class Connect
    {
        // -- フィールド変数 -- //
        public bool error;

        // -- ロジックメソッド -- //
        public void RequestFacility(Action<FacilityResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(FacilityRequest.Create(), delegate (Response _res, int _res_code, string _error_msg)
            {
                // The as-cast yields null when the response has another type, so callbacks must
                // accept a null response alongside the code.
                FacilityResponse response = _res as FacilityResponse;

                // Reset on every response, so error reflects only the latest facility or tutorial
                // request.
                error = false;
                if(_res_code != 0) error = true;

                if (callback != null)
                {
                    callback(response, _res_code);
                }
            });
        }

        public void RequestFacilityHarvest(int id, Action<FacilityHarvestResponse, int> callback)
        {
            // The harvest result is passed through unchanged; callers decide what a non-zero code
            // means.
            Peltevex.Game.Connect.Request(FacilityHarvestRequest.Create(id), delegate (Response _res, int _res_code, string _error_msg)
            {
                FacilityHarvestResponse response = _res as FacilityHarvestResponse;

                if (callback != null)
                {
                    callback(response, _res_code);
                }
            });
        }
        // チュートリアルのマスタデータリクエスト
        public void RequestTutorialFacility(Action<TutorialFacilityResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(TutorialFacilityRequest.Create(), delegate (Response _res, int _res_code, string _error_msg) {
                TutorialFacilityResponse response = _res as TutorialFacilityResponse;

                error = false;
                if (_res_code != 0) error = true;

                if (callback != null) {
                    callback(response, _res_code);
                }
            });
        }
    }
}
