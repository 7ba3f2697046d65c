/*
 * Decodes the reply to collecting a mission reward: the updated mission list, a drama path string,
 * and two arrays of newly opened stamp ids. The constructor walks the reply object key by key, and
 * __parseResponse builds each field. Object arrays go through SCSocietyMission's Reader
 * constructor, and the id arrays are read token by token as ints. Keys not handled here go to the
 * base Response parser.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    public class MissionReceiveResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// ミッションリスト
        /// </summary>
        public SCSocietyMission[] mission_list;

        /// <summary>
        /// ドラマパス
        /// </summary>
        public string drama_path;

        /// <summary>
        /// 開放されたミッションスタンプID
        /// </summary>
        public int[] opn_misison_smn_id;

        /// <summary>
        /// 開放されたクエストスタンプID
        /// </summary>
        public int[] opn_quest_smn_id;


        /// <summary>
        /// With a null reader every field stays null; otherwise one object is read up to its
        /// ObjectEnd.
        /// </summary>
        public MissionReceiveResponse(Reader __reader)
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
                // mission_list follows the same shape rules as the other array fields here. A
                // leading ArrayEnd or KEYEND, or any token other than ArrayBegin, leaves the field
                // null. [] gives an empty array.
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
                            // JSON null elements are kept as null entries, so the array's length
                            // and indexes match the server's list.
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            // SCSocietyMission reads the element's keys from the shared reader and
                            // skips any it does not know, so unknown mission keys do not disturb
                            // this loop.
                            __l.Add(new SCSocietyMission(__reader));
                        }
                        this.mission_list = __l.ToArray();
                    }
                    break;
                }
                // A single token read as String.
                case "drama_path":
                {
                    this.drama_path = __reader.GetToken().String;
                    break;
                }
                // The key is matched with the spelling opn_misison_smn_id, exactly as written
                // here. Only a value that starts with ArrayBegin is stored.
                case "opn_misison_smn_id":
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
                        List<int> __l = new List<int>();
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
                            // Every token before ArrayEnd or KEYEND is converted with Int; for
                            // example [3, 7] gives {3, 7}. Unlike the object arrays, this loop has
                            // no separate Null branch.
                            __l.Add(__t.Int);
                        }
                        // A list that ended on KEYEND still yields the ids read before it.
                        this.opn_misison_smn_id = __l.ToArray();
                    }
                    break;
                }
                // Parsed exactly like opn_misison_smn_id, using the same int-array rules.
                case "opn_quest_smn_id":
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
                        List<int> __l = new List<int>();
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
                            __l.Add(__t.Int);
                        }
                        this.opn_quest_smn_id = __l.ToArray();
                    }
                    break;
                }
                // Keys not listed above go to the base Response parser.
                default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
