/*
 * Loads a devil model by its image key and places it under this object with a shadow, a body
 * capsule collider and, for large models, bone sphere colliders, then plays a summon effect, sound
 * and vibration. Setup starts the asset load, and the load callback runs CreateDevil, which builds
 * colliders through ColliderCreate and finishes in OnAppear, where isReady is set. From then on
 * Update hides the model when the camera looks up at it past a set angle or while isNesting is
 * set, and shows it again later, keeping at least NOISE_MIN_TIME between switches. GoAway plays
 * the recall effect in reverse and destroys this whole object when the effect's duration has
 * passed.
 */
using System.Collections;
using System.Collections.Generic;
using Peltevex;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound;
using TALVORA.uGUI;
using TALVORA.Ab;
using UnityEngine;
using TALVORA.Common;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Battle;
using Peltevex.Game;
using Peltevex.Sys.Vibrator;
using Peltevex.Sound;
using TALVORA.Art.Particle;

namespace Peltevex {
  namespace Scenes {
    namespace AR {
      public class ModelView : MonoBehaviour
      {
        /// <summary>
        /// Seconds of vibration requested in OnAppear.
        /// </summary>
        private const float AR_SUMMON_VIBRATOR_TIME = 1.5f;
        /// <summary>
        /// ChangeScale clamps m_scale between AR_SCALE_MIN and this value.
        /// </summary>
        private const float AR_SCALE_MAX = 1.5f;
        private const float AR_SCALE_MIN = 0.3f;
        // 回数制限
        static float NOISE_MIN_TIME = 0.25f;
        public enum AnimationID
        {
            Idle,
            Attack,
            ViewAttack,
            Skill,
        }
        /// <summary>
        /// ChangeAnim indexes this array with (int)AnimationID, so its order must match the enum;
        /// each string is used as an animator trigger name.
        /// </summary>
        public static readonly string[] AnimationNames =
        {
            "Idle", "Attack", "ViewAttack", "Skill",
        };

        public View m_view;
        [SerializeField] LoadProxy proxy;

        GameObject  goModel;
        Animator    anim;
        /// <summary>
        /// Step counter for ChangeAnim; between calls it holds 0 or 1.
        /// </summary>
        int         animNum;
        AnimationID animId;
        bool isViewAttack;

        DevilAttributes devilAttribute;

        Transform m_cameraTransform;

        Transform m_modelTransform;

        /// <summary>
        /// Set at the end of OnAppear. Until then Update does nothing but advance noise_time, and
        /// LateUpdate does nothing.
        /// </summary>
        bool isReady = false;


        Transform [] bones;
        /// <summary>
        /// Bones that have received a sphere collider; CheckBoneDistance uses them to keep new
        /// spheres apart.
        /// </summary>
        List<Transform> cols = new List<Transform>();
        SkinnedMeshRenderer m_skin;
        /// <summary>
        /// Body collision radius from CreateDevil. It sets the capsule size, and bone spheres use
        /// half of it.
        /// </summary>
        float m_rad = 0f;

        /// <summary>
        /// Seconds counted on frames where Update made no switch; a hide or show needs it above
        /// NOISE_MIN_TIME and resets it to zero.
        /// </summary>
        float noise_time = 0f;

        GameObject m_original_recall_effect = null;
        GameObject m_original_call_effect = null;
        GameObject m_original_shadow = null;

        public bool isNesting;
        public bool is_hidden = false;

        bool is_animStop;

        /// <summary>
        /// is_away and bef_active let LateUpdate keep the skin off during the recall once it has
        /// been seen off.
        /// </summary>
        bool is_away = false;
        bool bef_active;

        SCBD m_devil = null;
        float m_scale = 1f;

        /// <summary>
        /// Setup only starts the load. The effect and shadow templates are assigned after it
        /// returns, and this works because CreateDevil waits a frame before using them.
        /// </summary>
        public static ModelView Create(SCBD devil, Transform root, Transform cameraTransform, GameObject call_effect, GameObject recall_effect, GameObject shadow)
        {
            ModelView ret = Sys.UI.Manager.Create<ModelView>("Prefabs/AR/arview_model", root);
            ret.Setup(devil, cameraTransform);
            ret.m_original_call_effect = call_effect;
            ret.m_original_recall_effect = recall_effect;
            ret.m_original_shadow = shadow;
            return ret;
        }

        public void GoAway()
        {
            anim.enabled = true;
            StartCoroutine(GoAway_());
        }

        public IEnumerator GoAway_()
        {
            yield return new WaitForFixedUpdate();

            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BTL_DVL_APR_VFX);

            GameObject go = Object.Instantiate(m_original_recall_effect, this.transform);
            is_away = true;
            // Snapshot of skin visibility that LateUpdate compares against from this point on.
            bef_active = m_skin.enabled;
            go.transform.localScale = new Vector3(m_devil.ar.e_scl, m_devil.ar.e_scl, m_devil.ar.e_scl);
            EffectSummon effectSummon = go.GetComponent<EffectSummon>();
            effectSummon.target = goModel;
            // Reverse mode aimed at the model. The scale uses the same e_scl as the summon effect
            // in OnAppear.
            effectSummon.mode_ = EffectSummon.Mode.Reverse;

            StartCoroutine(DestroyGameObject(go, go.GetComponent<EffectAttributes>().duration_));
            // Both the effect and this whole view are destroyed once the effect's duration has
            // passed.
            StartCoroutine(DestroyGameObject(gameObject, go.GetComponent<EffectAttributes>().duration_));
            if (m_view != null)
            {
                m_view.NoiseOut();
            }
        }

        // 画面に写っているかチェック
        public bool isCameraShow()
        {
            // An inactive model counts as not shown.
            if (!goModel.activeSelf) return false;

            DevilAttributes devilAttributes = goModel.GetComponent<DevilAttributes>();

            // カメラに写っている画面用の座標を取得
            Vector3 pos = m_cameraTransform.GetComponent<Camera>().WorldToViewportPoint(devilAttributes.chest_.position);

            // Viewport coordinates run from 0 to 1 across the screen. This accepts the chest up to
            // half a screen beyond each edge, so x = 1.4 passes and x = 1.6 fails.
            if (pos.x < -0.5f || pos.x > 1.5f)
            {
                return false;
            }
            if (pos.y < -0.5f || pos.y > 1.5f)
            {
                return false;
            }

            // A negative z means the chest is behind the camera.
            if (pos.z < 0f)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each call advances a two-step cycle: an attack (ViewAttack when isViewAttack is set),
        /// then Skill, then the attack again, with voice type 4 on both steps. It does nothing
        /// while the animator is paused at speed 0.
        /// </summary>
        public void ChangeAnim()
        {
            if (anim == null) return;
            if (anim.speed == 0f) return;

            int voice_id = -1;

            animNum = animNum + 1;
            switch (animNum)
            {
                case 1:
                    if (isViewAttack)
                        animId = AnimationID.ViewAttack;
                    else
                        animId = AnimationID.Attack;
                    voice_id = 4;
                    break;
                case 2:
                    animId = AnimationID.Skill;
                    voice_id = 4;
                    // Reset so that the next call lands on case 1 again.
                    animNum = 0;

                    break;
                default:
                    animId = AnimationID.Idle;
                    break;
            }

            if (voice_id != -1)
            {
                VoicePlay(voice_id);
            }

            anim.SetTrigger(AnimationNames[(int)animId]);
        }
        /// <summary>
        /// True only on the frame the first touch begins and a ray through it hits the camera
        /// target transform, which holds the capsule collider added in CreateDevil.
        /// </summary>
        public bool isTouchDevil()
        {
            Vector3 pos = Vector3.zero;
            Touch m_Touch;
            // The assignment runs only when at least one touch exists, so GetTouch(0) is never
            // called with no touches.
            if (Input.touchCount < 1 || (m_Touch = Input.GetTouch(0)).phase != TouchPhase.Began)
            {
                return false;
            }

            pos = m_Touch.position;

            Ray ray = m_cameraTransform.GetComponent<Camera>().ScreenPointToRay(pos);
            RaycastHit[] hits = Physics.RaycastAll(ray);

            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.Equals(m_modelTransform))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Toggles a user pause. Update reads is_animStop so that showing a hidden model does not
        /// restart a paused animation.
        /// </summary>
        public void OnClickAnimStopButton()
        {
            if(anim != null)
            {
                is_animStop = !is_animStop;

                if (is_animStop)
                {
                    anim.speed = 0.0f;
                }
                else
                {
                    anim.speed = 1.0f;
                }
            }
        }

        /// <summary>
        /// Adds value to the current scale and clamps the result. For example, 1.4 + 0.3 gives 1.5,
        /// and particles are then rescaled by 1.5 / 1.4 relative to their current size.
        /// </summary>
        public void ChangeScale(float value)
        {
            float pre = m_scale;
            m_scale += value;

            if(m_scale > AR_SCALE_MAX)
            {
                m_scale = AR_SCALE_MAX;
            }
            else if(m_scale < AR_SCALE_MIN)
            {
                m_scale = AR_SCALE_MIN;
            }

            transform.localScale = new Vector3(m_scale, m_scale, m_scale);
            
            // 縮みすぎ対策
            TALVORA.Art.Particle.Utility.ScaleParticle(transform, m_scale / pre);

            // Restarts emission on every model particle system, including ones that Update stopped
            // while the model was hidden.
            var ptcList = goModel.GetComponentsInChildren<ParticleSystem>();

            foreach (var ptc in ptcList)
            {
                ParticleSystem.EmissionModule main = ptc.emission;
                main.enabled = true;
                ptc.Play();
            }
        }

        /// <summary>
        /// Resets to scale 1 and rescales particles by 1 / previous, for example by 2 when coming
        /// from 0.5.
        /// </summary>
        public void ChangeScaleDef()
        {
            float pre = m_scale;
            m_scale = 1.0f;
            transform.localScale = Vector3.one;

            // 縮みすぎ対策
            TALVORA.Art.Particle.Utility.ScaleParticle(transform, m_scale / pre);
        }

        /// <summary>
        /// Builds the asset key from the devil's img. The callback only starts CreateDevil, and the
        /// model is built once the proxy reports the asset as loaded.
        /// </summary>
        void Setup(SCBD devil, Transform cameraTransform)
        {
            m_devil = devil;
            m_cameraTransform = cameraTransform;

            string key = "dvl_mdl_" + m_devil.img + ".prefab";

            proxy.onLoaded = (Object _obj, LoadProxy _proxy) =>
            {
                StartCoroutine(CreateDevil(_obj));
            };

            ProxyManager.Load(key, proxy);
        }
        IEnumerator CreateDevil(Object _obj)
        {
            // The one-frame wait also puts the rest of this method after Create has assigned the
            // effect and shadow templates, even if the load finishes at once.
            yield return null;

            goModel = Instantiate(_obj, transform) as GameObject;
            goModel.transform.localScale = new Vector3(m_devil.ar.d_scl, m_devil.ar.d_scl, m_devil.ar.d_scl);

            goModel.SetLayerRecrusively(LayerMask.NameToLayer("Default"));

            // Kept inactive during setup; OnAppear activates it.
            goModel.SetActive(false);
            devilAttribute = goModel.GetComponent<DevilAttributes>();
            m_modelTransform = devilAttribute.cameraTarget_;
            // ひとまとまりにする
            CapsuleCollider cap = m_modelTransform.gameObject.AddComponent<CapsuleCollider>();
            // Example: base 0.5 plus offset 0.1, times clsn_rds 1.2, gives 0.72. With the height
            // no larger than twice the radius, the capsule behaves as a sphere.
            m_rad = (devilAttribute.radiusBase_ + devilAttribute.GetRadiusOffset()) * m_devil.ar.clsn_rds;
            cap.height = m_rad;
            cap.radius = m_rad;

            // 視界外でもアニメーションするようにする
            foreach (SkinnedMeshRenderer o in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                o.updateWhenOffscreen = true;
            }

            anim = goModel.GetComponentInChildren<Animator>();
            anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            devilAttribute.InitGradationHeight();

            devilAttribute.InitEffectScale();

            // Reparented under the model so the shadow follows the model's transform and scale.
            GameObject shadowModel = Object.Instantiate(m_original_shadow, transform);

            shadowModel.transform.parent = goModel.transform;
            shadowModel.transform.localScale = new Vector3(m_devil.ar.s_scl, m_devil.ar.s_scl, m_devil.ar.s_scl);
            shadowModel.transform.localPosition = new Vector3(shadowModel.transform.localPosition.x, shadowModel.transform.localPosition.y, shadowModel.transform.localPosition.z);
            shadowModel.SetActive(true);

            // ColliderCreate has no yield before its work, so its colliders are built before
            // OnAppear runs on the next line.
            StartCoroutine(ColliderCreate());
            OnAppear();
        }

        IEnumerator ColliderCreate()
        {
            // Exposes the full bone hierarchy so that bones can get colliders. The hierarchy is
            // optimized again at the end, keeping chest and head exposed; isCameraShow reads the
            // chest position.
            if (anim != null) AnimatorUtility.DeoptimizeTransformHierarchy(anim.gameObject);

            m_skin = goModel.GetComponentInChildren<SkinnedMeshRenderer>();

            // Bone spheres are added only when the scaled radius exceeds 0.95 and a skinned mesh
            // exists.
            if(devilAttribute.radius_ * m_devil.ar.clsn_rds > 0.95f && m_skin != null)
            {
                bones = m_skin.bones;
                for (int i = 0; i < bones.Length; i++)
                {
                    if (CheckBoneDistance(bones[i]))
                    {
                        SphereCollider sc = bones[i].gameObject.AddComponent<SphereCollider>();
                        // Half the body radius, matching the half radius that CheckBoneDistance
                        // tests with.
                        sc.radius = m_rad / 2;
                        cols.Add(bones[i]);
                    }
                }
            }

            string[] tmp = { devilAttribute.chest_.name, devilAttribute.head_.name };
            AnimatorUtility.OptimizeTransformHierarchy(anim.gameObject, tmp);
            yield return null;
        }

        /// <summary>
        /// Accepts a bone only if a sphere placed there would reach past the body radius and the
        /// bone is at least that sphere's radius from every accepted bone. At scale 1 with m_rad 1,
        /// d_rad is 0.5: a bone 0.4 from the centre gives 0.9 &lt; 1 and is rejected, while one at
        /// 0.6 gives 1.1 and passes.
        /// </summary>
        private bool CheckBoneDistance(Transform bone)
        {
            float d_rad = (m_rad / 2) * bone.lossyScale.x;

            // 体の中心からの距離チェック
            float dis = Vector3.Distance(m_modelTransform.position, bone.position) + d_rad;
            float maxSize = m_rad * bone.lossyScale.x;
            if (dis < maxSize)
            {
                return false;
            }
            // 他のボーンと距離チェック
            foreach (Transform o in cols)
            {
                // cols grows as bones are accepted, so which bones get spheres depends on bone
                // order.
                float distance1 = Vector3.Distance(o.position, bone.position);

                if (distance1 < d_rad)
                {
                    return false;
                }
            }

            return true;
        }

        Object LoadAsset(string asset)
        {
            return TALVORA.Ab.Manager.LoadAsset(asset);
        }

        void OnAppear()
        {
            // ReconnectNodes runs before the model is activated.
            DevilAttributes dim = goModel.GetComponent<DevilAttributes>();
            if (dim != null)
            {
                dim.ReconnectNodes();
            }

            goModel.SetActive(true);
            // アニメかぶせて遅くしてるので別途再生
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BTL_DVL_APR_VFX);

            Sys.Vibrator.Player.Play(AR_SUMMON_VIBRATOR_TIME, 0.3f);

            // エフェクトの生成
            GameObject effectSummon = Object.Instantiate(m_original_call_effect, transform);

            effectSummon.transform.localScale = new Vector3(m_devil.ar.e_scl, m_devil.ar.e_scl, m_devil.ar.e_scl);
            EffectSummon summon = effectSummon.GetComponent<EffectSummon>();
            summon.target = goModel;

            // The d_scl set in CreateDevil is replaced by zero here, after the summon effect has
            // been aimed at the model.
            goModel.transform.localScale = Vector3.zero;

            StartCoroutine(DestroyGameObject(effectSummon, effectSummon.GetComponent<EffectAttributes>().duration_));
            // Set last so that Update only starts its checks once the model, colliders and effect
            // all exist.
            isReady = true;
        }

        /// <summary>
        /// Deactivates first so the object vanishes at once; Destroy itself completes at the end of
        /// the frame.
        /// </summary>
        IEnumerator DestroyGameObject(GameObject obj, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            obj.SetActive(false);
            Destroy(obj);
        }

        /// <summary>
        /// Works like DestroyGameObject but only deactivates the object.
        /// </summary>
        IEnumerator HideGameObject(GameObject obj, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            obj.SetActive(false);
        }

        /// <summary>
        /// Builds a tag such as dv07_ followed by the voice tag and the Voice.Get part for vo_type
        /// 7; D2 pads the type to two digits.
        /// </summary>
        void VoicePlay(int type)
        {
            int devil_type = m_devil.vo_type;

            string tag = Context.GetDevilVoice(devil_type);

            tag = string.Format("dv{0:D2}_{1}_{2}", devil_type, tag, Game.Devil.Voice.Get(type));

            Sys.Sound.SE.Player.Play("se_devil_cmn", tag);
        }

        /// <summary>
        /// During the recall, once the skin is seen disabled it is forced off again whenever it
        /// turns back on, because bef_active is refreshed every frame.
        /// </summary>
        private void LateUpdate()
        {
            if (isReady)
            {
                if(is_away)
                {
                    if(!bef_active)
                    {
                        if (m_skin.enabled)
                        {
                            m_skin.enabled = false;
                        }
                    }

                    bef_active = m_skin.enabled;
                }
            }
        }

        /// <summary>
        /// On each ready frame, Update checks the look-up angle, then the isNesting hide, then the
        /// reveal. Frames that return early do not advance noise_time.
        /// </summary>
        void Update()
        {
            if (isReady)
            {
                DevilAttributes dim = goModel.GetComponent<DevilAttributes>();

                // Horizontal distance between the camera target and the camera, ignoring height.
                float base_lengh = Vector2.Distance(new Vector2(dim.cameraTarget_.position.x, dim.cameraTarget_.position.z),
                    new Vector2(m_cameraTransform.transform.position.x, m_cameraTransform.transform.position.z));

                float keisya = dim.cameraTarget_.position.y - m_cameraTransform.transform.position.y;

                // Elevation of the target as seen from the camera: a target 2 up and 1 away gives
                // atan2(2, 1), about 63 degrees, which hides the model when agl is 45. The check
                // repeats every frame while it holds and is skipped while the confirm view is
                // shown.
                if (m_devil.ar.is_agl && Mathf.Atan2(keisya, base_lengh) * Mathf.Rad2Deg > m_devil.ar.agl && !m_view.isConfirmShow)
                {
                    anim.speed = 0f;
                    foreach (SkinnedMeshRenderer o in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                    {
                        o.enabled = false;
                    }
                    foreach (ParticleSystem o in goModel.GetComponentsInChildren<ParticleSystem>())
                    {
                        o.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                    }
                    is_hidden = true;
                    return;
                }

                // 去るときの判定
                if (isNesting && !m_view.isConfirmShow)
                {
                    // Hides the model only if it is visible and more than NOISE_MIN_TIME has
                    // passed since the last switch, which limits how fast it can flicker.
                    if (m_skin.enabled && m_view != null && noise_time > NOISE_MIN_TIME)
                    {
                        anim.speed = 0f;
                        noise_time = 0f;
                        // アニメーションの停止
                        Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_ALART);
                        m_view.NoiseEntry();
                        foreach (SkinnedMeshRenderer o in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                        {
                            o.enabled = false;
                        }
                        foreach (ParticleSystem o in goModel.GetComponentsInChildren<ParticleSystem>())
                        {
                            o.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                        }
                        is_hidden = true;
                        return;
                    }
                }
                else
                {
                    // Reveals a model hidden by either branch above once the interval has passed
                    // and neither hide condition holds.
                    if (is_hidden && m_view != null && noise_time > NOISE_MIN_TIME && !m_view.isConfirmShow)
                    {
                        if (!is_animStop)
                        {
                            anim.speed = 1f;
                        }
                        noise_time = 0f;
                        // アニメーションの再生開始
                        m_view.NoiseOut();
                        foreach (SkinnedMeshRenderer o in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                        {
                            o.enabled = true;
                        }

                        var ptcList = goModel.GetComponentsInChildren<ParticleSystem>();
                        foreach (var ptc in ptcList)
                        {
                            ParticleSystem.EmissionModule main = ptc.emission;
                            main.enabled = true;
                            ptc.Play();
                        }

                        is_hidden = false;
                        return;
                    }
                }
            }
            // Advanced only on frames that did not return early, including frames before isReady.
            noise_time = noise_time + Time.deltaTime;
        }
      }
    }
  }
}
