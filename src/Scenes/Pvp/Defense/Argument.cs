/*
 * Holds the data passed into the Pvp defense formation scene and sends its two server requests. At
 * construction, Argument copies the summoner uniq and the devil ids of parties[0], for later
 * comparison. Each Connect method wraps Game.Connect.Request: when Game.Pvp.Utility.IsTransToMap
 * accepts the result code, the callback is dropped; otherwise the reply, cast to the expected
 * type, goes to the callback along with the code.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.uGUI;
using TALVORA.Scene;
using TALVORA.Text;
using TALVORA.Touch;

namespace Peltevex.Scenes.Pvp.Defense
{
    public class Argument
    {
        public Http.User.SCUser player;
        public Http.Summoner.SCSummoner[] summoners;
        public Http.Party.SCParty[] parties;
        public Http.Tutorial.SCInGameTutorial igt;

        /// <summary>
        /// 編成画面へ変更前の召喚士UNGUID
        /// </summary>
        public long org_summoner_uniq;

        /// <summary>
        /// 編成画面へ変更前の悪魔配列
        /// </summary>
        public long[] org_devils;

        /// <summary>
        /// -1 until the caller stores the scroll position to return to.
        /// </summary>
        public float normalizePos = -1;

        /// <summary>
        /// The Pvp tab, stored as an int by the caller.
        /// </summary>
        public int type;

        public Argument(Http.User.SCUser player, Http.Summoner.SCSummoner[] summoners, Http.Party.SCParty[] parties, Http.Tutorial.SCInGameTutorial igt)
        {
            this.player = player;
            this.summoners = summoners;
            this.parties = parties;
            this.igt = igt;

            SetOriginalParty(summoners, parties);
        }

        /// <summary>
        /// 画面内機能で扱う召喚士や編成の初期化を行う
        /// </summary>
        void SetOriginalParty(Http.Summoner.SCSummoner[] summoners, Http.Party.SCParty[] parties)
        {
            // Looks for the summoner whose id matches parties[0].summoner. If there is none,
            // org_summoner_uniq keeps its default of 0.
            var summoner = Array.Find(summoners, (T) =>
            {
                return T.id == parties[0].summoner;
            });

            if (summoner != null)
            {
                this.org_summoner_uniq = summoner.uniq;
            }

            var party = parties[0];
            // Copies the ids into a separate array, so later edits to party.currentDevils do not
            // change this snapshot.
            org_devils = new long[party.currentDevils.Length];
            for (int ii = 0; ii < party.currentDevils.Length; ii++)
            {
                this.org_devils[ii] = party.currentDevils[ii];
            }
        }
    }

    //-------------------------------------------------------
    public class Connect
    {
        public Connect()
        {
        }

        /// <summary>
        /// 守備編成設定リクエスト
        /// </summary>
        public void RequestPvpDefensePartySet(long summoner_uniq, long[] devils, Action<Http.Pvp.PvpDefensePartySetResponse, int> callback)
        {
            Game.Connect.Request(Http.Pvp.PvpDefensePartySetRequest.Create(summoner_uniq, devils), (_res, _res_code, _error_msg) =>
            {
                // When this returns true for the result code, the callback is never invoked.
                if (Game.Pvp.Utility.IsTransToMap(_res_code, true))
                {
                    return;
                }

                // The cast gives null if the reply is of another type; the code is still passed
                // on.
                Http.Pvp.PvpDefensePartySetResponse _res_devil = _res as Http.Pvp.PvpDefensePartySetResponse;

                callback?.Invoke(_res_devil, _res_code);
            }, true);
        }

        /// <summary>
        /// パーティ編成リクエスト
        /// </summary>
        public void RequestParty(int quest_id, int gd_id, Action<Http.Party.PartyResponse, int> callback)
        {
            Game.Connect.Request(Http.Party.PartyRequest.Create(quest_id, 127, 0), (_res, _res_code, _error_msg) =>
            {
                if (Game.Pvp.Utility.IsTransToMap(_res_code, true))
                {
                    return;
                }

                Http.Party.PartyResponse _res_devil = _res as Http.Party.PartyResponse;

                callback?.Invoke(_res_devil, _res_code);
            }, true);
        }
    }
}
