/*
 * Groups battle audio behind one object: background music changes, shared sound-effect cue sheets,
 * general voices, summoner voices, demon voices and skill effects, with some effects also driving
 * the vibrator. Every call forwards to the global players under Sys.Sound and Sys.Vibrator. The
 * only state kept here is the last music name and the support summoner data. Cue sheets must be
 * added before their sounds play and removed afterwards, so LoadSE/UnloadSE and each nested
 * Load/UnLoad are called in pairs. Summoner voice sheets are named "vo_chr_" plus the summoner's
 * img value, found either from party ids or from an SCBD given directly.
 */
using System;
using Peltevex.Http.Summoner;
using Peltevex.Http.Battle;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Sys.Sound;
using Peltevex.Http.Item;
using SCBD = Peltevex.Http.Summoner.SCBD;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// Sound管理クラス
    /// </summary>
    public class SoundManager
    {
        /// <summary>
        /// Last name passed to ChangeBGM and read only by ResumeBGM; it stays null until ChangeBGM
        /// is first called.
        /// </summary>
        private string currBGMName_;

        /// <summary>
        /// The nested helpers are created once with the manager and exposed through read-only
        /// properties, so every caller shares the same instances.
        /// </summary>
        private Voice voice_ = new Voice();

        #region 召喚者ボイス

        private Summoner smn_ = new Summoner();

        #endregion

        #region 悪魔ボイス

        private Devil dvl_ = new Devil();

        #endregion

        #region スキルボイス

        private Skill skill_ = new Skill();

        #endregion

        /// <summary>
        /// ボイスプロパティ
        /// </summary>
        public Voice Vo
        {
            get { return voice_; }
        }

        /// <summary>
        /// 召喚者プロパティ
        /// </summary>
        public Summoner Smn
        {
            get { return smn_; }
        }

        /// <summary>
        /// 悪魔プロパティ
        /// </summary>
        public Devil Dvl
        {
            get { return dvl_; }
        }

        /// <summary>
        /// スキルプロパティ
        /// </summary>
        public Skill Skl
        {
            get { return skill_; }
        }

        /// <summary>
        /// BGMを変更します.
        /// </summary>
        /// <param name="bgmName">The new BGM name.</param>
        public void ChangeBGM(string bgmName)
        {
            // 前回と同じ場合はBGMをスキップしたかったが、もう一度バトルしたいときに曲が流れないので消す
            Sys.Sound.BGM.Player.CrossFade(bgmName, 1.0f);
            // Recorded so ResumeBGM can crossfade back to this track after other music has played.
            currBGMName_ = bgmName;
        }

        /// <summary>
        /// 最後に変更したBGMの続きを流します.
        /// </summary>
        public void ResumeBGM()
        {
            // Uses the same one-second crossfade as ChangeBGM. No new name is recorded, so
            // repeated calls keep returning to the same track.
            Sys.Sound.BGM.Player.CrossFade(currBGMName_, 1.0f);
        }
        
        public void LoadSE()
        {
            // Adds the two shared effect sheets used by the SE_BTL_SKL_CMN overloads and by
            // Devil.Play. UnloadSE removes the same two names, so the strings in both methods must
            // stay matched.
            Sys.Sound.SE.Player.AddCueSheet("se_btl_skl_cmn", false, true);
            Sys.Sound.SE.Player.AddCueSheet("se_devil_cmn", true, false);
        }
        
        public void UnloadSE()
        {
            Sys.Sound.SE.Player.RemoveCueSheet("se_btl_skl_cmn");
            Sys.Sound.SE.Player.RemoveCueSheet("se_devil_cmn");
        }

        #region SE再生

        /// <summary>
        /// SEを再生します.
        /// </summary>
        /// <param name="soundId">The sound identifier.</param>
        public void PlaySE(SE_SYS_CMN soundId)
        {
            Sys.Sound.SE.Player.Play(soundId);
        }

        /// <summary>
        /// SEを再生し、振動も再生します.
        /// </summary>
        /// <param name="soundId">サウンドID。</param>
        /// <param name="vibTime">時間（秒）</param>
        /// <param name="vibAmplitude">強さ(0.0f-1.0f)</param>
        public void PlaySE(SE_SYS_CMN soundId, float vibTime, float vibAmplitude)
        {
            // The sound starts first and the vibration right after it. The vibration lasts vibTime
            // seconds at vibAmplitude.
            PlaySE(soundId);
            Sys.Vibrator.Player.Play(vibTime, vibAmplitude);
        }

        /// <summary>
        /// SEを再生し、小さめの振動も再生します.
        /// </summary>
        /// <param name="soundId">サウンドID。</param>
        public void PlaySeSmall(SE_SYS_CMN soundId, float vibTime)
        {
            // Fixed amplitude of 0.09 on the 0 to 1 scale, against 0.3 for PlaySeMiddle. For
            // example, PlaySeSmall(id, 0.2f) vibrates for 0.2 seconds at 0.09.
            PlaySE(soundId, vibTime, 0.09f);
        }

        /// <summary>
        /// SEを再生し、中くらいの振動も再生します.
        /// </summary>
        /// <param name="soundId">サウンドID。</param>
        public void PlaySeMiddle(SE_SYS_CMN soundId, float vibTime)
        {
            PlaySE(soundId, vibTime, 0.3f);
        }

        /// <summary>
        /// SEを再生します.
        /// </summary>
        /// <param name="soundId">The sound identifier.</param>
        public void PlaySE(SE_BTL_SKL_CMN soundId)
        {
            // The overload is chosen by enum type, so one method name plays ids from both the
            // system and the skill effect tables.
            Sys.Sound.SE.Player.Play(soundId);
        }

        #endregion SE再生
        
        /// <summary>
        /// ボイスクラス
        /// </summary>
        public class Voice
        {
            /// <summary>
            /// Single cue sheet holding the general voices; Load must run before Play can find any
            /// name in it.
            /// </summary>
            private const string CueSheet = "vo_master";

            /// <summary>
            /// Loadします。
            /// </summary>
            public void Load()
            {
                Sys.Sound.Voice.Player.AddCueSheet(CueSheet);
            }

            /// <summary>
            /// Unloadします。
            /// </summary>
            public void UnLoad()
            {
                Sys.Sound.Voice.Player.RemoveCueSheet(CueSheet);
            }

            /// <summary>
            /// Playします。
            /// </summary>
            /// <param name="name">ボイス名</param>
            public int Play(string name)
            {
                // Returns the player's playback index, which Stop(int) accepts to stop just that
                // voice.
                return Sys.Sound.Voice.Player.Play(CueSheet, name, -1);
            }

            /// <summary>
            /// 再生を停止します
            /// </summary>
            public void Stop()
            {
                Sys.Sound.Voice.Player.Stop();
            }

            /// <summary>
            /// indexを指定して、再生を停止します
            /// </summary>
            /// <param name="index"></param>
            public void Stop(int index)
            {
                Sys.Sound.Voice.Player.Stop(index);
            }
        }

        /// <summary>
        /// 召喚者ボイスクラス
        /// </summary>
        public class Summoner
        {
            /// <summary>
            /// Prefix of the per-summoner voice sheets; for example, an img of "0012" gives the
            /// sheet "vo_chr_0012".
            /// </summary>
            private const string CueSheet = "vo_chr_";

            #region サポートサマナーのボイス

            /// <summary>
            /// サポートのサマナーボイスのSCBD。ローカルキャッシュされます。
            /// 流す時以外は、基本的には指定しないでください。
            /// null指定でUnloadだけ動きます。
            /// </summary>
            public SCBD SupportBD { get; set; }

            #endregion サポートサマナーのボイス

            /// <summary>
            /// Loadします。
            /// </summary>
            /// <param name="parties">テナマイドのパーティ</param>
            /// <param name="summonerSupport">サポートのサマナー</param>
            public void Load(SCParty[] parties, SCSummonerSupport[] summonerSupport)
            {
                // 設定してくるボイスのCueSheetは 「vo_chr_xxxx」で名前が固定なのでそれを使用
                NameFunc(parties, null, (name) => Sys.Sound.Voice.Player.AddCueSheet(name));
            }

            /// <summary>
            /// Loadします。
            /// </summary>
            public void Load(SCBD smbd)
            {
                // A null smbd is ignored, so SupportVoiceLoad(null) only changes the stored
                // support data.
                if (smbd != null)
                {
                    Sys.Sound.Voice.Player.AddCueSheet(CueSheet + smbd.img);
                }
            }

            /// <summary>
            /// UnLoadします。
            /// </summary>
            public void UnLoad(SCParty[] parties, SCSummonerSupport[] summonerSupport)
            {
                NameFunc(parties, null, (name) => Sys.Sound.Voice.Player.RemoveCueSheet(name));
            }
            

            /// <summary>
            /// UnLoadします。
            /// </summary>
            public void UnLoad(SCBD smbd)
            {
                if (smbd != null)
                {
                    Sys.Sound.Voice.Player.RemoveCueSheet(CueSheet + smbd.img);
                }
            }

            /// <summary>
            /// 指定した召喚者のボイスを再生します。
            /// </summary>
            /// <param name="summoner">召喚者</param>
            /// <param name="format">再生するボイスの引数付き文字列の形式</param>
            /// <returns>音声再生のID</returns>
            public int Play(ModelSummoner summoner, string format)
            {
                // Only summoner.BD is used. A null BD returns -1 through the overload below, while
                // a null summoner throws.
                return Play(summoner.BD, format);
            }

            /// <summary>
            /// 指定した召喚者のボイスを再生します。
            /// </summary>
            /// <param name="scbd">召喚者のBD</param>
            /// <param name="format">再生するボイスの引数付き文字列の形式</param>
            /// <returns>音声再生のID</returns>
            public int Play(SCBD scbd, string format)
            {
                // -1 takes the place of a playback index when no summoner data is given.
                if (scbd == null)
                    return -1;

                return Sys.Sound.Voice.Player.Play(CueSheet + scbd.img, format);
            }

            /// <summary>
            /// 指定した音声が再生中かどうかを取得します.
            /// </summary>
            /// <param name="index">音声のインデックス</param>
            /// <returns>音声のインデックスに対応する音声が再生中かを返します</returns>
            public bool IsPlaying(int index)
            {
                return Sys.Sound.Voice.Player.IsPlaying(index);
            }


            /// <summary>
            /// サポートボイスをアンロードします
            /// </summary>
            public void SupportVoiceUnLoad()
            {
                // Returning early when nothing is stored keeps a second call from removing a sheet
                // twice.
                if (SupportBD == null)
                    return;

                UnLoad(SupportBD);
                // Cleared after unloading, so the next SupportVoiceUnLoad does nothing until
                // SupportVoiceLoad is called again.
                SupportBD = null;
            }

            /// <summary>
            /// サポートボイスをロードします
            /// </summary>
            public void SupportVoiceLoad(SCBD smbd)
            {
                // The data is stored even when null and replaces any earlier support summoner;
                // call SupportVoiceUnLoad first to release the earlier sheet.
                SupportBD = smbd;
                Load(SupportBD);
            }
            
            
            /// <summary>
            /// Looks up each party's summoner id through Common.Context.FindSummoner and passes the
            /// built sheet name to func, so Load and UnLoad share one naming path. Ids with no
            /// matching summoner are skipped without notice, and null arguments skip their part.
            /// </summary>
            private void NameFunc(SCParty[] parties, SCSummonerSupport summonerSupport, Action<string> func)
            {
                Action<int> loadProc = (id) =>
                {
                    SCBD smSummon = Common.Context.FindSummoner(id);
                    if (smSummon == null)
                        return;

                    func(CueSheet + smSummon.img);
                };

                if (parties != null)
                {
                    foreach (var party in parties)
                    {
                        // Each party adds its summoner. If two parties share a summoner, func runs
                        // twice with the same sheet name.
                        loadProc(party.summoner.id);
                    }
                }

                if (summonerSupport != null)
                {
                    loadProc(summonerSupport.id);
                }
            }
        }

        /// <summary>
        /// 悪魔ボイスクラス
        /// </summary>
        public class Devil
        {
            /// <summary>
            /// Playします。
            /// </summary>
            /// <param name="voice">ボイス名</param>
            public void Play(string voice)
            {
                // Demon voices are effect cues inside the shared "se_devil_cmn" sheet, so LoadSE
                // must have run first.
                Sys.Sound.SE.Player.Play("se_devil_cmn", voice);
            }

            /// <summary>
            /// Playします。
            /// </summary>
            /// <param name="voice">ボイス名</param>
            public void Play(int voiceType, string voiceName, string format)
            {
                // format receives voiceType as {0} and voiceName as {1}; for example, format
                // "dv_{0}_{1}" with 2 and "abc" plays the cue "dv_2_abc".
                Play(string.Format(format, voiceType, voiceName));
            }

            /// <summary>
            ///  Playします。
            /// </summary>
            /// <param name="devil">悪魔</param>
            /// <param name="format">format</param>
            public void Play(ModelDevil devil, string format)
            {
                // Takes both values from the devil model; a null devil throws.
                Play(devil.VoiceType, devil.VoiceName, format);
            }

        }

        /// <summary>
        /// スキルボイスクラス
        /// </summary>
        public class Skill
        {
            public void Play(SE_BTL_SKL_CMN id)
            {
                Sys.Sound.SE.Player.Play(id);
            }

            public void PlaySmall(SE_BTL_SKL_CMN id, float vibTime)
            {
                Play(id);
                // Uses the same 0.09 amplitude as the outer PlaySeSmall and starts right after the
                // sound.
                Sys.Vibrator.Player.Play(vibTime, 0.09f);
            }
        }
    }
}
