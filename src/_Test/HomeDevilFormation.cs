/*
 * Places a randomly chosen devil model under each slot in pos, moves cameras onto those devils,
 * and fires the entry trigger on each UI animator. Start runs the PutDevils and SetCameras
 * coroutines and, when cameraIsRandomTarget is set, snapshots cameras[0] and begins a
 * self-rescheduling Invoke that steps it through the devils and back to that view. The devil
 * button reruns both coroutines. cameras[i] is paired with pos[i] and cameraOffsetPos[i], so those
 * arrays need at least as many entries as cameras.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Peltevex._Test
{
    public class HomeDevilFormation : MonoBehaviour
    {
        // - Member Variable ---------------------------------
        public FormationType    devilType;
        /// <summary>
        /// Prefabs to choose from; each needs an Animator with an "idle" state, and head-based
        /// modes also need DevilAttributes on the prefab's root.
        /// </summary>
        public GameObject[]     devils;
        /// <summary>
        /// Slot transforms; each one's children are replaced by a new devil, and index i also names
        /// the devil that cameras[i] frames.
        /// </summary>
        public Transform[]      pos;
        public Vector2          rotYRange;
        public CameraType       cameraType;
        public Camera[]         cameras;
        public Vector3[]        cameraOffsetPos;
        public bool                 cameraIsRandomTarget;
        public float                cameraChangeInterval = 4.0f;
        /// <summary>
        /// For X, Y and Z, each Vector2 gives a min and max distance along the target's right, up
        /// and forward axes.
        /// </summary>
        public Vector2              cameraChangeOffsetX;
        public Vector2              cameraChangeOffsetY;
        public Vector2              cameraChangeOffsetZ;
        public Vector2              cameraChangeFOV;
        public Animator[]       uiAnims;
        public string           sceneName;
        private Peltevex.Scenes.Home.ModelView modelView;
        /// <summary>
        /// Snapshot of the local position, rotation and FOV of cameras[0], restored on the cycle's
        /// extra step.
        /// </summary>
        private Vector3             defaultCameraPos;
        private Quaternion          defaultCameraRot;
        private float               defaultCameraFOV;
        /// <summary>
        /// Runs from 0 to pos.Length: values below pos.Length select a slot, and pos.Length means
        /// the default view.
        /// </summary>
        private int                 randomCameraTargetIndex;

        // - MonoBehaviour Functions -------------------------
        void Awake() 
        {

        }
		
        void Start()
        {
            if(sceneName != string.Empty)
            {
                SceneManager.LoadScene(sceneName,LoadSceneMode.Additive);
            }
            // StartCoroutine runs each coroutine up to its first yield at once, so SetCameras
            // starts as soon as PutDevils first waits, not after it finishes.
            StartCoroutine("PutDevils");

            StartCoroutine("SetCameras");

            // UIのアニメを再生
            foreach(var uiAnim in uiAnims)
            {
                uiAnim.SetTrigger("entry");
            }

            // ランダムにカメラターゲットを変更する
            if(cameraIsRandomTarget)
            {
                SetDefaultCameraValue();
                Invoke("SetCameraRandomTarget",cameraChangeInterval);
            }
        }

        void Update()
        {

        }

        void OnDestroy()
        {
        }

        void OnGUI()
        {
            if(GUI.Button(new Rect(0,0,100,100),"devil"))
            {
                StartCoroutine("PutDevils");

                StartCoroutine("SetCameras");
            }
        }

        // - Local Function ----------------------------------
        IEnumerator PutDevils()
        {
            // Each slot is cleared and refilled in order; in HeadPositionBase the loop waits for
            // the end of a frame at every slot, since GetHeadOfDevil never returns null.
            foreach(Transform root in pos)
            {
                // 子以下を破棄する
                foreach(Transform trs in root.transform)
                {
                    // DestroyImmediate removes the old devil at once rather than later in the
                    // frame, so GetComponentInChildren in SetCameras cannot find it.
                    GameObject.DestroyImmediate(trs.gameObject);
                }

                // 悪魔を作る
                GameObject go = InstantiateDevil();
                Transform trsDevil = go.transform;
                trsDevil.SetParent(root);
                trsDevil.localPosition = Vector3.zero;
                trsDevil.localRotation = Quaternion.Euler(0,UnityEngine.Random.Range(rotYRange.x,rotYRange.y),0);

                // フォーメーションのタイプごとに処理する
                if(devilType == FormationType.HeadPositionBase)
                {
                    // 頭の位置を取得する
                    Transform trsHead = GetHeadOfDevil(go);
                    if(trsHead != null)
                    {
                        // この位置は終了時ではないとだめみたい
                        yield return new WaitForEndOfFrame();

                        // Shifts the devil by slot minus head so the head lands on the slot: slot
                        // at (0,0,0) and head at (0,1.5,0) move the devil to (0,-1.5,0); with
                        // head_ unset the devil stays put.
                        go.transform.position = trsDevil.position - trsHead.position + root.position;
                    }
                }
                else if(devilType == FormationType.GroundBase)
                {

                }
                else if(devilType == FormationType.CameraTargetPositionBase)
                {
                    // カメラターゲットのオブジェクトを取得する
                    Transform cameraTarget = GetTransformWithName(go,"camera_target");
                    // Same shift using the first child named camera_target, found depth first,
                    // with no frame wait; without such a child the devil stays at the slot origin.
                    if(cameraTarget != null)
                    {
                        go.transform.position = go.transform.position - cameraTarget.position + root.position;
                    }
                }
            }

            // 次のフレームに移行
            yield return null;
        }

        IEnumerator SetCameras()
        {
            for(int i = 0; i < cameras.Length; ++i)
            {
                // カメラ
                Camera camera = cameras[i];

                // 紐付いている悪魔を取得する
                Peltevex.Game.DevilAttributes attr = pos[i].GetComponentInChildren<Peltevex.Game.DevilAttributes>();
                GameObject devil = attr != null ? attr.gameObject : null;

                if(devil != null)
                {
                    // カメラの設定
                    if(cameraType == CameraType.InFrontOfDevilHead)
                    {
                        // その頭の位置を取得する
                        Transform trsHead = GetHeadOfDevil(devil);
                        if(trsHead != null)
                        {
                            // この位置は終了時ではないとだめみたい
                            yield return new WaitForEndOfFrame();

                            // カメラの位置を設定する
                            camera.transform.position = trsHead.position + cameraOffsetPos[i];
                        }
                    }
                    else if(cameraType == CameraType.InFrontOfCameraTarget)
                    {
                        Transform trsTarget = GetTransformWithName(devil,"camera_target");
                        if(trsTarget != null)
                        {
                            // Only the position is set; the camera keeps its rotation, so the
                            // offset alone decides what it sees.
                            camera.transform.position = trsTarget.position + cameraOffsetPos[i];
                        }
                    }
                }
            }

            yield return null;
        }

        void SetDefaultCameraValue()
        {
            defaultCameraPos = cameras[0].transform.localPosition;
            defaultCameraRot = cameras[0].transform.localRotation;
            defaultCameraFOV = cameras[0].fieldOfView;
        }

        /// <summary>
        /// Steps cameras[0] through the slots in order, not at random: with 3 slots it visits 0, 1,
        /// 2, then the default view, then 0 again.
        /// </summary>
        void SetCameraRandomTarget()
        {
            Camera cam = cameras[0];
            int index = randomCameraTargetIndex;
            if(index == pos.Length)
            {
                // 初期値に設定
                cam.transform.localPosition = defaultCameraPos;
                cam.transform.localRotation = defaultCameraRot;
                cam.fieldOfView = defaultCameraFOV;
            }
            else
            {
                Peltevex.Game.DevilAttributes attr = pos[index].GetComponentInChildren<Peltevex.Game.DevilAttributes>();
                GameObject devil = attr != null ? attr.gameObject : null;
                if(devil != null)
                {
                    Transform trs = GetTransformWithName(devil,"camera_target");
                    if(trs != null)
                    {
                        // Places the camera at a random offset in the target's own axes, then
                        // LookAt aims it at the target; a slot with no devil or no camera_target
                        // leaves the camera unchanged for that step.
                        cam.transform.position = trs.position + trs.forward * UnityEngine.Random.Range(cameraChangeOffsetZ.x,cameraChangeOffsetZ.y)
                                                              + trs.right   * UnityEngine.Random.Range(cameraChangeOffsetX.x,cameraChangeOffsetX.y)
                                                              + trs.up      * UnityEngine.Random.Range(cameraChangeOffsetY.x,cameraChangeOffsetY.y);
                        cam.transform.LookAt(trs);
                        cam.fieldOfView = UnityEngine.Random.Range(cameraChangeFOV.x,cameraChangeFOV.y);
                    }
                }
            }
            // With 3 slots the index 3 becomes 4 % 4 = 0, wrapping after the default step.
            randomCameraTargetIndex = (++randomCameraTargetIndex) % (pos.Length + 1);
            Invoke("SetCameraRandomTarget",cameraChangeInterval);
        }

        /// <summary>
        /// Picks a prefab uniformly: the int overload of Random.Range excludes its upper bound, so
        /// any index from 0 to devils.Length - 1 can come up.
        /// </summary>
        GameObject InstantiateDevil()
        {
            int index = UnityEngine.Random.Range(0,devils.Length);
            GameObject go = Instantiate(devils[index]);

            // ランダムに再生を開始
            Animator anim = go.GetComponent<Animator>();
            // Starting idle at a random normalized time between 0 and 0.81 on layer 0 keeps the
            // devils out of step with each other.
            anim.Play("idle",0,UnityEngine.Random.Range(0.0f,0.81f));

            return go;
        }

        /// <summary>
        /// Requires DevilAttributes on the object itself and falls back to the object's own
        /// transform when head_ is unset, so it never returns null.
        /// </summary>
        Transform GetHeadOfDevil(GameObject go)
        {
            Peltevex.Game.DevilAttributes attr = go.GetComponent<Peltevex.Game.DevilAttributes>();
            Transform trs = attr.head_;
            if(trs == null)
            {
                trs = go.transform;
            }
            return trs;
        }

        /// <summary>
        /// Depth-first search that checks the object before its children and returns the first
        /// match in child order, or null if none matches.
        /// </summary>
        Transform GetTransformWithName(GameObject go,string name)
        {
            if(go.name == name)
            {
                return go.transform;
            }

            foreach(Transform trs in go.transform)
            {
                Transform found = GetTransformWithName(trs.gameObject,name);
                if(found != null)
                {
                    return found;
                }
            }

            return null;
        }

        // - Enum --------------------------------------------
        public enum CameraType
        {
            NoEffect = 0,
            InFrontOfDevilHead = 1,
            InFrontOfCameraTarget = 2,
        }

        public enum FormationType
        {
            HeadPositionBase = 0,
            GroundBase = 1,
            CameraTargetPositionBase = 2,
        }
    }
}
