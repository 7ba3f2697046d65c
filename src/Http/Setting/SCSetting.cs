// This file contains auto-generated serialization code.
using System;
using TALVORA.Common.Json;
namespace Peltevex.Http.Setting
{
    /// <summary>
    /// Mirrors the settings JSON object with one field per key. Flag settings are Int32 rather than
    /// bool, and CreateFromPrefs stores them as 1 for true and 0 for false.
    /// </summary>
    public class SCSetting
    {
        // 設定データ
        public Int32 quality; // 品質
        /// <summary>
        /// Filled only from JSON: CreateFromPrefs sets neither reverce field, so both stay 0 there.
        /// </summary>
        public Int32 reverce_vertical; // 反転_上下
        public Int32 reverce_horizontal; // 反転_左右
        public Int32 text_speed; // 文字スピード
        public Int32 skip_readed; // 既読スキップ
        public Int32 power_saving; // 省電力
        public Int32 delete_voice_auto; // 録音音声自動削除
        public Int32 vibration; // 振動
        public Int32 push_ap; // Push通知 AP回復
        public Int32 push_pp; // Push通知 PP回復
        public Int32 push_dp; // Push通知 DP回復
        public Int32 push_cp_full; // Push通知 DP最大値到達
        public Int32 push_dsp_comp; // Push通知 派遣完了
        public Int32 push_rival; // Push通知 PvPライバル再戦
        public Int32 push_secret; // Push通知 隠しクエスト解放
        /// <summary>
        /// The three volumes are Single and are read with Float, unlike the Int32 fields above.
        /// </summary>
        public Single volume_bgm; // BGM
        public Single volume_se; // SE
        public Single volume_voice; // ボイス

        /// <summary>
        /// Leaves every setting at 0 or 0.0, which is also what a JSON object with none of these
        /// keys produces.
        /// </summary>
        public SCSetting() { }
        /// <summary>
        /// Keys are read in whatever order the JSON gives them. A key missing from the object
        /// leaves its field at 0 or 0.0.
        /// </summary>
        public SCSetting(Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        /// <summary>
        /// Each case consumes one token, so a key that is repeated in the JSON keeps its last
        /// value.
        /// </summary>
        protected virtual void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                case "quality":
                {
                    quality = __reader.GetToken().Int;
                    break;
                }
                case "reverce_vertical":
                {
                    reverce_vertical = __reader.GetToken().Int;
                    break;
                }
                case "reverce_horizontal":
                {
                    reverce_horizontal = __reader.GetToken().Int;
                    break;
                }
                case "text_speed":
                {
                    text_speed = __reader.GetToken().Int;
                    break;
                }
                case "skip_readed":
                {
                    skip_readed = __reader.GetToken().Int;
                    break;
                }
                case "power_saving":
                {
                    power_saving = __reader.GetToken().Int;
                    break;
                }
                case "delete_voice_auto":
                {
                    delete_voice_auto = __reader.GetToken().Int;
                    break;
                }
                case "vibration":
                {
                    vibration = __reader.GetToken().Int;
                    break;
                }
                case "push_ap":
                {
                    push_ap = __reader.GetToken().Int;
                    break;
                }
                case "push_pp":
                {
                    push_pp = __reader.GetToken().Int;
                    break;
                }
                case "push_dp":
                {
                    push_dp = __reader.GetToken().Int;
                    break;
                }
                case "push_cp_full":
                {
                    push_cp_full = __reader.GetToken().Int;
                    break;
                }
                case "push_dsp_comp":
                {
                    push_dsp_comp = __reader.GetToken().Int;
                    break;
                }
                case "push_rival":
                {
                    push_rival = __reader.GetToken().Int;
                    break;
                }
                case "push_secret":
                {
                    push_secret = __reader.GetToken().Int;
                    break;
                }
                case "volume_bgm":
                {
                    // Float yields a Single, which matches volume_bgm's type without a cast.
                    volume_bgm = __reader.GetToken().Float;
                    break;
                }
                case "volume_se":
                {
                    volume_se = __reader.GetToken().Float;
                    break;
                }
                case "volume_voice":
                {
                    volume_voice = __reader.GetToken().Float;
                    break;
                }
                default:
                {
                    // A key not listed above is skipped as a whole value, so the keys after it are
                    // still read.
                    __reader.SkipValue();
                    break;
                }
            }
        }

        /// <summary>
        /// Builds a settings object from local preferences and static volume values instead of
        /// JSON. Boolean preferences become 1 or 0, so with DramaSkip stored as true, skip_readed
        /// is 1. getPrefBool gets true as its second argument for DramaSkip, Vibration, PushAp,
        /// PushPp and PushDp, and false for the rest. getPrefInt gets 1 for quality and text_speed.
        /// </summary>
        public static SCSetting CreateFromPrefs()
        {
            var data = new SCSetting
            {
                quality = Common.Static.getPrefInt(Common.Static.PrefKey.GraphicsQuality, 1),
                text_speed = Common.Static.getPrefInt(Common.Static.PrefKey.TextSpeed, 1),
                skip_readed = Common.Static.getPrefBool(Common.Static.PrefKey.DramaSkip, true) ? 1 : 0,
                power_saving = Common.Static.IsPowerSaving ? 1 : 0,
                volume_bgm = Common.Static.VolumeBGM,
                volume_se = Common.Static.VolumeSE,
                volume_voice = Common.Static.VolumeVoice,
                delete_voice_auto = Common.Static.getPrefBool(Common.Static.PrefKey.DeleteVoiceAuto, false) ? 1 : 0,
                vibration = Common.Static.getPrefBool(Common.Static.PrefKey.Vibration, true) ? 1 : 0,
                push_ap = Common.Static.getPrefBool(Common.Static.PrefKey.PushAp, true) ? 1 : 0,
                push_pp = Common.Static.getPrefBool(Common.Static.PrefKey.PushPp, true) ? 1 : 0,
                push_dp = Common.Static.getPrefBool(Common.Static.PrefKey.PushDp, true) ? 1 : 0,
                push_cp_full = Common.Static.getPrefBool(Common.Static.PrefKey.PushCpFull, false) ? 1 : 0,
                push_dsp_comp = Common.Static.getPrefBool(Common.Static.PrefKey.PushDispatchComplete, false) ? 1 : 0,
                push_rival = Common.Static.getPrefBool(Common.Static.PrefKey.PushPvpRivalRematch, false) ? 1 : 0,
                push_secret = Common.Static.getPrefBool(Common.Static.PrefKey.PushSecretQuest, false) ? 1 : 0,
            };

            // The object is only built here; this method sends and saves nothing.
            return data;
        }
    }
}
