/*
 * Loads devil model prefabs into slot transforms and drives a camera that cycles between them.
 * Setup destroys earlier models, starts one asynchronous load per slot, and records the camera's
 * current pose as the default. When the last load callback fires, it schedules
 * SetCameraRandomTarget, which then reschedules itself every cameraChangeInterval seconds. That
 * method walks an index from 0 to goModel.Length, where the extra value Length means the default
 * wide view. It shares currentCameraTargetIndex and cameraTarget with Update. Update then either
 * re-centres the default view's height or turns the camera gradually toward the chosen devil's
 * head.
 */
using UnityEngine;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Http.Shop;
using TALVORA.Common;
using TALVORA.Ab;

namespace Peltevex
{
namespace Scenes
{
namespace Home
{

public class ModelView : MonoBehaviour
{
    #region Variables&Limit values
    /// <summary>
    /// Slot parents, indexed in step with the devils array, so there must be at least as many slots
    /// as devils passed to Setup.
    /// </summary>
    [SerializeField]
    private Transform[]						pos;
    [SerializeField]
    private Camera							model_camera;
    [SerializeField]
    private Vector2							rotYRange					= Vector2.zero;
    [SerializeField]
    private float							cameraChangeInterval		= 4.0f; //4秒ごとにカメラ移動
    /// <summary>
    /// Offset ranges along the target devil's right, up and forward axes, used as Random.Range(min
    /// = x, max = y).
    /// </summary>
    [SerializeField]
    private Vector2							cameraChangeOffsetX			= Vector2.zero;
    [SerializeField]
    private Vector2							cameraChangeOffsetY			= Vector2.zero;
    [SerializeField]
    private Vector2							cameraChangeOffsetZ			= Vector2.zero;
    [SerializeField]
    private Vector2							cameraChangeFOV             = Vector2.zero;
    /// <summary>
    /// Multiplied by the devil's radius_ to give a minimum field of view, so larger models are
    /// framed wider.
    /// </summary>
    [SerializeField]
    private float							cameraMinFOVScale			= 80.0f;
    [SerializeField]
    private float							cameraGroundY				= 0.02f;

    /// <summary>
    /// Fraction of the remaining rotation applied each Update. With 0.02, each frame closes 2% of
    /// the gap, so the turn speed depends on frame rate.
    /// </summary>
    [SerializeField]
    private float							cameraUpdatePercent			= 0.02f;
    [SerializeField]
    public float							rimLightParam				= 1.0f;
    [SerializeField]
    public float							giDiffuseScaleParam			= 1.0f;

    private GameObject[]					goModel = null;
    private Vector3                         defaultCameraPos;
    private Quaternion						defaultCameraRot;
    private float							defaultCameraFOV;
    /// <summary>
    /// Next slot to show, cycling 0..goModel.Length, where Length selects the default view.
    /// </summary>
    private int								randomCameraTargetIndex     = 0;
    /// <summary>
    /// Slot currently shown and read by Update. Length means default mode.
    /// </summary>
    private int								currentCameraTargetIndex    = 0;
    private Transform						cameraTarget                = null;

    /// <summary>
    /// True once a model array exists, even while its models are still loading.
    /// </summary>
    public bool Ready { get { return goModel != null; } }
    #endregion

    public void Setup(string[] devils)
    {
        #region Destroy the devils that is created before
        // Old instances are destroyed and their entries nulled. The array itself is only replaced
        // further down, so an early return keeps the old, now empty array.
        if (goModel != null)
        {
            for (int i = 0; i < goModel.Length; i++)
            {
                GameObject.Destroy(goModel[i]);
                goModel[i] = null;
            }
        }
        #endregion

        #region fail condition
        // Returning here schedules no camera cycle and leaves the camera pose unchanged.
        if( devils == null || devils.Length == 0 )
        {
            return;
        }
        #endregion

        #region Create new devils
        #region Create a array of null GameObject with the element number of unmber of devils

        goModel = new GameObject[devils.Length];
        randomCameraTargetIndex = 0;

        #endregion

        #region Declare a count value which will show how many devils (model) are created
        // Shared by every load callback below, so it counts completions in whatever order the
        // loads finish.
        int count = 0;
        #endregion

        for(int i = 0 ; i < devils.Length ; i++)
        {
            #region declare the index value
            // The for-loop variable is shared across iterations by the closures, so each callback
            // needs its own copy to place its model in the right slot.
            int idx = i;
            #endregion

            #region Load the 3D model
            string path = "dvl_mdl_" + devils[i] + ".prefab";
            #region Set up the proxy
            var proxy = pos[i].gameObject.AddComponent<LoadProxy>();

            proxy.onLoaded = delegate(Object obj, LoadProxy _proxy)
            {
                CreateDevil(obj, idx);

                count++;

                // Only the last completed load starts the cycle. CancelInvoke first removes any
                // pending call, such as one left from an earlier Setup, so only one chain keeps
                // running.
                if( count >= devils.Length)
                {
                    CancelInvoke("SetCameraRandomTarget");
                    Invoke("SetCameraRandomTarget", cameraChangeInterval);
                }
            };
            #endregion

            ProxyManager.Load( path, proxy, true, false );
            #endregion
        }

        // Runs right after the loads are issued, not after they finish, so the default pose is
        // whatever the camera has at that moment.
        SetDefaultCameraValue();
        #endregion
    }

    void SetDefaultCameraValue()
    {
        #region Get and save the default values.
        defaultCameraPos = model_camera.transform.localPosition;
        defaultCameraRot = model_camera.transform.localRotation;
        defaultCameraFOV = model_camera.fieldOfView;

        var animator = model_camera.GetComponentInParent<Animator>();
        // The int overload of Random.Range excludes its upper bound, so with 3 models the animator
        // starts on index 0, 1 or 2.
        animator.SetInteger("Index", Random.Range(0, goModel.Length));
        animator.SetTrigger("Restart");

        // Starts in default mode so that Update immediately recomputes the camera height.
        currentCameraTargetIndex = goModel.Length;
        #endregion
    }

    void SetCameraRandomTarget()
    {
        #region Do camera setting if model is loaded.
        if (goModel != null)
        {
            #region setting the target position
            var targetModelIndex = randomCameraTargetIndex;
            currentCameraTargetIndex = randomCameraTargetIndex;

            bool isDefault = false;
            bool isMissing = false;
            // An index equal to Length is the default slot. A null entry is a model that has not
            // loaded yet or was destroyed.
            if( targetModelIndex == goModel.Length )
            {
                isDefault = true;
            }
            else if( goModel[targetModelIndex] == null )
            {
                isMissing = true;
            }

            if( isDefault || isMissing )
            {
                //the default slot or a model that is not loaded uses the default camera position.
                model_camera.transform.localPosition	= defaultCameraPos;
                model_camera.transform.localRotation	= defaultCameraRot;
                model_camera.fieldOfView				= defaultCameraFOV;

                // Only the real default slot advances the animator, wrapping around. For example,
                // Index 2 with 3 models becomes 0.
                if( !isMissing )
                {
                    var animator = model_camera.GetComponentInParent<Animator>();
                    animator.SetTrigger("Restart");
                    animator.SetInteger("Index", (animator.GetInteger("Index") + 1) % goModel.Length);
                }

                // Applied at once instead of waiting a frame. In the missing-model case,
                // currentCameraTargetIndex is a model index, so this call turns toward the
                // previous cameraTarget, if there is one.
                Update();
            }
            else
            {
                //Else the camera target will be on the speciafic devil
                var ds					= pos[targetModelIndex].GetComponentInChildren<DevilAttributes>();
                if (ds != null)
                {
                    var devilObj               = ds.gameObject;
                    var devilHeadPos                = ds.head_;
                    var devilTransform          = devilObj.transform;
                    var cameraLocalPos          = model_camera.transform;

                    if (devilHeadPos != null)
                    {
                        Vector3 camPos      = cameraLocalPos.position;
                        // Places the camera at the head plus random offsets in the devil's own
                        // axes. For example, an offsetZ of (1, 2) puts it 1 to 2 units in front of
                        // the head.
                        camPos = devilHeadPos.position +
                            devilTransform.forward * Random.Range(cameraChangeOffsetZ.x, cameraChangeOffsetZ.y) +
                            devilTransform.right * Random.Range(cameraChangeOffsetX.x, cameraChangeOffsetX.y) +
                            devilTransform.up * Random.Range(cameraChangeOffsetY.x, cameraChangeOffsetY.y);
                        // Keeps the camera from going below cameraGroundY.
                        camPos.y            = Mathf.Max(camPos.y, cameraGroundY);

                        cameraLocalPos.position		= camPos;
                        // LookAt snaps the rotation at once. Afterwards Update keeps easing toward
                        // the head as it moves.
                        cameraLocalPos.LookAt(devilHeadPos);

                        // The field of view is the larger of the radius-based minimum and a random
                        // pick. For example, radius 0.5 × 80 = 40 beats a random 30.
                        model_camera.fieldOfView    = Mathf.Max(ds.radius_ * cameraMinFOVScale,
                                                                Random.Range(cameraChangeFOV.x, cameraChangeFOV.y)
                                                                );
                    }

                    // Stored even when the head is null. Update then returns early on the null
                    // target.
                    cameraTarget					= devilHeadPos;
                    currentCameraTargetIndex		= randomCameraTargetIndex;
                }
            }

            // Cycles through the models and then the default slot. For 2 models the sequence is 0,
            // 1, 2, 0, …
            randomCameraTargetIndex				= (randomCameraTargetIndex + 1) % (goModel.Length + 1);
            #endregion
        }
        #endregion

        // Rescheduled outside the null check, so the loop keeps running even when no model array
        // exists.
        Invoke("SetCameraRandomTarget", cameraChangeInterval);
    }

    /// <summary>
    /// Find the transform with the given name
    /// </summary>
    Transform GetTransformWithName(GameObject go, string name)
    {
        // Depth-first search that checks the object itself first, returns the first match, and
        // returns null if no match is found.
        if( go.name == name )
        {
            return go.transform;
        }

        foreach( Transform child in go.transform )
        {
            var t = GetTransformWithName(child.gameObject, name);
            if( t != null )
            {
                return t;
            }
        }

        return null;
    }

    void SetRimScale(GameObject obj )
    {
        if( obj == null )
        {
            return;
        }

        #region Find all the materials and set the RimEffectScale and the GIDiffuseScale
        // Reading Renderer.materials gives per-renderer copies, so these settings affect only this
        // model. The array is written back so the renderer uses the edited copies.
        Renderer[] rends = obj.GetComponentsInChildren<Renderer>();
        foreach( Renderer r in rends )
        {
            Material[] mats = r.materials;
            foreach( Material m in mats )
            {
                if( m.HasProperty("_RimEffectScale") )
                {
                    m.SetFloat("_RimEffectScale", rimLightParam);
                }
                if( m.HasProperty("_GIDiffuseScale"))
                {
                    m.SetFloat("_GIDiffuseScale", giDiffuseScaleParam);
                }
            }
            r.materials = mats;
        }
        #endregion
    }

    void CreateDevil( Object obj, int idx )
    {
        goModel[idx] = Instantiate(obj) as GameObject;

        SetRimScale(goModel[idx]);

        var t = goModel[idx].transform;
        // SetParent keeps world placement, so the next two lines reset the model to the slot's
        // origin with a random yaw.
        t.SetParent(pos[idx]);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.Euler(0,Random.Range(rotYRange.x, rotYRange.y),0);

        goModel[idx].SetLayerRecrusively(LayerMask.NameToLayer("Default"));

        // The Gimmick is optional per slot and, when present, swaps the model's materials.
        var gimmick = pos[idx].GetComponent<Gimmick>();
        if( gimmick != null )
        {
            gimmick.ChangeMaterials(goModel[idx]);
        }

        #region Reset the camera distace 20150918 CSI #514
        StartCoroutine(ResetDevil(goModel[idx]));
        #endregion
    }

    #region Reset the camera distace 20150918 CSI #514
    System.Collections.IEnumerator ResetDevil(GameObject devil)
    {
        #region Wait the end of the frame
        // Defers ResetCameraTarget until the end of the current frame, after all Update calls and
        // rendering.
        yield return new WaitForEndOfFrame();
        #endregion

        #region Get the attribute
        var att = devil.GetComponent<DevilAttributes>();
        if( att != null )
        {
            #region Reset Camera
            att.ResetCameraTarget();
            #endregion
        }
        #endregion
    }
    #endregion

    #region Update the camera
    /// <summary>
    /// Called by Unity each frame and also directly from SetCameraRandomTarget.
    /// </summary>
    void Update()
    {

        #region fail condition
        if( goModel == null )
        {
            return;
        }
        #endregion

        #region if the default value, return
        if( currentCameraTargetIndex == goModel.Length )
        {
            #region Re-Calculate the camera position y
            // The default view keeps the stored x and z but sets y to the average cameraTarget_
            // height plus 0.15. For example, heights 1.0 and 1.4 give 1.35. Slots without a
            // DevilAttributes are skipped.
            Vector3 camPos = defaultCameraPos;
            float posAve = 0.0f;
            float count = 0.0f;

            for( int i = 0 ; i < pos.Length ; i++ )
            {
                var ds					= this.pos[i].GetComponentInChildren<DevilAttributes>();
                if( ds != null )
                {
                    posAve	+= ds.cameraTarget_.position.y;
                    count	+= 1.0f;
                }
            }

            #region 対象がいれば、平均の高さでカメラ位置を更新する
            // With no devil found, the stored default height is kept.
            if( count > 0.0f )
            {
                camPos.y = posAve / count + 0.15f;
            }
            #endregion

            model_camera.transform.localPosition = camPos;
            #endregion
            return;
        }
        #endregion

        #region if the target is invalid, return
        // A null target leaves the camera where SetCameraRandomTarget put it.
        if( cameraTarget == null )
        {
            return;
        }
        #endregion

        #region Changing the camera targets

        Quaternion prevRot = model_camera.transform.rotation;
        // Rotates a fraction of the way toward the target each frame, instead of snapping to it.
        Quaternion nextRot = Quaternion.LookRotation ( cameraTarget.position - model_camera.transform.position );
        model_camera.transform.rotation = Quaternion.Lerp( prevRot, nextRot, cameraUpdatePercent);
        #endregion
    }
    #endregion

    void OnDestroy()
    {
        // Stops any ResetDevil coroutines still waiting for the end of a frame.
        StopAllCoroutines();
    }
}
}
}
}
