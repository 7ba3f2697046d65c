/*
 * Reads three enemy-generation limits for a quest from JSON: an enemy count, a level adjustment
 * and a level cap, each held as ObscuredInt. Keys outside these three are skipped, and missing
 * ones keep their default value.
 */
using System;
using TALVORA.Common.Json;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.Battle {
    public class SCQuestSecretSetting {

        /// <summary>
        /// 最大出現敵数
        /// </summary>
        public ObscuredInt enemy_count;
	/// <summary>
	/// クエストの難易度に対する出現悪魔レベルの補正値
	/// </summary>
	public ObscuredInt enemy_lv_diff;
        
        /// <summary>
        /// 悪魔レベルの上限設定
        /// </summary>
        public ObscuredInt enemy_lv_max;

        public SCQuestSecretSetting() { }

        public SCQuestSecretSetting(Reader __reader) {
            if (__reader == null) {
                return;
            }
            // ObjectBegin is passed over and ObjectEnd ends the loop. Each other token is a key
            // whose value __parseResponse reads.
            while (true) {
                Token token = __reader.GetToken();
                if (token.type == Token.Type.ObjectBegin) {
                    continue;
                }
                if (token.type == Token.Type.ObjectEnd) {
                    break;
                }
                __parseResponse(token.GetString(), __reader);
            }
        }

        protected virtual void __parseResponse(string __key, Reader __reader) {
            switch (__key) {
                case "enemy_count":
                    this.enemy_count = __reader.GetToken().Int;
                    break;
                // Read as a signed int, so a negative adjustment passes through unchanged.
                case "enemy_lv_diff":
                    this.enemy_lv_diff = __reader.GetToken().Int;
                    break;
                case "enemy_lv_max":
                    this.enemy_lv_max = __reader.GetToken().Int;
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }

    }

}
