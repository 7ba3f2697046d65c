/*
 * Holds one effect's timing and placement settings from the inspector, and derives from them the
 * effect length, when damage lands, how long a target's death is delayed and a particle scale. The
 * static getDuration overloads fall back to DefaultDuration when the component is missing or its
 * duration is near zero. setScale stores the last scale applied: it sets localScale to the new
 * value directly and passes ScaleParticle the ratio of the new scale to the old one.
 * getScaleFromDevilRadius maps a radius onto the small-to-large size fields.
 */
using UnityEngine;
using TALVORA.Art;

namespace Peltevex.Game
{
    /// <summary>
    /// 演出時間取得クラス.
    /// </summary>
    public class EffectAttributes : MonoBehaviour
    {
        //演出用ポジションタイプ
        public enum PositionType
        {
            WorldCenter,       //コントロールワールド中央
            TargetRoot,        //ターゲットの腰
            TargetChest,       //ターゲットの胸
            TargetChestAndTracking,//ターゲットの胸追尾
            TargetHead,       //ターゲットの頭
            TargetHeadAndTracking, //ターゲットの頭追尾
            TargetsCenter,    //ターゲット列の中心
            RotateTowardCaster,//ターゲットではなくキャスターに向いて回転
            TargetCameraTarget,//ターゲットのカメラタ取得時
            TargetCameraTargetAndTracking,//ターゲットのカメラタ取得時追尾
        }
        /// <summary>
        /// ポジションタイプとノードのインスペクタ内組み合わせ用
        /// </summary>
        [System.Serializable]
        public struct PositionTypeSet
        {
            /// <summary>
            /// Inspector pairing of a node with the placement rule applied to it.
            /// </summary>
            public Transform node_;
            public PositionType type_;
        }


        
        public float duration_;
        public float hitDelay_;
        public float damageDelay_;
        public float damagePause_;
        public float damageResume_;
        public float trembleStart_;
        public float trembleStop_;
        public float shakeDuration_;
        public float shakeStrength_;
        public float addCameraTime_;
        [SerializeField]
        public PositionTypeSet[] posTypes_;

        /// <summary>
        /// The small and large sizes bound the scale that getScaleFromDevilRadius returns for small
        /// radii; the medium size is not read in the code shown here.
        /// </summary>
        public float size_s_ = 0.6f;  
        public float size_m_ = 0.8f;  
        public float size_l_ = 1.0f;  

        /// <summary>
        /// Starts at 1 to match a transform's default scale, so the first setScale call computes
        /// its ratio against 1.
        /// </summary>
        private float prevScale_ = 1f;

        public EffectAttributes()
        {
            // Starts every component with an empty, non-null array.
            posTypes_ = new PositionTypeSet[]{};
        }
        

        /// <summary>
        /// Timing values below Epsilon count as unset.
        /// </summary>
        public const float Epsilon = 0.0001f;
        public const float DefaultDuration = 2.5f;
        public const float TotalDamageMotionDuration = 2.0f;
        public const float DamageMotionDuration = 0.8333333f;
        public const float ShortDamageStart = 0.16f;
        public const float ShortDamageDiff = 0.5133333f;

        /// <summary>
        /// 演出時間を取得.
        /// </summary>
        /// <returns>演出時間</returns>
        public static float getDuration(GameObject obj)
        {
            var attributes = obj.GetComponent<EffectAttributes>();
            // GetComponent returns null when the component is absent, so this gives
            // DefaultDuration.
            return getDuration(attributes);
        }

        /// <summary>
        /// 演出時間を取得.
        /// </summary>
        /// <returns>演出時間</returns>
        public static float getDuration(EffectAttributes attributes)
        {
            // For example, duration_ 0 returns 2.5, and duration_ 1.2 returns 1.2.
            if(null == attributes || attributes.duration_ < Epsilon)
            {
                return DefaultDuration;
            }
            return attributes.duration_;
        }

        /// <summary>
        /// ダメージモーション遅延/ポーズを制御しているか?
        /// </summary>
        public bool hasDamageMotionControl()
        {
            // True if either a damage delay or a damage pause is set.
            return Epsilon < damageDelay_ || Epsilon < damagePause_;
        }

        /// <summary>
        /// ダメージモーションポーズがあるか?
        /// </summary>
        public bool hasDamageMotionPause()
        {
            return Epsilon < damagePause_;
        }

        /// <summary>
        /// ダメージ発生時間
        /// </summary>
        public float getDamageTime()
        {
            // With a pause, the time between the pause ending and the resume is added to the
            // delay, clamped at zero. Example: delay 0.2, pause 0.3, resume 1.0 gives 1.0 - 0.5 =
            // 0.5, plus 0.2 = 0.7. Without a pause the result is just damageDelay_.
            return Mathf.Max(0, (Epsilon < damagePause_ ? damageResume_ - (damagePause_ + damageDelay_) : 0)) + damageDelay_;
        }

        /// <summary>
        /// 絶命遅延時間
        /// </summary>
        public float getDieDelayTime()
        {
            // Takes the later of the hit delay and the pause plus delay. Example: hitDelay 0.4,
            // pause 0.3, delay 0.2 gives max(0.4, 0.5) = 0.5.
            return Mathf.Max(hitDelay_, (Epsilon < damagePause_ ? damagePause_ : 0) + damageDelay_);
        }

        /// <summary>
        /// パーティクルサイズ制御
        /// </summary>
        public void setScale(float scaleValue)
        {
            // Repeating the same value does nothing, so particles are not rescaled again.
            if(scaleValue == prevScale_)
            {
                return;
            }
            // The particles are scaled relative to the previous call: going from 0.5 to 1.0 passes
            // 2 to ScaleParticle.
            float adjust = scaleValue / prevScale_;
            TALVORA.Art.Particle.Utility.ScaleParticle(transform, adjust);
            transform.localScale = Vector3.one * scaleValue;
            prevScale_ = scaleValue;
        }

        /// <summary>
        /// プレイヤーの半径からのスケール値
        /// </summary>
        public float getScaleFromDevilRadius(float radius)
        {
            if(radius < 0.15f)
            {
                // Below 0.15, t is the square root of (radius - 0.1) / 0.05, floored at 0. Radius
                // 0.1 or less gives size_s_; 0.125 gives t ≈ 0.707, so about 0.883 with the
                // default sizes.
                return Mathf.Lerp(size_s_, size_l_, Mathf.Pow(Mathf.Max(0.0f, radius-0.1f) / 0.05f, 0.5f));
            }
            else if(0.2f < radius)
            {
                // Above 0.2, the scale grows linearly from size_l_ to size_l_ * DefaultDuration
                // and reaches the top at 0.3. With the default sizes, radius 0.25 gives 1.75 and
                // 0.3 or more gives 2.5.
                return Mathf.Lerp(size_l_, size_l_ * DefaultDuration, Mathf.Clamp01((radius-0.2f) / 0.1f));
            }
            // A radius from 0.15 to 0.2 inclusive gives exactly size_l_.
            return size_l_;
        }

    }
}
