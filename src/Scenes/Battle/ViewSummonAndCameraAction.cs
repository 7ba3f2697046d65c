/*
 * Runs the battle view's presentation side: analyze-flag reveals, gatekeeper encounter, summon and
 * defeat sequences, camera actions, summon and recall effects, boss death fades and hit effects.
 * Almost everything goes through viewCamera_, which Awake creates, Start binds to the main camera
 * and Update ticks every frame alongside checkTemporary. Player and enemy units are held in
 * parallel arrays (units, positions, animators, attributes) indexed by a devil's Index, so the
 * same index must be valid in each array used. Summon sequences are coroutines that yield once per
 * frame and space their effects with Time.deltaTime timers, while the camera either plays its own
 * action or copies a GatekeeperStageDemo pose each frame. Effects created here go through
 * addTemporary or a pool timer, so they are cleaned up outside these methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Common.Flow;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Battle.Effect;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
	public partial class View : MonoBehaviour
	{
		/// <summary>
		/// Builds a bitmask of analyze flags and applies it to each target that has an Analyze. A
		/// counter or plain attack starts from mask 1, and an attack with a unit replaces that with
		/// the unit's AttackEnchant result. Any other command needs an equipped active skill or
		/// nothing happens. A skill that opens every flag also raises an info message afterwards.
		/// </summary>
		private void updateAnalyze(List<ModelDevil> targetModel, Action action, bool counter = false)
		{
			SCObsBD equipSkill = action.command_.Skill;
			ModelDevil unit = action.Unit;
			int mask = 0;
			if (counter || action.command_.IsAttack)
			{
				mask = 1;
				if (action.command_.IsAttack && unit != null)
				{
					mask = Peltevex.Scenes.Battle.SkillPassive.AttackEnchant(unit);
				}
			}
			else if (equipSkill == null || equipSkill.active == null)
			{
				return;
			}
			bool isAllOpen = false;
			using (List<ModelDevil>.Enumerator enumerator = targetModel.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Peltevex.Game.Devil.Analyze analyze = enumerator.Current.Analyze;
					if (analyze == null)
					{
						continue;
					}
					// mask is shared across targets. Once a mask is computed for the first target,
					// later targets take the else branch and get the same mask rather than rolling
					// their own.
					if (mask == 0)
					{
						SCObsActive active = equipSkill.active;
						int openCount = 0;
						// The all-open case uses 7 as its count, and the >= 7 test below turns
						// that into every flag.
						if (active.IsAnalyzeAllOpen())
						{
							openCount = 7;
							isAllOpen = true;
						}
						else if (active.IsAnalyzeOneOpen())
						{
							openCount = 1;
						}
						if (openCount != 0)
						{
							if (openCount >= 7)
							{
								mask = 0;
								// AnalyzeFlagLoop hands each flag to the callback, so OR-ing them
								// all gives the full set of flags.
								BattleCommon.AnalyzeFlagLoop(delegate(int index, int analyzeFlag)
								{
									mask |= analyzeFlag;
								});
							}
							else
							{
								// Only flags the first analyzed target has not yet revealed are
								// candidates. For example, if its attr already holds flags 1 and
								// 2, those two are skipped.
								List<Peltevex.Utility.Tuple<int, int>> list = new List<Peltevex.Utility.Tuple<int, int>>();
								BattleCommon.AnalyzeFlagLoop(delegate(int index, int analyzeFlag)
								{
									if ((analyze.attr & analyzeFlag) == 0)
									{
										list.Add(new Peltevex.Utility.Tuple<int, int>(index, analyzeFlag));
									}
								});
								// When no more unrevealed flags remain than can be opened, all of
								// them are taken. An empty list leaves mask at 0.
								if (list.Count <= openCount)
								{
									foreach (Peltevex.Utility.Tuple<int, int> item in list)
									{
										mask |= item.Item2;
									}
								}
								else
								{
									// Ordering by fresh Guids shuffles the candidates, so the openCount
									// flags opened are a random subset.
									Peltevex.Utility.Tuple<int, int>[] shuffled = (from i in list
										orderby Guid.NewGuid()
										select i).ToArray();
									for (int i = 0; i < openCount; i++)
									{
										mask |= shuffled[i].Item2;
									}
								}
							}
						}
						else
						{
							// Neither open rule applies, so the skill's own attr is used, cut to
							// its low 8 bits by the byte cast. For example, attr 0x1F3 becomes
							// 0xF3.
							mask = (byte)equipSkill.active.attr;
						}
						enumerator.Current.UpdateAnalyze(mask);
					}
					else
					{
						enumerator.Current.UpdateAnalyze(mask);
					}
				}
			}
			// The message below is only raised when the all-open branch ran for at least one
			// target.
			if (!isAllOpen)
			{
				return;
			}
			bool showAllOpen = true;
			// With several targets, the message is shown only when the first target effect's unit
			// matches targetModel[0] by Uniq. A single-target action always shows it.
			if (1 < action.numTargets_ && action.targetEffects_[0].Unit.Uniq != targetModel[0].Uniq)
			{
				showAllOpen = false;
			}
			if (showAllOpen)
			{
				BattleCommon.Singleton<GameManager>.Instance.Ev.Info(TALVORA.Text.Manager.GetText("battle_analyze_all_open"));
			}
		}

		/// <summary>
		/// Hands the end camera pose to the stage's GatekeeperStageDemo, starts its encounter and
		/// then feeds the demo's camera pose into viewCamera_ every frame. It finishes only when
		/// the demo invokes summonGkTriger. If the stage has no demo, the coroutine ends at once
		/// and nothing changes.
		/// </summary>
		public IEnumerator EncountGk(float endFov, Vector3 endPos, Quaternion endRot)
		{
			ViewStage instance = ViewStage.GetInstance();
			GatekeeperStageDemo ctrl = instance.gameObject.GetComponent<GatekeeperStageDemo>();
			if (ctrl == null)
			{
				yield break;
			}
			ctrl.cameraEndFov = endFov;
			ctrl.cameraEndPosition = endPos;
			ctrl.cameraEndRotation = endRot;
			bool endFlag = false;
			ctrl.summonGkTriger = delegate
			{
				endFlag = true;
			};
			ctrl.EncountGatekeeper();
			// The camera manager's own action is stopped so its update does not fight the pose
			// copied in each frame.
			viewCamera_.stop();
			Vector3 pos = default(Vector3);
			Quaternion rot = default(Quaternion);
			while (!endFlag)
			{
				ctrl.UpdateCamera(viewCameara.camera, out pos, out rot, out var fov);
				viewCamera_.setCameraParam(pos, rot, fov);
				yield return null;
			}
		}

		/// <summary>
		/// Targets the gatekeeper's enemy slot, spawns a summon effect on it, gives the model to
		/// the demo and mirrors the demo camera each frame until the demo reports IsEnd. Unlike
		/// EncountGk, the parameters are pushed to the camera every frame through
		/// SetParamsToCamera.
		/// </summary>
		public IEnumerator SummonGateKeeper(CameraType type, ModelDevil devil)
		{
			setEnemyTarget(devil.Index);
			GameObject[] objs = enemyUnits_;
			Transform[] trans = enemyPositions_;
			EffectSummon script = createEffectSummon(trans[devil.Index], devil.SizeType2, enemyAttributes_[devil.Index].radius_);
			if (null != script)
			{
				script.target = objs[devil.Index];
			}
			ViewStage instance = ViewStage.GetInstance();
			GatekeeperStageDemo ctrl = instance.gameObject.GetComponent<GatekeeperStageDemo>();
			if (ctrl == null)
			{
				yield break;
			}
			ctrl.SetGKModel(script.target);
			viewCamera_.stop();
			Vector3 pos = default(Vector3);
			Quaternion rot = default(Quaternion);
			while (!ctrl.IsEnd())
			{
				ctrl.UpdateCamera(viewCamera_.camera, out pos, out rot, out var fov);
				viewCamera_.setCameraParam(pos, rot, fov);
				viewCamera_.SetParamsToCamera();
				yield return null;
			}
		}

		/// <summary>
		/// Plays the gatekeeper timeout. The dead-boss camera holds on the devil for about one
		/// second, then the camera stops and a recall effect in Reverse mode runs for three more
		/// seconds.
		/// </summary>
		public IEnumerator LoseGatekeeper(ModelDevil devil)
		{
			GameObject[] objs = enemyUnits_;
			Transform[] trans = enemyPositions_;
			ViewStage instance = ViewStage.GetInstance();
			GatekeeperStageDemo ctrl = instance.gameObject.GetComponent<GatekeeperStageDemo>();
			if (ctrl == null)
			{
				yield break;
			}
			ctrl.TimeoutGatekeeper();
			viewCamera_.setCameraType(CameraType.CAM_DEADBOSS);
			viewCamera_.setEnemyTarget(devil.Index);
			float time = 1f;
			// The countdown subtracts each frame's deltaTime, so the wait lasts real time whatever
			// the frame rate. At 60 fps, 1 s takes about 60 frames.
			while (0f < time)
			{
				time -= Time.deltaTime;
				yield return null;
			}
			viewCamera_.stop();
			EffectSummon script = createEffectSummon(trans[devil.Index], devil.SizeType2, enemyAttributes_[devil.Index].radius_, EffectSummon.Mode.Reverse);
			if (null != script)
			{
				script.target = objs[devil.Index];
				script.mode_ = EffectSummon.Mode.Reverse;
			}
			time = 3f;
			while (0f < time)
			{
				time -= Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Reuses the BattleLocator already on the camera object, or adds one, so repeated calls
		/// never stack components. It then points the locator at the model and effect roots with
		/// the given reference and Y rotation.
		/// </summary>
		public void SetBattleLocation(Transform reference, float rotY)
		{
			BattleLocator battleLocator = viewCameara.camera.gameObject.GetComponent<BattleLocator>();
			if (battleLocator == null)
			{
				battleLocator = viewCameara.camera.gameObject.AddComponent<BattleLocator>();
			}
			battleLocator.Init(mModelRoot, mEffectRoot, reference, rotY);
		}

		/// <summary>
		/// Raises the analyze show or hide event. The model can stay null when no devil is
		/// involved.
		/// </summary>
		public void CallEventAnalyzeShow(bool isShow, ModelDevil model = null)
		{
			EventManager.SafeTrigger(new EventAnalyzeShow(isShow, model));
		}

		public void CallEventAnalyzeActive(bool isActive, ModelDevil model = null)
		{
			EventManager.SafeTrigger(new EventAnalyzeActive(isActive, model));
		}

		/// <summary>
		/// The tag marks the talk icon as a tutorial target node, and the Unity null check skips a
		/// missing or destroyed icon.
		/// </summary>
		public void SetTalkTutorialATag()
		{
			if (!(TalkIcon == null))
			{
				TalkIcon.SetTag("tutorial_tgt_node_0");
			}
		}

		public void ClearTalkTutorialATag()
		{
			if (!(TalkIcon == null))
			{
				TalkIcon.SetTag("Untagged");
			}
		}

		/// <summary>
		/// The camera manager is created in Awake so it exists before Start initializes it and
		/// before any other component's Start can use it.
		/// </summary>
		private void Awake()
		{
			viewCamera_.create();
		}

		private void Start()
		{
			viewCamera_.camera = Camera.main;
			// Unity's GetComponentInChildren also searches the main camera's own object, not only
			// its children.
			viewCamera_.subcamera = viewCamera_.camera.transform.GetComponentInChildren<Camera>();
			viewCamera_.initialize(playerPositions_, enemyPositions_);
			// Both formations are loaded here, but only the player-turn layout is copied into
			// playerPositions_ at start.
			playerFormationPlayerTurn_.deserialize(PlayerFormationPlayerTurnPath);
			playerFormationEnemyTurn_.deserialize(PlayerFormationEnemyTurnPath);
			playerFormationPlayerTurn_.copyTo(playerPositions_);
			// The culling mask is saved so the light-render listener can restore it after setting
			// it to 0.
			defaultLayerMask_ = viewCamera_.camera.cullingMask;
			EventManager eventManager = BattleCommon.Singleton<EventManager>.Instance;
			// Answers requests for an enemy devil's slot transform and model. It looks only in the
			// enemy arrays by Index, and a null devil leaves the request unfilled.
			eventManager.AddListener(this, delegate(EventDevilModelInfo instance)
			{
				ModelDevil devil = instance.devil;
				if (devil != null)
				{
					int index = devil.Index;
					instance.pos = enemyPositions_[index];
					instance.model = enemyUnits_[index];
				}
			});
			eventManager.AddListener(this, delegate(EventChangeLightRedner _instance)
			{
				if (!(viewCamera_.camera == null))
				{
					if (_instance.isEnable)
					{
						// A culling mask of 0 makes this camera render no layers while the
						// light-render mode is on. Blur is turned off along with it.
						viewCamera_.camera.cullingMask = 0;
						blur_.enabled = false;
					}
					else
					{
						viewCamera_.camera.cullingMask = defaultLayerMask_;
						blur_.enabled = true;
					}
				}
			});
			// The cast forces Unity's object comparison, so a destroyed Context also counts as
			// null.
			if ((UnityEngine.Object)TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance != (UnityEngine.Object)null)
			{
				// Normal and High show the shadow plane, Lowest and Low hide it. Any other level
				// leaves it as it is.
				switch (TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.GraphicsQuality)
				{
				case ShaderSet.GraphicsQualityLevel.Normal:
				case ShaderSet.GraphicsQualityLevel.High:
					shadowPlane.SetActive(true);
					break;
				case ShaderSet.GraphicsQualityLevel.Lowest:
				case ShaderSet.GraphicsQualityLevel.Low:
					shadowPlane.SetActive(false);
					break;
				}
			}
		}

		private void Update()
		{
			viewCamera_.update();
			checkTemporary();
		}

		/// <summary>
		/// Each hit popup is destroyed if it exists, then the camera manager, and finally every
		/// listener registered with this view as owner is removed so no callback reaches a
		/// destroyed view.
		/// </summary>
		private void OnDestroy()
		{
			if (hitPopupHeal_ != null)
			{
				hitPopupHeal_.destroy();
			}
			if (hitPopupHealMp_ != null)
			{
				hitPopupHealMp_.destroy();
			}
			if (hitPopupWeakPoint_ != null)
			{
				hitPopupWeakPoint_.destroy();
			}
			if (hitPopupNegative_ != null)
			{
				hitPopupNegative_.destroy();
			}
			if (hitPopupMiss_ != null)
			{
				hitPopupMiss_.destroy();
			}
			if (hitPopupGk_ != null)
			{
				hitPopupGk_.destroy();
			}
			if (hitPopupCritical_ != null)
			{
				hitPopupCritical_.destroy();
			}
			if (hitPopupNormal_ != null)
			{
				hitPopupNormal_.destroy();
			}
			viewCamera_.destroy();
			EventManager.SafeAllRemove(this);
		}

		/// <summary>
		/// Sets the camera type first, because each returned enumerator waits on the camera's Play
		/// state. The encounter and character-change cases shrink the summoned side to zero scale
		/// so the summon effects can reveal the units. Those two cases need a non-null group.
		/// </summary>
		public IEnumerator getCameraActionEnumerator(CameraType type, ModelGroup group = null)
		{
			viewCamera_.setCameraType(type);
			switch (type)
			{
			case CameraType.CAM_ENCOUNT_NORMAL:
				setZeroScale(enemyUnits_);
				return cameraActionEncountNormal(group);
			case CameraType.CAM_ENCOUNT_BOSS:
				return cameraAction();
			case CameraType.CAM_CHARACHANGE:
				setZeroScale(playerUnits_);
				return cameraActionSummonPlayerUnits(group);
			default:
				return cameraAction();
			}
		}

		/// <summary>
		/// Fast-forwards the camera action without yielding, stepping 0.016 s (about one 60 fps
		/// frame) at a time until it stops playing or TimeInMSec reaches the target. The camera is
		/// then stopped there. For example, if TimeInMSec advances 16 per step, a target of 500
		/// takes 32 steps.
		/// </summary>
		public void setCameraAction(CameraType type, int timeInMSec)
		{
			viewCamera_.setCameraType(type);
			while (viewCamera_.State == CameraManager.State.Play)
			{
				viewCamera_.update(0.016f);
				if (timeInMSec <= viewCamera_.TimeInMSec)
				{
					break;
				}
			}
			viewCamera_.stop();
		}

		/// <summary>
		/// Like setCameraAction, it skips ahead to startTimeInMSec but leaves the action playing
		/// from that point.
		/// </summary>
		public void playCameraAction(CameraType type, int startTimeInMSec)
		{
			viewCamera_.setCameraType(type);
			while (viewCamera_.State == CameraManager.State.Play && viewCamera_.TimeInMSec < startTimeInMSec)
			{
				viewCamera_.update(0.016f);
			}
		}

		public void playUnitMotion(int target, string animation, bool playerGroup)
		{
			// Missing or destroyed animators in the chosen group are skipped.
			Animator[] animators = (playerGroup ? playerAnimators_ : enemyAnimators_);
			if (!(null == animators[target]))
			{
				animators[target].SetTrigger(animation);
			}
		}

		public IEnumerator getCameraActionBossDieEnumerator(ModelDevil[] targets)
		{
			// A null or empty array gives a null boss, and cameraActionBossDead ends at once for
			// null.
			ModelDevil boss = ((targets != null && 0 < targets.Length) ? targets[0] : null);
			return cameraActionBossDead(boss);
		}

		public IEnumerator getActionReturnUnitEnumerator(ModelDevil activeUnit)
		{
			return actionReturnUnit(activeUnit);
		}

		public void setEnemyTarget(int index)
		{
			viewCamera_.setEnemyTarget(index);
		}

		/// <summary>
		/// Simply waits frame by frame until the camera action leaves the Play state.
		/// </summary>
		private IEnumerator cameraAction()
		{
			while (viewCamera_.State == CameraManager.State.Play)
			{
				yield return null;
			}
		}

		private IEnumerator cameraActionEncountNormal(ModelGroup group)
		{
			GameObject[] objs = ((group.Type == ModelGroup.GroupType.Player) ? playerUnits_ : enemyUnits_);
			Transform[] trans = ((group.Type == ModelGroup.GroupType.Player) ? playerPositions_ : enemyPositions_);
			Animator[] anims = ((group.Type == ModelGroup.GroupType.Player) ? playerAnimators_ : enemyAnimators_);
			// The first eligible unit is summoned at once. The returned index is where the next
			// search starts.
			int index = createEffectSummon(0, group, objs, trans, anims);
			float sec = 0f;
			while (viewCamera_.State == CameraManager.State.Play)
			{
				sec += Time.deltaTime;
				// Each time CameraEncountNormalDelay is exceeded, one more unit is summoned. The
				// timer resets to 0, so leftover time is dropped.
				if (CameraEncountNormalDelay < sec)
				{
					sec = 0f;
					index = createEffectSummon(index, group, objs, trans, anims);
				}
				yield return null;
			}
			// Units not summoned before the camera finished are restored to full scale, so none
			// stay invisible after setZeroScale.
			for (; index < objs.Length; index++)
			{
				if (null != objs[index])
				{
					objs[index].transform.localScale = Vector3.one;
				}
			}
		}

		/// <summary>
		/// Activates the slot for the given index, moves it to trns when isPosChange is true, and
		/// summons the unit there. It returns null when the index is past the positions or units
		/// array, and otherwise returns the unit object.
		/// </summary>
		public GameObject summonDevil(Transform trns, ModelGroup group, int index, bool isPosChange = true)
		{
			GameObject[] units = ((group.Type == ModelGroup.GroupType.Player) ? playerUnits_ : enemyUnits_);
			Transform[] positions = ((group.Type == ModelGroup.GroupType.Player) ? playerPositions_ : enemyPositions_);
			Animator[] animators = ((group.Type == ModelGroup.GroupType.Player) ? playerAnimators_ : enemyAnimators_);
			ModelDevil unitByIndex = group.getUnitByIndex(index);
			if (index >= positions.Length)
			{
				return null;
			}
			positions[index].gameObject.SetActive(true);
			if (isPosChange)
			{
				positions[index].transform.position = trns.position;
				positions[index].transform.rotation = trns.rotation;
			}
			if (index >= units.Length)
			{
				return null;
			}
			summonDevil(unitByIndex, units[index], trns, animators[index]);
			return units[index];
		}

		/// <summary>
		/// Shows each listed enemy's level, waits 1.5 s, summons the listed slots one by one with
		/// CameraEncountNormalDelay between them, and then waits another 2 s. lvList must have at
		/// least as many entries as list.
		/// </summary>
		public IEnumerator summonEnemies(ModelGroup group, List<int> list, List<int> lvList)
		{
			GameObject[] objs = enemyUnits_;
			Transform[] trans = enemyPositions_;
			Animator[] anims = enemyAnimators_;
			int listLen = list.Count;
			for (int i = 0; i < listLen; i++)
			{
				showLvDisp(list[i], lvList[i]);
			}
			float sec = 0f;
			while (sec < 1.5f)
			{
				sec += Time.deltaTime;
				yield return null;
			}
			foreach (int item in list)
			{
				// The scan starts at item, so if that slot is empty or a boss, the next eligible
				// slot after it is summoned instead.
				createEffectSummon(item, group, objs, trans, anims);
				sec = 0f;
				while (sec < CameraEncountNormalDelay)
				{
					sec += Time.deltaTime;
					yield return null;
				}
			}
			sec = 0f;
			while (sec < 2f)
			{
				sec += Time.deltaTime;
				yield return null;
			}
		}

		private IEnumerator cameraActionSummonPlayerUnits(ModelGroup group)
		{
			// The 0.6 s wait is stepped by hand, one MoveNext per frame, before any unit appears.
			IEnumerator wait = WaitFor.seconds(0.6f);
			while (wait.MoveNext())
			{
				yield return null;
			}
			GameObject[] objs = ((group.Type == ModelGroup.GroupType.Player) ? playerUnits_ : enemyUnits_);
			Transform[] trans = ((group.Type == ModelGroup.GroupType.Player) ? playerPositions_ : enemyPositions_);
			// Player units are recalled from the last slot down to the first, one every
			// CameraSummonPlayerUnitDelay while the camera plays.
			int index = createEffectSummonReverse(objs.Length - 1, group, objs, trans);
			float sec = 0f;
			while (viewCamera_.State == CameraManager.State.Play)
			{
				sec += Time.deltaTime;
				if (CameraSummonPlayerUnitDelay < sec)
				{
					sec = 0f;
					index = createEffectSummonReverse(index, group, objs, trans);
				}
				yield return null;
			}
			// Slots from the current index down to 0 that were not handled are put back to full
			// scale.
			for (; 0 <= index; index--)
			{
				if (null != objs[index])
				{
					objs[index].transform.localScale = Vector3.one;
				}
			}
		}

		private static IEnumerator playBossFadeOut(GameObject obj, Renderer[] renderers, ObjectUtil.BlendMode[] blendModes, EffectDeathResurrect effectDeath, float duration)
		{
			// 1/7 maps seven seconds onto a 0 to 1 progress, whatever duration is passed. For
			// example, a duration of 3.5 s stops the fade at progress 0.5, or alpha 0.5.
			float inv = 1f / 7f;
			float sec = 0f;
			while (sec <= duration)
			{
				if (null != effectDeath)
				{
					effectDeath.UpdateMaterial(renderers, sec * inv);
				}
				else
				{
					Color color = Color.white;
					color.a = 1f - sec * inv;
					ObjectUtil.setColor(renderers, color);
				}
				sec += Time.deltaTime;
				yield return null;
			}
			if (null != effectDeath)
			{
				effectDeath.RestoreMaterials(renderers);
			}
			else
			{
				ObjectUtil.setColor(renderers, Color.white);
				ObjectUtil.restoreMaterials(renderers, blendModes);
			}
			// After materials are restored the object is hidden. With a death effect, the
			// coroutine keeps waiting until the effect's duration_ is reached.
			obj.SetActive(value: false);
			if (null != effectDeath)
			{
				while (sec < effectDeath.duration_)
				{
					sec += Time.deltaTime;
					yield return null;
				}
			}
		}

		/// <summary>
		/// Plays the boss death. A boss with EnemyType 2 first knocks down the stage's gatekeeper
		/// demo, and without a demo it stops there. In light mode the boss fades by alpha over
		/// seven seconds. Otherwise a per-model death effect drives the materials. Any failure to
		/// load or set up that effect ends the coroutine with the boss still visible.
		/// </summary>
		private IEnumerator cameraActionBossDead(ModelDevil boss)
		{
			GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
			float animWholeTime = 0f;
			float sec = 0f;
			float inv = 1f / 7f;
			if (boss == null)
			{
				yield break;
			}
			if (boss.EnemyType == 2)
			{
				ViewStage instance = ViewStage.GetInstance();
				GatekeeperStageDemo ctrl = instance.gameObject.GetComponent<GatekeeperStageDemo>();
				if (ctrl == null)
				{
					yield break;
				}
				ctrl.KnockdownGatekeeper();
				viewCamera_.setCameraType(CameraType.CAM_DEADBOSS);
				viewCamera_.setEnemyTarget(boss.Index);
			}
			else
			{
				viewCamera_.setCameraType(CameraType.CAM_DEADBOSS);
				viewCamera_.setEnemyTarget(boss.Index);
			}
			// Without a slot for the boss index there is nothing to show, so the coroutine ends
			// after the camera change.
			if (boss.Index >= enemyPositions_.Length)
			{
				yield break;
			}
			enemyPositions_[boss.Index].gameObject.SetActive(value: true);
			UnitGeometry unit = getUnitGameObject(boss);
			GameObject bossObj = unit.gob_;
			clearConditionEffect(unit.gob_);
			gameManager.Sound.Dvl.Play(boss, ModelDevil.Voice.Dead);
			if (GameManager.IsLightMode)
			{
				if (ObjectUtil.hasParameter(AnimationNames[5], bossObj))
				{
					playAnimation(unit.animator_, AnimationID.Dead);
				}
				if (bossObj != null)
				{
					EffectBossAura componentInChildren = bossObj.GetComponentInChildren<EffectBossAura>();
					if (componentInChildren != null)
					{
						componentInChildren.Stop();
					}
				}
				// The renderers are switched to fade blending so the alpha changes below are
				// visible.
				ObjectUtil.setMaterials(unit.renderers_, ObjectUtil.BlendMode.Fade);
				while (sec <= 7f)
				{
					Color color = Color.white;
					// sec is advanced after the yield, so the first frame draws at full alpha and
					// the last near 0 once sec passes 7.
					color.a = 1f - sec * inv;
					ObjectUtil.setColor(unit.renderers_, color);
					yield return null;
					sec += Time.deltaTime;
				}
				if (bossObj != null)
				{
					bossObj.SetActive(value: false);
				}
				yield break;
			}
			// The death effect prefab path comes from the boss's model name.
			GameObject deadEffectPrefab = TALVORA.Ab.Manager.LoadAsset(ModelDevil.createDeadEffectPath(boss.ModelName)) as GameObject;
			if (deadEffectPrefab == null)
			{
				yield break;
			}
			EffectDeathResurrect effectDeath = null;
			GameObject deadEffectObj = UnityEngine.Object.Instantiate(deadEffectPrefab);
			if (deadEffectObj == null)
			{
				yield break;
			}
			effectDeath = deadEffectObj.GetComponent<EffectDeathResurrect>();
			if (effectDeath == null)
			{
				yield break;
			}
			effectDeath.SetMaterials(unit.renderers_);
			// The effect is parented to the boss's slot and given the model's local position, so
			// it overlaps the body.
			ObjectUtil.setParentIdentify(deadEffectObj.transform, unit.posTrans_);
			deadEffectObj.transform.localPosition = unit.gob_.transform.localPosition;
			SetEffectScale(deadEffectObj, boss.SizeType2, unit.attributes_.radius_);
			if (ObjectUtil.hasParameter(AnimationNames[5], bossObj))
			{
				playAnimation(unit.animator_, AnimationID.Dead);
			}
			if (bossObj != null)
			{
				EffectBossAura componentInChildren2 = bossObj.GetComponentInChildren<EffectBossAura>();
				if (componentInChildren2 != null)
				{
					componentInChildren2.Stop();
				}
			}
			gameManager.Sound.PlaySE(SE_SYS_CMN.BTL_BOSS_DEAD_VFX);
			// The effect's material progress runs from 0 to about 1 over seven seconds while
			// animWholeTime counts the same frames.
			while (sec <= 7f)
			{
				effectDeath.UpdateMaterial(unit.renderers_, sec * inv);
				yield return null;
				sec += Time.deltaTime;
				animWholeTime += Time.deltaTime;
			}
			// Waits out the rest of the effect only when its duration_ is longer than the seven
			// seconds already spent.
			while (animWholeTime < effectDeath.duration_)
			{
				animWholeTime += Time.deltaTime;
				yield return null;
			}
			effectDeath.RestoreMaterials(unit.renderers_);
			UnityEngine.Object.Destroy(effectDeath.gameObject);
			if (bossObj != null)
			{
				bossObj.SetActive(value: false);
			}
			if (null != deadEffectObj)
			{
				UnityEngine.Object.Destroy(deadEffectObj);
			}
		}

		private IEnumerator playDelay(float delay, SE_SYS_CMN id)
		{
			yield return new WaitForSeconds(delay);
			Sys.Sound.SE.Player.Play(id);
		}

		/// <summary>
		/// Spawns a summon effect, or a recall effect for any other mode, on a unit slot and scales
		/// it to the unit's size and radius. A transform that carries DevilAttributes is replaced
		/// by its parent, so the effect attaches to the slot rather than to the model. The effect's
		/// camera-shake settings are applied, and the object is registered as temporary for later
		/// cleanup.
		/// </summary>
		private EffectSummon createEffectSummon(Transform parent, int targetSize, float targetRadius, EffectSummon.Mode mode = EffectSummon.Mode.Normal)
		{
			if (parent.GetComponent<DevilAttributes>() != null)
			{
				parent = parent.parent;
			}
			if (!parent.gameObject.activeSelf)
			{
				parent.gameObject.SetActive(value: true);
			}
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.BTL_DVL_APR_VFX);
			GameObject effectObj = null;
			if (mode == EffectSummon.Mode.Normal)
			{
				effectObj = UnityEngine.Object.Instantiate(effectSummonPrefab_);
			}
			else
			{
				effectObj = UnityEngine.Object.Instantiate(effectRecallPrefab_);
			}
			ObjectUtil.setParentIdentify(effectObj.transform, parent);
			EffectSummon effectSummon = effectObj.GetComponent<EffectSummon>();
			if (null != effectSummon)
			{
				effectSummon.enabled = true;
				viewCamera_.setShake(effectSummon.cameraShakeDuration, effectSummon.cameraShakeStrength, effectSummon.cameraShakeDelayTime);
			}
			SetEffectScale(effectObj, targetSize, targetRadius);
			addTemporary(effectObj);
			return effectSummon;
		}

		/// <summary>
		/// Scans forward from index for the first slot with a non-boss unit and a unit object,
		/// summons it and returns the index after it. When none is left it returns units.Length.
		/// For example, from 0 with slot 0 a boss and slot 1 valid, it summons 1 and returns 2.
		/// </summary>
		private int createEffectSummon(int index, ModelGroup group, GameObject[] units, Transform[] positions, Animator[] animators)
		{
			for (; index < units.Length; index++)
			{
				ModelDevil unitByIndex = group.getUnitByIndex(index);
				if (unitByIndex == null || unitByIndex.IsBoss || null == units[index])
				{
					continue;
				}
				summonDevil(unitByIndex, units[index], positions[index], animators[index]);
				index++;
				break;
			}
			return index;
		}

		/// <summary>
		/// The unit object is activated even when unit is null. The summon effect, which gets go as
		/// its target, and the idle animation only follow for a real unit.
		/// </summary>
		private void summonDevil(ModelDevil unit, GameObject go, Transform position, Animator animator)
		{
			if (!go.activeSelf)
			{
				go.SetActive(value: true);
			}
			if (unit == null)
			{
				return;
			}
			// A Group.Type of 0 reads the player attributes. Any other value reads the enemy
			// attributes.
			float targetRadius = ((unit.Group.Type != 0) ? enemyAttributes_[unit.Index].radius_ : playerAttributes_[unit.Index].radius_);
			EffectSummon effectSummon = createEffectSummon(position, unit.SizeType2, targetRadius);
			if (!(effectSummon == null))
			{
				playAnimationRandomDelay(animator, AnimationNames[0]);
				if (effectSummon != null)
				{
					effectSummon.target = go;
				}
			}
		}

		/// <summary>
		/// Mirror of the forward scan. It walks down from index, recalls the first eligible unit in
		/// Reverse mode and returns the index below it, or -1 when exhausted. For example, from 3
		/// with slot 3 empty and slot 2 valid, it recalls 2 and returns 1.
		/// </summary>
		private int createEffectSummonReverse(int index, ModelGroup group, GameObject[] units, Transform[] positions)
		{
			for (; 0 <= index; index--)
			{
				ModelDevil unitByIndex = group.getUnitByIndex(index);
				if (unitByIndex == null || unitByIndex.IsBoss || null == units[index])
				{
					continue;
				}
				float targetRadius = ((unitByIndex.Group.Type != 0) ? enemyAttributes_[unitByIndex.Index].radius_ : playerAttributes_[unitByIndex.Index].radius_);
				Sys.Sound.SE.Player.Play(SE_SYS_CMN.BTL_DVL_APR_VFX);
				EffectSummon effectSummon = createEffectSummon(positions[index], unitByIndex.SizeType2, targetRadius, EffectSummon.Mode.Reverse);
				if (null != effectSummon)
				{
					effectSummon.target = units[index];
				}
				index--;
				break;
			}
			return index;
		}

		/// <summary>
		/// Plays a Reverse-mode effect on the unit's own slot, from the player or enemy arrays by
		/// group, and waits for the effect's TimeTotal before finishing.
		/// </summary>
		private IEnumerator actionReturnUnit(ModelDevil unit)
		{
			EffectSummon script;
			GameObject target;
			if (unit.Group.Type == ModelGroup.GroupType.Player)
			{
				script = createEffectSummon(playerPositions_[unit.Index], unit.SizeType2, playerAttributes_[unit.Index].radius_, EffectSummon.Mode.Reverse);
				target = playerUnits_[unit.Index];
			}
			else
			{
				script = createEffectSummon(enemyPositions_[unit.Index], unit.SizeType2, enemyAttributes_[unit.Index].radius_, EffectSummon.Mode.Reverse);
				target = enemyUnits_[unit.Index];
			}
			if (null != script)
			{
				script.target = target;
				script.mode_ = EffectSummon.Mode.Reverse;
			}
			float sec = 0f;
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.BTL_DVL_APR_VFX);
			for (sec = 0f; sec < script.TimeTotal; sec += Time.deltaTime)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Write-only property. It stores the callback used when damage popups are created.
		/// </summary>
		public Action<GameObject, ModelDevil, HitPopup.Type, bool> OnDamagePopupCreate
		{
			set
			{
				mOnDamagePopupCreate = value;
			}
		}

		/// <summary>
		/// Shows a hit effect at a unit's slot. A pooled instance from the effect manager is used
		/// when one is available, otherwise the common prefab for the hit type is instantiated.
		/// Pooled effects are timed by their own timer, while new instances are left to the
		/// temporary cleanup.
		/// </summary>
		private void playHitEffect(Peltevex.Game.Battle.Effect.Hit type, UnitGeometry geom, Vector3 offset, int targetSize)
		{
			GameObject effectObj = null;
			Peltevex.Scenes.Battle.Effect.Data create = Peltevex.Scenes.Battle.Effect.Manager.WildCard.GetCreate(Peltevex.Game.Battle.Effect.HitPath[(int)type]);
			if (!(create == null))
			{
				create.SetActive(isActive: true);
				effectObj = create.gameObject;
			}
			else
			{
				effectObj = UnityEngine.Object.Instantiate(effectCommonHitPrefab_[(int)type]);
			}
			// Because worldPositionStays is false, the slot's local position and rotation copied
			// below are taken relative to mModelRoot.
			effectObj.transform.SetParent(mModelRoot, worldPositionStays: false);
			effectObj.transform.localPosition = geom.posTrans_.localPosition;
			effectObj.transform.localRotation = geom.posTrans_.localRotation;
			SetEffectScale(effectObj, targetSize, geom.attributes_.radius_);
			Peltevex.Game.EffectAttributes attributes = effectObj.GetComponent<Peltevex.Game.EffectAttributes>();
			if (!(attributes == null))
			{
				// The camera shakes only when both duration and strength are nonzero. The hit
				// delay is passed as the shake's start delay.
				if (attributes.shakeDuration_ != 0f && attributes.shakeStrength_ != 0f)
				{
					viewCamera_.setShake(attributes.shakeDuration_, attributes.shakeStrength_, attributes.hitDelay_);
				}
				AdjustEffectTrans(attributes, geom);
			}
			if (create != null)
			{
				create.Timer.SetDuration(Peltevex.Game.EffectAttributes.getDuration(effectObj));
			}
			else
			{
				addTemporary(effectObj);
			}
		}
	}
}
