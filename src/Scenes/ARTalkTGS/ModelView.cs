/*
 * Displays one SCBD devil model in the AR talk scene and runs its summon and recall effects,
 * attack and skill animation cycling, touch, swipe and approach detection, and hiding when the
 * model is nested or seen from too steep an angle. Create instantiates the view and calls Setup,
 * which loads the model prefab through a LoadProxy; CreateDevil then scales it, puts a capsule
 * collider on its camera target, attaches shadow and feel view, adds bone colliders and ends in
 * OnAppear, which sets isReady. Methods that use goModel, anim or devilAttribute depend on that
 * load having finished. CreateCollider chooses a bone prefix and side flag that the tap, swipe and
 * approach checks then share through m_partsName and m_lrFlg, and Update polls visibility and
 * approach each frame once isReady is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.Ab;
using TALVORA.uGUI;
using TALVORA.Common;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Sound;
using Peltevex.Game;
using Peltevex.Scenes.Battle;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Vibrator;
using Action = System.Action;

namespace Peltevex.Scenes.ARTalkTGS
{
    public class ModelView : MonoBehaviour
    {
        /// <summary>
        /// Values index AnimationNames, so the enum order and that array must stay aligned.
        /// </summary>
        public enum AnimationID
        {
            Idle,
            Attack,
            ViewAttack,
            Skill,
        }

        public enum Parts
        {
            head,
            hair,
            corn,
            hand,
            arm,
            shoulder,
            back,
            belly,
            wing,
            tail,
            foot,
            leg,
        }

        /// <summary>
        /// Animator trigger names looked up by (int)AnimationID in ChangeAnim; e.g. Skill is index
        /// 3, giving the trigger "Skill".
        /// </summary>
        public static readonly string[] AnimationNames = new string[] { "Idle", "Attack", "ViewAttack", "Skill" };

        /// <summary>
        /// Seconds that must accumulate in noise_time before Update may hide the model for nesting
        /// or show it again, which spaces out the noise toggles.
        /// </summary>
        static float NOISE_MIN_TIME = 0.25f;

        /// <summary>
        /// Also the delay before onFinishSummon may fire, so the callback waits out the summon
        /// vibration.
        /// </summary>
        const float AR_SUMMON_VIBRATOR_TIME = 1.5f;
        const string HEAD_PARTS_NAME = "j_head";
        const string HAIR_PARTS_NAME = "j_hair";
        const string CORN_PARTS_NAME = "j_corn";
        const string HAND_PARTS_NAME = "j_hand";
        const string ARM_PARTS_NAME = "j_forearm";
        const string SHOULDER_PARTS_NAME = "j_shoulder";
        const string FOOT_PARTS_NAME = "j_foot";
        const string LEG_PARTS_NAME = "j_leg";
        const string SPINE_PARTS_NAME = "j_spine";
        const string WING_PARTS_NAME = "j_wing";
        const string TAIL_PARTS_NAME = "j_tail";
        /// <summary>
        /// Touch positions are in screen pixels, so a swipe completes after 200 pixels of
        /// accumulated movement over the chosen part.
        /// </summary>
        const float SWIPE_MIN_DISTANCE = 200f;
        /// <summary>
        /// Divisor applied to m_rad for the per-part sphere colliders in CreateBonePart.
        /// </summary>
        const float PARTS_RAD_RATE = 1.5f;        

        public TalkView m_view;
        public bool isNesting = false; //見えない物で隠れているか
        public Action onFinishSummon; //カメラ登場時アクション

        public Action onApproachSuccess;    //ちかよりスキルが接触してるとき発火
        public Action onApproachFailure;    //ちかよりスキルが接触してないとき発火

        /// <summary>
        /// Bones that received a SphereCollider from ColliderCreate or CreateBonePart; read for
        /// collider spacing, for the names kept exposed when the hierarchy is re-optimized, and for
        /// approach detection in Update. Entries are only ever added.
        /// </summary>
        List<Transform> cols = new List<Transform>();
        [SerializeField] LoadProxy proxy;
		GameObject goModel;
        Animator anim;
        int animNum;
        ModelView.AnimationID animId;

        bool isViewAttack;
        DevilAttributes devilAttribute;
        private Transform m_cameraTransform;
        private Transform m_modelTransform;
        /// <summary>
        /// Set at the end of OnAppear; before that goModel may not exist, so isCameraShow answers
        /// true and Update skips its checks.
        /// </summary>
        bool isReady = false;
        /// <summary>
        /// Seconds since the last hide or show toggle; Update adds deltaTime only on frames where
        /// it does not return early.
        /// </summary>
        private float noise_time;        

        //召還演出
        GameObject m_original_recall_effect;
        GameObject m_original_call_effect;
        GameObject m_original_shadow;

        //悪魔なで
        Transform[] bones;
        SkinnedMeshRenderer m_skin;
        /// <summary>
        /// Base collider size from CreateDevil: (radiusBase_ + radius offset) * clsn_rds, used as
        /// both height and radius of the capsule and scaled down for bone colliders.
        /// </summary>
        float m_rad;
        bool is_hidden = false;
        Peltevex.Http.Devil.SCBD m_devil;

        //モデルタッチ用 (顔、胴体、腕　足　尻尾　羽)
        string m_partsName;
        int m_lrFlg;   //左右フラグ (0:なし 1:左 2:右)
        float m_swipeDistance;
        /// <summary>
        /// Last touch position and whether that touch hit the chosen part; swipe distance is only
        /// added between two consecutive hits.
        /// </summary>
        Vector3 m_befTouchPoint;
        bool m_befTouchFlg;
        ARFeelView m_feelView;

        
        /// <summary>
        /// Setup runs before the effects and shadow are stored, which relies on CreateDevil waiting
        /// one frame before it uses them.
        /// </summary>
        public static ModelView Create(SCBD devil, Transform root, Transform cameraTransform, GameObject call_effect, GameObject recall_effect,GameObject shadow, Action act)
        {
            ModelView view = Peltevex.Sys.UI.Manager.Create<ModelView>("Prefabs/ARTalkTGS/arview_model", root, null, null, Layer.UI, false);
            //召還時アクション
            view.onFinishSummon = act;
            view.Setup(devil,cameraTransform);
            view.m_original_call_effect = call_effect;
            view.m_original_recall_effect = recall_effect;
            view.m_original_shadow = shadow;

            return view;
        }


        public void GoAway()
        {
            Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.BTL_DVL_APR_VFX);
            // The recall effect plays in Reverse on the model and is parented to this view, and
            // both the effect and the whole view are destroyed after the effect duration.
            GameObject go_posevfx = (GameObject)Instantiate(m_original_recall_effect, transform);
            go_posevfx.transform.localScale = new Vector3(m_devil.ar.e_scl, m_devil.ar.e_scl, m_devil.ar.e_scl);
            EffectSummon effect = go_posevfx.GetComponent<EffectSummon>();
            effect.target = goModel;
            effect.mode_ = EffectSummon.Mode.Reverse;

            StartCoroutine(DestroyGameObject(go_posevfx, go_posevfx.GetComponent<EffectAttributes>().duration_));
            StartCoroutine(DestroyGameObject(gameObject, go_posevfx.GetComponent<EffectAttributes>().duration_));
        }

        //体の部分ごとのコライダー生成
        public void CreateCollider(int parts_type, int lr_flg)
        {
            // parts_type is an int cast to Parts; back and belly both use the spine bones and
            // values outside the enum do nothing. lr_flg 0 takes both sides, 1 bones ending in _l
            // and 2 those ending in _r.
            switch ((Parts)parts_type)
            {
                case Parts.head:        CreateBonePart(HEAD_PARTS_NAME, lr_flg); break;
                case Parts.hair:        CreateBonePart(HAIR_PARTS_NAME, lr_flg); break;
                case Parts.corn:        CreateBonePart(CORN_PARTS_NAME, lr_flg); break;
                case Parts.hand:        CreateBonePart(HAND_PARTS_NAME, lr_flg); break;
                case Parts.arm:         CreateBonePart(ARM_PARTS_NAME, lr_flg); break;
                case Parts.shoulder:    CreateBonePart(SHOULDER_PARTS_NAME, lr_flg); break;
                case Parts.back:        CreateBonePart(SPINE_PARTS_NAME, lr_flg); break;
                case Parts.belly:       CreateBonePart(SPINE_PARTS_NAME, lr_flg); break;
                case Parts.wing:        CreateBonePart(WING_PARTS_NAME, lr_flg); break;
                case Parts.tail:        CreateBonePart(TAIL_PARTS_NAME, lr_flg); break;
                case Parts.foot:        CreateBonePart(FOOT_PARTS_NAME, lr_flg); break;
                case Parts.leg:         CreateBonePart(LEG_PARTS_NAME, lr_flg); break;
                default: break;
            }
        }

        // --------------------------------------------------
		// カメラ位置からはみ出ているかを判定
		// --------------------------------------------------
		public bool isCameraShow() {
			if(!isReady) { return true; }
			if(!goModel.activeSelf) { return false; }
            DevilAttributes animator = goModel.GetComponent<DevilAttributes>();
			Vector3 pos = m_cameraTransform.GetComponent<Camera>().WorldToViewportPoint(animator.chest_.position);
			// Viewport coordinates run 0 to 1 across the screen; the test allows half a screen of
			// margin on each side, so a chest at x = 1.3 still counts as shown, while negative z
			// means it is behind the camera.
			if(pos.x < -0.5f || pos.x > 1.5f || pos.y < -0.5f || pos.y > 1.5f) {
				return false;
			}
			if(pos.z < 0) {
				return false;
			}
			return true;
		}

        //アニメーション切り替え
        public void ChangeAnim()
        {
            if(anim == null) { return; }
			int animNo = -1;
            // animNum only cycles 1, 2, 0, so successive calls alternate between the attack
            // trigger (ViewAttack when isViewAttack is set) and Skill.
            animNum++;
            switch (animNum)
            {
                case 1:
                    if (isViewAttack)
                    {
                        animId = AnimationID.ViewAttack;
						animNo = 4;
                    }
                    else
                    {
                        animId = AnimationID.Attack;
						animNo = 4;
                    }
                    break;
                case 2:
                    animId = AnimationID.Skill;
					animNo = 4;
                    animNum = 0;
                    break;
                default:
                    animId = AnimationID.Idle;
                    break;
            }
			if(animNo != -1) {
				VoicePlay(animNo);
			}
            anim.SetTrigger(AnimationNames[(int)animId]);
        }

        //悪魔に限らずモデルをタッチしてるか
        public bool isTouchDevil()
        {
            Vector3 touch = Vector3.zero;

            // Only the first frame of a touch counts, so holding a finger does not repeat the tap.
            if(Input.touchCount < 1 || Input.GetTouch(0).phase != TouchPhase.Began)
            {
                return false;
            }

            touch = Input.GetTouch(0).position;

            Ray ray = m_cameraTransform.GetComponent<Camera>().ScreenPointToRay(touch);
            // RaycastAll keeps colliders in front of the model from blocking the hit; only the
            // capsule on the camera target is accepted.
            RaycastHit[] hits = Physics.RaycastAll(ray);
            foreach(RaycastHit hit in hits)
            {
                if (hit.transform.Equals(m_modelTransform))
                {
                    return true;
                }
            }
            return false;
        }

        //悪魔等のスキンを触ってるか
        public bool isTapSkinshipDevil()
        {
            Vector3 touch = Vector3.zero;

            // Unlike isTouchDevil this accepts any touch phase, so it stays true while the finger
            // rests on the part.
            if (Input.touchCount < 1)
            {
                return false;
            }

            touch = Input.GetTouch(0).position;
            Ray ray = m_cameraTransform.GetComponent<Camera>().ScreenPointToRay(touch);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            foreach(RaycastHit hit in hits)
            {
                // Matches colliders whose object name starts with the part prefix from
                // CreateBonePart and, for flags 1 and 2, ends with the side suffix; other flag
                // values accept any side.
                if(hit.transform.name.StartsWith(m_partsName))
                {
                    switch (m_lrFlg)
                    {
                        case 0: return true;
                        case 1: if (hit.transform.name.EndsWith("_l")) return true; break;
                        case 2: if (hit.transform.name.EndsWith("_r")) return true; break;
                        default: return true;
                    }
                }
            }
            return false;
        }

        //悪魔等をスワイプ(長押し)し続けてるかチェック
        public bool isSwipeStartSkinshipDevil(int parts, int leftright_flg)
        {
            Vector3 touch = Vector3.zero;

            if (Input.touchCount < 1)
            {
                return isSwipeMoveSkinshipDevil( parts,leftright_flg);
            }

            Touch touchData = Input.GetTouch(0);
            touch = touchData.position;
            // Stores the touch point as the start of the stroke and marks a hit, so the following
            // Moved frames in isSwipeMoveSkinshipDevil add distance from here.
            m_befTouchPoint = touchData.position;
            Ray ray = m_cameraTransform.GetComponent<Camera>().ScreenPointToRay(touch);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.name.StartsWith(m_partsName))
                {
                    switch (m_lrFlg)
                    {
                        case 0: m_befTouchFlg = true; return true;
                        case 1: if (hit.transform.name.EndsWith("_l")) { m_befTouchFlg = true; return true; } break;
                        case 2: if (hit.transform.name.EndsWith("_r")) { m_befTouchFlg = true; return true; } break;
                        default: return true;
                    }
                }
            }
            m_befTouchFlg = false;
            return false;
        }

        //悪魔等をスワイプ(長押し)し続けてるかチェック
        public bool isSwipeMoveSkinshipDevil(int parts, int leftright_flg)
        {
            Vector3 touch = Vector3.zero;

            // Only Moved frames add distance; a stationary touch neither adds to nor resets it.
            if (Input.touchCount < 1 || Input.GetTouch(0).phase != TouchPhase.Moved)
            {
                return false;
            } 

            Touch t = Input.GetTouch(0);
            touch = t.position;
            Ray ray = m_cameraTransform.GetComponent<Camera>().ScreenPointToRay(touch);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            bool flg = false;
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.name.StartsWith(m_partsName))
                {
                    // Flag values other than 0, 1 and 2 never match here.
                    switch (m_lrFlg)
                    {
                        case 0: flg = true; break;
                        case 1: if (hit.transform.name.EndsWith("_l")) { flg = true; } break;
                        case 2: if (hit.transform.name.EndsWith("_r")) { flg = true; } break;
                    }
                }
                if (flg)
                {
                    if (m_befTouchFlg)
                    {
                        // Example: previous point (100, 100) and current (100, 250) add 150; one
                        // more move of 50 or more reaches SWIPE_MIN_DISTANCE.
                        m_swipeDistance += Vector3.Distance(m_befTouchPoint, touch);
                    }
                    m_befTouchPoint = touch;
                    m_befTouchFlg = true;
                    return true;
                }
            }
            // A frame that misses the part breaks the chain, so the next hit starts a fresh
            // segment without adding the jump.
            m_befTouchFlg = false;
            return false;
        }

        public bool isSwipeEndSkinshipDevil()
        {
            // m_swipeDistance is reset once a swipe completes, so the next swipe starts from zero.
            if (m_swipeDistance >= SWIPE_MIN_DISTANCE)
            {
                m_swipeDistance = 0f;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Valid only after CreateDevil has set devilAttribute.
        /// </summary>
        public Transform GetHeadTransform()
        {
            return devilAttribute.head_;
        }

        public Transform GetCameraTransform()
        {
            return m_cameraTransform;
        }

        //ずてぇじ表示
        public void ShowFeel(int score)
        {
            m_feelView.Show(score);
        }

        //ちかより中
        public void Approach()
        {
            foreach (Transform bone in m_skin.bones)
            {
                if (bone.name.StartsWith(m_partsName))
                {
                    if (Vector3.Distance(m_cameraTransform.position, bone.position) < (devilAttribute.radius_ * m_devil.ar.clsn_rds) / 2f)
                    {

                    }
                }
            }
        }

        void Setup(SCBD devil,Transform cameraTransform)
        {
            m_devil = devil;
            m_cameraTransform = cameraTransform;
            // The asset path comes from the devil's img field; loading goes through the serialized
            // LoadProxy, whose onLoaded callback starts CreateDevil.
            var path = "dvl_mdl_" + m_devil.img + ".prefab";
            proxy.onLoaded = (obj, _proxy) =>
            {
                StartCoroutine(CreateDevil(obj));
            };
            ProxyManager.Load(path, proxy, true, false);
        }

        IEnumerator CreateDevil(UnityEngine.Object _obj)
        {
            // StartCoroutine runs synchronously up to the first yield, so this frame of waiting
            // lets Create store the effects and shadow even when the load callback fires during
            // Setup.
            yield return null;
            goModel = Instantiate(_obj, transform) as GameObject;
			goModel.transform.localScale = new Vector3(m_devil.ar.d_scl, m_devil.ar.d_scl, m_devil.ar.d_scl);			
            goModel.SetLayerRecrusively(LayerMask.NameToLayer("Default"));
            // Kept inactive while it is configured; OnAppear activates it.
            goModel.SetActive(false);
            devilAttribute = goModel.GetComponent<DevilAttributes>();

            m_modelTransform = devilAttribute.cameraTarget_;

            // This camera-target capsule is what isTouchDevil hits. Example: radiusBase_ 1.0,
            // offset 0.2 and clsn_rds 1.5 give m_rad 1.8.
            CapsuleCollider cap = m_modelTransform.gameObject.AddComponent<CapsuleCollider>();
            m_rad = (devilAttribute.radiusBase_+devilAttribute.GetRadiusOffset())* m_devil.ar.clsn_rds;
            cap.height = m_rad;
            cap.radius = m_rad;

            SkinnedMeshRenderer[] skins = goModel.GetComponentsInChildren<SkinnedMeshRenderer>();

            // Bounds and animation keep updating even when the model leaves the view, which in AR
            // happens whenever the camera turns.
            foreach (SkinnedMeshRenderer skin in skins)
            {
                skin.updateWhenOffscreen = true;
            }

            anim = goModel.GetComponentInChildren<Animator>();
            anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            devilAttribute.InitGradationHeight();
            devilAttribute.InitEffectScale();

            GameObject shadowModel = (GameObject)Instantiate(m_original_shadow, transform);
            // Instantiated under this view, then reparented to the model so the shadow follows it.
            shadowModel.transform.parent = goModel.transform;
            shadowModel.transform.localScale = new Vector3(m_devil.ar.s_scl, m_devil.ar.s_scl, m_devil.ar.s_scl);
            shadowModel.transform.localPosition = new Vector3(shadowModel.transform.localPosition.x, shadowModel.transform.localPosition.y, shadowModel.transform.localPosition.z);
            shadowModel.SetActive(true);

            m_feelView = ARFeelView.Create(this);

            StartCoroutine(ColliderCreate());
            OnAppear();
        }

        IEnumerator ColliderCreate()
        {
            if (anim != null)
            {
                // Bones must exist as transforms to receive colliders. The hierarchy is optimized
                // again afterwards, keeping body, chest, head and the collider bones exposed.
                AnimatorUtility.DeoptimizeTransformHierarchy(anim.gameObject);
            }

            m_skin = goModel.GetComponentInChildren<SkinnedMeshRenderer>();
            // Only models whose radius_ * clsn_rds exceeds 0.95 get body colliders; e.g. 0.6 * 1.5
            // = 0.9 gets none.
            if (devilAttribute.radius_ * m_devil.ar.clsn_rds > 0.95f && m_skin != null)
            {
                bones = m_skin.bones;
                for (int i = 0; i < bones.Length; i++)
                {
                    // Bones are checked in skin order, so earlier bones claim space and later ones
                    // too close to them are skipped.
                    if (CheckBoneDistance(bones[i]))
                    {
                        SphereCollider cap = bones[i].gameObject.AddComponent<SphereCollider>();
                        cap.radius = m_rad / 2f;
                        cols.Add(bones[i]);
                    }
                }
            }

            string[] tmp = new string[] { "body", devilAttribute.chest_.name, devilAttribute.head_.name };
            AnimatorUtility.OptimizeTransformHierarchy(anim.gameObject, ExposedNames(tmp));

            yield return null;
        }

        bool CheckBoneDistance(Transform bone)
        {
            // c_rad is the sphere collider radius scaled by the bone, h_rad the capsule size; a
            // bone whose sphere would lie inside the capsule is rejected. Example with m_rad 2 and
            // scale 1: c_rad 1, h_rad 2, so a bone 0.8 away (0.8 + 1 < 2) is skipped and one 1.5
            // away is kept unless a collider bone lies within 1.
            float c_rad = (m_rad / 2f) * bone.lossyScale.x;
            float dist = Vector3.Distance(m_modelTransform.position, bone.position) + c_rad;
            float h_rad = (m_rad * bone.lossyScale.x);
            if (dist < h_rad)
            {
                return false;
            }
            foreach (Transform col in cols)
            {
                float check = Vector3.Distance(col.position, bone.position);
                if (check < c_rad)
                {
                    return false;
                }
            }
            return true;
        }

        private string[] ExposedNames(string[] baseNames)
        {
            List<string> names = new List<string>(baseNames);
            foreach (Transform col in cols)
            {
                // Unity treats destroyed transforms as null, so those are skipped, and duplicates
                // are dropped so each name is passed once.
                if (col != null && !names.Contains(col.name))
                {
                    names.Add(col.name);
                }
            }
            return names.ToArray();
        }

        UnityEngine.Object LoadAsset(string asset)
        {
            return TALVORA.Ab.Manager.LoadAsset(asset);
        }

        void OnAppear()
        {
            DevilAttributes animator = goModel.GetComponent<DevilAttributes>();
            if (animator != null)
            {
                animator.ReconnectNodes();
            }
            goModel.SetActive(true);
            Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.AR_NEGO_APR_DVL_BODY);
            Peltevex.Sys.Vibrator.Player.Play(AR_SUMMON_VIBRATOR_TIME, 0.3f);

			if(m_original_call_effect != null) {
				GameObject go = (GameObject)Instantiate(m_original_call_effect,transform);
				Debug.Log("go:" + go);
				if(go != null) {
					go.transform.localScale = new Vector3(m_devil.ar.e_scl, m_devil.ar.e_scl, m_devil.ar.e_scl);
					EffectSummon effect = go.GetComponent<EffectSummon>();
					Debug.Log("EffectSummon:" + effect);
					if(effect != null) {
						effect.target = goModel;
						// Scale is zeroed only when the call effect has an EffectSummon, which
						// receives the model as its target; otherwise the model appears at d_scl
						// immediately.
						goModel.transform.localScale = Vector3.zero;
						StartCoroutine(DestroyGameObject(go, go.GetComponent<EffectAttributes>().duration_));
					}
				}
			}
			// Set whether or not any call effect played.
			isReady = true;
			StartCoroutine(OnFinishSummon(AR_SUMMON_VIBRATOR_TIME));
        }

        IEnumerator OnFinishSummon(float waitTime)
        {
			yield return new WaitForSeconds(waitTime);
			// While the model is hidden by nesting, the summon callback is held back frame by
			// frame.
			while(isNesting == true) {
				yield return null;
			}
            if (onFinishSummon != null)
            {
                onFinishSummon();
            }
        }

        IEnumerator DestroyGameObject(GameObject obj, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            Destroy(obj);
        }

        IEnumerator HideGameObject(GameObject obj, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            obj.SetActive(false);
        }

        void VoicePlay(int type)
        {
        }

        void CreateBonePart(string partsName, int lr_flg)
        {
            if (anim != null)
            {
                // Same deoptimize, add colliders, re-optimize sequence as ColliderCreate, so part
                // colliders end up on exposed bones.
                AnimatorUtility.DeoptimizeTransformHierarchy(anim.gameObject);
            }

            
            // Shared with the tap, swipe and Update approach checks, so only the most recently
            // created part is tested there, although earlier colliders remain in cols.
            m_partsName = partsName;
            m_lrFlg = lr_flg;

            m_skin = goModel.GetComponentInChildren<SkinnedMeshRenderer>();

            bones = m_skin.bones;

            foreach (Transform bone in bones)
            {
                if (bone.name.StartsWith(partsName))
                {
                    switch (lr_flg)
                    {
                        // Unknown flags share case 0 and add colliders to both sides.
                        case 0:
                        default:
                            SphereCollider cap = bone.gameObject.AddComponent<SphereCollider>();
                            // SphereCollider radius is multiplied by the bone's scale, so dividing
                            // by bone lossyScale.x and multiplying by the model root's gives a
                            // world radius of m_rad / 1.5 times the root scale. Example: m_rad
                            // 1.8, bone scale 0.5 and root scale 1 give 2.4 locally and 1.2 in the
                            // world.
                            cap.radius = (m_rad / PARTS_RAD_RATE) / bone.lossyScale.x * devilAttribute.transform.lossyScale.x;
                            cols.Add(bone);
                            break;
                        case 1:
                            if (bone.name.EndsWith("_l"))
                            {
                                cap = bone.gameObject.AddComponent<SphereCollider>();
                                cap.radius = (m_rad / PARTS_RAD_RATE) / bone.lossyScale.x * devilAttribute.transform.lossyScale.x;
                                cols.Add(bone);
                            }
                            break;
                        case 2:
                            if (bone.name.EndsWith("_r"))
                            {
                                cap = bone.gameObject.AddComponent<SphereCollider>();
                                cap.radius = (m_rad / PARTS_RAD_RATE) / bone.lossyScale.x * devilAttribute.transform.lossyScale.x;
                                cols.Add(bone);
                            }
                            break;
                    }
                }
            }

            string[] tmp = new string[] { "body", devilAttribute.chest_.name, devilAttribute.head_.name};
            AnimatorUtility.OptimizeTransformHierarchy(anim.gameObject, ExposedNames(tmp));
        }

        void Update()
        {
            if (isReady)
            {
                if (cols.Count > 0 && m_partsName != null && m_partsName != string.Empty)
                {

                    foreach (Transform col in cols)
                    {
                        // Fires on every frame and for every matching collider within radius_ *
                        // clsn_rds of the camera, so several bones of one part can raise it more
                        // than once per frame.
                        if (col.name.StartsWith(m_partsName) && Vector3.Distance(m_cameraTransform.position, col.position) < devilAttribute.radius_ * m_devil.ar.clsn_rds)
                        {
                            //ちかより時
                            if (onApproachSuccess != null)
                            {
                                onApproachSuccess();
                            }
                        }
                    }
                }

                // 水平方向の距離
                DevilAttributes animator = goModel.GetComponent<DevilAttributes>();
				// Elevation of the model's camera target above the camera: e.g. 1 m higher at 1 m
				// horizontal distance gives atan2(1, 1) = 45 degrees.
				float distNoHeight = Vector2.Distance(new Vector2(animator.cameraTarget_.position.x, animator.cameraTarget_.position.z), new Vector2(m_cameraTransform.transform.position.x, m_cameraTransform.transform.position.z));
                float heightDiff = (animator.cameraTarget_.position.y - m_cameraTransform.transform.position.y);

				// When angle checking is on and the elevation exceeds agl, the model is hidden and
				// the frame ends before noise_time grows; nothing is hidden while the confirm view
				// shows.
				if(m_devil.ar.is_agl && Mathf.Atan2(heightDiff, distNoHeight) * Mathf.Rad2Deg > m_devil.ar.agl && (!m_view.isConfirmShow)) {
                    anim.enabled = false;
                    foreach (SkinnedMeshRenderer ren in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                    {
                        ren.enabled = false;
                    }
                    foreach (ParticleSystem par in goModel.GetComponentsInChildren<ParticleSystem>())
                    {
                        par.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                    }
                    is_hidden = true;
                    return;
                }


                if (isNesting && (!m_view.isConfirmShow))
                {
                    //ノイズ少し表示
                    if (m_skin.enabled && m_view != null && noise_time > NOISE_MIN_TIME)
                    {
                        // Reached only while m_skin is still enabled; it is disabled below, so the
                        // alert and noise entry happen once per hide.
                        anim.enabled = false;
                        noise_time = 0f;
						Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_ALART);
                        m_view.NoiseEntry();
                        foreach (SkinnedMeshRenderer ren in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                        {
                            ren.enabled = false;
                        }
                        foreach (ParticleSystem par in goModel.GetComponentsInChildren<ParticleSystem>())
                        {
                            par.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                        }
                        is_hidden = true;
                        return;
                    }
                }
                else if(is_hidden && m_view != null && noise_time > NOISE_MIN_TIME && (!m_view.isConfirmShow))
                {
                    // Shows the model again once nesting ends and at least NOISE_MIN_TIME has
                    // passed, re-enabling emission before replaying particles.
                    anim.enabled = true;
                    noise_time = 0f;
                    m_view.NoiseOut();
                    foreach (SkinnedMeshRenderer ren in goModel.GetComponentsInChildren<SkinnedMeshRenderer>())
                    {
                        ren.enabled = true;
                    }
                    foreach (ParticleSystem par in goModel.GetComponentsInChildren<ParticleSystem>())
                    {
                        ParticleSystem.EmissionModule em = par.emission;
                        em.enabled = true;
                        par.Play();
                    }
                    is_hidden = false;
                    return;
                }
            }
            // Reached when not ready or when no branch returned, so each hide or show restarts the
            // 0.25 s wait.
            noise_time += Time.deltaTime;
        }

        void OnDestroy()
        {

        }
    }
}
