/*
 * Shows one devil's 3D model in a UI view with an orbiting camera. Setup looks up the devil record
 * and derives a prefab file name. It then reuses an instance cached in dict, or loads the prefab
 * through proxy and instantiates it. The cache holds at most KEEP_NUM instances, ordered from
 * least to most recently shown, and the oldest is destroyed when it is full. SetupDevil prepares
 * each newly attached model; Update then waits for its animator to run briefly before
 * ResetCameraForDevil captures the camera geometry. From then on SetCamera repositions the camera
 * every frame from the yaw that TurnDevil builds up from drags.
 */
using System;
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TALVORA;
using TALVORA.Common;
using TALVORA.Ab;
using Peltevex.Http.Devil;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;

namespace Peltevex.Game.Devil
{
    public class ModelView : MonoBehaviour
    {
        #region Fields
        private const float RotationXLimitLow = -45f;
        private const float RotationXLimitHigh = 10f;
        /// <summary>
        /// Per-pixel drag factors for x and y, also multiplied by Time.deltaTime in TurnDevil; the
        /// negative x is cancelled by the subtraction there, so dragging right increases the yaw.
        /// </summary>
        private static readonly Vector2 RotationScale = new Vector2(-15f, 15f);

        private const float ZNear = 0.2f;
        private const float ZFar = 0.6f;
        /// <summary>
        /// LEFTWIDTH and RIGHTWIDTH are margins that SetCamera uses to work out how far to shift
        /// the look point sideways.
        /// </summary>
        private const float LEFTWIDTH = 50f;
        private const float RIGHTWIDTH = 270f;
        /// <summary>
        /// Most model instances kept in dict; adding a new one when this many are cached destroys
        /// the oldest entry first.
        /// </summary>
        private const int KEEP_NUM = 20;
        /// <summary>
        /// Trigger names are indexed by AnimationID, so their order here must match the enum
        /// values.
        /// </summary>
        public static readonly string[] AnimationNames = new string[]{
            "Idle",
            "Attack",
            "ViewAttack",
            "Skill",
        };
        public enum AnimationID
        {
            Idle = 0,
            Attack,
            ViewAttack,
            Skill,
        }

        /// <summary>
        /// Invoked after a cached model is destroyed to make room for a newly loaded one.
        /// </summary>
        public Action onOverflow;
        [SerializeField]
        private Transform trsRoot;
        [SerializeField]
        private Transform interest;
        [SerializeField]
        private AnimationCurve radiusOffset;
        [SerializeField]
        private Camera cam;
        [SerializeField]
        private Transform trsCamera;
        [SerializeField]
        private LoadProxy proxy;
        /// <summary>
        /// Lowest height the camera pivot is raised to when framing a model whose camera target is
        /// lower.
        /// </summary>
        [SerializeField]
        private float cameraMinY = 0.05f;

        private GameObject goModel;
        private Animator anim;
        private int animNum;
        private AnimationID animId;
        /// <summary>
        /// x is the accumulated yaw in degrees, kept within 0 to 360; y is clamped to
        /// RotationXLimitLow..RotationXLimitHigh.
        /// </summary>
        private Vector2 rotationYX;
        private float zoom = 0.4f;
        /// <summary>
        /// Offset from cameraInitPos to the camera pivot, captured when the camera is initialised;
        /// SetCamera rotates it about Y by the yaw.
        /// </summary>
        private Vector3 cameraRelativePos;
        /// <summary>
        /// Pivot forward direction at initialisation, rotated by the same yaw to orient the pivot.
        /// </summary>
        private Vector3 cameraInterestVec;
        private Vector3 cameraRotCenter;
        /// <summary>
        /// Assigned only once the camera is initialised for the current model; SetCamera does
        /// nothing while it is null.
        /// </summary>
        private DevilAttributes att;
        private bool isViewAttack;
        private Vector3 cameraInitPos;
        /// <summary>
        /// False after a model is attached until ResetCameraForDevil has run once for it.
        /// </summary>
        private bool initCamera;
        /// <summary>
        /// Maps prefab file name to its instance. Insertion order doubles as recency, because reuse
        /// removes and re-adds the key, so index 0 is the least recently shown model.
        /// </summary>
        private OrderedDictionary dict = new OrderedDictionary();
        [SerializeField]
        private Transform trsPool;

        /// <summary>
        /// Time the current animator state must reach, about 0.033 seconds, before the camera is
        /// framed.
        /// </summary>
        private const float waitTime = 0.033333335f;
        #endregion


        #region Properties
        public bool Ready
        {
            // True once a model is attached; stays false while the first load is pending or after
            // a load returned no object.
            get{ return this.goModel != null; }
        }
        #endregion


        #region Public
        public static ModelView Create(Peltevex.Http.Devil.SCDevil devil)
        {
            // Creates the view from its prefab and shows the given devil's model as active.
            ModelView view = Manager.Create<ModelView>(
                "Prefabs/Devil/devil_model",
                null,
                "devil",
                null,
                TALVORA.uGUI.Layer.UI,
                false);
            view.Setup(devil, true);
            return view;
        }

        public void Setup(Peltevex.Http.Devil.SCDevil devil, bool active)
        {
            // Does nothing when the devil id has no record, leaving any current model shown.
            var bd = Peltevex.Common.Context.FindDevil(devil.id);
            if (bd != null)
            {
                // The current model is hidden and att and anim are cleared, so SetCamera and
                // ChangeAnim skip until the next model is ready.
                if (goModel != null)
                {
                    goModel.SetActive(false);
                    att = null;
                    anim = null;
                }
                string file = "dvl_mdl_" + bd.img + ".prefab";

                if (dict.Contains(file))
                {
                    // A cached instance is shown at once; onLoaded is replaced by a no-op so that
                    // a later onLoaded call from an earlier load does not replace it.
                    proxy.onLoaded = delegate(UnityEngine.Object _obj, LoadProxy _proxy) { };
                    CreateDevil(file, dict[file] as GameObject, active);
                }
                else
                {

                    // The callback captures file and active, so the loaded instance is cached
                    // under this request's file name.
                    proxy.onLoaded = delegate(UnityEngine.Object _obj, LoadProxy _proxy) {
                        CreateDevil(file, _obj, active);
                    };
                    ProxyManager.Load(file, proxy);
                }


            }
        }

        public void TurnDevil(PointerEventData eventData)
        {
            // Drag delta in pixels. Example: dx 10 with deltaTime 0.02 gives delta.x -3, which
            // raises the yaw by 3 degrees.
            Vector2 delta = eventData.delta;
            delta.Scale(RotationScale);
            delta *= Time.deltaTime;

            rotationYX.x -= delta.x;
            rotationYX.y += delta.y;

            rotationYX.y = Mathf.Clamp(rotationYX.y, RotationXLimitLow, RotationXLimitHigh);

            // Wraps the yaw back into 0..360, so 365 becomes 5 and -3 becomes 357; exactly 360 is
            // left as is.
            while (360f < rotationYX.x)
            {
                rotationYX.x -= 360f;
            }
            while (rotationYX.x < 0f)
            {
                rotationYX.x += 360f;
            }



            // With zoom at 0.4 the lerp gives 0.36.
            SetCamera(rotationYX, Mathf.Lerp(ZNear, ZFar, zoom));
        }


        public void ChangeAnim()
        {
            // Nothing happens before a model is attached or while Setup has cleared anim.
            if (anim == null)
            {
                return;
            }
            // animNum persists across calls and models. The first call gives Attack, or ViewAttack
            // when the animator has that parameter; the next gives Skill and resets the counter,
            // so calls alternate between the two.
            animNum++;
            switch (animNum)
            {
                case 1:
                    if (isViewAttack)
                    {
                        animId = AnimationID.ViewAttack;
                    }
                    else
                    {
                        animId = AnimationID.Attack;
                    }
                    break;
                case 2:
                    animId = AnimationID.Skill;
                    animNum = 0;
                    break;

                default:
                    animId = AnimationID.Idle;
                    break;
            }

            anim.SetTrigger(AnimationNames[(int)animId]);
        }


        public void ActiveDevil(bool value)
        {
            // No-op before a model is attached.
            if (goModel == null)
            {
                return;
            }
            goModel.SetActive(value);
        }
        #endregion

        #region Private/Protected
        private void ResetCamera()
        {
            // Puts the camera pivot at the world origin facing 180 degrees about Y and zeroes the
            // drag rotation.
            trsCamera.position = Vector3.zero;
            trsCamera.rotation = Quaternion.Euler(0f, 180f, 0f);

            rotationYX = Vector2.zero;
        }

        private void SetCamera(Vector2 rotationYX, float z)
        {
            if (att == null)
            {
                return;
            }

            // The camera is briefly pointed at the target so the field of view is computed from
            // that orientation, then its rotation is restored.
            Quaternion q = cam.transform.rotation;
            cam.transform.LookAt(att.cameraTarget_);
            cam.fieldOfView = this.CalcFovForDevil(cam.transform, att, cam.aspect);
            cam.transform.rotation = q;

            // Orbits the pivot: the initial offset and forward vector are both rotated about world
            // Y by the yaw, so the pivot keeps the same distance and height from cameraInitPos.
            Quaternion rot_y = Quaternion.Euler(0, rotationYX.x, 0);
            Vector3 rotated = rot_y * cameraRelativePos;
            trsCamera.position = cameraInitPos + rotated;

            Vector3 rotated_look = rot_y * cameraInterestVec;
            trsCamera.rotation = Quaternion.LookRotation(rotated_look);


            // Screen width is rescaled to 1136 per unit of aspect. For a 16:9 screen the width is
            // about 2019.6 and xOffset is about -0.044, a small fraction of the visible width.
            float aspect = (float)cam.pixelWidth / (float)cam.pixelHeight;
            float width = aspect * 1136f;
            float xOffset = ((width - RIGHTWIDTH - LEFTWIDTH) / (width - LEFTWIDTH)) * 0.5f + LEFTWIDTH / width - 0.5f;

            // Converts Unity's vertical field of view to a horizontal one, then gets the frustum
            // width at the target's distance: len = 2 * aspect * tan(vfov / 2) * distance.
            float hfov = 2 * Mathf.Atan(aspect * Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2));
            float len = 2 * Mathf.Tan(hfov / 2) * (att.cameraTarget_.position - cam.transform.position).magnitude;

            // The target direction in camera space crossed with up gives a sideways axis. The look
            // point is moved along it by xOffset times len, starting from the target expressed in
            // interest's parent space.
            Vector3 trs = cam.transform.worldToLocalMatrix.MultiplyPoint3x4(att.cameraTarget_.position).normalized;
            Vector3 newPos = Vector3.Cross(trs, Vector3.up) * len * xOffset + interest.parent.worldToLocalMatrix.MultiplyPoint3x4(att.cameraTarget_.position);
            interest.localPosition = newPos;

            // Looking at the shifted point moves the model sideways on screen.
            cam.transform.LookAt(interest.position);
        }

        private void SetupDevil()
        {
            if (goModel == null)
            {
                return;
            }

            // Particles stay stopped and the model stays on the BG layer until ResetCameraForDevil
            // switches it to Default and restarts them.
            ParticleSystem[] partical = goModel.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem item in partical)
            {
                item.Stop();
            }

            int layerBG = LayerMask.NameToLayer("BG");
            goModel.SetLayerRecrusively(layerBG);

            anim = goModel.GetComponentInChildren<Animator>();
            // AlwaysAnimate keeps the animator advancing even when the model is not rendered,
            // which the time check in ResetCameraForDevil relies on.
            anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            // Integer Random.Range excludes the upper bound, so num is 0 to 8.
            int num = UnityEngine.Random.Range(0, 9);
            DevilIdleBehaviour idle = anim.GetBehaviour<DevilIdleBehaviour>();
            if (idle != null)
            {
                idle.InitLoopTimeArray(num);
            }

            // ChangeAnim uses ViewAttack only when the controller declares a parameter with that
            // name.
            isViewAttack = false;
            for (int i = 0; i < anim.parameters.Length; i++)
            {
                if (anim.parameters[i].name == "ViewAttack")
                {
                    isViewAttack = true;
                    break;
                }
            }
            // Makes Update frame the camera again for this model.
            initCamera = false;
        }

        private void CreateDevil(string file, GameObject go, bool active)
        {

            // The previous model is parked under trsPool rather than destroyed, so it stays in the
            // cache.
            if (goModel != null)
            {
                goModel.transform.SetParent(trsPool);
                goModel = null;
            }


            goModel = go;
            goModel.transform.SetParent(trsRoot);
            goModel.SetActive(true);

            // Removing and re-adding moves the key to the end of the ordered dictionary, marking
            // it most recently shown; plain assignment to an existing key would keep its old
            // position.
            dict.Remove(file);
            dict[file] = goModel;





            this.SetupDevil();
            goModel.SetActive(active);
        }

        private void CreateDevil(string file, UnityEngine.Object _obj, bool active)
        {
            if (goModel != null)
            {
                goModel.transform.SetParent(trsPool);
                goModel = null;
            }
            

            // A null load leaves no model attached, so Ready becomes false and Update does
            // nothing.
            if (_obj == null)
            {
                return;
            }

            // With 20 cached entries, entry 0, the least recently shown, is destroyed before the
            // new one is added, keeping the count at 20.
            if (dict.Count >= KEEP_NUM)
            {
                var tmp = dict[0] as GameObject;
                GameObject.Destroy(tmp);
                tmp = null;
                dict.RemoveAt(0);
                if (onOverflow != null)
                {
                    onOverflow();
                }
            }
            // worldPositionStays false keeps the prefab's local transform under trsRoot.
            goModel = Instantiate(_obj, trsRoot, false) as GameObject;
            dict[file] = goModel;

            // Sets the rim effect strength to 0.15 on every skinned-mesh material that exposes
            // that property.
            SkinnedMeshRenderer[] skinRds = goModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var itr in skinRds)
            {
                foreach (var mat in itr.materials)
                {
                    if (mat.HasProperty("_RimEffectScale"))
                    {
                        mat.SetFloat("_RimEffectScale", 0.15f);
                    }
                }
            }
            

            this.SetupDevil();
            goModel.SetActive(active);
        }

        private void ResetCameraForDevil()
        {
            // Called every frame from Update but does its work only once per model. It waits until
            // the model is active in the hierarchy and its current animator state has a length and
            // has played for at least waitTime.
            if (anim == null)
            {
                return;
            }

            if (!goModel.activeInHierarchy)
            {
                return;
            }

            if (initCamera)
            {
                return;
            }

            AnimatorStateInfo current = anim.GetCurrentAnimatorStateInfo(0);
            if (current.length <= 0.01f)
            {
                return;
            }
            // Elapsed seconds in the state; a 2 s state at normalizedTime 0.01 gives 0.02 s, still
            // under waitTime.
            float currentTime = current.length * current.normalizedTime;

            if (currentTime < waitTime)
            {
                return;
            }
            

            // Set first so later frames skip. Assigning att below is what lets SetCamera start
            // working.
            initCamera = true;

            int layerDefault = LayerMask.NameToLayer("Default");
            goModel.SetLayerRecrusively(layerDefault);

            att = goModel.GetComponent<DevilAttributes>();
            att.ResetCameraTarget();

            this.ResetCamera();

            Vector3 trsP = trsCamera.position;
            // The pivot sits at the origin and is raised to the target height, but not below
            // cameraMinY. A target at y 0.02 with cameraMinY 0.05 puts the pivot at 0.05.
            trsP.y = Mathf.Max(cameraMinY, att.cameraTarget_.position.y);
            trsCamera.position = trsP;
            // cameraInitPos is the target itself, so SetCamera orbits the pivot around the target
            // at the captured offset.
            cameraInitPos = att.cameraTarget_.position;
            cameraRelativePos = trsCamera.position - att.cameraTarget_.position;
            cameraInterestVec = trsCamera.forward;
            
            
            ParticleSystem[] partical = goModel.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem item in partical)
            {
                item.Play();
            }

            // All timed effects are stopped, then only the idle-state entries whose state field is
            // Stop are played.
            DevilAttributes.EffectTimming[] allEffects = att.GetAllTimmings();
            foreach (DevilAttributes.EffectTimming item in allEffects)
            {
                item.Stop();
            }

            DevilAttributes.EffectTimming[] idleTimmings = att.GetEffectTimmingForState(DevilAttributes.AnimationStateName.idle);
            foreach (DevilAttributes.EffectTimming item in idleTimmings)
            {
                if (item.state == DevilAttributes.ParticleState.Stop)
                {
                    item.Play();
                }
            }
        }

        private float CalcFovForDevil(Transform trns, DevilAttributes att, float aspect)
        {
            float degree = 0.0f;

            Vector3 target;
            float radius;
            if (att != null)
            {
                if (radiusOffset != null)
                {
                    radius = att.radius_ + radiusOffset.Evaluate(att.radius_);
                }
                else
                {
                    radius = att.radius_;
                }
                target = att.cameraTarget_.position;
            }
            else
            {
                radius = 0.125f;
                target = trns.position;
                target.y += radius;
            }

            // The model is treated as a sphere of the given radius around the target in camera
            // space; a target nearer than radius along the view axis yields 0.
            Vector3 viewPos = trns.InverseTransformPoint(target);
            if (viewPos.z < radius)
            {
                return degree;
            }

            // Tries the four combinations of x ± radius, divided by aspect to express width in
            // vertical terms, and z ± radius, keeping the largest angle from the view axis. A
            // target at x 0, z 2 with radius 0.5 and aspect 1 gives atan2(0.5, 1.5), about 18.43
            // degrees.
            for (int i = 0; i < 2; i++)
            {
                float x = (i == 0) ? (viewPos.x + radius) / aspect : (viewPos.x - radius) / aspect;
                if (x < 0)
                {
                    x *= -1;
                }

                for (int j = 0; j < 2; ++j)
                {
                    float z = (j == 0) ? viewPos.z + radius : viewPos.z - radius;

                    float angle = Mathf.Abs(Mathf.Atan2(x, z));
                    if (angle > degree)
                    {
                        degree = angle;
                    }
                }
            }

            // Doubled into a full angle and capped at 90 degrees; the example above gives about
            // 36.87.
            float retdegree = (degree / Mathf.PI) * 180;
            return Mathf.Min(retdegree * 2, 90);
        }
        #endregion

        #region MonoBehaviour

        private void Update()
        {
            // The camera is first initialised, once per model when the animator is ready, and then
            // repositioned; SetCamera returns early until att is set.
            if (goModel != null)
            {
                this.ResetCameraForDevil();
                this.SetCamera(rotationYX, Mathf.Lerp(ZNear, ZFar, zoom));
            }
        }
        #endregion
    }
}
