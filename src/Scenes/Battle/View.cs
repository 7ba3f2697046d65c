/*
 * Manages the 3D side of a battle: it creates player and enemy models in fixed position slots and
 * hides, shows and destroys them, together with the enemy gauges, level views and talk icons.
 * Per-slot caches of camera target nodes, renderers, animators and attributes share the slot index
 * of the unit they belong to. setup loads the effect prefabs and builds the hit-popup pools. Each
 * side is then filled by setupGroup or one of the dummy setups, and each of these passes the new
 * target transforms to viewCamera_. Short-lived effect objects wait in temporalObjects_ until
 * checkTemporary expires them or clearTemporary drops them all.
 */
using UnityEngine;
using TALVORA.Ab;
using Peltevex.Game;
using Peltevex.Utility;
using System;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using System.Collections.Generic;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Common;
using Peltevex.Common.FX;
using Peltevex.Scenes.Battle.Effect;

namespace Peltevex.Scenes.Battle
{
	public partial class View : MonoBehaviour
	{
		[SerializeField]
		private Transform mModelRoot;

		[SerializeField]
		private Transform mEffectRoot;

		[SerializeField]
		private Camera camera3DUI_;

		[SerializeField]
		private BlurScene blur_;

		/// <summary>
		/// Camera-target nodes of the player units, indexed by the same slot number as playerUnits_
		/// and playerPositions_. A slot with no unit holds null.
		/// </summary>
		public Transform[] playerVPs_ = new Transform[MaxNumUnits];

		public Transform[] enemyVPs_ = new Transform[MaxNumUnits];

		public GameObject debugMotionAreaPrefab_;

		public AnimationCurve readyAnimationCurve_;

		public Transform[] playerPositions_;

		public Transform[] enemyPositions_;

		/// <summary>
		/// Per-enemy vertical extents and local camera-target positions. They are recorded while
		/// setupGroup builds the enemy side and later read by EnemyUnitsInitTarget,
		/// EnemyUnitsCenterHeight and EnemyUnitsTopIndex.
		/// </summary>
		private InitTransform[] enemyInitTrans_;

		public GameObject[] playerUnits_;

		public Transform root3DUI;

		public GameObject shadowPlane;

		/// <summary>
		/// Starts as an empty array rather than null. The enemy loops therefore iterate nothing
		/// before the first enemy setup.
		/// </summary>
		public GameObject[] enemyUnits_ = new GameObject[0];

		/// <summary>
		/// Kept as an empty array whenever there are no gauges, so the foreach loops in
		/// ShowAllUnits, hideAllUnits and showGroup iterate nothing instead of failing on null.
		/// </summary>
		private EnemyGaugeItemView[] enemyUnitStatus_ = new EnemyGaugeItemView[0];

		private LvView[] lvViews_ = new LvView[0];

		private Animator[] playerAnimators_ = new Animator[MaxNumUnits];

		private Animator[] enemyAnimators_ = new Animator[MaxNumUnits];

		private DevilAttributes[] playerAttributes_ = new DevilAttributes[MaxNumUnits];

		private DevilAttributes[] enemyAttributes_ = new DevilAttributes[MaxNumUnits];

		/// <summary>
		/// Each slot holds every Renderer found under that unit's hierarchy, gathered when the unit
		/// is created in setupGroup.
		/// </summary>
		private Renderer[][] playerRenderers_ = new Renderer[MaxNumUnits][];

		private Renderer[][] enemyRenderers_ = new Renderer[MaxNumUnits][];

        private TalkFeelView talkFeels_;

		private const float HEIGHT_OFFSET = 0.1f;

		private const float HEIGHT_SCALE = 1.4f;

		private const float OFFSET_Z = -0.75f;

		private const float OFFSET_SCALE_Z = 0.4f;

		private const float OFFSET_FOV = 37f;

		private const float EDGE_POS = 0.75f;

		private Action<GameObject, ModelDevil, HitPopup.Type, bool> mOnDamagePopupCreate;

		private bool mIsPopUped = false;

		private bool playingSpSkill_ = false;

		private GameObject tmpPrefab_;

		public float TouchAreaOffsetY = 0.08f;

		private FormationPack playerFormationPlayerTurn_;

		private FormationPack playerFormationEnemyTurn_;

		private FormationPack enemyFormation_;

		[SerializeField]
		private AdjValue adjValue_ = new AdjValue();

		private DebugValue debugValue_ = new DebugValue();

		private WaitCameraParam waitCameraParam_ = new WaitCameraParam();

		private int defaultLayerMask_;

		private ObjectPool<HitPopup> hitPopupNormal_;

		private ObjectPool<HitPopup> hitPopupCritical_;

		private ObjectPool<HitPopup> hitPopupGk_;

		private ObjectPool<HitPopup> hitPopupMiss_;

		private ObjectPool<HitPopup> hitPopupNegative_;

		private ObjectPool<HitPopup> hitPopupWeakPoint_;

		private ObjectPool<HitPopup> hitPopupHeal_;

		private ObjectPool<HitPopup> hitPopupHealMp_;

		/// <summary>
		/// Sized to the hit and bad-condition path tables, and filled entry by entry in setup.
		/// </summary>
		private GameObject[] effectCommonHitPrefab_ = new GameObject[Peltevex.Game.Battle.Effect.HitPath.Length];

		private GameObject[] effectBadConditionPrefab_ = new GameObject[Peltevex.Game.Battle.Effect.BadPath.Length];

		private GameObject effectSummonPrefab_;

		private GameObject effectRecallPrefab_;

		private GameObject effectDeathPrefab_;

		private GameObject effectResurrectPrefab_;

		private GameObject effectBossAuraPrefab_;

		private ViewCamera viewCamera_ = new ViewCamera();

		private Flag procDyingFlags_ = new Flag();

		/// <summary>
		/// Pending effect objects, each with a remaining lifetime. checkTemporary counts these
		/// down, and clearTemporary removes them all at once.
		/// </summary>
		private List<Temporary> temporalObjects_ = new List<Temporary>(16);

		private Vector3 mTargetsCenter = default(Vector3);

		/// <summary>
		/// Every per-slot array above is sized by this value. Player slots 0 to 3 are the regular
		/// units (MaxNumPlayerUnits). destroyHelper handles the range from MaxNumPlayerUnits to
		/// MaxNumUnits separately.
		/// </summary>
		public const int MaxNumUnits = 5;
		public const int MaxNumPlayerUnits = 4;

		public const float AttackPhysicalReadyTime = 0.2f;

		public const float AttackPhysicalDamageDelayTime = 0.15f;

		public const float AttackPhysicalRepellingDelay = 0.5f;

		public const float AttackPhysicalEndTime = 0.045f;

		public const float AttackPhysicalOffsetEnd = 0.29125f;

		public const float AttackPhysicalOffsetStart = 0.49124998f;

		public const float AttackReactionTimeWhenNoEffect = 1.3f;

		public const float AttackReactionTimeWhenDrain = 2f;

		public const float AttackReactionTimeWhenVoid = 2f;

		public const float AttackReactionMaxTime = 1.6f;

		public const float AttackRepelingTime = 1.5f;

		public const float AttackRepelingAfterDelay = 1f;

		public const float AttackPhysicalCounterAnimOffset = 0.8f;

		public const float AttackPhysicalCounterDelay = 0.5f;

		public const float AttackPhysicalCounterAfterDelay = 0.5f;

		public const float AttackPhysicalHitDelay = 0.0f;

		public const float AttackSkillRepelHitDelay = 0.0f;

		public const float DuckTime0 = 0.2f;

		public const float DuckTime1 = 0.4f;

		public const float DuckAfterDelay = 0.6f;

		public const float DuckDampTime = 0.05f;

		public const float DuckOffset = 0.05825f;

		public const float AttackSkillBeginTime = 0.0f;

		public const float AttackSkillCastTime = 1.3f;

		public const float AttackSkillHitDelayTime = 0.1f;

		public const float AttackSkillEndTime = 0.045f;

		public const float AttackSkillMultiDelay = 0.1f;

		public const float AttackSkillMultiRandomDelay = 0.4f;

		public const float AttackSkillMultiRepellingDelay = 0.25f;

		public const float AttackSkillRepellingDelay0 = 0.4f;

		public const float AttackSkillRepellingDelay1 = 0.4f;

		public const float ActionAddConditionDelay = 0.1f;

		public const float ActionConditionDerivative = 0.005f;

		public const float ActionConditionOverlapTime = 0.3f;

		public const float ActionConditionDelay = 0.3f;

		public const float ActionConditionEndWait = 0.8f;

		public const float ActionConditionPassEndWait = 0.5f;

		public const float DieWaitTime = 0.4f;

		public const float DieTime = 0.8f;

		public const float BossDieTime = 7f;

		public const float BossDieAfterTime = 0.0f;


		public const float TurnTelopDelay = 0.9f;

		public const float UnitScaleTypeBoss = 1.5f;

		public const float CameraEncountNormalBeginDelay = 1.5f;

		public const float CameraEncountNormalDelay = 0.35f;

		public const float CameraEncountNormalEndDelay = 2f;

		/// <summary>
		/// プレイヤーユニット召喚時の、揺れ待ち時間
		/// </summary>
		public const float CameraSummonPlayerUnitDelay = 0.7f;
		/// <summary>
		/// プレイヤーユニット召喚時の、暗転終了後(揺れ待ち含む)待ち時間
		/// </summary>
		public const float CameraSummonPlayerUnitWaitTime = 0.6f;


		/// <summary>
		/// アシストスキル発動時の待ち時間
		/// </summary>
		public const float AssistSkillCastTime = 1.5f;

		public const string CameraTargetNodeName = "camera_target";

		public const string PlayerFormationPlayerTurnPath = "Texts/Battle/formation_player_turn";

		public const string PlayerFormationEnemyTurnPath = "Texts/Battle/formation_enemy_turn";

		public const string EnemyFormationNormalPath = "Texts/Battle/formation_normal";

		public const string EnemyFormationBossPath = "Texts/Battle/formation_boss";

		/// <summary>
		/// The setter-only properties here forward straight into viewCamera_, so they can be
		/// assigned before or after the units exist.
		/// </summary>
		public CameraManager.GetFovYFunc getFovYFunc
		{
			set
			{
				viewCamera_.getFovYFunc = value;
			}
		}

		public CameraManager.SetTargetFunc setEnemyCenterFunc
		{
			set
			{
				viewCamera_.setEnemyCenterFunc = value;
			}
		}

		public CameraManager.SetTargetFunc setPlayerCenterFunc
		{
			set
			{
				viewCamera_.setPlayerCenterFunc = value;
			}
		}

		public System.Action OnCameraChange
		{
			set
			{
				viewCamera_.OnChange = value;
			}
		}

		public ViewCamera viewCameara { get { return viewCamera_; } }

		public Transform modelRoot { get { return mModelRoot; } }

		/// <summary>
		/// These three properties read and write the recalculation delegates on viewCamera_.Manager
		/// rather than storing anything on the view itself.
		/// </summary>
		public Func<Vector3, bool, float, float> FovRecalcFunc
		{
			get { return viewCamera_.Manager.FovRecalcFunc; }
			set { viewCamera_.Manager.FovRecalcFunc = value; }
		}

		public Func<Vector3, Quaternion, Quaternion> RotRecalcFunc
		{
			get { return viewCamera_.Manager.RotRecalcFunc; }
			set { viewCamera_.Manager.RotRecalcFunc = value; }
		}

		public Func<Vector3, Vector3, float, Vector3> PosRecalcFunc
		{
			get { return viewCamera_.Manager.PosRecalcFunc; }
			set { viewCamera_.Manager.PosRecalcFunc = value; }
		}

		/// <summary>
		/// Touch box size as a fraction of the screen. testRayEnemiesFromScreen multiplies it by
		/// the screen pixel size, and it changes only through SetupEnemyTouchArea.
		/// </summary>
		public Vector2 TouchAreaSize { get; private set; }

		public DebugValue Debug { get { return debugValue_; } }

		public DevilAttributes[] EnemyAttributes { get { return enemyAttributes_; } }

		/// <summary>
		/// Builds a new array of each enemy's camera-target local position from enemyInitTrans_,
		/// which the enemy branch of setupGroup fills.
		/// </summary>
		public Vector3[] EnemyUnitsInitTarget
		{
			get
			{
				var localTargets = new Vector3[enemyInitTrans_.Length];
				for( int i = 0; i < enemyInitTrans_.Length; ++i )
				{
					localTargets[i] = enemyInitTrans_[i].TargetLocal;
				}
				return localTargets;
			}
		}

		/// <summary>
		/// Returns the midpoint between the highest Top and the lowest Buttom over all enemies, or
		/// 0 when there are none. Example: Tops 2.0 and 1.5 with Buttoms 0.4 and 0.2 give (2.0 -
		/// 0.2) / 2 + 0.2 = 1.1.
		/// </summary>
		public float EnemyUnitsCenterHeight
		{
			get
			{
				if( enemyInitTrans_.Length <= 0 )
				{
					return 0;
				}
				var max = enemyInitTrans_[0].Top;
				var min = enemyInitTrans_[0].Buttom;
				for( int i = 1; i < enemyInitTrans_.Length; ++i )
				{
					InitTransform t = enemyInitTrans_[i];
					max = Math.Max( max, t.Top );
					min = Mathf.Min( min, t.Buttom );
				}
				return (max - min) / 2 + min;
			}
		}

		/// <summary>
		/// Index of the enemy with the greatest Top. Because the running maximum starts at 0, the
		/// result stays 0 when no Top is above zero.
		/// </summary>
		public int EnemyUnitsTopIndex
		{
			get
			{
				if( enemyInitTrans_.Length <= 0 )
				{
					return 0;
				}
				int maxIndex = 0;
				float max = 0;
				for( int i = 0; i < enemyInitTrans_.Length; ++i )
				{
					InitTransform t = enemyInitTrans_[i];
					if( max < t.Top )
					{
						maxIndex = i;
						max = t.Top;
					}
				}
				return maxIndex;
			}
		}

		public TalkIconView TalkIcon
		{
			get;
			private set;
		}

		/// <summary>
		/// Chooses the touch-box size from the live enemy count, capped at the table length.
		/// Example: 3 live enemies with a 2-entry table give index min(3, 2) - 1 = 1. With 0 live
		/// enemies the index is -1 and TouchAreaSize keeps its previous value.
		/// </summary>
		public void SetupEnemyTouchArea( ModelGroup group )
		{
			var touchAreaIndex = Mathf.Min(group.LiveCount, Const.EnemyTouchArea.Length) - 1;
			if ( touchAreaIndex < 0 )
			{
				return;
			}
			this.TouchAreaSize = Const.EnemyTouchArea[touchAreaIndex];
		}

		/// <summary>
		/// バトル中にいる一時的オブジェクトを消去する
		/// </summary>
		public void clearTemporary()
		{
			// Destroys every tracked object that still exists and clears its entry before the list
			// is emptied. The wildcard effects held by Effect.Manager are cleared as well.
			for ( int i = 0; i < temporalObjects_.Count; ++i )
			{
				if ( temporalObjects_[i].obj_ != null )
				{
					Destroy( temporalObjects_[i].obj_ );
				}
				temporalObjects_[i].Clear();
			}

			temporalObjects_.Clear();
			
			Effect.Manager.WildCard.Clear();
		}

		/// <summary>
		/// 一時オブジェクトに登録する
		/// </summary>
		/// <param name="obj"></param>
		public void addTemporary( GameObject obj )
		{
			// Lifetime is taken from the object itself through EffectAttributes.getDuration.
			temporalObjects_.Add( new Temporary( obj, EffectAttributes.getDuration( obj ) ) );
		}

		/// <summary>
		/// 一時オブジェクトに登録する (EffectAttributes「Alive Time」優先)
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="attributes"></param>
		public void addTemporary( GameObject obj, EffectAttributes attributes )
		{
			// Lifetime is taken from the given attributes instead of from the object.
			temporalObjects_.Add( new Temporary( obj, EffectAttributes.getDuration( attributes ) ) );
		}

		/// <summary>
		/// 一時オブジェクトの寿命を調べる(消滅含む)
		/// </summary>
		public void checkTemporary()
		{
			// The index advances only when nothing was removed, because RemoveAt shifts the next
			// entry into position i.
			for ( int i = 0; i < temporalObjects_.Count; )
			{
				Temporary tmp = temporalObjects_[i];
				// Hands SetDuration the remaining lifetime minus this frame's deltaTime. An entry
				// whose duration reaches zero or below is destroyed and removed.
				tmp.SetDuration(temporalObjects_[i].duration_ - Time.deltaTime);
				if ( temporalObjects_[i].duration_ <= 0 )
				{
					Destroy( temporalObjects_[i].obj_ );
					temporalObjects_[i].Clear();
					temporalObjects_.RemoveAt( i );
				} else
				{
					++i;
				}
			}
			
			// The wildcard effects advance by the same deltaTime, but only while an Effect.Manager
			// instance exists.
			if ( Effect.Manager.Instance != null )
			{
				Effect.Manager.WildCard.TimeUpdate( Time.deltaTime );
			}
		}

		public void setup( UI.View viewUi )
		{
			// Loads the shared effect prefabs by asset name, then one prefab per HitPath and
			// BadPath entry, into the arrays sized at field initialisation.
			effectSummonPrefab_ = TALVORA.Ab.Manager.LoadAsset("eff_summon_devil.prefab")as GameObject;
			effectRecallPrefab_ = TALVORA.Ab.Manager.LoadAsset("eff_summon_recall_devil.prefab")as GameObject;
			effectDeathPrefab_ = TALVORA.Ab.Manager.LoadAsset("eff_dvl_death.prefab")as GameObject;
			effectResurrectPrefab_ = TALVORA.Ab.Manager.LoadAsset("eff_dvl_revive.prefab")as GameObject;
			effectBossAuraPrefab_ = TALVORA.Ab.Manager.LoadAsset("eff_dvl_aura_boss.prefab")as GameObject;
			for ( int i = 0; i < Peltevex.Game.Battle.Effect.HitPath.Length; ++i )
			{
				effectCommonHitPrefab_[i] = TALVORA.Ab.Manager.LoadAsset( Peltevex.Game.Battle.Effect.HitPath[i] ) as GameObject;
			}
			for ( int i = 0; i < Peltevex.Game.Battle.Effect.BadPath.Length; ++i )
			{
				effectBadConditionPrefab_[i] = TALVORA.Ab.Manager.LoadAsset( Peltevex.Game.Battle.Effect.BadPath[i] ) as GameObject;
			}
			viewCamera_.loadShake( transform );
			
			// Builds one popup pool per hit kind, all parented under the UI's damage root. setup
			// therefore has to run before any hit popup is requested.
			hitPopupNormal_ = ObjectPool<HitPopup>.Create( 5, 5, ResourcePath.createUI( "battle_damage_normal" ), viewUi.DamageUIRoot );
			hitPopupCritical_ = ObjectPool<HitPopup>.Create( 5, 5, ResourcePath.createUI( "battle_damage_critical" ), viewUi.DamageUIRoot );
			hitPopupGk_ = ObjectPool<HitPopup>.Create( 5, 5, ResourcePath.createUI( "battle_damage_gkme" ), viewUi.DamageUIRoot );
			hitPopupMiss_ = ObjectPool<HitPopup>.Create(5, 5, ResourcePath.createUI("battle_damage_miss"), viewUi.DamageUIRoot);
			hitPopupNegative_ = ObjectPool<HitPopup>.Create( 5, 5, ResourcePath.createUI( "battle_damage_negative" ), viewUi.DamageUIRoot );
			hitPopupWeakPoint_ = ObjectPool<HitPopup>.Create( 5, 5, ResourcePath.createUI( "battle_damage_weakpoint" ), viewUi.DamageUIRoot );
			hitPopupHeal_ = ObjectPool<HitPopup>.Create(5, 5, ResourcePath.createUI("battle_damage_healing"), viewUi.DamageUIRoot);
			hitPopupHealMp_ = ObjectPool<HitPopup>.Create(5, 5, ResourcePath.createUI("battle_damage_healing_mp"), viewUi.DamageUIRoot);
		}

		/// <summary>
		/// モデルをロードする
		/// </summary>
		public void setupGroup( ModelGroup group, UI.View viewUi )
		{
			// For players, positions come from the enemy-turn formation. The unit array is
			// reallocated when it is missing or shorter than MaxNumUnits; otherwise the existing
			// units are destroyed first.
			if ( group.Type == ModelGroup.GroupType.Player )
			{
				playerFormationEnemyTurn_.copyTo( playerPositions_ );// セット済
				if ( playerUnits_ == null || playerUnits_.Length < MaxNumUnits )
				{
					playerUnits_ = new GameObject[MaxNumUnits];
				} else
				{
					destroyGroup( 0, 4, playerUnits_, ref playerVPs_, ref playerRenderers_, ref playerAnimators_, ref playerAttributes_ );
				}

				// Each model goes into the slot given by its group Index, not the loop counter, so
				// filled slots can be sparse. The VP, renderer, animator and attribute caches use
				// the same slot.
				for ( int i = 0; i < group.Length; ++i )
				{
					int index = group[i].Index;
					playerPositions_[index].gameObject.SetActive( true );
					playerUnits_[index] = createUnit( group[i].ModelName, playerPositions_[index], Quaternion.identity );
					playerVPs_[index] = ObjectUtil.findChildNodeByName( playerUnits_[index].transform, "camera_target" );
					playerRenderers_[index] = playerUnits_[index].GetComponentsInChildren<Renderer>();
					playerAnimators_[index] = playerUnits_[index].GetComponentInChildren<Animator>();
					playerAttributes_[index] = playerUnits_[index].GetComponent<DevilAttributes>();
				}
				// The camera receives the full slot arrays, null slots included.
				viewCamera_.setPlayerTransforms( playerVPs_, playerUnits_ );
			} else
			{
				// The enemy side is always rebuilt from scratch: old units, gauges, talk icons,
				// level views and talk feels are destroyed before the new arrays are allocated.
				destroyGroup( 0, MaxNumUnits, enemyUnits_, ref enemyVPs_, ref enemyRenderers_, ref enemyAnimators_, ref enemyAttributes_ );
				destroyGauges();
				destroyTalkIcons();
				destroyLvView();
                destroyTalkFeels();

                // These arrays are sized by group.Length but written at group[i].Index. Every
                // Index must therefore be less than group.Length.
                enemyUnits_ = new GameObject[group.Length];
				enemyUnitStatus_ = new EnemyGaugeItemView[group.Length];
				enemyInitTrans_ = new InitTransform[group.Length];
				lvViews_ = new LvView[group.Length];
				for ( int i = 0; i < group.Length; ++i )
				{
					int index = group[i].Index;
					enemyPositions_[index].gameObject.SetActive( true );
					var unit = createUnit( group[i].ModelName, enemyPositions_[index], Quaternion.identity );
					enemyUnits_[index] = unit;

					// サイズ変更
					setScale( unit, group[i] );

					enemyVPs_[index] = ObjectUtil.findChildNodeByName( unit.transform, "camera_target" );
					enemyRenderers_[index] = unit.GetComponentsInChildren<Renderer>();
                    enemyAnimators_[index] = unit.GetComponentInChildren<Animator>();
                    enemyAttributes_[index] = unit.GetComponent<DevilAttributes>();

                    // Top and Buttom are the camera target's world height plus or minus the unit's
                    // radius, read after setScale. Example: a target at y 1.2 with radius 0.5
                    // gives Top 1.7 and Buttom 0.7.
                    var tr = enemyAttributes_[index];
					var camTran = tr.cameraTarget_;
					var trans = new InitTransform();
					trans.TargetLocal = camTran.localPosition;
                    trans.Top = camTran.position.y + tr.radius_;
					trans.Buttom = camTran.position.y - tr.radius_;
					enemyInitTrans_[index] = trans;

                    // The level view and HP gauge are anchored to the enemy's position slot, and
                    // the gauge also gets the unit's attributes.
                    lvViews_[index] = LvView.Create( group[i], root3DUI, enemyPositions_[index] );
					enemyUnitStatus_[index] = EnemyGaugeItemView.Create( group[i], viewUi.GetEnemyHPRoot(), enemyPositions_[index], enemyAttributes_[index] );

					SetEffect( enemyUnits_[index], group[i] );
				}
                // One talk icon and one talk-feel view are shared by all enemies and created under
                // the UI's talk icon root.
                TalkIcon = TalkIconView.Create( null, viewUi.GetTalkIconRoot(), null );
                talkFeels_ = TalkFeelView.Create(null, viewUi.GetTalkIconRoot(), null);

                viewCamera_.setEnemyTransforms( enemyVPs_, enemyUnits_ );
			}
		}

		/// <summary>
		/// UI確認用に、UIが見やすい位置にユニットを配置する。
		/// </summary>
		/// <param name="playerPrefabs">NULLをセットすると、敵のみ</param>
		/// <param name="enemyPrefabs">NULLをセットすると、味方のみ</param>
		public void setupDummyUI( GameObject[] playerPrefabs, GameObject[] enemyPrefabs )
		{
			// The dummy layout uses the player-turn formation, whereas setupGroup uses the
			// enemy-turn formation.
			playerFormationPlayerTurn_.copyTo( playerPositions_ );// セット済

			// 破棄
			foreach ( var go in playerUnits_ )
			{
				DestroyImmediate( go );
			}
			// Player objects are destroyed immediately before the slot caches are reset, so no old
			// model remains in the same frame.
			destroyGroupImmediate( 0, Mathf.Min( playerUnits_.Length, 4 ), ref playerUnits_, ref playerVPs_, ref playerRenderers_, ref playerAnimators_, ref playerAttributes_ );

			// 生成
			playerUnits_ = new GameObject[playerPositions_.Length];
			// Slots with no prefab, or beyond the prefab array, stay null. Only the unit and its
			// VP are filled; no renderer, animator or attribute caches are collected.
			for ( int i = 0; i < playerUnits_.Length; ++i )
			{
				if ( playerPrefabs == null || playerPrefabs.Length <= i || null == playerPrefabs[i] )
				{
					playerUnits_[i] = null;
					playerVPs_[i] = null;
				} else
				{
					playerUnits_[i] = createUnit( playerPrefabs[i], playerPositions_[i], Quaternion.identity );
					playerVPs_[i] = ObjectUtil.findChildNodeByName( playerUnits_[i].transform, "camera_target" );
				}
			}
			// The camera receives the player transforms before the enemy side is rebuilt.
			viewCamera_.setPlayerTransforms( playerVPs_, playerUnits_ );

			// 破棄
			foreach ( var go in enemyUnits_ )
			{
				DestroyImmediate( go );
			}
			// At most 5 enemy slots are passed to the immediate teardown, matching MaxNumUnits.
			destroyGroupImmediate( 0, Mathf.Min( enemyUnits_.Length, 5 ), ref enemyUnits_, ref enemyVPs_, ref enemyRenderers_, ref enemyAnimators_, ref enemyAttributes_ );
			destroyGauges();
			destroyTalkIcons();
			destroyLvView();
            destroyTalkFeels();

            // 生成
            enemyUnits_ = new GameObject[enemyPositions_.Length];
			// Gauges, talk views and level views are left empty, so the dummy enemies show only
			// models.
			enemyVPs_ = new Transform[enemyPositions_.Length];
			enemyUnitStatus_ = new EnemyGaugeItemView[0];
			TalkIcon = null;
            talkFeels_ = null;
            lvViews_ = new LvView[0];

			// Same rule as the player side: a null or missing prefab leaves the slot empty.
			for ( int i = 0; i < enemyUnits_.Length; ++i )
			{
				if ( enemyPrefabs == null || enemyPrefabs.Length <= i || null == enemyPrefabs[i] )
				{
					enemyUnits_[i] = null;
					enemyVPs_[i] = null;
				} else
				{
					enemyUnits_[i] = createUnit( enemyPrefabs[i], enemyPositions_[i], Quaternion.identity );
					enemyVPs_[i] = ObjectUtil.findChildNodeByName( enemyUnits_[i].transform, "camera_target" );
				}
			}
			viewCamera_.setEnemyTransforms( enemyVPs_, enemyUnits_ );
		}

		/// <summary>
		/// ドラマ用ユニットを、UI確認用に、UIが見やすい位置に配置する。
		/// </summary>
		public void setupDummyDramaUnits( GameObject[] enemyPrefabs )
		{
			// A null prefab array returns at once and leaves the current enemies in place.
			if ( enemyPrefabs == null )
			{
				return;
			}

			// 破棄
			destroyGroupImmediate(0, Mathf.Min(enemyUnits_.Length, MaxNumUnits), ref enemyUnits_, ref enemyVPs_, ref enemyRenderers_, ref enemyAnimators_, ref enemyAttributes_);
			
			// Everything attached to the previous enemies is destroyed before the dummy units are
			// created.
			destroyGauges();
            destroyTalkFeels();
			destroyLvView();
			destroyTalkIcons();

            // 生成
            enemyUnits_ = new GameObject[MaxNumUnits];
			enemyUnitStatus_ = new EnemyGaugeItemView[0];
			TalkIcon = null;
            talkFeels_ = null;
            lvViews_ = new LvView[0];
			// Unlike setupDummyUI, this method caches each unit's Animator. Empty slots get a null
			// Animator.
			for ( int i = 0; i < enemyUnits_.Length; ++i )
			{
				if ( enemyPrefabs.Length <= i || null == enemyPrefabs[i] )
				{
					enemyUnits_[i] = null;
					enemyAnimators_[i] = null;
				} else
				{
					enemyUnits_[i] = createUnit( enemyPrefabs[i], enemyPositions_[i], Quaternion.identity );
					enemyAnimators_[i] = enemyUnits_[i].GetComponentInChildren<Animator>();
					enemyVPs_[i] = ObjectUtil.findChildNodeByName( enemyUnits_[i].transform, "camera_target" );
				}
			}

			// The camera receives the new enemy VP and unit arrays, including the null slots.
			viewCamera_.setEnemyTransforms( enemyVPs_, enemyUnits_ );
		}

		/// <summary>
		/// Player teardown covers slots 0 up to MaxNumPlayerUnits and then calls destroyHelper for
		/// the rest. Enemy teardown also removes every enemy UI element.
		/// </summary>
		public void destroyUnits( ModelGroup.GroupType group )
		{
			if ( group == ModelGroup.GroupType.Player )
			{
				if ( playerUnits_ == null )
				{
					return;
				}
				destroyGroup( 0, MaxNumPlayerUnits, playerUnits_, ref playerVPs_, ref playerRenderers_, ref playerAnimators_, ref playerAttributes_ );

				viewCamera_.setPlayerTransforms( null, null );

				// ヘルパーも消してしまう
				destroyHelper();
			} else
			{
				if ( enemyUnits_ == null )
				{
					return;
				}
				destroyGroup( 0, MaxNumUnits, enemyUnits_, ref enemyVPs_, ref enemyRenderers_, ref enemyAnimators_, ref enemyAttributes_ );

				destroyGauges();
				destroyTalkIcons();
				destroyLvView();
                destroyTalkFeels();

                enemyUnitStatus_ = new EnemyGaugeItemView[0];
				TalkIcon = null;
                talkFeels_ = null;
                lvViews_ = new LvView[0];

				// Once enemyUnits_ is null, ShowAllUnits and hideAllUnits skip the enemy side
				// through their null checks.
				enemyUnits_ = null;
				viewCamera_.setEnemyTransforms( null, null );
			}
		}

		/// <summary>
		/// Passes the bounds MaxNumPlayerUnits to MaxNumUnits, so only slots past the four regular
		/// player units are torn down. It then clears the camera's player transforms.
		/// </summary>
		public void destroyHelper()
		{
			if ( playerUnits_ == null )
			{
				return;
			}
			destroyGroup( MaxNumPlayerUnits, MaxNumUnits, playerUnits_, ref playerVPs_, ref playerRenderers_, ref playerAnimators_, ref playerAttributes_ );

			viewCamera_.setPlayerTransforms( null, null );
		}
		
		/// <summary>
		/// BOX状のレイキャスト実施
		/// </summary>
		public int testRayEnemiesFromScreen( Vector2 screenPos )
		{
			// Returns -1 when either camera is missing or when no enemy is hit.
			if ( viewCamera_.camera == null )
			{
				return -1;
			}
			if(Camera.main == null)
			{
				return -1;
			}
			
			int ret = -1;
			// レイがBOX内に入っているか判定する
			var areaSize = TouchAreaSize;
			// Converts the fractional touch size to pixels and centres the box on the touch.
			// Example: (0.2, 0.1) on a 1920x1080 screen gives a 384x108 box.
			areaSize.x *= Screen.width;
			areaSize.y *= Screen.height;
			var halfArea = areaSize * 0.5f;
			var areaRect = new Rect(screenPos.x - halfArea.x, screenPos.y - halfArea.y, areaSize.x, areaSize.y);
			// Inactive units are skipped. The first enemy whose raised position projects inside
			// the box wins, in slot order.
			for (var i = 0; i < enemyUnits_.Length; i++)
			{
				if (!enemyUnits_[i].activeSelf)
				{
					continue;
				}
				// y座標はオブジェクトの原点ならオフセットすること
				var pos = enemyPositions_[i].position;
				// The position slot's origin is lifted by TouchAreaOffsetY before it is projected
				// with the view camera.
				pos.y += TouchAreaOffsetY;
				var ip = Utility.ObjectUtil.worldToScreenPoint(viewCamera_.camera, pos);
				if (areaRect.Contains(ip))
				{
					ret = i;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// No bounds check is done: the index must fall within the VP array, and empty slots return
		/// null.
		/// </summary>
		public Transform getPlayerVP( int index )
		{
			return playerVPs_[index];
		}

		public Transform getEnemyVP( int index )
		{
			return enemyVPs_[index];
		}

		/// <summary>
		/// Only player slots that have a unit are activated, each through
		/// activateWithAnimationDelay. Every enemy HP gauge is shown afterwards.
		/// </summary>
		public void ShowAllUnits()
		{
			if ( playerUnits_ != null )
			{
				for ( int i = 0; i < playerPositions_.Length; ++i )
				{
					if ( null == playerUnits_[i] )
					{
						continue;
					}

					activateWithAnimationDelay( playerPositions_[i], playerUnits_[i], playerAnimators_[i] );
				}
			}
			if ( enemyUnits_ != null )
			{
				for ( int i = 0; i < enemyUnits_.Length; ++i )
				{
					activateWithAnimationDelay( enemyPositions_[i], enemyUnits_[i], enemyAnimators_[i] );
				}
			}
			foreach (var x in enemyUnitStatus_)
			{
				x.Show(true);
			}
		}

		/// <summary>
		/// Deactivates the position objects rather than the units. The analyze display is turned
		/// off at the end.
		/// </summary>
		public void hideAllUnits()
		{
			if ( playerUnits_ != null )
			{
				for ( int i = 0; i < playerPositions_.Length; ++i )
				{
					playerPositions_[i].gameObject.SetActive( false );
				}
			}
			if ( enemyUnits_ != null )
			{
				for ( int i = 0; i < enemyUnits_.Length; ++i )
				{
					enemyPositions_[i].gameObject.SetActive( false );
				}
			}
			foreach (var x in enemyUnitStatus_)
			{
				x.Show(false);
			}
            CallEventAnalyzeActive(false, null);
        }

		/// <summary>
		/// isAnalyzeShow only has an effect in showGroup for the enemy group, so it does nothing
		/// for players.
		/// </summary>
		public void ShowPlayer( bool actionDelay = true, bool isAnalyzeShow = true )
		{
			showGroup( ModelGroup.GroupType.Player, actionDelay, isAnalyzeShow );
		}

		public void ShowEnemy( bool actionDelay = true, bool isAnalyzeShow = true, bool isHpGaugeShow = true )
		{
			showGroup( ModelGroup.GroupType.Enemy, actionDelay, isAnalyzeShow, isHpGaugeShow );
		}

		/// <summary>
		/// Only position slots that are currently inactive and hold a unit are turned on; already
		/// active slots are left untouched. actionDelay chooses between the delayed activation and
		/// a plain SetActive.
		/// </summary>
		public void showGroup( ModelGroup.GroupType group, bool actionDelay = true, bool isAnalyzeShow = false, bool isHpGaugeShow = true )
		{
			if ( group == ModelGroup.GroupType.None )
			{
				return;
			}
			Transform[] trans = (group == ModelGroup.GroupType.Player ? playerPositions_ : enemyPositions_);
			GameObject[] objs = (group == ModelGroup.GroupType.Player ? playerUnits_ : enemyUnits_);
			var anims = (group == ModelGroup.GroupType.Player ? playerAnimators_ : enemyAnimators_);

			if ( actionDelay )
			{
				for ( int i = 0; i < objs.Length; ++i )
				{
					if ( null == objs[i] )
					{
						continue;
					}

					Transform obj = trans[i];
					if ( !obj.gameObject.activeSelf )
					{
						activateWithAnimationDelay( obj, objs[i], anims[i] );
					}
				}
			} else
			{
				for ( int i = 0; i < objs.Length; ++i )
				{
					if ( null == objs[i] )
					{
						continue;
					}

					Transform obj = trans[i];
					if ( !obj.gameObject.activeSelf )
					{
						obj.gameObject.SetActive( true );
					}
				}
			}
			// The gauge and analyze options apply to the enemy side only.
			if ( group == ModelGroup.GroupType.Enemy )
			{
                if (isHpGaugeShow)
                {
					foreach (var x in enemyUnitStatus_)
					{
						x.Show(true);
					}
				}
                if (isAnalyzeShow)
                {
                    CallEventAnalyzeActive(true, null);
                }
            }

		}

		/// <summary>
		/// Any group other than Player selects the enemy positions, so None hides the enemies here,
		/// unlike in showGroup. The group's gauges are hidden afterwards.
		/// </summary>
		public void hideGroup( ModelGroup.GroupType group )
		{
			Transform[] trans = (group == ModelGroup.GroupType.Player ? playerPositions_ : enemyPositions_);

			foreach ( var t in trans )
			{
				t.gameObject.SetActive( false );
			}

			hideGroupGauge( group );
		}
	}
}
