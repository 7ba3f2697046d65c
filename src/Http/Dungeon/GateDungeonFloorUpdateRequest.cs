/*
 * Sends one movement update to GateDungeonFloorUpdate.do and parses the reply into a
 * GateDungeonFloorUpdateResponse. A Create factory fills the eight request fields, and both
 * private constructors call Setting, which sets endpoint and connection options and passes the
 * instance to TALVORA.Http.Manager.Add. SetupField writes the scalars once each and steps as one
 * repeated field per element. Parse feeds the reply to one JSON reader. __parseResponse then fills
 * scalars directly, nested objects through their own constructors, and arrays through a shared
 * list-building pattern.
 */
using System;

namespace Peltevex.Http.Dungeon
{
    /// <summary>
    /// ゲート式ダンジョン フロア更新
    /// 
    /// #### 概要
    /// ゲート式ダンジョンの一つのフロアで歩く処理を行い、その動作結果を返します。
    /// #### ページ遷移
    /// - なし
    /// #### 通信仕様
    /// - リトライ：あり(1回)
    /// </summary>
    public class GateDungeonFloorUpdateRequest : TALVORA.Http.Request
    {
        /// <summary>
        /// マップ座標
        /// </summary>
        public int map_pos;

        /// <summary>
        /// マップ座標の向き
        /// </summary>
        public int map_dir;

        /// <summary>
        /// DP
        /// </summary>
        public int dp;

        /// <summary>
        /// イベントに関する情報
        /// </summary>
        public int event_type;

        /// <summary>
        /// 更新情報送信用区画変更配列
        /// </summary>
        public int[] steps;

        /// <summary>
        /// 対象前シンボルマスター
        /// </summary>
        public int front_smn;

        /// <summary>
        /// 積んだ箱鍵種類の総合数
        /// </summary>
        public int box_key_num;

        /// <summary>
        /// 踏んだ罠の結果
        /// </summary>
        public int trap_result;

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        private GateDungeonFloorUpdateRequest()
            : base()
        {
            // Built this way, steps stays null, so SetupField sends no steps field, while the
            // seven int fields go out as "0".
            Setting();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private GateDungeonFloorUpdateRequest(int map_pos, int map_dir, int dp, int event_type, int[] steps, int front_smn, int box_key_num, int trap_result)
            : base()
        {
            this.map_pos = map_pos;
            this.map_dir = map_dir;
            this.dp = dp;
            this.event_type = event_type;
            // The array reference is stored as passed, not copied, so changes the caller makes to
            // it before SetupField reads it show up in what is sent.
            this.steps = steps;
            this.front_smn = front_smn;
            this.box_key_num = box_key_num;
            this.trap_result = trap_result;
            // Setting comes last, so every field above is set before Manager.Add receives the
            // instance.
            Setting();
        }

        /// <summary>
        /// セッティング(コンストラクタで共通処理を記述)
        /// </summary>
        private void Setting()
        {
            Url = "GateDungeonFloorUpdate.do";
            this.Server = TALVORA.Http.Manager.ServerRoot["sim"];
            UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
            EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
            TimeoutTime = 5.0f;
            IsPostMethod = false;
            // Manager.Add is reached from every constructor, so creating a request through Create
            // is enough to hand it to the manager.
            TALVORA.Http.Manager.Add(this);
        }

        /// <summary>
        /// このリクエストのインスタンスの生成（パラメータ無しの場合）
        /// </summary>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonFloorUpdateRequest Create()
        {
            var req = new GateDungeonFloorUpdateRequest();
            return req;
        }
        /// <summary>
        /// このリクエストのインスタンスの生成
        /// </summary>
        /// <param name="map_pos">マップ座標</param>
        /// <param name="map_dir">マップ座標の向き</param>
        /// <param name="dp">DP</param>
        /// <param name="event_type">イベントに関する情報</param>
        /// <param name="steps">更新情報送信用区画変更配列</param>
        /// <param name="front_smn">対象前シンボルマスター</param>
        /// <param name="box_key_num">積んだ箱鍵種類の総合数</param>
        /// <param name="trap_result">踏んだ罠の結果</param>
        /// <returns>リクエストのインスタンス</returns>
        public static GateDungeonFloorUpdateRequest Create(int map_pos, int map_dir, int dp, int event_type, int[] steps, int front_smn, int box_key_num, int trap_result)
        {
            var req = new GateDungeonFloorUpdateRequest(map_pos, map_dir, dp, event_type, steps, front_smn, box_key_num, trap_result);
            return req;
        }

        /// <summary>
        /// 送信するフィールド情報をセットアップする
        /// </summary>
        /// <param name="__hc">ウェブコネクションのインスタンス</param>
        protected override void SetupField(TALVORA.Http.Connection __hc)
        {
            // Fields are added in a fixed order: the four scalars, then any steps entries, then
            // front_smn, box_key_num and trap_result.
            __hc.AddField("map_pos", map_pos.ToString());
            __hc.AddField("map_dir", map_dir.ToString());
            __hc.AddField("dp", dp.ToString());
            __hc.AddField("event_type", event_type.ToString());
            // steps becomes repeated fields under one name, one per element in array order. For
            // example, {4, 5, 9} adds steps=4, steps=5 and steps=9, while a null or empty array
            // adds none.
            if (steps != null)
            {
                for (int i = 0; i < steps.Length; i++)
                {
                    __hc.AddField("steps", steps[i].ToString());
                }
            }
            __hc.AddField("front_smn", front_smn.ToString());
            __hc.AddField("box_key_num", box_key_num.ToString());
            __hc.AddField("trap_result", trap_result.ToString());
        }

        /// <summary>
        /// レスポンスを解釈してクラスにする
        /// </summary>
        /// <param name="__text">生のレスポンステキスト</param>
        /// <returns>解釈したクラス</returns>
        protected override TALVORA.Http.Response Parse(string __text)
        {
            // One reader over the whole reply text feeds the response constructor, which consumes
            // the top-level object.
            TALVORA.Common.Json.Reader __reader = new TALVORA.Common.Json.Reader(__text);
            GateDungeonFloorUpdateResponse response = new GateDungeonFloorUpdateResponse(__reader);
            // The parsed res_code and msg are copied onto the request as ResCode and ErrMsg before
            // the response is returned.
            ResCode = response.res_code;
            ErrMsg = response.msg;
            return response;
        }
    }

    /// <summary>
    /// ゲート式ダンジョン フロア更新のレスポンス
    /// </summary>
    public class GateDungeonFloorUpdateResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// 更新の情報
        /// </summary>
        public UpdateUnit[] update;

        /// <summary>
        /// ワープ先情報
        /// </summary>
        public int warp_to;

        /// <summary>
        /// 報HL素材取得
        /// </summary>
        public SCNews[] hlnews;

        /// <summary>
        /// 報GK素材取得
        /// </summary>
        public SCNews[] gknews;

        /// <summary>
        /// ダメージ割合
        /// </summary>
        public int damage_ratio;

        /// <summary>
        /// EX戦闘情報
        /// </summary>
        public SCSocialBattleInfo soc_info;

        /// <summary>
        /// EX戦闘受け取り情報
        /// </summary>
        public SCSocialBattleReceive soc_recv;

        /// <summary>
        /// 獲得した素材のカード
        /// </summary>
        public Peltevex.Http.Prize.SCPrize[] prize_info;

        /// <summary>
        /// GT戦闘情報
        /// </summary>
        public SCRaidBattleInfo raid_info;

        /// <summary>
        /// EX宝箱情報
        /// </summary>
        public SCSocialBoxInfo box_info;

        /// <summary>
        /// EX宝箱リザルト
        /// </summary>
        public SCSocialBoxResult box_result;

        /// <summary>
        /// EX罠解除の成否
        /// </summary>
        public SCSocialTrapInfo trap_eff;

        /// <summary>
        /// 新ギミック罠解除情報
        /// </summary>
        public SCNewTrapInfo new_trap_info;

        /// <summary>
        /// 新ギミック罠解除リザルト
        /// </summary>
        public SCNewTrapEffect new_trap_eff;

        /// <summary>
        /// ドラマシナリオ進行
        /// </summary>
        public SCDungeonDrama[] drama;

        /// <summary>
        /// 戦闘シンボルの中身
        /// </summary>
        public SCSocialBattleSymbol[] bat_symb;

        /// <summary>
        /// フロアステップの更新回数
        /// </summary>
        public int update_step_num;

        /// <summary>
        /// DP
        /// </summary>
        public int dp;

        /// <summary>
        /// DP上限
        /// </summary>
        public int dpmx;

        /// <summary>
        /// DP自動回復で回復する 単位時間
        /// </summary>
        public int dp_spn;

        /// <summary>
        /// DP自動回復記録タイムスタンプ
        /// </summary>
        public long dp_rec_ts;


        /// <summary>
        /// コンストラクタ　Readerからの読み込み
        /// </summary>
        /// <param name="__reader">Readerのインスタンス</param>
        public GateDungeonFloorUpdateResponse(TALVORA.Common.Json.Reader __reader)
        {
            // With a null reader every field keeps its default: arrays and nested objects stay
            // null, and numbers stay 0.
            if (__reader == null)
            {
                return;
            }
            // Only ObjectEnd ends the loop. Any token other than ObjectBegin is used as a key, and
            // __parseResponse must consume its whole value so the next token is a key again.
            while (true)
            {
                TALVORA.Common.Json.Token n = __reader.GetToken();
                if (n.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                else if (n.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
                else __parseResponse(n.GetString(), __reader);
            }
        }

        /// <summary>
        /// フィールドごとの詳細解析
        /// </summary>
        /// <param name="__key">フィールドのキー名</param>
        /// <param name="__reader">Readerのインスタンス</param>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                // All array keys share one pattern. The first token after the key decides:
                // ArrayEnd or Error leaves the field null, ArrayBegin starts a list, and any other
                // token matches no branch and also leaves it null. An empty [] therefore gives a
                // zero-length array, not null.
                case "update":
                    // This variable is declared without braces, so its scope is the whole switch
                    // block. That is why each later array case uses its own name (o, p, q, r, s)
                    // instead of reusing n.
                    TALVORA.Common.Json.Token n = __reader.GetToken();
                    if (n.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (n.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (n.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<UpdateUnit> update__ = new System.Collections.Generic.List<UpdateUnit>();
                        while (true)
                        {
                            // Inside the array, ArrayEnd closes it, Error stops it early, and a
                            // JSON null adds a null entry. Any other token is treated as the start
                            // of an element, and the reader, already past that token, goes to the
                            // UpdateUnit constructor. For example, [null, {...}] yields two
                            // entries, the first of them null.
                            n = __reader.GetToken();
                            if (n.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (n.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (n.type == TALVORA.Common.Json.Token.Type.Null) update__.Add(null);
                            else
                            {
                                update__.Add(new UpdateUnit(__reader));
                            }
                        }
                        // The list becomes the array even when the loop stopped on Error, so
                        // update then holds only the entries read before the error.
                        update = update__.ToArray();
                    }
                    break;
                // warp_to is a single Int token read right after its key.
                case "warp_to": { warp_to = __reader.GetToken().Int; break; }
                case "hlnews":
                    // Same array pattern as update, with its own token variable o; the elements
                    // are SCNews.
                    TALVORA.Common.Json.Token o = __reader.GetToken();
                    if (o.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (o.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (o.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<SCNews> hlnews__ = new System.Collections.Generic.List<SCNews>();
                        while (true)
                        {
                            o = __reader.GetToken();
                            if (o.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (o.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (o.type == TALVORA.Common.Json.Token.Type.Null) hlnews__.Add(null);
                            else
                            {
                                hlnews__.Add(new SCNews(__reader));
                            }
                        }
                        hlnews = hlnews__.ToArray();
                    }
                    break;
                case "gknews":
                    // gknews reuses the pattern with variable p; its elements are also SCNews,
                    // kept apart from hlnews only by key.
                    TALVORA.Common.Json.Token p = __reader.GetToken();
                    if (p.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (p.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (p.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<SCNews> gknews__ = new System.Collections.Generic.List<SCNews>();
                        while (true)
                        {
                            p = __reader.GetToken();
                            if (p.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (p.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (p.type == TALVORA.Common.Json.Token.Type.Null) gknews__.Add(null);
                            else
                            {
                                gknews__.Add(new SCNews(__reader));
                            }
                        }
                        gknews = gknews__.ToArray();
                    }
                    break;
                // A single Int token; a repeated key overwrites the earlier value.
                case "damage_ratio": { damage_ratio = __reader.GetToken().Int; break; }
                // Nested objects get the reader right after their key and are built by their own
                // constructors; the field is replaced if the key appears again.
                case "soc_info": { soc_info = new SCSocialBattleInfo(__reader); break; }
                case "soc_recv": { soc_recv = new SCSocialBattleReceive(__reader); break; }
                // prize_info follows the array pattern with variable q and builds
                // Peltevex.Http.Prize.SCPrize elements.
                case "prize_info":
                    TALVORA.Common.Json.Token q = __reader.GetToken();
                    if (q.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (q.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (q.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<Peltevex.Http.Prize.SCPrize> prize_info__ = new System.Collections.Generic.List<Peltevex.Http.Prize.SCPrize>();
                        while (true)
                        {
                            q = __reader.GetToken();
                            if (q.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (q.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (q.type == TALVORA.Common.Json.Token.Type.Null) prize_info__.Add(null);
                            else
                            {
                                prize_info__.Add(new Peltevex.Http.Prize.SCPrize(__reader));
                            }
                        }
                        prize_info = prize_info__.ToArray();
                    }
                    break;
                // As with soc_info, each of these keys passes the reader straight to its type's
                // constructor, and a key that is absent from the reply leaves its field null.
                case "raid_info": { raid_info = new SCRaidBattleInfo(__reader); break; }
                case "box_info": { box_info = new SCSocialBoxInfo(__reader); break; }
                case "box_result": { box_result = new SCSocialBoxResult(__reader); break; }
                case "trap_eff": { trap_eff = new SCSocialTrapInfo(__reader); break; }
                case "new_trap_info": { new_trap_info = new SCNewTrapInfo(__reader); break; }
                case "new_trap_eff": { new_trap_eff = new SCNewTrapEffect(__reader); break; }
                // drama uses variable r; a JSON null element stays a null entry in the resulting
                // array.
                case "drama":
                    TALVORA.Common.Json.Token r = __reader.GetToken();
                    if (r.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (r.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (r.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<SCDungeonDrama> drama__ = new System.Collections.Generic.List<SCDungeonDrama>();
                        while (true)
                        {
                            r = __reader.GetToken();
                            if (r.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (r.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (r.type == TALVORA.Common.Json.Token.Type.Null) drama__.Add(null);
                            else
                            {
                                drama__.Add(new SCDungeonDrama(__reader));
                            }
                        }
                        drama = drama__.ToArray();
                    }
                    break;
                // bat_symb uses variable s for SCSocialBattleSymbol elements; an Error token
                // mid-array keeps the elements read so far.
                case "bat_symb":
                    TALVORA.Common.Json.Token s = __reader.GetToken();
                    if (s.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                    {
                        break;
                    }
                    else if (s.type == TALVORA.Common.Json.Token.Type.Error)
                    {
                        break;
                    }
                    else if (s.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                    {
                        System.Collections.Generic.List<SCSocialBattleSymbol> bat_symb__ = new System.Collections.Generic.List<SCSocialBattleSymbol>();
                        while (true)
                        {
                            s = __reader.GetToken();
                            if (s.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                            else if (s.type == TALVORA.Common.Json.Token.Type.Error) break;
                            else if (s.type == TALVORA.Common.Json.Token.Type.Null) bat_symb__.Add(null);
                            else
                            {
                                bat_symb__.Add(new SCSocialBattleSymbol(__reader));
                            }
                        }
                        bat_symb = bat_symb__.ToArray();
                    }
                    break;
                case "update_step_num": { update_step_num = __reader.GetToken().Int; break; }
                // dp, dpmx and dp_spn are plain Int tokens; a reply without them leaves them 0.
                case "dp": { dp = __reader.GetToken().Int; break; }
                case "dpmx": { dpmx = __reader.GetToken().Int; break; }
                case "dp_spn": { dp_spn = __reader.GetToken().Int; break; }
                // dp_rec_ts alone among the DP values is read with Long, so a value beyond the int
                // range is kept whole.
                case "dp_rec_ts": { dp_rec_ts = __reader.GetToken().Long; break; }

                // Keys not matched above, res_code or msg for example, go to the base
                // TALVORA.Http.Response parser.
                default: { base.__parseResponse(__key, __reader); break; }
            }
        }
    }
}
