/*
 * Sends the magatama server requests. Each method builds a request object and passes it to
 * Peltevex.Game.Connect.Request. Every method except RequestMagatamaChecked supplies a callback
 * that casts the untyped response to its specific type and forwards it with the result code,
 * dropping the error message. RequestMagatama also records in error whether its latest reply
 * failed. RequestMagatamaChecked passes no callback, so its reply is not handled here.
 */
using Ionic.Zlib;
using TALVORA.Http;
using TALVORA.uGUI;
using System;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama
{
    public class Connect
    {
        /// <summary>
        /// Set only by RequestMagatama: true when the last fetch returned a non-zero result code,
        /// false otherwise.
        /// </summary>
        public bool error;

        public Connect()
        {
        }

        public void RequestMagatama(Action<MagatamaResponse, int> callback, bool is_equip = false)
        {
            // The equip flag is sent as an integer, 1 for true and 0 for false.
            Peltevex.Game.Connect.Request(MagatamaRequest.Create(is_equip ? 1 : 0), (_res, _res_code, _error_msg) =>
            {
                error = (_res_code != 0);
                callback((MagatamaResponse)_res, _res_code);
            }, true, false, false);
        }

        public void RequestMagatamaChecked(long[] used_maga)
        {
            // Fire-and-forget: with a null callback nobody observes the result, and the first flag
            // is false here unlike the other requests.
            Peltevex.Game.Connect.Request(MagatamaCheckedRequest.Create(used_maga), null, false, false, false);
        }

        public void RequestMagatamaEnhance(SCMagatama maga, long devil_uniq, Action<MagatamaEnhanceResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(MagatamaEnhanceRequest.Create(maga.uniq, devil_uniq), (_res, _res_code, _error_msg) =>
            {
                callback((MagatamaEnhanceResponse)_res, _res_code);
            }, true, false, false);
        }

        public void RequestMagatamaSell(SCMagatama[] maga, Action<MagatamaSellResponse, int> callback)
        {
            // Only the uniq ids are sent, one per magatama in the same order; an empty array sends
            // an empty list.
            long[] maga_list = new long[maga.Length];
            for (int i = 0; i < maga.Length; i++) maga_list[i] = maga[i].uniq;
            Peltevex.Game.Connect.Request(MagatamaSellRequest.Create(maga_list, 0), (_res, _res_code, _error_msg) =>
            {
                callback((MagatamaSellResponse)_res, _res_code);
            }, true, false, false);
        }

        public void RequestMagatamaSet(SCDevil devil, SCMagatama maga, Action<MagatamaSetResponse, int> callback)
        {
            // The slot comes from the magatama's own part, so the caller picks the slot by picking
            // the magatama.
            Peltevex.Game.Connect.Request(MagatamaSetRequest.Create(devil.uniq, maga.part, maga.uniq), (_res, _res_code, _error_msg) =>
            {
                callback((MagatamaSetResponse)_res, _res_code);
            }, true, false, false);
        }

        public void RequestMagatamaRemove(long devil_uniq, int part, Action<MagatamaRemoveResponse, int> callback)
        {
            Peltevex.Game.Connect.Request(MagatamaRemoveRequest.Create(devil_uniq, part), (_res, _res_code, _error_msg) =>
            {
                callback((MagatamaRemoveResponse)_res, _res_code);
            }, true, false, false);
        }
    }
} // namespace Peltevex.Scenes.Magatama
