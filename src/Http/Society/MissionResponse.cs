/*
 * Decodes the mission list reply: an array of SCSocietyMission entries plus an optional in-game
 * tutorial block. The constructor walks the reply object, and __parseResponse reads mission_list
 * and igt. Any other key goes to the base Response parser.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class MissionResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// ミッションリスト
        /// </summary>
        public SCSocietyMission[] mission_list;

        /// <summary>
        /// inGameチュートリアル
        /// </summary>
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;

        /// <summary>
        /// A null reader leaves mission_list and igt null; otherwise one object is read up to its
        /// ObjectEnd.
        /// </summary>
        public MissionResponse(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            for (;;)
            {
                Token __t = __reader.GetToken();
                if (__t.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (__t.type == Token.Type.ObjectEnd)
                {
                    break;
                }

                this.__parseResponse(__t.GetString(), __reader);
            }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                // A leading ArrayEnd or KEYEND, or any token other than ArrayBegin, leaves
                // mission_list null after consuming only that token. [] yields an empty array.
                case "mission_list":
                {
                    Token __t = __reader.GetToken();
                    if (__t.type == Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    if (__t.type == Token.Type.KEYEND)
                    {
                        break;
                    }
                    if (__t.type == Token.Type.ArrayBegin)
                    {
                        List<SCSocietyMission> __l = new List<SCSocietyMission>();
                        for (;;)
                        {
                            __t = __reader.GetToken();
                            if (__t.type == Token.Type.ArrayEnd)
                            {
                                break;
                            }
                            if (__t.type == Token.Type.KEYEND)
                            {
                                break;
                            }
                            // A null element is stored as a null entry, so callers walking
                            // mission_list must allow for null items.
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            // The element's opening token was already consumed by this loop;
                            // SCSocietyMission reads on from the reader up to the element's
                            // ObjectEnd.
                            __l.Add(new SCSocietyMission(__reader));
                        }
                        // Also assigned when the loop stops at KEYEND, holding the missions read
                        // so far.
                        this.mission_list = __l.ToArray();
                    }
                    break;
                }
                // SCInGameTutorial is built only when the igt key is present, so igt stays null
                // otherwise.
                case "igt":
                {
                    this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
                    break;
                }
                default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
