/*
 * Wraps a CriAtomExPlayerOutputAnalyzer attached to one CriAtomExPlayer and exposes that player's
 * playing state and output RMS. Initialize binds the player and builds the analyzer, and GetRms
 * reads the analyzer only while the player is playing. Dispose, also run from OnDestroy, releases
 * the analyzer but not the player, which stays with whoever passed it in.
 */
using UnityEngine;

namespace TALVORA.CRI.Sound.Voice
{
    public class Analyzer : MonoBehaviour
    {
        private CriAtomExPlayer player = null;
        private CriAtomExPlayerOutputAnalyzer analyzer = null; // 解析用

        //==============================================================================
        //
        // 外部 get/set
        //
        //==============================================================================
        public bool IsPlaying => (player != null) && (player.GetStatus() == CriAtomExPlayer.Status.Playing);

        //==============================================================================
        //
        // パブリック関数群
        //
        //==============================================================================

        //--------------------------------------------------------------------------
        // 初期化
        //--------------------------------------------------------------------------
        public void Initialize(CriAtomExPlayer player)
        {
            // Attaching is refused unless the player is stopped; in that case neither field is
            // set, so IsPlaying stays false and GetRms returns 0.
            if (player.GetStatus() != CriAtomExPlayer.Status.Stop)
            {
                return;
            }
            this.player = player;

            // アナライザ
            CriAtomExPlayerOutputAnalyzer.Type[] typeArray;
            CriAtomExPlayerOutputAnalyzer.Config[] configArray;

            // A single analysis entry is left at the enum's default value, and no config array is
            // passed.
            typeArray = new CriAtomExPlayerOutputAnalyzer.Type[1];

            configArray = null;

            this.analyzer = new CriAtomExPlayerOutputAnalyzer(
                typeArray,
                configArray );

            this.analyzer.AttachExPlayer( player );
        }

        /// <summary>
        ///	RMSを取得する
        /// </summary>
        public float GetRms(int channel = 0)
        {
            float rms = 0f;

            // Returns 0 whenever there is no analyzer or the player is not in the Playing state,
            // so a finished voice reads as silence.
            if ((this.analyzer != null) && (player.GetStatus() == CriAtomExPlayer.Status.Playing))
            {
                // Analyzer で RMS を取得する
                rms = this.analyzer.GetRms(channel);
            }
            return rms;
        }


        //--------------------------------------------------------------------------
        // 後始末
        //--------------------------------------------------------------------------
        public void Dispose()
        {
            if (this.analyzer != null)
            {
                this.analyzer.Dispose();
                // Clearing the field means later calls, such as the one from OnDestroy after an
                // explicit Dispose, do nothing.
                this.analyzer = null;
            }
        }

        //==============================================================================
        //
        // イベント
        //
        //==============================================================================
        void OnDestroy()
        {
            Dispose();
        }
    }
}
