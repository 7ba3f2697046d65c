/*
 * Drives the battle camera. It wraps a CameraManager and feeds it the player and enemy transforms
 * to frame. For each battle event (waiting, attack, cast, hit, restore, assist) it picks a named
 * camera type, and it layers an Animator-driven shake on top. Callers must run create first, then
 * initialize and the two set…Transforms methods, because the targeting methods index the position,
 * view-point and game-object arrays those store. Most event methods follow one order: stop the
 * manager, set or clear the player and enemy slots, assign cameraManager_.Type, then play. Each
 * frame, update advances the manager, writes its parameters to the camera and composes the shake
 * rotation onto it; delayed shakes wait in a fixed pool of eight slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peltevex.Common;
using Peltevex.Game;

namespace Peltevex.Scenes.Battle
{
	public class ViewCamera
	{
		/// <summary>
		/// Holds one shake request. A negative shakeDuration marks it idle, which is how the
		/// waiting pool finds free slots. In waiting slots a negative time is the delay still left
		/// before the shake starts.
		/// </summary>
		public class ShakeParam
		{
			public float shakeDuration;     ///< シェイク中にかける時間
			public float shakeStrength;		///< シェイクの強度
			public float time;              ///< カメラシェイクの経過時間
			/// <summary>
			/// The -1 makes a fresh instance count as an empty slot in
			/// findWaitingShakeParamsEmptySlot. It also keeps applyShake's strength at zero until
			/// setShake fills it.
			/// </summary>
			public ShakeParam() { shakeDuration = -1; }
		}
		/// <summary>
		/// Members are in size order so that adding a unit's SizeType to NormalS or BossS lands on
		/// the matching size. getPlayertWaitCameraType depends on this, so the S, M, L entries of
		/// each group must stay contiguous and in that order.
		/// </summary>
		public enum CameraMode
		{
			NormalS = 0,
			NormalM,
			NormalL,
			BossS,
			BossM,
			BossL,
		}
		/// <summary>
		/// Read by the all-target hit, restore and assist methods to choose between the shared
		/// whole-enemy camera and the boss variants; this class never assigns it.
		/// </summary>
		public CameraMode ModeHit { get; set; }

		/// <summary>
		/// The position, view-point and game-object arrays of each side are indexed in parallel by
		/// unit index. Positions come from initialize, the other two from setPlayerTransforms or
		/// setEnemyTransforms, so all three need an entry for every index passed in.
		/// </summary>
		Transform[] playerPositions_;
		Transform[] playerVPs_;
		GameObject[] playerGameObjects_;

		Transform[] enemyPositions_;
		Transform[] enemyVPs_;
		GameObject[] enemyGameObjects_;

		/// <summary>
		/// Created in create and set to null in destroy; nearly every member forwards to it, so it
		/// must exist before any other call.
		/// </summary>
		CameraManager cameraManager_;

		public CameraManager Manager { get { return cameraManager_; } }

		/// <summary>
		/// Forwards to the manager's camera; applyShake rotates this camera's transform.
		/// </summary>
		public Camera camera
		{
			set { cameraManager_.camera = value; }
			get { return cameraManager_.camera; }
		}
		public Camera subcamera
		{
			set { cameraManager_.subcamera = value; }
			get { return cameraManager_.subcamera; }
		}
		public CameraManager.State State
		{ get { return cameraManager_.getState(); } }
		public int TimeInMSec
		{ get { return cameraManager_.TimeInMSec; } }

		/// <summary>
		/// These setters only store the callbacks on the manager; nothing in this class invokes
		/// them.
		/// </summary>
		public CameraManager.GetFovYFunc getFovYFunc
		{ set { cameraManager_.getFovyFunc = value; } }
		public CameraManager.SetTargetFunc setEnemyCenterFunc
		{ set { cameraManager_.setEnemyCenterFunc = value; } }
		public CameraManager.SetTargetFunc setPlayerCenterFunc
		{ set { cameraManager_.setPartyCenterFunc = value; } }

		public System.Action OnChange
		{ set { cameraManager_.OnChange = value; } }

		/// <summary>
		/// The shake currently playing; applyShake reads and advances its time every frame.
		/// </summary>
		ShakeParam shakeParam_ = new ShakeParam();
		/// <summary>
		/// Fixed pool of eight delayed shakes; a delayed request arriving while all eight are in
		/// use is dropped by setShake.
		/// </summary>
		ShakeParam[] waitingShakeParams_ = new ShakeParam[]
		{
			new ShakeParam(),
			new ShakeParam(),
			new ShakeParam(),
			new ShakeParam(),
			new ShakeParam(),
			new ShakeParam(),
			new ShakeParam(),
			new ShakeParam(),
		};

		GameObject gobShake_;
		Animator cameraShake_;
		/// <summary>
		/// While true, applyShake forces the blend to zero and returns before any timer advances,
		/// so the current and delayed shakes resume where they stopped.
		/// </summary>
		public bool IsShakePause { get;set;}

		/// <summary>
		/// Filled with 0..n-1 by initialize and replaced with the target indices by setSkillHitAll.
		/// </summary>
		List<int> enemyIndices_ = new List<int>();

		/// <summary>
		/// Must run before initialize or any property access, since they all reach through
		/// cameraManager_.
		/// </summary>
		public void create()
		{
			cameraManager_ = new CameraManager();
		}

		/// <summary>
		/// Instantiates the shake prefab under root and keeps its Animator; until this runs,
		/// applyShake does nothing because cameraShake_ is null.
		/// </summary>
		public void loadShake(Transform root)
		{
			var prefab = Resources.Load("Prefabs/Battle/camera_shake") as GameObject;
			gobShake_ = GameObject.Instantiate(prefab, root) as GameObject;
			cameraShake_ = gobShake_.GetComponent<Animator>();
		}

		/// <summary>
		/// Unity destroys the object at the end of the frame; after that, cameraShake_ compares
		/// equal to null under Unity's object equality, so applyShake stops touching it.
		/// </summary>
		public void unloadShake()
		{
			UnityEngine.Object.Destroy(gobShake_);
		}
		
		/// <summary>
		/// A delay of zero or less replaces the active shake at once and restarts its clock. A
		/// positive delay queues the request with time set to minus the delay: delay 0.3 stores
		/// time -0.3, which procWaitingShakeParams counts up to zero before promoting it.
		/// </summary>
		public void setShake(float duration, float strength, float delay)
		{
			if (delay <= 0)
			{
				shakeParam_.shakeDuration = duration;
				shakeParam_.shakeStrength = strength;
				shakeParam_.time = 0;
			}
			else
			{
				var index = findWaitingShakeParamsEmptySlot();
				// All eight slots are busy, so the request is dropped without notice.
				if (index < 0) return;

				waitingShakeParams_[index].shakeDuration = duration;
				waitingShakeParams_[index].shakeStrength = strength;
				waitingShakeParams_[index].time = -delay;
			}
		}

		/// <summary>
		/// Stores the position arrays and loads the manager's animations. enemyIndices_ is reset to
		/// one entry per enemy position, so three positions give 0, 1, 2.
		/// </summary>
		public void initialize(Transform[] playerPositions, Transform[] enemyPositions)
		{
			this.playerPositions_ = playerPositions;
			this.enemyPositions_ = enemyPositions;
			enemyIndices_.Clear();

			for (int i = 0; i < enemyPositions.Length; i++)
			{
				enemyIndices_.Add(i);
			}

			cameraManager_.loadAnimations();
		}

		public void setPlayerTransforms(Transform[] vpTrans, GameObject[] gameObjects)
		{
			playerVPs_ = vpTrans;
			playerGameObjects_ = gameObjects;
		}

		public void setEnemyTransforms(Transform[] vpTrans, GameObject[] gameObjects)
		{
			enemyVPs_ = vpTrans;
			enemyGameObjects_ = gameObjects;
		}

		public void setCameraParam(Vector3 localPosition, Quaternion localRotation, float fieldOfView)
		{
			cameraManager_.setParam(localPosition, localRotation, fieldOfView);
		}

		/// <summary>
		/// Order matters: the manager advances and writes its parameters to the camera first.
		/// applyShake then multiplies the shake rotation onto the camera rotation as that step left
		/// it, so the shake sits on top of this frame's camera pose.
		/// </summary>
		public void update()
		{
			cameraManager_.update();

			cameraManager_.setParamsToCamera();

			applyShake();
		}

		/// <summary>
		/// Runs only once loadShake has set the Animator.
		/// </summary>
		public void applyShake()
		{
			if (cameraShake_ != null)
			{
				if ( IsShakePause )
				{
					cameraShake_.SetFloat("Blend", 0.0f);
					return;
				}

				// Delayed shakes are promoted before the strength is computed, so a shake that
				// becomes due this frame already moves the camera this frame.
				procWaitingShakeParams(Time.deltaTime);
				
				// 強度を求める
				float time = 0;
				// Strength falls off quadratically over the duration: (1 - time/duration)^2 *
				// strength. With duration 0.5, strength 2 and time 0.25 this gives 0.25 * 2 = 0.5.
				// Outside 0 <= time < duration, including the idle duration of -1, it stays 0.
				if (0 <= shakeParam_.time && shakeParam_.time < shakeParam_.shakeDuration)
				{
					time = Mathf.Pow(1.0f - shakeParam_.time / shakeParam_.shakeDuration, 2) * shakeParam_.shakeStrength;
				}

				// カメラシェイクの経過時間を更新
				shakeParam_.time += Time.deltaTime;

				// シェイクの動き
				cameraShake_.SetFloat("Blend", time);

				Transform transform = cameraShake_.transform;

				// The animator's local rotation is multiplied on the right, so it turns the camera
				// about its own local axes.
				camera.transform.localRotation = camera.transform.localRotation * transform.localRotation;
			}
		}

		public void stop()
		{
			cameraManager_.stop();
		}
		public void play()
		{
			cameraManager_.play();
		}

		/// <summary>
		/// Steps the manager with an explicit delta and writes the camera parameters, but applies
		/// no shake.
		/// </summary>
		public void update( float deltaTime )
		{
			cameraManager_.update( deltaTime );
			cameraManager_.setParamsToCamera();
		}

		/// <summary>
		/// After this call cameraManager_ is null, so no forwarding member may be used until create
		/// runs again.
		/// </summary>
		public void destroy()
		{
			cameraManager_ = null;

			unloadShake();
		}


		public void clearPlayerTarget()
		{
			cameraManager_.clearPlayerTarget();
		}

		public void clearEnemyTarget()
		{
			cameraManager_.clearEnemyTarget();
		}

		public void getTargetPlayer(out Transform trn, out DevilAttributes att)
		{
			cameraManager_.getTargetPlayer(out trn, out att);
		}

		public void getTargetEnemy(out Transform trn, out DevilAttributes att)
		{
			cameraManager_.getTargetEnemy( out trn, out att);
		}

		/// <summary>
		/// Picks the wait camera name for a player unit. The mode is NormalS or BossS plus
		/// unit.SizeType: existBoss true and SizeType 1 give BossM, and with index 2 the type is
		/// CAM_PARTY_WAIT_BOSS_M1 + 2. A SizeType that lands outside the six modes returns null. An
		/// owIndex of 0 or more replaces the unit's index in that offset.
		/// </summary>
		private string getPlayertWaitCameraType(ModelDevil unit, bool existBoss, int owIndex = -1)
		{
			var index = unit.Index;

			if(owIndex >= 0)
			{
				index = owIndex;
			}

			var cameraMode = (CameraMode)(existBoss ? CameraMode.BossS : CameraMode.NormalS) + unit.SizeType;
			switch (cameraMode)
			{
				case CameraMode.NormalS:	return CameraTypeName.get((CameraType)((int)CameraType.CAM_PARTY_WAIT_NOMAL_S1 + index));
				case CameraMode.NormalM:	return CameraTypeName.get((CameraType)((int)CameraType.CAM_PARTY_WAIT_NOMAL_M1 + index));
				case CameraMode.NormalL:	return CameraTypeName.get((CameraType)((int)CameraType.CAM_PARTY_WAIT_NOMAL_L1 + index));
				case CameraMode.BossS:		return CameraTypeName.get((CameraType)((int)CameraType.CAM_PARTY_WAIT_BOSS_S1 + index));
				case CameraMode.BossM:		return CameraTypeName.get((CameraType)((int)CameraType.CAM_PARTY_WAIT_BOSS_M1 + index));
				case CameraMode.BossL:		return CameraTypeName.get((CameraType)((int)CameraType.CAM_PARTY_WAIT_BOSS_L1 + index));
				default:					return null;
			}
		}

		/// <summary>
		/// Player units get a target and a wait camera that starts playing. Enemy units only have
		/// their target set; the manager is neither stopped nor restarted.
		/// </summary>
		public void setWaitCamera( ModelDevil unit, bool existBoss )
		{
			switch( unit.Group.Type )
			{
				case ModelGroup.GroupType.Player:
					setPlayerTarget(unit.Index);
					string type = getPlayertWaitCameraType(unit, existBoss);
					cameraManager_.Type = type;
					cameraManager_.play();
					break;

				case ModelGroup.GroupType.Enemy:
					setEnemyTarget(unit.Index);
					break;
			}
		}

		/// <summary>
		/// Passes offset 0 instead of the unit's index, so the first wait camera of the size and
		/// boss group is used. Its final parameters come back through the out values, and nothing
		/// is played.
		/// </summary>
		public void getSummonedCameraParam(ModelDevil unit, bool existBoss, out Vector3 position, out Quaternion rot, out Quaternion nodeRot, out float fovy, out Vector3 target)
		{
			setPlayerTarget(unit.Index);
			string type = getPlayertWaitCameraType(unit, existBoss, 0);
			cameraManager_.getLastCameraParam(type, out position, out rot, out nodeRot, out fovy, out target);
		}

		/// <summary>
		/// Switches to the enemy spawn camera without stopping the manager first.
		/// </summary>
		public void SetSummonEnemiesCameara()
		{
			cameraManager_.Type = CameraTypeName.get(CameraType.CAM_SECRET_EN_SPAWN);
			cameraManager_.play();
		}

		/// <summary>
		/// Only the upper bound is checked, so index must be zero or more. A present position
		/// passes the parallel view point and game object into the player slot; a null entry clears
		/// that slot instead.
		/// </summary>
		public void setPlayerTarget(int index)
		{
			if( playerPositions_.Length <= index )
			{
				// 保存しているtransformが渡された引数の数を超えてしまうので、
				// 処理しない。
				return;
			}

			Transform targetTrans = playerPositions_[index];
			if (null != targetTrans)
			{
				// targetを設定している場合
				cameraManager_.setTargetPC(playerPositions_[index], playerVPs_[index], playerGameObjects_[index].transform);
			}
			else
			{
				// target情報が空の場合
				cameraManager_.clearPlayerTarget();
				return;
			}
		}

		/// <summary>
		/// Reads the player arrays but fills the manager's enemy slot. This lets an ally be framed
		/// as the other party in a same-side action, as in setAttack's player branch.
		/// </summary>
		public void setPlayerTargetToEnemy(int index)
		{
			if( playerPositions_.Length <= index )
			{
				// 保存しているtransformが渡された引数の数を超えてしまうので、
				// 処理しない。
				return;
			}

			Transform targetTrans = playerPositions_[index];
			if (null != targetTrans)
			{
				// targetを設定している場合
				cameraManager_.setTargetEnemy(playerPositions_[index], playerVPs_[index], playerGameObjects_[index].transform);
			}
			else
			{
				// target情報が空の場合
				cameraManager_.clearEnemyTarget();
				return;
			}
		}

		public void setEnemyTarget(int index)
		{
			if( enemyPositions_.Length <= index )
			{
				// 保存しているtransformが渡された引数の数を超えてしまうので、
				// 処理しない。
				return;
			}

			Transform targetTrans = enemyPositions_[index];
			if (null != targetTrans)
			{
				// targetを設定している場合
				cameraManager_.setTargetEnemy(enemyPositions_[index], enemyVPs_[index], enemyGameObjects_[index].transform);
			}
			else
			{
				// target情報が空の場合
				cameraManager_.clearEnemyTarget();
			}
		}

		/// <summary>
		/// Mirror of setPlayerTargetToEnemy: an enemy's transforms go into the manager's player
		/// slot, used when an enemy acts on another enemy.
		/// </summary>
		public void setEnemyTargetToPC(int index)
		{
			if( enemyPositions_.Length <= index )
			{
				// 保存しているtransformが渡された引数の数を超えてしまうので、
				// 処理しない。
				return;
			}

			Transform target = enemyPositions_[index];
			if (null != target)
			{
				// targetを設定している場合
				cameraManager_.setTargetPC(enemyPositions_[index], enemyVPs_[index], enemyGameObjects_[index].transform);
			}
			else
			{
				// target情報が空の場合
				cameraManager_.clearPlayerTarget();
			}
		}
		
		// 自軍に対しての単体攻撃用カメラ
		private void setHitMagicPCSingle(ModelDevil target)
		{
			// Chooses by the model's DevilAttributes.size_: 0 uses the S cameras, 1 the M cameras,
			// any other value the L cameras, each picking one of three variants through
			// RandomWELL. The unit index must be valid for playerGameObjects_.
			DevilAttributes attributes = playerGameObjects_[target.Index].GetComponent<DevilAttributes>();
			switch (attributes.size_)
			{
				case 0:
					{
						CameraType[] enemyMagicSingle = new CameraType[]
						{
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_S,
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_S2,
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_S3,
						};
						CameraType type = enemyMagicSingle[RandomWELL.Range(0, enemyMagicSingle.Length)];
						cameraManager_.Type = CameraTypeName.get(type);
						break;
					}

				case 1:
					{
						CameraType[] enemyMagicSingle = new CameraType[]
						{
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_M,
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_M2,
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_M3,
						};
						CameraType type = enemyMagicSingle[RandomWELL.Range(0, enemyMagicSingle.Length)];
						cameraManager_.Type = CameraTypeName.get(type);
						break;
					}

				default:
					{
						CameraType[] enemyMagicSingle = new CameraType[]
						{
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_L,
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_L2,
							CameraType.CAM_HIT_MAGIC_PC_SINGLE_L3,
						};
						CameraType type = enemyMagicSingle[RandomWELL.Range(0, enemyMagicSingle.Length)];
						cameraManager_.Type = CameraTypeName.get(type);
						break;
					}
			}
		}

		// 敵に対しての単体攻撃用カメラ
		private void setHitMagicENSingle(ModelDevil target)
		{
			// EnemyType 0 picks by size like the player version. Types 1, 2 and 3 share the boss
			// cameras, where size_ indexes the three-entry array directly and so must be 0, 1 or
			// 2. Any other EnemyType leaves the current Type unchanged.
			switch (target.EnemyType)
			{
				case 0: // Normal
					DevilAttributes attributes = enemyGameObjects_[target.Index].GetComponent<DevilAttributes>();
					switch (attributes.size_)
					{
						case 0:
							{
								CameraType[] enemyMagicSingle = new CameraType[]
								{
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_S,
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_S2,
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_S3,
								};
								CameraType type = enemyMagicSingle[RandomWELL.Range(0, enemyMagicSingle.Length)];
								cameraManager_.Type = CameraTypeName.get(type);
								break;
							}
						case 1:
							{
								CameraType[] enemyMagicSingle = new CameraType[]
								{
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_M,
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_M2,
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_M3,
								};
								CameraType type = enemyMagicSingle[RandomWELL.Range(0, enemyMagicSingle.Length)];
								cameraManager_.Type = CameraTypeName.get(type);
								break;
							}

						default:
							{
								CameraType[] enemyMagicSingle = new CameraType[]
								{
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_L,
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_L2,
									CameraType.CAM_HIT_MAGIC_EN_SINGLE_L3,
								};
								CameraType type = enemyMagicSingle[RandomWELL.Range(0, enemyMagicSingle.Length)];
								cameraManager_.Type = CameraTypeName.get(type);
								break;
							}
					}
					break;

				case 1: // Boss
				case 2:
				case 3:
					{
						CameraType[] enemyMagicSingle = new CameraType[]
						{
							CameraType.CAM_HIT_MAGIC_ENBOSS_SINGLE_S,
							CameraType.CAM_HIT_MAGIC_ENBOSS_SINGLE_M,
							CameraType.CAM_HIT_MAGIC_ENBOSS_SINGLE_L,
						};

						// The attributes local is declared in case 0 but is in scope for the whole
						// switch, so it is assigned again here.
						attributes = enemyGameObjects_[target.Index].GetComponent<DevilAttributes>();
						cameraManager_.Type = CameraTypeName.get(enemyMagicSingle[attributes.size_]);
						break;
					}
			}
		}

		/// <summary>
		/// Always frames player slot 0 against the target enemy with the large single-target magic
		/// hit camera.
		/// </summary>
		public void setCoop(ModelDevil target)
		{
			cameraManager_.stop();

			setPlayerTarget(0);
			setEnemyTarget(target.Index);

			cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MAGIC_EN_SINGLE_L);
			cameraManager_.play();
		}

		/// <summary>
		/// The first branch handles both units in one group. The opposing branch reads
		/// target.Index, so callers must pass a non-null target.
		/// </summary>
		public void setAttack(ModelDevil unit, ModelDevil target)
		{
			cameraManager_.stop();

			// unit, targetが同じグループの場合
			if (target != null && unit.Group.Type == target.Group.Type)
			{
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					// Player acting on an ally: the acting unit fills the player slot and the ally
					// fills the enemy slot through setPlayerTargetToEnemy. The ally's EnemyType
					// then picks the camera; any value other than 1 to 3 uses one of three
					// CAM_ATTACK_EN variants.
					setPlayerTarget(unit.Index);
					setPlayerTargetToEnemy(target.Index);

					switch (target.EnemyType)
					{
						case 0:
						default:
							CameraType[] enemyNomal = new CameraType[]
							{
								CameraType.CAM_ATTACK_EN,
								CameraType.CAM_ATTACK_EN2,
								CameraType.CAM_ATTACK_EN3,
							};
							CameraType type = enemyNomal[RandomWELL.Range(0, enemyNomal.Length)];
							cameraManager_.Type = CameraTypeName.get(type);
							break;

						case 1:
						case 2:
						case 3:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_ATTACKBOSS_EN);
							break;
					}
				}
				else
				{
					// Enemy acting on another enemy: the roles mirror the player case. The acting
					// unit's EnemyType chooses between random CAM_ATTACK_PC variants and the boss
					// camera.
					setEnemyTarget(unit.Index);
					setEnemyTargetToPC(target.Index);

					switch (unit.EnemyType)
					{
						case 0:
						default:
							CameraType[] playerNomal = new CameraType[]
							{
								CameraType.CAM_ATTACK_PC,
								CameraType.CAM_ATTACK_PC2,
								CameraType.CAM_ATTACK_PC3,
							};
							CameraType type = playerNomal[RandomWELL.Range(0, playerNomal.Length)];
							cameraManager_.Type = CameraTypeName.get(type);
							break;

						case 1:
						case 2:
						case 3:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_ATTACKBOSS_PC);
							break;
					}
				}
			}

			// unit, targetが敵対している
			else
			{
				// unitがplayer
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					setPlayerTarget(unit.Index);
					setEnemyTarget(target.Index);

					// This switch has no default, so an EnemyType outside 0 to 3 keeps whatever
					// Type was set before.
					switch (target.EnemyType)
					{
						case 0: // Normal
							CameraType[] enemyNomal = new CameraType[]
							{
								CameraType.CAM_ATTACK_PC,
								CameraType.CAM_ATTACK_PC2,
								CameraType.CAM_ATTACK_PC3,
							};
							CameraType type = enemyNomal[RandomWELL.Range(0, enemyNomal.Length)];
							cameraManager_.Type = CameraTypeName.get(type);
							break;

						case 1:
						case 2:
						case 3:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_ATTACKBOSS_PC);
							break;
					}
				}
				// unitがenemy
				else
				{
					// Enemy attacking a player: the player fills the player slot and the attacker
					// the enemy slot, and the attacker's EnemyType picks the camera.
					setPlayerTarget(target.Index);
					setEnemyTarget(unit.Index);

					switch (unit.EnemyType)
					{
						case 0: // Normal
							CameraType[] enemyNomal = new CameraType[]
							{
								CameraType.CAM_ATTACK_EN,
								CameraType.CAM_ATTACK_EN2,
								CameraType.CAM_ATTACK_EN3,
							};
							CameraType type = enemyNomal[RandomWELL.Range(0, enemyNomal.Length)];
							cameraManager_.Type = CameraTypeName.get(type);
							break;

						case 1: // Boss
						case 2:
						case 3:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_ATTACKBOSS_EN);
							break;
					}
				}
			}

			cameraManager_.play();
		}

		/// <summary>
		/// A null unit returns before stop, so the current camera keeps playing; target is not read
		/// at all.
		/// </summary>
		public void setSkillCast(ModelDevil unit, ModelDevil target)
		{
			if (unit == null)
			{
				return;
			}


			// カメラの停止
			cameraManager_.stop();

			// unitがplayer
			if (unit.Group.Type == ModelGroup.GroupType.Player)
			{
				setPlayerTarget(unit.Index);
				clearEnemyTarget();

				CameraType[] playerNormal = new CameraType[]
				{
					CameraType.CAM_CAST_PC,
					CameraType.CAM_CAST_PC2,
					CameraType.CAM_CAST_PC3,
				};
				CameraType type = playerNormal[RandomWELL.Range(0, playerNormal.Length)];
				cameraManager_.Type = CameraTypeName.get(type);
			}
			// unitがenemy
			else
			{
				clearPlayerTarget();
				setEnemyTarget(unit.Index);

				switch (unit.EnemyType)
				{
					case 0: // Normal
						CameraType[] enemyNormal = new CameraType[]
						{
							CameraType.CAM_CAST_EN,
							CameraType.CAM_CAST_EN2,
							CameraType.CAM_CAST_EN3,
						};
						CameraType type = enemyNormal[RandomWELL.Range(0, enemyNormal.Length)];
						cameraManager_.Type = CameraTypeName.get(type);
						break;

					case 1:	// Boss
					case 2:
					case 3:
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CASTBOSS_EN);
						break;
				}
			}
			
			// カメラの再生
			cameraManager_.play();
		}

		/// <summary>
		/// Fixed, non-random variant of setSkillCast. Players always use CAM_CAST_PC, normal
		/// enemies CAM_CAST_EN, and enemies of type 1 to 3 CAM_CASTBOSS_EN.
		/// </summary>
		public void setSkillCastMulti(ModelDevil unit)
		{
			// カメラの停止
			cameraManager_.stop();

			// unitがplayer
			if (unit.Group.Type == ModelGroup.GroupType.Player)
			{
				setPlayerTarget(unit.Index);
				clearEnemyTarget();
				cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CAST_PC);
			}
			// unitがenemy
			else
			{
				clearPlayerTarget();
				setEnemyTarget(unit.Index);

				switch (unit.EnemyType)
				{
					case 0: // Normal
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CAST_EN);
						break;

					case 1:	// Boss
					case 2:
					case 3:
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CASTBOSS_EN);
						break;
				}
			}
			
			// カメラの再生
			cameraManager_.play();
		}
		
		/// <summary>
		/// Makes the same choices as setSkillCastMulti.
		/// </summary>
		public void setSkillPhysicsCastMulti(ModelDevil unit)
		{
			// カメラの停止
			cameraManager_.stop();

			// unitがplayer
			if (unit.Group.Type == ModelGroup.GroupType.Player)
			{
				setPlayerTarget(unit.Index);
				clearEnemyTarget();
				cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CAST_PC);
			}
			// unitがenemy
			else
			{
				clearPlayerTarget();
				setEnemyTarget(unit.Index);

				switch (unit.EnemyType)
				{
					case 0: // Normal
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CAST_EN);
						break;

					case 1:	// Boss
					case 2:
					case 3:
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_CASTBOSS_EN);
						break;
				}
			}
			
			// カメラの再生
			cameraManager_.play();
		}

		/// <summary>
		/// 1 routes to the melee single hit, and both 2 and 3 to the magic single hit. Any other
		/// value does nothing, leaving the camera untouched.
		/// </summary>
		public void setSkillHitSingle(int animationType, ModelDevil unit, ModelDevil target)
		{
			switch (animationType)
			{
				case 1:// 物理
					setSkillMeleeHitSingle(unit, target);
					break;
				case 2:// 魔法
					setSkillMagicHitSingle(unit, target);
					break;
				case 3:// ブレス
					setSkillMagicHitSingle(unit, target);
					break;
			}
		}

		/// <summary>
		/// Records every target's index in enemyIndices_, then frames only the first target, so
		/// targets must have at least one element. Values other than 1, 2 and 3 only update the
		/// index list.
		/// </summary>
		public void setSkillHitAll(int animationType, ModelDevil unit, ModelDevil[] targets)
		{
			enemyIndices_.Clear();
			foreach (var thisTarget in targets)
			{
				enemyIndices_.Add(thisTarget.Index);
			}
			switch (animationType)
			{
				case 1:// 物理
					setSkillMeleeHitAll(unit, targets[0]);
					break;
				case 2:// 魔法
					setSkillMagicHitAll(unit, targets[0]);
					break;
				case 3:// ブレス
					setSkillBreathHit(unit, targets[0]);
					break;
			}
		}

		//前処理としてカメラのターゲットを設定する
		private void setTargets(ModelDevil unit, ModelDevil target)
		{
			// Each unit goes into the slot of its own group. When both are in the same group, the
			// target is set second and replaces the unit in that slot.
			if (unit != null)
			{
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					setPlayerTarget(unit.Index);
				}
				else
				{
					 setEnemyTarget(unit.Index);
				}
			}

			if (target != null)
			{
				if (target.Group.Type == ModelGroup.GroupType.Player)
				{
					setPlayerTarget(target.Index);
				}
				else
				{
					 setEnemyTarget(target.Index);
				}
			}
		}

		/// <summary>
		/// Both slots are cleared first, so a slot that setTargets does not fill holds nothing from
		/// the previous shot. With no target the unit itself is framed, so unit must then be
		/// non-null.
		/// </summary>
		public void setSkillMagicHitSingle(ModelDevil unit, ModelDevil target)
		{
			cameraManager_.stop();
			clearEnemyTarget();
			clearPlayerTarget();
			setTargets(unit, target);

			if (target != null)
			{
				if (target.Group.Type == ModelGroup.GroupType.Player)
				{
					setHitMagicPCSingle(target);
				}
				else
				{
					setHitMagicENSingle(target);
				}
			}
			else
			{
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					setHitMagicPCSingle(unit);
				}
				else
				{
					setHitMagicENSingle(unit);
				}
			}

			cameraManager_.play();
		}

		/// <summary>
		/// Type is chosen twice: first from the unit's group, then overwritten from the target's
		/// group when a target is given, so the target decides whenever both exist. For example, a
		/// player unit with a player-side target ends with PlayerAllCamera.
		/// </summary>
		public void setSkillMagicHitAll(ModelDevil unit, ModelDevil target)
		{
			cameraManager_.stop();
			clearPlayerTarget();
			clearEnemyTarget();
			setTargets(unit, target);

			if (unit != null)
			{
				// 範囲攻撃の使用者がPCなら敵全体を、ENならプレイヤー全体を命中対象に入れる
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					// Normal modes take the shared whole-enemy camera from BattleCommon and boss
					// modes the boss magic camera. A ModeHit outside the six values keeps the
					// previous Type.
					switch (ModeHit)
					{
						case CameraMode.NormalS:
						case CameraMode.NormalM:
						case CameraMode.NormalL:
							cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
							break;

						case CameraMode.BossS:
						case CameraMode.BossM:
						case CameraMode.BossL:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MAGIC_ENBOSS_ALL);
							break;
					}
				}
				else
				{
					cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
				}
			}

			if (target != null)
			{
				// ターゲットとなる中心がPCならプレイヤー全体を・・・EN ならENEMY全体をターゲットに入れ込む
				if (target.Group.Type == ModelGroup.GroupType.Player)
				{
					cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
				}
				else
				{
					switch (ModeHit)
					{
						case CameraMode.NormalS:
						case CameraMode.NormalM:
						case CameraMode.NormalL:
							cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
							break;

						case CameraMode.BossS:
						case CameraMode.BossM:
						case CameraMode.BossL:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MAGIC_ENBOSS_ALL);
							break;
					}
				}
			}

			cameraManager_.play();
		}

		/// <summary>
		/// Player-side targets reuse the magic single-target selection by size. Enemy targets use
		/// the melee single or melee boss camera by EnemyType, and a null target falls back to the
		/// unit.
		/// </summary>
		public void setSkillMeleeHitSingle(ModelDevil unit, ModelDevil target)
		{
			cameraManager_.stop();
			clearEnemyTarget();
			clearPlayerTarget();
			setTargets(unit, target);
			//単体のターゲットに対してカメラを当てる
            if (target != null)
            {
                if (target.Group.Type == ModelGroup.GroupType.Player)
                {
                    setHitMagicPCSingle(target);
                }
                else
                {
					switch (target.EnemyType)
                    {
                        case 0:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MELEE_EN_SINGLE);
                            break;

						case 1:
						case 2:
						case 3:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MELEE_ENBOSS_SINGLE);
							break;
                    }
                }
            }
            else
            {
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					setHitMagicPCSingle(unit);
				}
				else
				{
					switch (unit.EnemyType)
					{
						case 0:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MELEE_EN_SINGLE);
							break;

						case 1:
						case 2:
						case 3:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MELEE_ENBOSS_SINGLE);
							break;
					}
				}
            }

			cameraManager_.play();
		}

		/// <summary>
		/// Same two-pass choice as setSkillMagicHitAll, with the melee boss camera for boss modes.
		/// </summary>
		public void setSkillMeleeHitAll(ModelDevil unit, ModelDevil target)
		{
			cameraManager_.stop();
			clearEnemyTarget();
			clearPlayerTarget();
			setTargets(unit, target);

			if (unit != null)
			{
				// 範囲攻撃の使用者がPCなら敵全体を、ENならプレイヤー全体を命中対象に入れる
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					switch (ModeHit)
					{
						case CameraMode.NormalS:
						case CameraMode.NormalM:
						case CameraMode.NormalL:
							cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
							break;

						case CameraMode.BossS:
						case CameraMode.BossM:
						case CameraMode.BossL:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MELEE_ENBOSS_ALL);
							break;
					}
				}
				else
				{
					cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
				}
			}

			if (target != null)
			{
				// ターゲットとなる中心がPCならプレイヤー全体を・・・EN ならENEMY全体をターゲットに入れ込む
				if (target.Group.Type == ModelGroup.GroupType.Player)
				{
					cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
				}
				else
				{
					switch (ModeHit)
					{
						case CameraMode.NormalS:
						case CameraMode.NormalM:
						case CameraMode.NormalL:
							cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
							break;

						case CameraMode.BossS:
						case CameraMode.BossM:
						case CameraMode.BossL:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MELEE_ENBOSS_ALL);
							break;
					}
				}
			}

			cameraManager_.play();
		}

		/// <summary>
		/// Same two-pass choice again, with the breath boss camera for boss modes.
		/// </summary>
		public void setSkillBreathHit(ModelDevil unit, ModelDevil target)
		{
			cameraManager_.stop();
			clearEnemyTarget();
			clearPlayerTarget();
			setTargets(unit, target);

			if (unit != null)
			{
				// 範囲攻撃の使用者がPCなら敵全体を、ENならプレイヤー全体を命中対象に入れる
				if (unit.Group.Type == ModelGroup.GroupType.Player)
				{
					switch (ModeHit)
					{
						case CameraMode.NormalS:
						case CameraMode.NormalM:
						case CameraMode.NormalL:
							cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
							break;

						case CameraMode.BossS:
						case CameraMode.BossM:
						case CameraMode.BossL:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_BREATH_ENBOSS);
							break;
					}
				}
				else
				{
					cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
				}
			}

			if (target != null)
			{
				// ターゲットとなる中心がPCならプレイヤー全体を・・・EN ならENEMY全体をターゲットに入れ込む
				if (target.Group.Type == ModelGroup.GroupType.Player)
				{
					cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
				}
				else
				{
					switch (ModeHit)
					{
						case CameraMode.NormalS:
						case CameraMode.NormalM:
						case CameraMode.NormalL:
							cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
							break;

						case CameraMode.BossS:
						case CameraMode.BossM:
						case CameraMode.BossL:
							cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_BREATH_ENBOSS);
							break;
					}
				}
			}

			cameraManager_.play();
		}

		/// <summary>
		/// Frames a whole side around one member. An index of -1 picks the middle entry: 5
		/// positions give 2, 4 give 2, 1 gives 0. An empty array also gives 0, which is out of
		/// range, and a passed index is not bounds-checked.
		/// </summary>
		public void setSkillRestoreHitAll(bool isPlayer, int index = -1)
		{
			//中心にすべきトランスフォームのindexを取得する
			Func<Transform[], int> selectIndex = (pos) =>
			{
				return pos.Length / 2;
			};

			cameraManager_.stop();

			if (isPlayer)
			{
				// 戦闘不能・復活の時の誰も選択してない時のデフォルト値を入れれる
				if (index == -1)
				{
					index = selectIndex(playerPositions_);
				}

				clearPlayerTarget();
				// The player's transforms go into the manager's enemy slot after the player slot
				// is cleared, the same crossing that setPlayerTargetToEnemy uses.
				cameraManager_.setTargetEnemy(playerPositions_[index], playerVPs_[index], playerGameObjects_[index].transform);
				cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
			}
			else
			{
				// 戦闘不能・復活の時の誰も選択してない時のデフォルト値を入れれる
				if (index == -1)
				{
					index = selectIndex(enemyPositions_);
				}
				cameraManager_.setTargetPC(enemyPositions_[index], enemyVPs_[index], enemyGameObjects_[index].transform);
				clearEnemyTarget();
				// The ModeHit switch below replaces this Type for each of the six modes, so
				// PlayerAllCamera remains only for a ModeHit outside them.
				cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();

				switch (ModeHit)
				{
					case CameraMode.NormalS:
					case CameraMode.NormalM:
					case CameraMode.NormalL:
						cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
						break;

					case CameraMode.BossS:
					case CameraMode.BossM:
					case CameraMode.BossL:
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MAGIC_ENBOSS_ALL);
						break;
				}
			}

			cameraManager_.play();
		}

		/// <summary>
		/// Centres on the given unit's index instead of the middle one.
		/// </summary>
		public void setSkillRestoreHitAll(ModelDevil unit)
		{
			if (unit.Group.Type == ModelGroup.GroupType.Player)
			{
				setSkillRestoreHitAll(true, unit.Index);
			}
			else
			{
				setSkillRestoreHitAll(false, unit.Index);
			}
		}

		/// <summary>
		/// Both overloads restart the manager with a fixed type; the string form skips the name
		/// lookup.
		/// </summary>
		public void setCameraType(CameraType type)
		{
			cameraManager_.stop();
			cameraManager_.Type = CameraTypeName.get(type);
			cameraManager_.play();
		}
		public void setCameraType(string type)
		{
			cameraManager_.stop();
			cameraManager_.Type = type;
			cameraManager_.play();
		}

		/// <summary>
		/// Both slots are cleared in either branch and no new transforms are set. The target's
		/// group and ModeHit only choose the camera type.
		/// </summary>
		public void setAssistHitAll(ModelDevil target)
		{
			cameraManager_.stop();
			// ターゲットとなる中心がENならENEMY全体を・・・PC ならプレイヤー全体をターゲットに入れ込む
			if (target.Group.Type == ModelGroup.GroupType.Enemy)
			{
				clearPlayerTarget();
				clearEnemyTarget();

				switch (ModeHit)
				{
					case CameraMode.NormalS:
					case CameraMode.NormalM:
					case CameraMode.NormalL:
						cameraManager_.Type = BattleCommon.Camera.EnemyAllCamera();
						break;

					case CameraMode.BossS:
					case CameraMode.BossM:
					case CameraMode.BossL:
						cameraManager_.Type = CameraTypeName.get(CameraType.CAM_HIT_MAGIC_ENBOSS_ALL);
						break;
				}
			}
			else
			{
				clearPlayerTarget();
				clearEnemyTarget();
				cameraManager_.Type = BattleCommon.Camera.PlayerAllCamera();
			}

			cameraManager_.play();
		}

		/// <summary>
		/// A slot is free when its shakeDuration is negative, as set by the ShakeParam constructor
		/// and by procWaitingShakeParams after promotion. Returns the first free index, or -1 when
		/// all eight are busy.
		/// </summary>
		private int findWaitingShakeParamsEmptySlot()
		{
			for (var index = 0; index < waitingShakeParams_.Length; index++)
			{
				if (waitingShakeParams_[index].shakeDuration < 0)
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Each queued slot's time climbs by delta. Once it reaches zero, the shake is passed to
		/// setShake with no delay, replacing the active shake, and the slot is freed. If several
		/// become due in one frame, the highest index is applied last and wins. Any overshoot past
		/// zero is lost because setShake restarts time at 0.
		/// </summary>
		private void procWaitingShakeParams(float delta)
		{
			for (var index = 0; index < waitingShakeParams_.Length; index++)
			{
				if (waitingShakeParams_[index].shakeDuration > 0)
				{
					waitingShakeParams_[index].time += delta;
					if (waitingShakeParams_[index].time >= 0)
					{
						setShake(waitingShakeParams_[index].shakeDuration, waitingShakeParams_[index].shakeStrength, 0);
						waitingShakeParams_[index].shakeDuration = -1;
					}
				}
			}
		}

		/// <summary>
		/// Writes the manager's current parameters to the camera without advancing it or applying
		/// shake.
		/// </summary>
		public void SetParamsToCamera()
		{
			cameraManager_.setParamsToCamera();
		}
	}
}
