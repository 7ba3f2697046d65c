/*
 * Picks character voice lines and their display text for the facilities, HQ, buildup, heal, trap
 * and game-over scenes. Each group keeps a jagged table of cue names indexed by row and entry. A
 * Data constructor, or a subclass bound to one table, picks an entry by index, or at random for
 * -1. It stores the cue name in voice and looks up text under "master_" plus that name. When a row
 * or index is out of range, the constructor returns early and both fields stay null, so voice-only
 * getters can return null. CueSheetName and GetData name the cue sheet the cues belong to.
 */
using System.Collections.Generic;
using Peltevex.Common;
using TALVORA.Ab;
using TALVORA.Text;
using TALVORA.uGUI;

namespace Peltevex.Game.Facility
{
    public class Serif
    {
        /// <summary>
        /// Result of one pick: voice is the cue name and text is the localized line. The
        /// parameterless constructor leaves both null, and the subclasses build on it.
        /// </summary>
        public class Data
        {
            public string text;
            public string voice;

            public Data()
            {
            }

            /// <summary>
            /// table selects a facility block of TABLE and type a row in it. For example,
            /// (TABLE_INDEX_SHOP, TABLE_TYPE_RESULT, 2) gives voice "shop_result_002" and text from
            /// key "master_shop_result_002".
            /// </summary>
            public Data(int table, int type, int idx = -1)
            {
                // 失敗
                if (table < 0 || table >= TABLE.Length)
                {
                    return;
                }
                if (type < 0 || type >= TABLE[table].Length)
                {
                    return;
                }

                // 乱数取得
                if (idx == -1)
                {
                    // A random pick goes through the same bounds test below as an index given by
                    // the caller.
                    idx = RandomWELL.Range(0, TABLE[table][type].Length);
                }
                // Any other negative idx, or one at or past the row's end, leaves the Data empty
                // rather than throwing.
                if (idx < 0 || idx >= TABLE[table][type].Length)
                {
                    return;
                }

                voice = TABLE[table][type][idx];
                // The cue name doubles as the text key suffix, so each table entry needs a
                // matching "master_" text entry.
                text = TALVORA.Text.Manager.GetText($"master_{voice}");
            }
        }

        /// <summary>
        /// First index into TABLE, selecting a facility's block.
        /// </summary>
        const int TABLE_INDEX_FUSION = 0;
        const int TABLE_INDEX_SHOP = 1;
        const int TABLE_INDEX_GACHA = 2;

        /// <summary>
        /// Second index into TABLE, selecting a row within a block.
        /// </summary>
        const int TABLE_TYPE_ENTRY = 0;
        const int TABLE_TYPE_CONFIRM = 1;
        const int TABLE_TYPE_RESULT = 2;
        /// <summary>
        /// Row 3 exists only in the gacha block; used with the fusion or shop block, it fails the
        /// range check and yields empty Data.
        /// </summary>
        const int TABLE_GACHA_SELL = 3;

        /// <summary>
        /// Indexed as TABLE[facility][row][entry]. Rows differ in length, and the random pick
        /// adapts to each row's Length.
        /// </summary>
        public static readonly string[][][] TABLE = new string[][][]
        {
            // 悪魔融合
            new string[][]
            {
                new string[]{ "fusion_entry_000", "fusion_entry_001", "fusion_entry_002" },
                new string[]{ "fusion_confirm_000" },
                new string[]{ "fusion_result_000", "fusion_result_001", "fusion_result_002" }
            },
            // ショップ
            new string[][]
            {
                new string[] { "shop_entry_000", "shop_entry_001", "shop_entry_002" },
                new string[] { "shop_confirm_000" },
                new string[] { "shop_result_000", "shop_result_001", "shop_result_002" }
            },
            // ガチャ
            new string[][]
            {
                new string[] { "gacha_entry_000", "gacha_entry_001", "gacha_entry_002" },
                new string[] { "gacha_confirm_000" },
                new string[] { "gacha_result_000", "gacha_result_001", "gacha_result_002" },
                new string[] { "gacha_sell_000" }
            }
        };


        /// <summary>
        /// Cue sheet the voice names are played from; CharaView passes it to SetVoice.
        /// </summary>
        public static string CueSheetName { get { return "vo_master"; } }

        /// <summary>
        /// Returns the two asset entries for the cue sheet, the .acb file first and the .awb file
        /// second.
        /// </summary>
        public static List<TALVORA.Ab.Data> GetData()
        {
            List<TALVORA.Ab.Data> data = new List<TALVORA.Ab.Data>();

            data.Add(TALVORA.Ab.Manager.GetData(CueSheetName + ".acb"));
            data.Add(TALVORA.Ab.Manager.GetData(CueSheetName + ".awb"));

            return data;
        }

        #region 悪魔融合

        /// <summary>
        /// 融合施設 入場イベントのデータを取得
        /// </summary>
        public static Serif.Data GetFusionEntry(int idx = -1)
        {
            // Fusion getters pass a fixed block and row; only idx comes from the caller.
            return new Data(TABLE_INDEX_FUSION, TABLE_TYPE_ENTRY, idx);
        }

        /// <summary>
        /// 融合施設 確認データを取得
        /// </summary>
        public static Serif.Data GetFusionConfirm(int idx = -1)
        {
            // With one entry in the confirm row, 0 is the only index that passes the bounds check.
            return new Data(TABLE_INDEX_FUSION, TABLE_TYPE_CONFIRM, idx);
        }

        /// <summary>
        /// 融合施設 結果データを取得
        /// </summary>
        public static Serif.Data GetFusionResult(int idx = -1)
        {
            return new Data(TABLE_INDEX_FUSION, TABLE_TYPE_RESULT, idx);
        }

        /// <summary>
        /// 融合施設 結果データを取得(ボイスのみ)
        /// </summary>
        public static string GetFusionResultVoice(int idx = -1)
        {
            // Returns null when idx is out of range, because the empty Data keeps voice null.
            Data data = GetFusionResult(idx);
            return data.voice;
        }

        #endregion

        #region ショップ

        /// <summary>
        /// ショップ 入場イベントのデータを取得
        /// </summary>
        public static Data GetShopEntry(int idx = -1)
        {
            return new Data(TABLE_INDEX_SHOP, TABLE_TYPE_ENTRY, idx);
        }

        /// <summary>
        /// ショップ 入場イベントのデータを取得(ボイスのみ)
        /// </summary>
        public static string GetShopEntryVoice(int idx = -1)
        {
            // The voice-only shop getters discard text, so only the cue name reaches the caller.
            Data data = GetShopEntry(idx);
            return data.voice;
        }

        /// <summary>
        /// ショップ 確認データを取得
        /// </summary>
        public static Serif.Data GetShopConfirm(int idx = -1)
        {
            return new Data(TABLE_INDEX_SHOP, TABLE_TYPE_CONFIRM, idx);
        }

        /// <summary>
        /// ショップ 確認データを取得(ボイスのみ)
        /// </summary>
        public static string GetShopConfirmVoice(int idx = -1)
        {
            Data data = GetShopConfirm(idx);
            return data.voice;
        }

        /// <summary>
        /// ショップ 結果データを取得
        /// </summary>
        public static Serif.Data GetShopResult(int idx = -1)
        {
            return new Data(TABLE_INDEX_SHOP, TABLE_TYPE_RESULT, idx);
        }

        /// <summary>
        /// ショップ 結果データを取得(ボイスのみ)
        /// </summary>
        public static string GetShopResultVoice(int idx = -1)
        {
            Data data = GetShopResult(idx);
            return data.voice;
        }

        #endregion

        #region ガチャ

        /// <summary>
        /// ガチャ 入場イベントのデータを取得
        /// </summary>
        public static Serif.Data GetGachaEntry(int idx = -1)
        {
            return new Data(TABLE_INDEX_GACHA, TABLE_TYPE_ENTRY, idx);
        }

        /// <summary>
        /// ガチャ 確認データを取得
        /// </summary>
        public static Serif.Data GetGachaConfirm(int idx = -1)
        {
            return new Data(TABLE_INDEX_GACHA, TABLE_TYPE_CONFIRM, idx);
        }

        /// <summary>
        /// ガチャ 結果データを取得
        /// </summary>
        public static Serif.Data GetGachaResult(int idx = -1)
        {
            return new Data(TABLE_INDEX_GACHA, TABLE_TYPE_RESULT, idx);
        }

        /// <summary>
        /// ガチャ 売却データを取得
        /// </summary>
        public static Serif.Data GetGachaSell(int idx = -1)
        {
            return new Data(TABLE_INDEX_GACHA, TABLE_GACHA_SELL, idx);
        }
        #endregion

        #region HQ

        /// <summary>
        /// Uses HQ_TABLE instead of TABLE and implicitly runs the empty base constructor first.
        /// type must be a valid HQ_TABLE row, since a row outside it throws
        /// IndexOutOfRangeException, while a bad idx only leaves the fields null.
        /// </summary>
        public class HQData : Data
        {
            public HQData(int type, int idx = -1)
            {
                // 乱数取得
                if (idx == -1)
                {
                    idx = RandomWELL.Range(0, HQ_TABLE[type].Length);
                }
                if (idx < 0 || idx >= HQ_TABLE[type].Length)
                {
                    return;
                }

                // A successful pick sets voice and text together, with text from the same
                // "master_" key scheme as Data.
                voice = HQ_TABLE[type][idx];
                text = TALVORA.Text.Manager.GetText($"master_{voice}");
            }
        }

        /// <summary>
        /// Row indices into HQ_TABLE, matching the numbered comments in the table.
        /// </summary>
        const int TABLE_HQ_ENTRY = 0;
        const int TABLE_HQ_ENTRY_MISSION_CLEAR = 1;
        const int TABLE_HQ_ORDER = 2;
        const int TABLE_HQ_MISSION = 3;
        const int TABLE_HQ_RANK = 4;
        const int TABLE_HQ_RANKUP = 5;
        const int TABLE_HQ_EXIT = 6;

        /// <summary>
        /// A single-level table, indexed as HQ_TABLE[row][entry].
        /// </summary>
        public static readonly string[][] HQ_TABLE = new string[][]
        {
            // 0 入場
            new string[]{ "hq_entry_000", "hq_entry_001", "hq_entry_002" },
            // 1 ミッションクリア後
            new string[]{ "hq_entry_mission_000", "hq_entry_mission_001", "hq_entry_mission_002" },
            // 2 課題
            new string[]{ "hq_order_000" },
            // 3 ミッション
            new string[]{ "hq_mission_000" },
            // 4 パーティーランク
            new string[]{ "hq_rank_000" },
            // 5 特権
            new string[]{ "hq_rankup_001", "hq_rankup_002" },
            // 6 退出
            new string[]{ "hq_exit_000" },
        };

        /// <summary>
        /// HQ 入場イベントのデータを取得
        /// </summary>
        public static Serif.HQData GetSocietyEntry(int idx = -1)
        {
            // The HQ entry row has three lines: idx 0 to 2 selects one directly, and -1 picks at
            // random.
            return new HQData(TABLE_HQ_ENTRY, idx);
        }

        /// <summary>
        /// HQ 入場イベントのデータを取得 ミッションクリア後
        /// </summary>
        public static Serif.HQData GetSocietyEntryMissionClear(int idx = -1)
        {
            return new HQData(TABLE_HQ_ENTRY_MISSION_CLEAR, idx);
        }

        /// <summary>
        /// HQ 課題見たときのボイス
        /// </summary>
        public static string GetSocietyOrderVoice(int idx = -1)
        {
            // The voice-only HQ getters build HQData and drop its text; with an invalid idx the
            // result is null.
            HQData data = new HQData(TABLE_HQ_ORDER, idx);
            return data.voice;
        }

        /// <summary>
        /// HQ ミッション見たときのボイス
        /// </summary>
        public static string GetSocietyMissionVoice(int idx = -1)
        {
            HQData data = new HQData(TABLE_HQ_MISSION, idx);
            return data.voice;
        }

        /// <summary>
        /// HQ パーティーランク見たときのボイス
        /// </summary>
        public static string GetSocietyRankVoice(int idx = -1)
        {
            HQData data = new HQData(TABLE_HQ_RANK, idx);
            return data.voice;
        }

        /// <summary>
        /// HQ 特権見たときのボイス
        /// </summary>
        public static string GetSocietyRankupVoice(int idx = -1)
        {
            // The rankup row holds two entries, so the default -1 picks one of them at random.
            HQData data = new HQData(TABLE_HQ_RANKUP, idx);
            return data.voice;
        }

        /// <summary>
        /// HQ 退出ボタンを押したときのボイス
        /// </summary>
        public static string GetSocietyExitVoice(int idx = -1)
        {
            HQData data = new HQData(TABLE_HQ_EXIT, idx);
            return data.voice;
        }
        #endregion

        #region 秘密結社
        /// <summary>
        /// Builds on Data with BUILDUP_TABLE as its table; idx follows the same -1 random and
        /// bounds rules as Data.
        /// </summary>
        public class BuildupData : Data
        {
            /// <summary>
            /// type is not range-checked, so a row outside BUILDUP_TABLE throws.
            /// </summary>
            public BuildupData(int type, int idx = -1)
            {
                // 乱数取得
                if (idx == -1)
                {
                    idx = RandomWELL.Range(0, BUILDUP_TABLE[type].Length);
                }
                if (idx < 0 || idx >= BUILDUP_TABLE[type].Length)
                {
                    return;
                }

                voice = BUILDUP_TABLE[type][idx];
                text = TALVORA.Text.Manager.GetText($"master_{voice}");
            }
        }

        //悪魔強化・悪魔進化・スキル習得・スキルポイント解放・悪魔覚醒・マグネタイト強化(確認)・マグネタイト強化点滅（下層のみ）
        //マグネタイト装備・マグネタイト解除・商談・真理回路セット
        public enum BuildupConfirm
        {
            /// <summary>
            /// Random is -1, which BuildupData treats as a random pick. Every other value is used
            /// directly as an entry index in the confirm row, whose fourteen entries cover 0 to 13,
            /// so for example MagatamaEquip (10) selects "buildup_confirm_010".
            /// </summary>
            Random = -1,
            DevilEnhance = 0,           // ボイスが入った時のenumと順番入れ替えているので変更注意   
            DevilEvolve = 1,            // ボイスが入った時のenumと順番入れ替えているので変更注意   
            DevilLearn = 2,             // ボイスが入った時のenumと順番入れ替えているので変更注意   
            DevilSkillPoint = 3,        // ボイスが入った時のenumと順番入れ替えているので変更注意   
            DevilAwaken = 4,            // ボイスが入った時のenumと順番入れ替えているので変更注意   
            Generic_00 = 5,             // して下さい  // ボイスが入った時のenumと順番入れ替えているので変更注意   
            Generic_01 = 6,             // しましょう  // ボイスが入った時のenumと順番入れ替えているので変更注意   
            DevilSell = 7,              // ボイスが入った時のenumと順番入れ替えているので変更注意   
            MagatamaEnhance = 8,        // ボイスが入った時のenumと順番入れ替えているので変更注意   
            MagatamaEnhanceTrue = 9,    // ボイスが入った時のenumと順番入れ替えているので変更注意   
            MagatamaEquip = 10,         // ボイスが入った時のenumと順番入れ替えているので変更注意   
            MagatamaDetach = 11,        // ボイスが入った時のenumと順番入れ替えているので変更注意   
            MagatamaSell = 12,          // ボイスが入った時のenumと順番入れ替えているので変更注意   
            MagatamaOverride = 13,      // ボイスが入った時のenumと順番入れ替えているので変更注意   
        }


        //悪魔教授
        public enum BuilupEntryTutorial
        {
            /// <summary>
            /// Values match TABLE_BUILDUP_ENTRY_LEARN, TABLE_BUILDUP_ENTRY_MAGATAMA and
            /// TABLE_BUILDUP_ENTRY_AWAKEN, the rows GetBuildUpTutorial reads.
            /// </summary>
            Learn = 4,
            Magatama = 5,
            Awaken = 6
        }
        const int TABLE_BUILDUP_ENTRY = 0;
        const int TABLE_BUILDUP_CONFIRM = 1;
        const int TABLE_BUILDUP_MAXLEVEL = 2;
        const int TABLE_BUILDUP_RESULT = 3;
        const int TABLE_BUILDUP_ENTRY_LEARN = 4;
        const int TABLE_BUILDUP_ENTRY_MAGATAMA = 5;
        const int TABLE_BUILDUP_ENTRY_AWAKEN = 6;

        /// <summary>
        /// Row order must match the TABLE_BUILDUP_* constants and the BuilupEntryTutorial values;
        /// rows 4 to 6 hold exactly two entries each.
        /// </summary>
        public static readonly string[][] BUILDUP_TABLE = new string[][]
        {
            // 悪魔化合秘密結社
            new string[]{ "buildup_entry_000", "buildup_entry_001", "buildup_entry_002" },
            new string[]{ "buildup_confirm_000", "buildup_confirm_001", "buildup_confirm_002", "buildup_confirm_003", "buildup_confirm_004", "buildup_confirm_005", "buildup_confirm_006", "buildup_confirm_007", "buildup_confirm_008", "buildup_confirm_009", "buildup_confirm_010", "buildup_confirm_011", "buildup_confirm_012", "buildup_confirm_013" },
            new string[]{ "buildup_maxlevel_000" },
            new string[]{ "buildup_result_000" },
            new string[]{ "buildup_entry_learn_000","buildup_entry_learn_001" },
            new string[]{ "buildup_entry_magatama_000","buildup_entry_magatama_001" },
            new string[]{ "buildup_entry_awaken_000","buildup_entry_awaken_001" },
		};

        /// <summary>
        /// 秘密結社 入場イベントのデータを取得
        /// </summary>
        public static Serif.BuildupData GetBuildupEntry(int idx = -1)
        {
            return new BuildupData(TABLE_BUILDUP_ENTRY, idx);
        }

        /// <summary>
        /// 秘密結社 悪魔、マグネタイトの強化や装備について分からないボタンを押した場合のボイス
        /// </summary>
        public static Serif.BuildupData GetBuildupConfirm(BuildupConfirm e = BuildupConfirm.Random)
        {
            // The enum value becomes idx with no check of its own, so a cast value outside 0 to
            // 13, other than -1, gives empty data.
            return new BuildupData(TABLE_BUILDUP_CONFIRM, (int)e);
        }

        /// <summary>
        /// 秘密結社 限界を突破した場合（悪魔、マグネタイトの確認画面）
        /// </summary>
        public static Serif.BuildupData GetBuildupMaxLevel(int idx = -1)
        {
            return new BuildupData(TABLE_BUILDUP_MAXLEVEL, idx);
        }

        /// <summary>
        /// 秘密結社 悪魔覚醒
        /// </summary>
        public static Serif.BuildupData GetBuildupResult(int idx = -1)
        {
            return new BuildupData(TABLE_BUILDUP_RESULT, idx);
        }
        /// <summary>
        /// Always asks for entries 0 and 1 of row type. The tutorial rows have exactly two entries;
        /// a one-entry row gives an empty second element, and an out-of-range type throws.
        /// </summary>
        public static Serif.BuildupData[] GetBuildUpTutorial(int type) { 
        return new BuildupData[] { new BuildupData(type, 0), new BuildupData(type, 1) };
        }
        public static string GetBuildupResultVoice(int idx = -1)
        {
            BuildupData data = GetBuildupResult(idx);
            return data.voice;
        }
        #endregion

        #region パーティー回復
        /// <summary>
        /// Uses the one-dimensional HEAL_TABLE, so there is no row argument; an idx outside its
        /// entries leaves the fields null.
        /// </summary>
        public class HealData : Data
        {
            
            public HealData(int idx = -1)
            {
                // 乱数取得
                if (idx == -1)
                {
                    // -1 means a random pick from HEAL_TABLE, checked below like any index given
                    // by the caller.
                    idx = RandomWELL.Range(0, HEAL_TABLE.Length);
                }
                if (idx < 0 || idx >= HEAL_TABLE.Length)
                {
                    return;
                }

                voice = HEAL_TABLE[idx];
                text = TALVORA.Text.Manager.GetText($"master_{voice}");
            }
        }
        #region //転送
        /// <summary>
        /// 施設 転送
        /// </summary>
        public static Serif.HealData GetHeal(int idx = -1)
        {
            return new HealData(idx);
        }
        /// <summary>
        /// HealData reads this array directly, and its random range uses HEAL_TABLE.Length, so an
        /// added name joins the random pick.
        /// </summary>
        public static readonly string[] HEAL_TABLE
        = {
            "heal_000", "heal_001"
        };
        #endregion
        #endregion

        #region わな
        /// <summary>
        /// Same pick rules as HQData, applied over TRAP_TABLE; type must be one of the TABLE_TRAP_*
        /// rows.
        /// </summary>
        public class TrapData : Data
        {

            public TrapData(int type, int idx = -1)
            {
                // 乱数取得
                if (idx == -1)
                {
                    idx = RandomWELL.Range(0, TRAP_TABLE[type].Length);
                }
                if (idx < 0 || idx >= TRAP_TABLE[type].Length)
                {
                    return;
                }

                voice = TRAP_TABLE[type][idx];
                text = TALVORA.Text.Manager.GetText($"master_{voice}");
            }
        }
        #region 罠
        /// <summary>
        /// わな入場
        /// </summary>
        public static Serif.TrapData GetTrapEntry(int idx = -1)
        {
            // Trap getters pass a fixed TRAP_TABLE row; only idx is left to the caller.
            return new Serif.TrapData(TABLE_TRAP_ENTRY, idx);
        }
        /// <summary>
        /// わな成功
        /// </summary>
        public static Serif.TrapData GetTrapSuccess(int idx = -1)
        {
            return new Serif.TrapData(TABLE_TRAP_SUCCESS, idx);
        }
        /// <summary>
        ///わな失敗
        /// </summary>
        public static Serif.TrapData GetTrapFailed(int idx = -1)
        {
            return new Serif.TrapData(TABLE_TRAP_FAILED, idx);
        }

        const int TABLE_TRAP_ENTRY = 0;
        const int TABLE_TRAP_SUCCESS = 1;
        const int TABLE_TRAP_FAILED = 2;


        /// <summary>
        /// Rows follow the order TABLE_TRAP_ENTRY, TABLE_TRAP_SUCCESS, TABLE_TRAP_FAILED; only the
        /// entry row has more than one line.
        /// </summary>
        public static readonly string[][] TRAP_TABLE = new string[][]
        {
          new string[]{ "trap_entry_000", "trap_entry_001" },          
          new string[]{ "trap_success_000" },
          new string[]{ "trap_failed_000" },
        };
        #endregion

        #endregion

        #region ゲームオーバー
        /// <summary>
        /// Same pick rules, applied over GAMEOVER_TABLE; type must be one of the TABLE_GAMEOVER_*
        /// rows.
        /// </summary>
        public class GameOverData : Data
        {

            public GameOverData(int type, int idx = -1)
            {
                // 乱数取得
                if (idx == -1)
                {
                    idx = RandomWELL.Range(0, GAMEOVER_TABLE[type].Length);
                }
                if (idx < 0 || idx >= GAMEOVER_TABLE[type].Length)
                {
                    return;
                }

                voice = GAMEOVER_TABLE[type][idx];
                text = TALVORA.Text.Manager.GetText($"master_{voice}");
            }
        }
        #region //ゲームオーバー

        /// <summary>
        /// ゲームオーバー・入場
        /// </summary>
        public static Serif.GameOverData GetGameOverEntry(int idx = -1)
        {
            return new GameOverData(TABLE_GAMEOVER_ENTRY, idx);
        }
        /// <summary>
        /// ゲームオーバー・選択肢
        /// </summary>
        public static Serif.GameOverData GetGameOverContinue(int idx = -1)
        {
            return new GameOverData(TABLE_GAMEOVER_CONTINUE, idx);
        }
        /// <summary>
        /// ゲームオーバー・敗走
        /// </summary>
        public static Serif.GameOverData GetGameOverShort(int idx = -1)
        {
            return new GameOverData(TABLE_GAMEOVER_SHORT, idx);
        }
        /// <summary>
        /// ゲームオーバー・死亡
        /// </summary>
        public static Serif.GameOverData GetGameOverDead(int idx = -1)
        {
            return new GameOverData(TABLE_GAMEOVER_DEAD, idx);
        }


        /// <summary>
        /// Row indices into GAMEOVER_TABLE, in table order.
        /// </summary>
        const int TABLE_GAMEOVER_ENTRY = 0;
        const int TABLE_GAMEOVER_CONTINUE = 1;
        const int TABLE_GAMEOVER_SHORT = 2;
        const int TABLE_GAMEOVER_DEAD = 3;

        /// <summary>
        /// Row order must match the TABLE_GAMEOVER_* constants; only the entry row has two lines.
        /// </summary>
        public static readonly string[][] GAMEOVER_TABLE = new string[][]
        {
          new string[]{ "go_entry_000", "go_entry_001" },          
          new string[]{ "go_continue_000" },
          new string[]{ "go_short_000" },
          new string[]{ "go_dead_000" },
        };
        #endregion
        #endregion
    }
}
