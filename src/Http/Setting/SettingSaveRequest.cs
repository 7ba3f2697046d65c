// This file contains auto-generated serialization code.
using System;
using System.Globalization;
using TALVORA.Common.Json;
using TALVORA.Http;
namespace Peltevex.Http.Setting
{
    /// <summary>
    /// Sends eighteen settings values to "SettingSave.do" as fields whose names match SCSetting's
    /// JSON keys.
    /// </summary>
    public class SettingSaveRequest : Request
    {
        /// <summary>
        /// Public, and copied into the form only in SetupField. A field changed after Create is
        /// therefore sent with its new value, provided it is changed before SetupField runs.
        /// </summary>
        public int quality; // 品質
        public int reverce_vertical; // 反転_上下
        public int reverce_horizontal; // 反転_左右
        public int text_speed; // 文字スピード
        public int skip_readed; // 既読スキップ
        public int power_saving; // 省電力
        public int delete_voice_auto; // 録音音声自動削除
        public int vibration; // 振動
        public int push_ap; // Push通知 AP回復
        public int push_pp; // Push通知 PP回復
        public int push_dp; // Push通知 DP回復
        public int push_cp_full; // Push通知 DP最大値到達
        public int push_dsp_comp; // Push通知 派遣完了
        public int push_rival; // Push通知 PvPライバル再戦
        public int push_secret; // Push通知 隠しクエスト解放
        public float volume_bgm; // BGM
        public float volume_se; // SE
        public float volume_voice; // ボイス
        /// <summary>
        /// Leaves all eighteen values at 0 or 0.0 before registering the request. Any field not
        /// assigned before SetupField runs is sent as zero.
        /// </summary>
        private SettingSaveRequest() : base() { SettingFunc(); }
        /// <summary>
        /// The eighteen parameters are positional and mostly int, so swapping two flags still
        /// compiles. They follow the field order above.
        /// </summary>
        private SettingSaveRequest(int quality, int reverce_vertical, int reverce_horizontal, int text_speed, int skip_readed, int power_saving, int delete_voice_auto, int vibration, int push_ap, int push_pp, int push_dp, int push_cp_full, int push_dsp_comp, int push_rival, int push_secret, float volume_bgm, float volume_se, float volume_voice) : base() {
            this.quality = quality;
            this.reverce_vertical = reverce_vertical;
            this.reverce_horizontal = reverce_horizontal;
            this.text_speed = text_speed;
            this.skip_readed = skip_readed;
            this.power_saving = power_saving;
            this.delete_voice_auto = delete_voice_auto;
            this.vibration = vibration;
            this.push_ap = push_ap;
            this.push_pp = push_pp;
            this.push_dp = push_dp;
            this.push_cp_full = push_cp_full;
            this.push_dsp_comp = push_dsp_comp;
            this.push_rival = push_rival;
            this.push_secret = push_secret;
            this.volume_bgm = volume_bgm;
            this.volume_se = volume_se;
            this.volume_voice = volume_voice;
            // Called after every assignment, so the request is fully populated when SettingFunc
            // passes it to Manager.Add.
            SettingFunc();
        }

        /// <summary>
        /// Same setup as SettingRequest apart from the URL: the "sim" server and user agent, the
        /// account encryption key, a 5.0f timeout, IsPostMethod false, and registration with
        /// Manager.
        /// </summary>
        private void SettingFunc()
        {
            // API関連設定
            Url = "SettingSave.do";
            Server = Manager.ServerRoot["sim"];
            UserAgent = Manager.UserAgent["sim"];
            EncryptKey = Manager.AccountEncryptKey;

            TimeoutTime = 5.0f;

            // POST方式か
            IsPostMethod = false;

            // 自動送信の場合はAddは実行しない
            // リクエストキューの先頭のものを送信するので
            //*自動送信のリクエストは必ず優先度が低いもの*
            Manager.Add(this);
        }
        
        /// <summary>
        /// Returns a request whose values are all zero; see the parameterless constructor.
        /// </summary>
        public static SettingSaveRequest Create()
        {
            var apiRequest = new SettingSaveRequest();
            return apiRequest;
        }
        /// <summary>
        /// Passes its arguments straight through in the same order. The new request is already
        /// registered with Manager when it is returned.
        /// </summary>
        public static SettingSaveRequest Create(int quality, int reverce_vertical, int reverce_horizontal, int text_speed, int skip_readed, int power_saving, int delete_voice_auto, int vibration, int push_ap, int push_pp, int push_dp, int push_cp_full, int push_dsp_comp, int push_rival, int push_secret, float volume_bgm, float volume_se, float volume_voice)
        {
            var apiRequest = new SettingSaveRequest(quality, reverce_vertical, reverce_horizontal, text_speed, skip_readed, power_saving, delete_voice_auto, vibration, push_ap, push_pp, push_dp, push_cp_full, push_dsp_comp, push_rival, push_secret, volume_bgm, volume_se, volume_voice);
            return apiRequest;
        }
        /// <summary>
        /// Every value is turned into text with ToString. For the volume floats this uses the
        /// invariant culture, so the decimal separator is always a period.
        /// </summary>
        protected override void SetupField(Connection __hc) {
            // Integers use ToString without a culture argument, so a flag of 0 or 1 is sent as "0"
            // or "1".
            __hc.AddField("quality", quality.ToString()); // 品質
            __hc.AddField("reverce_vertical", reverce_vertical.ToString()); // 反転_上下
            __hc.AddField("reverce_horizontal", reverce_horizontal.ToString()); // 反転_左右
            __hc.AddField("text_speed", text_speed.ToString()); // 文字スピード
            __hc.AddField("skip_readed", skip_readed.ToString()); // 既読スキップ
            __hc.AddField("power_saving", power_saving.ToString()); // 省電力
            __hc.AddField("delete_voice_auto", delete_voice_auto.ToString()); // 録音音声自動削除
            __hc.AddField("vibration", vibration.ToString()); // 振動
            __hc.AddField("push_ap", push_ap.ToString()); // Push通知 AP回復
            __hc.AddField("push_pp", push_pp.ToString()); // Push通知 PP回復
            __hc.AddField("push_dp", push_dp.ToString()); // Push通知 DP回復
            __hc.AddField("push_cp_full", push_cp_full.ToString()); // Push通知 DP最大値到達
            __hc.AddField("push_dsp_comp", push_dsp_comp.ToString()); // Push通知 派遣完了
            __hc.AddField("push_rival", push_rival.ToString()); // Push通知 PvPライバル再戦
            __hc.AddField("push_secret", push_secret.ToString()); // Push通知 隠しクエスト解放
            __hc.AddField("volume_bgm", volume_bgm.ToString(CultureInfo.InvariantCulture)); // BGM
            __hc.AddField("volume_se", volume_se.ToString(CultureInfo.InvariantCulture)); // SE
            __hc.AddField("volume_voice", volume_voice.ToString(CultureInfo.InvariantCulture)); // ボイス
        }
        /// <summary>
        /// Same as SettingRequest.Parse but with SettingSaveResponse: res_code and msg from the
        /// reply become ResCode and ErrMsg.
        /// </summary>
        protected override Response Parse(string __text) {
            Reader __reader = new Reader(__text);
            SettingSaveResponse __response = new SettingSaveResponse(__reader);
          // エラー情報格納
          ResCode = __response.res_code;
          ErrMsg  = __response.msg;
          return __response;
        }
    }
    /// <summary>
    /// Declares no fields of its own, so the reply carries only what the base Response parses.
    /// </summary>
    public class SettingSaveResponse : Response
    {
        /// <summary>
        /// Same key loop as the other readers. A null reader leaves the base fields untouched.
        /// </summary>
        public SettingSaveResponse(Reader __reader) {
            if (__reader == null) return;
            for(;;) {
                Token __token = __reader.GetToken();
                if (__token.type == Token.Type.ObjectBegin) continue;
                if (__token.type == Token.Type.ObjectEnd) break;
                __parseResponse(__token.GetString(), __reader);
            }
        }
        /// <summary>
        /// The switch has only a default, so every key, whether or not Response knows it, is handed
        /// to the base parser.
        /// </summary>
        protected override void __parseResponse(String __key, Reader __reader) {
            switch (__key) {
                default:
                {
                    base.__parseResponse(__key, __reader);
                    break;
                }
            }
        }
    }
}
