/*
 * Drives a CameraManager on this object's Camera against a child View that holds battle units,
 * their standing positions and their camera_target viewpoints. Start gives the manager three
 * callbacks: getFovy, which fits targets into view, and setEnemyCenter and setPartyCenter, which
 * compute group centers. It then calls play and spawns units. Each Update hides or shows units
 * from the deadParty_/deadEnemy_ flags, fills in missing viewpoints, passes the inspector-selected
 * PC and enemy targets to the manager and advances it. The View is found lazily through getView3D
 * and cached in view3d_. The unit, position, viewpoint and dead-flag arrays are all read with the
 * same index per slot.
 */
using System.Collections.Generic;

using UnityEngine;

using Peltevex.Scenes.Battle;
using Peltevex.Utility;

namespace Peltevex.Tools
{
    public class CameraEditor : MonoBehaviour
    {
        // prefabの配列
        public GameObject[] playerUnitPrefabs_;
        public GameObject[] enemyUnitPrefabs_;
        public GameObject unitPrefabSmall;
        public GameObject unitPrefabMiddle;
        public GameObject unitPrefabLarge;

        // 敵、味方ターゲット
        public TargetPC targetPC_;
        /// <summary>
        /// Index of the enemy standing position used for camera targets, FOV fitting and melee
        /// placement.
        /// </summary>
        public TargetEnemy targetEnemy_;

        // 死亡キャラのboolean
        public bool[] deadParty_;
        /// <summary>
        /// Per-slot death flags, read by the same index as the View's unit, position and viewpoint
        /// arrays. True hides the unit in Update and leaves it out of FOV fitting and group
        /// centers.
        /// </summary>
        public bool[] deadEnemy_;
        /// <summary>
        /// Fallback radius for getFovy when a target has no DevilAttributes. It is indexed by place
        /// in getFovy's target list, so a single-target fit reads element 0 and BOTH_TARGETS reads
        /// elements 0 and 1.
        /// </summary>
        public float[] bsRadius_;

        public string cameraType_ = "";

        // view対象ターゲットVP
        public TargetPC_VP targetPC_VP_;
        /// <summary>
        /// Chooses whose camera_target viewpoint and unit transform go to the camera. targetEnemy_
        /// chooses the standing position separately, so the two may name different slots.
        /// </summary>
        public TargetEnemy_VP targetEnemy_VP_;

        // 敵味方選択の前に置ける列挙型
        public enum TargetEnemy
        {
            /// <summary>
            /// Cast to int and used as an array index, so members must stay in order 0 to 4 to
            /// match the View's slots.
            /// </summary>
            ENEMY0,
            ENEMY1,
            ENEMY2,
            ENEMY3,
            ENEMY4,
        }

        // 敵味方VP選択の前に置ける列挙型
        public enum TargetEnemy_VP
        {
            ENEMY0,
            ENEMY1,
            ENEMY2,
            ENEMY3,
            ENEMY4,
        }

        // 敵味方選択の前に置ける列挙型
        public enum TargetPC
        {
            PC0,
            PC1,
            PC2,
            PC3,
            PC4,
        }

        // 敵味方VP選択の前に置ける列挙型
        public enum TargetPC_VP
        {
            PC0,
            PC1,
            PC2,
            PC3,
            PC4,
        }


        // view object
        private View view3d_ = null;


        private CameraManager cameraManager_ = new CameraManager(true, true);
        public CameraManager CameraManager { get { return cameraManager_; } }

        /// <summary>
        /// Destroys the cached View and reuses any other View still under this object. Otherwise it
        /// instantiates the Resources view prefab as a child.
        /// </summary>
        public void reset3d()
        {
            if (null != view3d_)
            {
                // DestroyImmediate removes the old View at once. A deferred Destroy would leave it
                // in the hierarchy, and the search below would find it again.
                DestroyImmediate(view3d_.gameObject);
            }

            view3d_ = gameObject.GetComponentInChildren<View>();
            if (null == view3d_)
            {
                GameObject prefab_go = Resources.Load<GameObject>("Prefabs/Battle/view");
                GameObject view_go = Object.Instantiate(prefab_go);
                view_go.transform.SetParent(transform);
                view3d_ = view_go.GetComponent<View>();
            }
        }

        public void changeTurn(ModelGroup.GroupType type)
        {
            if (null == view3d_)
            {
                view3d_ = gameObject.GetComponentInChildren<View>();
                if (null == view3d_)
                {
                    return;
                }
            }

            view3d_.changeTurnDummy(type);
        }

        public void savePlayerFormation(bool playerTurn)
        {
            getView3D();
            if (null == view3d_)
            {
                return;
            }

            view3d_.savePlayerPositions(playerTurn);
        }

        public void changeEnemyFormation(bool normal)
        {
            getView3D();
            if (null == view3d_)
            {
                return;
            }

            view3d_.changeEnemyFormationDummy(normal);
        }

        public void saveEnemyFormation(bool normal)
        {
            getView3D();
            if (null == view3d_)
            {
                return;
            }

            view3d_.saveEnemyFormation(normal);
        }

        /// <summary>
        /// Spawns units from the inspector prefab arrays through the View; Start calls this last.
        /// </summary>
        public void resetUnits()
        {
            getView3D();
            if (null != view3d_)
            {
                view3d_.setupDummyUI(playerUnitPrefabs_, enemyUnitPrefabs_);
            }
        }

        /// <summary>
        /// Respawns every occupied slot with one prefab and keeps the slot layout: [A, null, B]
        /// becomes [prefab, null, prefab]. Does nothing when prefab or the View is null; both
        /// inspector arrays must be non-null.
        /// </summary>
        public void resetUnits(GameObject prefab)
        {
            getView3D();
            if (null != view3d_ && null != prefab)
            {
                List<GameObject> playerPrefabs = new List<GameObject>();
                for (int i = 0; i < playerUnitPrefabs_.Length; i++)
                {
                    if (null != playerUnitPrefabs_[i])
                    {
                        playerPrefabs.Add(prefab);
                    }
                    else
                    {
                        playerPrefabs.Add(null);
                    }
                }
                List<GameObject> enemyPrefabs = new List<GameObject>();
                for (int i = 0; i < enemyUnitPrefabs_.Length; i++)
                {
                    if (null != enemyUnitPrefabs_[i])
                    {
                        enemyPrefabs.Add(prefab);
                    }
                    else
                    {
                        enemyPrefabs.Add(null);
                    }
                }

                view3d_.setupDummyUI(playerPrefabs.ToArray(), enemyPrefabs.ToArray());
            }
        }

        public void toggleUnitBoxes()
        {
            getView3D();
            if (null != view3d_)
            {
            }
        }

        /// <summary>
        /// Starts one animation on every unit, with the name taken from View.AnimationNames at the
        /// enum's index. Empty slots and units without an Animator are skipped.
        /// </summary>
        public void play(View.AnimationID id)
        {
            getView3D();
            if (null == view3d_)
            {
                return;
            }
            string animationName = View.AnimationNames[(int)id];

            if (null != view3d_.playerUnits_)
            {
                for (int i = 0; i < view3d_.playerUnits_.Length; i++)
                {
                    if (null == view3d_.playerUnits_[i])
                    {
                        continue;
                    }
                    Animator animator = view3d_.playerUnits_[i].GetComponent<Animator>();
                    if (null != animator)
                    {
                        // Players jump to the state of this name via Play. Enemies below receive
                        // the name as a trigger instead, so their controllers need a trigger
                        // parameter with the same name.
                        animator.Play(animationName);
                    }
                }
            }
            if (null != view3d_.enemyUnits_)
            {
                for (int i = 0; i < view3d_.enemyUnits_.Length; i++)
                {
                    if (null == view3d_.enemyUnits_[i])
                    {
                        continue;
                    }
                    Animator animator = view3d_.enemyUnits_[i].GetComponent<Animator>();
                    if (null != animator)
                    {
                        animator.SetTrigger(animationName);
                    }
                }
            }
        }


        /// <summary>
        /// Moves the selected player position 0.25 units in front of the selected enemy position,
        /// along the enemy's facing. An enemy at (0,0,5) turned 180° about Y puts the player at
        /// (0,0,4.75). No lookup is done here, so a View must already have been found.
        /// </summary>
        public void playerToMeleePos()
        {
            Transform to = view3d_.enemyPositions_[(int)targetEnemy_];
            Transform from = view3d_.playerPositions_[(int)targetPC_];

            unitToMeleePos(from, to);
        }

        /// <summary>
        /// Mirror of playerToMeleePos: the enemy position is moved in front of the player
        /// position's facing.
        /// </summary>
        public void enemyToMeleePos()
        {
            Transform to = view3d_.enemyPositions_[(int)targetEnemy_];
            Transform from = view3d_.playerPositions_[(int)targetPC_];

            unitToMeleePos(to, from);
        }

        /// <summary>
        /// Searches children only while the cache is empty. Unity's null comparison also treats a
        /// destroyed View as null, so a destroyed cache triggers a new search.
        /// </summary>
        private void getView3D()
        {
            if (null == view3d_)
            {
                view3d_ = gameObject.GetComponentInChildren<View>();
            }
        }

        /// <summary>
        /// Takes the Camera from this same GameObject and installs the FOV and group-center
        /// callbacks before calling play, then spawns units.
        /// </summary>
        private void Start()
        {
            getView3D();

            cameraManager_.Type = cameraType_;
            cameraManager_.loadAnimations();
            cameraManager_.camera = GetComponent<Camera>();
            cameraManager_.getFovyFunc = getFovy;
            cameraManager_.setEnemyCenterFunc = setEnemyCenter;
            cameraManager_.setPartyCenterFunc = setPartyCenter;
            cameraManager_.play();
            resetUnits();
        }

        private void Update()
        {
            getView3D();
            if (null == view3d_)
            {
                return;
            }

            // Skipped while no View exists; deadParty_ must be at
            // least as long as playerUnits_.
            for (int i = 0; i < view3d_.playerUnits_.Length; i++)
            {
                if (view3d_.playerUnits_[i] == null)
                {
                    continue;
                }

                if (deadParty_[i])
                {
                    if (view3d_.playerUnits_[i].activeSelf)
                    {
                        view3d_.playerUnits_[i].SetActive(false);
                    }
                }
                else
                {
                    if (!view3d_.playerUnits_[i].activeSelf)
                    {
                        view3d_.playerUnits_[i].SetActive(true);
                    }
                }
            }

            for (int i = 0; i < view3d_.enemyUnits_.Length; i++)
            {
                if (view3d_.enemyUnits_[i] == null)
                {
                    continue;
                }

                if (deadEnemy_[i])
                {
                    if (view3d_.enemyUnits_[i].activeSelf)
                    {
                        view3d_.enemyUnits_[i].SetActive(false);
                    }
                }
                else
                {
                    if (!view3d_.enemyUnits_[i].activeSelf)
                    {
                        view3d_.enemyUnits_[i].SetActive(true);
                    }
                }
            }

            getView3D();

            List<int> s_start_indexes = new List<int>();

            for (int i = 0; i < deadEnemy_.Length; i++)
            {
                if (!deadEnemy_[i])
                {
                    s_start_indexes.Add(i);
                }
            }

            if (null != view3d_)
            {
                // Viewpoints are filled in from each unit's camera_target child. A slot that
                // already has one is skipped, so the search only runs for units still without one.
                // The unit arrays must be at least as long as the viewpoint arrays.
                for (int i = 0; i < view3d_.playerVPs_.Length; i++)
                {
                    if (null != view3d_.playerVPs_[i])
                    {
                        continue;
                    }
                    if (null == view3d_.playerUnits_[i])
                    {
                        continue;
                    }
                    view3d_.playerVPs_[i] = ObjectUtil.findChildNodeByName(view3d_.playerUnits_[i].transform, "camera_target");
                }
                for (int i = 0; i < view3d_.enemyVPs_.Length; i++)
                {
                    if (null != view3d_.enemyVPs_[i])
                    {
                        continue;
                    }
                    if (null == view3d_.enemyUnits_[i])
                    {
                        continue;
                    }
                    view3d_.enemyVPs_[i] = ObjectUtil.findChildNodeByName(view3d_.enemyUnits_[i].transform, "camera_target");
                }
                // The standing position comes from targetPC_, but the viewpoint and unit transform
                // come from targetPC_VP_, whose slot must hold a unit or .transform throws.
                cameraManager_.setTargetPC(view3d_.playerPositions_[(int)targetPC_], view3d_.playerVPs_[(int)targetPC_VP_], view3d_.playerUnits_[(int)targetPC_VP_].transform);
                cameraManager_.setTargetEnemy(view3d_.enemyPositions_[(int)targetEnemy_], view3d_.enemyVPs_[(int)targetEnemy_VP_], view3d_.enemyUnits_[(int)targetEnemy_VP_].transform);
                cameraManager_.setTargetPartyCenter();
                cameraManager_.setTargetEnemyCenter();
                cameraManager_.update();
            }
        }


        /// <summary>
        /// トランスフォーム位置を調整して距離を調整
        /// 攻撃側のトランスフォーム位置を、
        /// 相手側トランスフォームの向きの方向に間近にいるような配置になるように調整をします
        /// 実行後transformのワールド座標が変わるように調整する
        /// </summary>
        /// <param name="offence">調整されるトランスフォーム(アタック側)</param>
        /// <param name="defense">相手側トランスフォーム(ディフェンス側</param>
        private void unitToMeleePos(Transform offence, Transform defense)
        {
            //	相手側の位置から、相手の向き方向に0.25fだけ進んだ位置がoffenceの行く場所です

            offence.position = defense.position + defense.rotation * new Vector3(0, 0, 0.25f);
        }

        // カメラ用関数
        private float getFovy(Transform trns, CameraAnimation.FitTarget target, float aspect, float fovMaxLimit)
        {
            // Widest half-angle in radians, seen from the camera, across all counted target
            // spheres.
            float maxRadian = 0f;

            // Doubles the half-angle into a full FOV in degrees and caps it. For example, 0.3 rad
            // is about 17.2°, giving about 34.4° unless fovMaxLimit is lower. With no counted
            // target the result is 0.
            System.Func<float, float> convRad2FovY = (float rad) => {
                float angle = rad / Mathf.PI * 180.0f;
                return Mathf.Min(angle * 2f, fovMaxLimit);
            };
            // カメラが撮影するTransformの配列。
            Transform[] targetTransforms = null;
            // targetTransformsと同じ要素数のカメラ撮影対象の配列。
            // 生存状態が格納されている
            bool[] deadAtkArr = null;

            // 撮影対象によってtranformsを変化させる
            switch (target)
            {
            case CameraAnimation.FitTarget.ENEMY_ALL:
                targetTransforms = view3d_.enemyPositions_;
                deadAtkArr = deadEnemy_;
                break;

            case CameraAnimation.FitTarget.PARTY_ALL:
                targetTransforms = view3d_.playerPositions_;
                deadAtkArr = deadParty_;
                break;

            // Single and pair fits use fresh all-false flags, so the chosen targets are counted
            // even when marked dead.
            case CameraAnimation.FitTarget.ENEMY_TARGET:
                targetTransforms = new Transform[] { view3d_.enemyPositions_[(int)targetEnemy_] };
                deadAtkArr = new bool[1];
                break;

            case CameraAnimation.FitTarget.PARTY_TARGET:
                targetTransforms = new Transform[] { view3d_.playerPositions_[(int)targetPC_] };
                deadAtkArr = new bool[1];
                break;

            case CameraAnimation.FitTarget.BOTH_TARGETS:
                targetTransforms = new Transform[] {
                    view3d_.playerPositions_[(int)targetPC_],
                    view3d_.enemyPositions_[(int)targetEnemy_]
                };
                deadAtkArr = new bool[2];
                break;

            default:
                break;
            }

            // Any other FitTarget leaves the list unset and gets a fixed 50 degrees.
            if (targetTransforms == null)
            {
                return 50.0f;
            }

            for (uint i = 0; i < (uint)targetTransforms.Length; i++)
            {
                if (deadAtkArr[i])
                {
                    continue;
                }

                var targetTf = targetTransforms[i];

                var localP = targetTf.localPosition;

                // A DevilAttributes below the position overrides the fallback radius and raises
                // the point by the height of cameraTarget_ above ground_. With cameraTarget_ at y
                // 1.6 and ground_ at y 0.1, the point is raised 1.5.
                var attributes = targetTf.GetComponentInChildren<Peltevex.Game.DevilAttributes>();
                var radius = bsRadius_[i];
                if (attributes != null)
                {
                    radius = attributes.radius_;
                    localP.y += attributes.cameraTarget_.position.y - attributes.ground_.position.y;
                }
                else
                {
                    localP.y += radius;
                }

                Vector3 tempP = trns.InverseTransformPoint(localP);

                // ターゲットがカメラよりも背後にある場合は、カメラの角度に影響を与えない
                if (tempP.z < radius)
                {
                    // The test is z < radius, so targets whose sphere reaches the camera plane are
                    // skipped too (e.g. z 0.3 with radius 0.5). This also keeps tmpZ below from
                    // going negative.
                    continue;
                }

                float tan, theta;
                for (uint x = 0; x < 2; x++)
                {
                    // Only horizontal spread decides the angle: each x edge is divided by aspect,
                    // and tempP.y is unused. With x 2, radius 0.5 and aspect 2, this gives 1.25
                    // and 0.75.
                    tan = (x == 0) ? ((tempP.x + radius) / aspect) : (tempP.x - radius) / aspect;
                    if (tan < 0)
                    {
                        tan = -(tan);
                    }

                    for (uint z = 0; z < 2; z++)
                    {
                        // Near and far sphere depths, so the four combinations cover the sphere's
                        // corners. Continuing at z 10, atan2(1.25, 9.5) ≈ 0.131 rad is largest,
                        // about 15° after doubling.
                        var tmpZ = (z == 0) ? tempP.z + radius : tempP.z - radius;
                        theta = Mathf.Abs(Mathf.Atan2(tan, tmpZ));
                        if (theta > maxRadian)
                        {
                            maxRadian = theta;
                        }
                    }
                }
            }

            return convRad2FovY(maxRadian);
        }

        private void setEnemyCenter(ref CameraManager.TransformParam param, Transform cameraTransform)
        {
            setGroupCenter(ref param, cameraTransform, false);
        }

        private void setPartyCenter(ref CameraManager.TransformParam param, Transform cameraTransform)
        {
            setGroupCenter(ref param, cameraTransform, true);
        }

        // パーティとエネミー両陣営の立ち位置の真ん中を取得する関数
        private void setGroupCenter(ref CameraManager.TransformParam param, Transform cameraTransform, bool isPlayer)
        {
            // 対象陣営のユニット、位置、注視点の配列
            var attackerArr = (isPlayer) ? view3d_.playerUnits_ : view3d_.enemyUnits_;
            // tfArr, vpsTfArr and the dead flags are read at every index of the unit array, so
            // each must be at least that long.
            var tfArr = (isPlayer) ? view3d_.playerPositions_ : view3d_.enemyPositions_;
            var vpsTfArr = (isPlayer) ? view3d_.playerVPs_ : view3d_.enemyVPs_;
            // 死亡状態の配列
            var deadAtkArr = (isPlayer) ? deadParty_ : deadEnemy_;


            // With no live member, the position stays zero and becomes the parent's world origin
            // at the end.
            param.position = Vector3.zero;
            param.eulerAngles = Vector3.zero;

            int activeMemberCnt = 0;
            Vector3 lMinPosition = new Vector3();
            Vector3 lMaxPosition = new Vector3();
            // Slot 0's parent is used as the formation frame for every slot, so all positions are
            // expected to share it.
            var parentTf = tfArr[0].parent;

            for (int i = 0; i < attackerArr.Length; i++)
            {
                if (deadAtkArr[i])
                {
                    continue;
                }

                Vector3 temp = tfArr[i].position;
                if (null != vpsTfArr[i])
                {
                    temp = vpsTfArr[i].position;
                }

                temp = parentTf.worldToLocalMatrix.MultiplyPoint3x4(temp);

                if (activeMemberCnt == 0)
                {
                    param.position = lMinPosition = lMaxPosition = temp;
                }
                else
                {
                    if (temp.x < lMinPosition.x) lMinPosition.x = temp.x;
                    if (temp.x > lMaxPosition.x) lMaxPosition.x = temp.x;
                    if (temp.y < lMinPosition.y) lMinPosition.y = temp.y;
                    if (temp.y > lMaxPosition.y) lMaxPosition.y = temp.y;
                    if (temp.z < lMinPosition.z) lMinPosition.z = temp.z;
                    if (temp.z > lMaxPosition.z) lMaxPosition.z = temp.z;
                }

                activeMemberCnt++;
                // Euler angles are summed here and divided only when two or more members are live;
                // a lone member's angles are used as is.
                param.eulerAngles += tfArr[i].eulerAngles;
            }

            if (activeMemberCnt <= 1)
            {
                // Zero or one live member: there is no box, so the single point (or local zero) is
                // converted back to world space.
                param.position = parentTf.localToWorldMatrix.MultiplyPoint3x4(param.position);
            }
            else
            {
                lMinPosition = parentTf.localToWorldMatrix.MultiplyPoint3x4(lMinPosition);
                lMaxPosition = parentTf.localToWorldMatrix.MultiplyPoint3x4(lMaxPosition);

                // Center of the box, found in world space. For example, local corners x -1..1 and
                // z 0..2 give a local center of x 0, z 1.
                param.position = (lMinPosition + lMaxPosition) / 2.0f;
                param.eulerAngles /= activeMemberCnt;

                if (cameraTransform != null)
                {
                    // Side effect: the camera itself is turned to face the provisional center
                    // before edges are measured in its space.
                    cameraTransform.LookAt(param.position);

                    float minX, maxX;
                    // Starting both at 0 means only units left of the camera axis can set the left
                    // edge, and only units right of it can set the right edge. A side with no such
                    // unit keeps the world box corner from above.
                    minX = maxX = 0;

                    for (int i = 0; i < attackerArr.Length; i++)
                    {
                        if (deadAtkArr[i] || attackerArr[i] == null)
                        {
                            continue;
                        }
                        var atkAttr = attackerArr[i].GetComponent<Peltevex.Game.DevilAttributes>();
                        // Fallback radius when the unit has no DevilAttributes; unlike getFovy,
                        // only the unit's own GameObject is searched.
                        var radius = 0.125f;
                        if (atkAttr != null)
                        {
                            radius = atkAttr.radius_;
                        }

                        Vector3 temp = tfArr[i].position;
                        if (null != vpsTfArr[i])
                        {
                            temp = vpsTfArr[i].position;
                        }
                        Vector3 cameraLocal = cameraTransform.worldToLocalMatrix.MultiplyPoint3x4(temp);

                        if (cameraLocal.x < minX)
                        {
                            minX = cameraLocal.x;
                            // Cross(ray, up) points left for a level ray: (0,0,1) gives (-1,0,0).
                            // So the left edge is pushed further left by the radius, and the right
                            // edge below is pushed further right.
                            lMinPosition = temp + (Vector3.Cross((temp - cameraTransform.position).normalized, Vector3.up) * radius);
                        }
                        if (cameraLocal.x > maxX)
                        {
                            maxX = cameraLocal.x;
                            lMaxPosition = temp - (Vector3.Cross((temp - cameraTransform.position).normalized, Vector3.up) * radius);
                        }
                    }

                    var centerDir = (param.position - cameraTransform.position).normalized;
                    var lMinDir = (new Vector3(lMinPosition.x, param.position.y, lMinPosition.z) - cameraTransform.position).normalized;
                    var lMaxDir = (new Vector3(lMaxPosition.x, param.position.y, lMaxPosition.z) - cameraTransform.position).normalized;

                    // The new center lies on the bisector of the two edge rays, at the old
                    // distance times the length of their average. Edges 30° either side at
                    // distance 10 give a point about 8.66 ahead.
                    param.position = ((lMinDir + lMaxDir) * 0.5f) * (param.position - cameraTransform.position).magnitude + cameraTransform.position;
                }
            }
        }
    }
}
