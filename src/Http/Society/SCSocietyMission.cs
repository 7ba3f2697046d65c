/*
 * Holds one society mission as sent by the server: ids, category and type codes, text, clear and
 * receive flags, step progress, an end time, a transition block, a stamp id and a prize list. The
 * Reader constructor walks one JSON object and feeds each key to __parseResponse. Keys it does not
 * know are skipped with SkipValue, so the reader stays aligned on the next key. The mission-list
 * responses and the mission-receive response all build their arrays from this type.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Society
{
    /// <summary>
    /// Unlike the other parsed types here, this class has no parsing base class, so __parseResponse
    /// itself must consume or skip every value.
    /// </summary>
    public class SCSocietyMission
    {
        /// <summary>
        /// ミッションID
        /// </summary>
        public int id;

        /// <summary>
        /// カテゴリ 1:ミッション 2:イベントミッション
        /// </summary>
        public int category;

        /// <summary>
        /// 成功報酬情報
        /// </summary>
        public Peltevex.Http.Prize.SCPrizeText[] prizes;

        /// <summary>
        /// 種別 1:図鑑 2:クエスト
        /// </summary>
        public int type;

        /// <summary>
        /// タイトル
        /// </summary>
        public string title;

        /// <summary>
        /// ミッションの表示文言
        /// </summary>
        public string desc;

        /// <summary>
        /// クリア状況 true:クリア済み false:未クリア
        /// </summary>
        public bool is_clear;

        /// <summary>
        /// もらっているかどうか true:もらっている false:もらっていない
        /// </summary>
        public bool is_received;

        /// <summary>
        /// NEWフラグ
        /// </summary>
        public bool is_new;

        /// <summary>
        /// ミッション終了時ステップ(カード枚数、クエスト数)
        /// </summary>
        public int end_step;

        /// <summary>
        /// ミッション進行時ステップ(カード枚数、クエスト数)
        /// </summary>
        public int now_step;

        /// <summary>
        /// イベント期間終了日時 イベントミッション時のみ利用
        /// </summary>
        public long end_ts;

        /// <summary>
        /// 遷移情報 未指定時は空
        /// </summary>
        public Peltevex.Http.Game.SCTransition trns;

        /// <summary>
        /// スタンプID
        /// </summary>
        public int smn_id;

        /// <summary>
        /// Leaves every field at its default: numbers 0, flags false, strings and arrays null.
        /// </summary>
        public SCSocietyMission()
        {
        }

        /// <summary>
        /// Reads one object from a shared reader and leaves it positioned just past that object's
        /// ObjectEnd.
        /// </summary>
        public SCSocietyMission(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }

            // A leading ObjectBegin is skipped; each later token up to ObjectEnd is treated as a
            // key.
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

        /// <summary>
        /// Virtual so that a subclass can take over some keys; an override should fall back to this
        /// method for keys it does not own.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "id":
                {
                    this.id = __reader.GetToken().Int;
                    break;
                }
                case "category":
                {
                    this.category = __reader.GetToken().Int;
                    break;
                }
                // The first token decides the outcome. ArrayEnd, KEYEND or any token other than
                // ArrayBegin leaves prizes null; [] gives an empty array.
                case "prizes":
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
                        List<Peltevex.Http.Prize.SCPrizeText> __l = new List<Peltevex.Http.Prize.SCPrizeText>();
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
                            // Null prize elements are stored as null, so prizes can contain null
                            // entries.
                            if (__t.type == Token.Type.Null)
                            {
                                __l.Add(null);
                                continue;
                            }
                            __l.Add(new Peltevex.Http.Prize.SCPrizeText(__reader));
                        }
                        // Assigned even when the loop stops at KEYEND, holding the prizes read
                        // before it.
                        this.prizes = __l.ToArray();
                    }
                    break;
                }
                case "type":
                {
                    this.type = __reader.GetToken().Int;
                    break;
                }
                case "title":
                {
                    this.title = __reader.GetToken().String;
                    break;
                }
                case "desc":
                {
                    this.desc = __reader.GetToken().String;
                    break;
                }
                case "is_clear":
                {
                    this.is_clear = __reader.GetToken().Bool;
                    break;
                }
                case "is_received":
                {
                    this.is_received = __reader.GetToken().Bool;
                    break;
                }
                case "is_new":
                {
                    this.is_new = __reader.GetToken().Bool;
                    break;
                }
                // end_step and now_step are plain ints; nothing here compares them or keeps
                // now_step at or below end_step.
                case "end_step":
                {
                    this.end_step = __reader.GetToken().Int;
                    break;
                }
                case "now_step":
                {
                    this.now_step = __reader.GetToken().Int;
                    break;
                }
                // Read as Long, since values of this size can exceed int's range.
                case "end_ts":
                {
                    this.end_ts = __reader.GetToken().Long;
                    break;
                }
                // trns is built whenever the key is present, from whatever value follows it.
                case "trns":
                {
                    this.trns = new Peltevex.Http.Game.SCTransition(__reader);
                    break;
                }
                case "smn_id":
                {
                    this.smn_id = __reader.GetToken().Int;
                    break;
                }
                default:
                {
                    // Consumes the whole value of an unknown key, including a nested object or
                    // array, so the next GetToken in the constructor reads a key. Without it, a
                    // new server field would be mistaken for a key.
                    __reader.SkipValue();
                    break;
                }
            }
        }
    }
}
