using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peltevex.Game;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
	public partial class View : MonoBehaviour
	{
		/// <summary>
		/// Brings a unit back on screen. A player unit only gets its object and animator
		/// re-enabled. An enemy also gets its status gauge reset and refreshed from the model and
		/// the attributes at the same index, its position root reactivated, and an analyze refresh
		/// event sent with the value true.
		/// </summary>
		public void setAlive(ModelDevil devil)
		{
			if (devil.Group.IsPlayer)
			{
				playerUnits_[devil.Index].SetActive(true);
				var unit = getUnitGameObject(devil);
				var animator = unit.animator_;
				// The animator is optional on a unit's geometry, so it is enabled only when one
				// exists.
				if(null != animator){
					animator.enabled = true;
				}
			}
			else
			{
				int index = devil.Index;
				// Reset runs before Refresh so the gauge is redrawn from a cleared state and not
				// layered over old values.
				enemyUnitStatus_[index].Reset();
				enemyUnitStatus_[index].Refresh(devil, false, enemyAttributes_[devil.Index]);
				enemyUnits_[devil.Index].SetActive(true);

				var unit = getUnitGameObject(devil);
				var rootNull = unit.posTrans_;
				// Only enemies reactivate the position root here, and only when the geometry has
				// one.
				if (null != rootNull) {
					rootNull.gameObject.SetActive(true);
				}
				var animator = unit.animator_;
				if(null != animator){
					animator.enabled = true;
				}

				EventManager.SafeTrigger<UI.EventAnalyzeRefresh>(new UI.EventAnalyzeRefresh(devil, true));
			}
		}
		
		public void setAlive(GameObject gameObject)
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Every enemy gauge is visited, so exactly one gauge at most shows its detail and all
		/// others are hidden. For example, targetIndex 2 with four gauges hides 0, 1 and 3 and
		/// shows 2. An out-of-range index such as -1 hides all of them and leaves defenderDevil
		/// null.
		/// </summary>
		public void setTarget(int targetIndex, bool isAnalyzeShow = true)
		{
			ModelDevil defenderDevil = null;
			for (int index = 0; index < enemyUnitStatus_.Length; ++index)
			{
				var isTarget = (index == targetIndex);
				enemyUnitStatus_[index].showDetail(isTarget);

				if (isTarget)
				{
					defenderDevil = enemyUnitStatus_[index].TargetDevil;
				}
			}

			if (isAnalyzeShow)
			{
				// The first argument is true only when a gauge matched the index and so a defender
				// was captured.
				CallEventAnalyzeShow(null != defenderDevil, defenderDevil);
			}
		}
		
		/// <summary>
		/// Copies the live player positions into the formation for the given side and writes it to
		/// that side's path. true selects the player-turn formation and false the enemy-turn
		/// formation.
		/// </summary>
		public void savePlayerPositions(bool playerTurn)
		{
			if(playerTurn){
				playerFormationPlayerTurn_.copyFrom(playerPositions_);
				playerFormationPlayerTurn_.serialize(View.PlayerFormationPlayerTurnPath);
			}else{
				playerFormationEnemyTurn_.copyFrom(playerPositions_);
				playerFormationEnemyTurn_.serialize(View.PlayerFormationEnemyTurnPath);
			}
		}

		/// <summary>
		/// One enemy formation buffer serves both paths, so it holds whichever of the normal or
		/// boss layout was saved last.
		/// </summary>
		public void saveEnemyFormation(bool normal)
		{
			enemyFormation_.copyFrom(enemyPositions_);
		
			if(normal){
				enemyFormation_.serialize(View.EnemyFormationNormalPath);
			}else{
				enemyFormation_.serialize(View.EnemyFormationBossPath);
			}
		}

		public void cameraSetWaitCamera(ModelDevil unit, bool existBoss){
			viewCamera_.setWaitCamera(unit, existBoss);
		}

		public void cameraSetSummonEnemiesCamera(){
			viewCamera_.SetSummonEnemiesCameara();
		}

		/// <summary>
		/// Wraps setWaitCamera as an enumerator step so the camera change can sit inside a Flow
		/// sequence instead of running at once.
		/// </summary>
		public IEnumerator getWaitCameraEnumerator(ModelDevil unit, bool existBoss){
			return Common.Flow.ToFunctor2<ModelDevil, bool>.Do(viewCamera_.setWaitCamera, unit, existBoss);
		}

		/// <summary>
		/// Builds a two-step sequence in order: the before-action step, which uses beginSkillProc
		/// as its begin callback and RestoreBeforeProc as its follow-up, then a wait of
		/// CameraSummonPlayerUnitDelay.
		/// </summary>
		public Common.Flow.Process CreateBeforeAction(Action action, UI.View viewUI, ModelSummoner oppositeSummoner, Common.Flow.Program program)
		{
			clearTemporary();
			// The hit camera mode defaults to NormalM and switches to BossM only when the acting
			// unit is a boss.
			viewCamera_.ModeHit = ViewCamera.CameraMode.NormalM;
			if (action.Unit.IsBoss)
			{
				viewCamera_.ModeHit = ViewCamera.CameraMode.BossM;
			}

			var seq = program.sequence();
			seq.Add(DoBeforeActionProc(action, viewUI, (Action result) => beginSkillProc(result), RestoreBeforeProc(action, viewUI, oppositeSummoner)));
			seq.Add(BattleCommon.WaitActionWithParam(CameraSummonPlayerUnitDelay, () =>{}, true));
			return program.build(seq);
		}

		// ==================================================
		// CreateActionProc
		// ==================================================
		public Common.Flow.Process createAction(Action action, UI.View viewUI, ModelSummoner oppositeSummoner, Common.Flow.Program program)
		{
			// Temporaries registered through addTemporary are cleared before this action creates
			// new ones.
			clearTemporary();
			viewUI.PressturnEffect.InfoClear();	// Command Info Clear.
			viewCamera_.ModeHit = ViewCamera.CameraMode.NormalM;
			// Picks the hit camera mode. With more than two targets, the whole group of the first
			// target is scanned for any boss. With one or two targets, only the first target's
			// unit is checked. For example, two targets where only the second is a boss keep
			// NormalM.
			if (0 < action.numTargets_)
			{
				if (2 < action.numTargets_)
				{
					var group = action.targetEffects_[0].Group;
					for (int index = 0; index < group.Length; ++index)
					{
						if (group[index].IsBoss)
						{
							viewCamera_.ModeHit = ViewCamera.CameraMode.BossM;
							break;
						}
					}
				}
				else
				{
					if(action.targetEffects_[0].Unit.IsBoss){
						viewCamera_.ModeHit = ViewCamera.CameraMode.BossM;
					}
				}
			}

			var seq = program.sequence();
			// Attack adds three steps: begin, move and proc. Skill and ItemUse share one branch
			// keyed on the skill's target value. Pass and NotEnough add one step each. A command
			// type not listed leaves the sequence empty.
			switch ((Game.Battle.CommandType)action.command_.Type)
			{
			case Game.Battle.CommandType.Attack:
				seq.Add(Common.Flow.ToFunctor1<Action>.Do(attackBeginPhysical, action));
				seq.Add(attackMovePhysical(action));
				seq.Add(attackProcPhysical(action, viewUI));
				break;
			case Game.Battle.CommandType.Skill:
			case Game.Battle.CommandType.ItemUse:
				var skill = action.command_.Skill;
				// Targets 0, 3 and 6 use beginSkillProc, and targets 1, 2, 4 and 5 use
				// attackBeginSkillMulti. Targets 0 to 2 follow with a reaction step, and targets 3
				// to 6 follow with a restore step that also takes oppositeSummoner. Any other
				// value adds nothing.
				switch (skill.active.target)
				{
				case 0:
					seq.Add(doSkillProc(action, viewUI, beginSkillProc, doSkillReaction(action, viewUI)));
					break;
				case 1:
				case 2:
					seq.Add(doSkillProc(action, viewUI, attackBeginSkillMulti, doSkillReactionMulti(action, viewUI)));
					break;
				case 3:
				case 6:
					seq.Add(doSkillProc(action, viewUI, beginSkillProc, restoreProcSkill(action, viewUI, oppositeSummoner)));
					break;
				case 4:
				case 5:
					seq.Add(doSkillProc(action, viewUI, attackBeginSkillMulti, restoreProcSkillMulti(action, viewUI, oppositeSummoner)));
					break;
				}
				break;
			case Game.Battle.CommandType.Pass:
				seq.Add(actionPass(action, viewUI, oppositeSummoner));
				break;
			case Game.Battle.CommandType.NotEnough:
				seq.Add(actionNotEnoughCost(action, viewUI, oppositeSummoner));
				break;
			}
			return program.build(seq);
		}

		/// <summary>
		/// All bad-condition effects on one object share a single ConditionEffect component, which
		/// is added on first use. The type must be a valid index into effectBadConditionPrefab_.
		/// </summary>
		private void createConditionEffect(int type, Transform parent, Vector3 offset){
			var conditionEffect = parent.GetComponent<ConditionEffect>();
			if(null == conditionEffect){
				conditionEffect = parent.gameObject.AddComponent<ConditionEffect>();
			}
			conditionEffect.add(type, effectBadConditionPrefab_[type], offset);
		}
		/// <summary>
		/// The parent is forced active during lookup and removal, and its earlier activeSelf, held
		/// in the variable disable, is put back on both return paths. Callers therefore see no
		/// change in the parent's visibility.
		/// </summary>
		private void removeConditionEffect(int type, Transform parent){
			var disable = parent.gameObject.activeSelf;
			parent.gameObject.SetActive(true);
			var conditionEffect = parent.GetComponent<ConditionEffect>();
			if(null == conditionEffect){
				parent.gameObject.SetActive(disable);
				return;
			}
			conditionEffect.remove(type);
			parent.gameObject.SetActive(disable);
		}
		/// <summary>
		/// resetAnimation runs before the component is destroyed. Object.Destroy takes effect at
		/// the end of the frame, so the component still exists for the rest of this frame.
		/// </summary>
		private void clearConditionEffect(GameObject parent){
			var conditionEffect = parent.GetComponent<ConditionEffect>();
			if(null == conditionEffect){
				return;
			}
			conditionEffect.resetAnimation();
			UnityEngine.Object.Destroy(conditionEffect);
		}

		/// <summary>
		/// The vertical offset is the height of the unit's bounds times a per-type factor from
		/// BadOffset. For example, a height of 2.0 and a factor of 0.5 give y = 1.0.
		/// </summary>
		private Vector3 getOffset(Game.Battle.Effect.Bad type, Transform unitTrans, Bounds unitBouds){
			var offset = Vector3.zero;
			offset.y = unitBouds.size.y * Game.Battle.Effect.BadOffset[(int)type];
			return offset;
		}
		/// <summary>
		/// Because creation happens after a yield inside a coroutine, even a zero delay does not
		/// create the effect in the calling frame.
		/// </summary>
		private IEnumerator createBadConditionDelayed(int type, Transform parent, Vector3 offset, float delay){
			yield return new WaitForSeconds(delay);
			createConditionEffect(type, parent, offset);
		}

		/// <summary>
		/// Applies one target's condition changes from an action. Bad conditions change only the
		/// visual effects on the unit. Other conditions change only the model's Conditions list.
		/// Action 1 adds and action 2 removes, and any other action value is ignored.
		/// </summary>
		private void updateConditions(Action.Effect effect, float delay){
			// check exit and dead
			if(null == effect.Unit){
				return;
			}
			// RemoveConditionEffects reads unit.Conditions, so it has to run before
			// clearConditions empties them. In the other order, no bad effects would be found to
			// remove.
			if(effect.Unit.IsDead()){
				RemoveConditionEffects(effect.Unit);
				effect.Unit.clearConditions();
				return;
			}

			var unit = effect.Unit;
			// Resist values are merged only when the effect, the unit's Enhance and its BadResist
			// all exist. This runs before the condition-count check, so it applies even when there
			// are no conditions.
			if(null != effect.BadResists &&
			   null != unit.Enhance &&
			   null != unit.Enhance.BadResist){
				unit.Enhance.BadResist.Add(effect.BadResists);
			}
			if(0 >= effect.numConditions_){
				return;
			}

			var unitGeom = getUnitGameObject(effect.Unit);
			var removedConditions = new List<Action.Condition>();
			for(int index = 0; index < (int)effect.numConditions_; ++index){
				// A negative type marks a slot to skip.
				if(0 > (short)effect.conditions_[index].type_){
					continue;
				}
				if(ModelDevil.isBadCondition(effect.conditions_[index].type_)){
					// getEffect() gives the index into BadPath and into the prefab table, which is
					// separate from type_.
					var condition = (short)effect.conditions_[index].getEffect();
					switch((short)effect.conditions_[index].action_){
					case 1:
						// A child already found at the condition's BadPath means the effect is
						// showing, so a second copy is not created.
						var existingEffect = unitGeom.gob_.transform.Find(Game.Battle.Effect.BadPath[condition]);
						if(null != existingEffect){
							continue;
						}
						// The offset uses the bounds of the first renderer, so the unit needs at
						// least one renderer here.
						var offset = getOffset((Game.Battle.Effect.Bad)condition, unitGeom.gob_.transform, unitGeom.renderers_[0].bounds);
						StartCoroutine(createBadConditionDelayed(condition, unitGeom.gob_.transform, offset, delay));
						break;
					case 2:
						removeConditionEffect(condition, unitGeom.gob_.transform);
						break;
					}
				}else{
					switch((short)effect.conditions_[index].action_){
					case 1:
						effect.Unit.Conditions.addUnique((short)effect.conditions_[index].type_,
						                                 (short)effect.conditions_[index].value_,
						                                 (bool)effect.conditions_[index].isChantPlayer_,
						                                 effect.conditions_[index].name_);
						break;
					case 2:
						effect.Unit.Conditions.remove((short)effect.conditions_[index].type_);
						removedConditions.Add(effect.conditions_[index]);
						break;
					}
				}

			}
		}

		// ==================================================
		// update conditions w/ effects
		// ==================================================
		public void updateConditions(ModelDevil unit)
		{
			if(null == unit) {
				return;
			}

			if(unit.IsDead()) {
				return;
			}

			var unitGeom = getUnitGameObject(unit);
			// The position root and the model are forced active for the update. Their earlier
			// activeSelf states are restored at the end, with the model restored first and the
			// root second.
			var posTransIsAct = unitGeom.posTrans_.gameObject.activeSelf;
			unitGeom.posTrans_.gameObject.SetActive(true);
			var gobIsAct = unitGeom.gob_.activeSelf;
			unitGeom.gob_.SetActive(true);

			var removedNames = unit.updateConditions();
			for(int index = 0; index < removedNames.Count; ++index) {
				var condition = removedNames[index];
				var type = (short)condition.type_;
				if(ModelDevil.isBadCondition(type)) {   // Bad Condition
					// 状態異常
					removeConditionEffect(type, unitGeom.gob_.transform);
				}
			}
			if(0 < removedNames.Count){
				// Select is lazy, so the texts are built only when the event's enumerator is read.
				// The enumerator depends on removedNames and unit as they are at that later time.
				var infoNames = removedNames.Select(cond => Const.Text.Condition(false, cond.type_, Const.Text.Name(unit)));
				EventManager.SafeTrigger<UI.EventBattleInfo>(new UI.EventBattleInfo()
				                                             {
					enumerator = infoNames.GetEnumerator(),
				});
			}

			unitGeom.gob_.SetActive(gobIsAct);
			unitGeom.posTrans_.gameObject.SetActive(posTransIsAct);
		}

		/// <summary>
		/// Removes the visuals for every bad condition the model currently holds. The model's list
		/// is left unchanged, so RestoreConditionEffects can rebuild the visuals from it.
		/// </summary>
		public void RemoveConditionEffects(ModelDevil unit)
		{
			var unitGeom = getUnitGameObject(unit);
			var badStates = unit.Conditions;
			for(int index = 0; index < badStates.Size; ++index)
			{
				var type = badStates[index].type_;
				if (!ModelDevil.isBadCondition(type))
				{
					continue;
				}
				removeConditionEffect(type, unitGeom.gob_.transform);
			}
		}

		/// <summary>
		/// Re-creates the visuals, with no delay, for the model's bad conditions that have no child
		/// at their BadPath. Calling it again does not duplicate effects that are already present.
		/// </summary>
		public void RestoreConditionEffects(ModelDevil unit)
		{
			var unitGeom = getUnitGameObject(unit);
			var badStates = unit.Conditions;
			for(int index = 0; index < badStates.Size; ++index)
			{
				var type = badStates[index].type_;
				if (!ModelDevil.isBadCondition(type))
				{
					continue;
				}
				
				var existingEffect = unitGeom.gob_.transform.Find(Game.Battle.Effect.BadPath[type]);
				if(null != existingEffect){
					continue;
				}
				var offset = getOffset((Game.Battle.Effect.Bad)type, unitGeom.gob_.transform, unitGeom.renderers_[0].bounds);
				createConditionEffect(type, unitGeom.gob_.transform, offset);
			}
		}

		public Camera GetViewCamera()
		{
			return viewCamera_.camera;
		}
		public Camera Get3DUICamera()
		{
			return camera3DUI_;
		}
		/// <summary>
		/// Bosses get a uniform scale of 1.5. Other units keep whatever scale they already have.
		/// </summary>
		private static void setScale(GameObject unitObj, ModelDevil unit)
		{
			if(unit.IsBoss){
				unitObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			}
		}

		/// <summary>
		/// Hides units by collapsing their scale to zero while leaving them active. Null slots are
		/// skipped.
		/// </summary>
		private static void setZeroScale(GameObject[] units)
		{
			foreach (var unit in units)
			{
				if (null != unit)
				{
					unit.transform.localScale = Vector3.zero;
				}
			}
		}

		/// <summary>
		/// Only bosses get an aura. It is parented to the node that DevilAttributes.find returns
		/// for 2, and it receives the unit's renderers so it can set their materials.
		/// </summary>
		private void SetEffect(GameObject unitObj, ModelDevil unit)
		{
			if (unit.IsBoss)
			{
				var unitGeom = getUnitGameObject(unit);
				var effect = Object.Instantiate(effectBossAuraPrefab_);
				ObjectUtil.setParentIdentify(effect.transform, DevilAttributes.find(unitGeom.gob_, 2));
				EffectBossAura eba = effect.GetComponent<EffectBossAura>();
				eba.SetMaterials(unitGeom.renderers_);
			}
		}

		/// <summary>
		/// Renderer.material returns the renderer's own material instance, so the value is set per
		/// renderer. Shaders without _RimEffectScale are skipped.
		/// </summary>
		public static void SetRimValue(GameObject[] unitObj, float rim)
		{
			foreach (var unit in unitObj)
			{
				if(unit == null) continue;
				var rendererEachUnit = unit.GetComponentsInChildren<Renderer>();
				foreach (var mats in rendererEachUnit)
				{
					Material mat = mats.material;
					if(mat.HasProperty("_RimEffectScale"))
					{
						mats.material.SetFloat("_RimEffectScale", rim);
					}
				}
			}
		}
		
		// destroy each
		private void destroyGauges(){
			if(null == enemyUnitStatus_){
				return;
			}
			foreach(var unit in enemyUnitStatus_){
				UnityEngine.Object.Destroy(unit.gameObject);
			}
			enemyUnitStatus_ = null;
		}
		private void destroyTalkIcons(){
			if(null == TalkIcon){
				return;
			}
			UnityEngine.Object.Destroy(TalkIcon.gameObject);
			TalkIcon = null;
		}

		private void destroyLvView(){
			if(null == lvViews_){
				return;
			}
			foreach(var lvView in lvViews_){
				UnityEngine.Object.Destroy(lvView.gameObject);
			}
			lvViews_ = null;
		}
		private void destroyTalkFeels(){
			if(null == talkFeels_){
				return;
			}
			UnityEngine.Object.Destroy(talkFeels_.gameObject);
			talkFeels_ = null;
		}

		/// <summary>
		/// The end index is clamped to units.Length, and each parallel array is cleared over the
		/// same range. For example, start 0 and end 10 with 5 units clears slots 0 to 4. The
		/// parallel arrays must be at least that long.
		/// </summary>
		private void destroyGroup(int start, int end, GameObject[] units, ref Transform[] targets, ref Renderer[][] renderers, ref Animator[] animators, ref DevilAttributes[] attributes)
		{
			if(null == units) {
				return;
			}
			end = Mathf.Min(units.Length, end);

			for(int index = start; index < end; ++index){
				ObjectUtil.destroyObject(ref units[index]);
			}
			for(int index = start; index < end; ++index){
				targets[index] = null;
				renderers[index] = null;
				animators[index] = null;
				attributes[index] = null;
			}
		}
		/// <summary>
		/// No clamping happens here, so end must not exceed the length of any array passed in. The
		/// objects are destroyed at once, and then the caller's units array is set to null through
		/// ref. Later destroyGroup calls on that array therefore return early.
		/// </summary>
		private void destroyGroupImmediate(int start, int end, ref GameObject[] units, ref Transform[] targets, ref Renderer[][] renderers, ref Animator[] animators, ref DevilAttributes[] attributes)
		{
			if(null == units) {
				return;
			}
			
			for(int index = start; index < end; ++index){
				Object.DestroyImmediate(units[index]);
			}
			units = null;	// not need to destroy all immediately
			for(int index = start; index < end; ++index){
				targets[index] = null;
				renderers[index] = null;
				animators[index] = null;
				attributes[index] = null;
			}
		}

		/// <summary>
		/// Any group type other than Player reads the enemy arrays.
		/// </summary>
		public UnitGeometry getUnitGameObject(ModelDevil unit){
			return getUnitGameObject(unit.Group.Type, unit.Index);
		}

		public UnitGeometry getUnitGameObject(ModelGroup.GroupType type, int index){
			// res is a struct declared without new, so C# requires every field to be assigned in
			// both branches. A new UnitGeometry field must be set here, or this will not compile.
			UnitGeometry res;
			if(ModelGroup.GroupType.Player == type) {
				res.gob_ = playerUnits_[index];
				res.renderers_ = playerRenderers_[index];
				res.posTrans_ = playerPositions_[index];
				res.vpTrans_ = playerVPs_[index];
				res.animator_ = playerAnimators_[index];
				res.attributes_ = playerAttributes_[index];
			} else {
				res.gob_ = enemyUnits_[index];
				res.renderers_ = enemyRenderers_[index];
				res.posTrans_ = enemyPositions_[index];
				res.vpTrans_ = enemyVPs_[index];
				res.animator_ = enemyAnimators_[index];
				res.attributes_ = enemyAttributes_[index];
			}
			return res;
		}
		/// <summary>
		/// Each slot is filled at devil.Index, not in loop order. An Index at or beyond
		/// devils.Length throws, and slots that no devil covers keep default values.
		/// </summary>
		public UnitGeometry[] GetUnitGameObjects(ModelDevil[] devils)
		{
			var res = new UnitGeometry[devils.Length];
			foreach (var devil in devils)
			{
				res[devil.Index] = getUnitGameObject(devil);
			}
			return res;
		}

		public Transform getUnitTransform(ModelDevil unit){
			if(ModelGroup.GroupType.Player == unit.Group.Type) {
				return playerPositions_[unit.Index];
			} else {
				return enemyPositions_[unit.Index];
			}
		}

		/// <summary>
		/// Starting at a random normalized time in the range 0 to 1 keeps units from animating in
		/// lockstep.
		/// </summary>
		public static void playAnimationRandomDelay(Animator animator, string name){
			if(null == animator){
				return;
			}
			animator.Play(name, -1, Random.value);
		}

		/// <summary>
		/// The first animation restarts at a random offset only when trans was inactive and obj is
		/// already active, which means the unit is just becoming visible. An already active trans
		/// leaves the animation running.
		/// </summary>
		private static void activateWithAnimationDelay(Transform trans, GameObject obj, Animator animator){
			var isAct = trans.gameObject.activeSelf;
			trans.gameObject.SetActive(true);
			if(obj.activeSelf && !isAct){
				animator.Play(AnimationNames[0], -1, Random.value);
			}
		}

		/// <summary>
		/// Returns null when the asset does not load or is not a GameObject.
		/// </summary>
		public GameObject createUnit(string name, Transform parent, Quaternion rotation){
			var prefab = TALVORA.Ab.Manager.LoadAsset(name) as GameObject;
			if (null == prefab) {
				return null;
			}
			return createUnit(prefab, parent, rotation);
		}
		/// <summary>
		/// The local position and rotation are set after parenting, so they are relative to parent.
		/// Only the first Animator in the children is set to AlwaysAnimate, which keeps it updating
		/// even when it is off screen.
		/// </summary>
		public GameObject createUnit(GameObject prefab, Transform parent, Quaternion rotation){
			var unit = Instantiate(prefab) as GameObject;
			unit.transform.SetParent(parent);
			unit.transform.localPosition = Vector3.zero;
			unit.transform.localRotation = rotation;
			
			var animator = unit.GetComponentInChildren<Animator>();
			if(animator != null) {
				animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			}
			return unit;
		}

		/// <summary>
		/// Returns an empty EffectSet for an empty name or a failed load. The effect is
		/// instantiated and registered as temporary before the caster check, so a null action.Unit
		/// still leaves it in the scene, with no attributes in the result.
		/// </summary>
		public EffectSet createWorldEffect(string name, Action action)
		{
			EffectSet res;
			res = new EffectSet();

			if(string.IsNullOrEmpty(name)){
				return res;
			}
			var prefab = TALVORA.Ab.Manager.LoadAsset(name) as GameObject;
			if(null == prefab){
				return res;
			}

			var eff = UnityEngine.Object.Instantiate(prefab, mModelRoot) as GameObject;
			addTemporary(eff);

			var attr = eff.GetComponent<EffectAttributes>();

			var device = action.Unit;
			if(null == device){
				return res;
			}
			var unitGeom = getUnitGameObject(device);
			
			eff.transform.localPosition = Vector3.zero;
			// The effect is turned 180 degrees around Y relative to the caster's position
			// rotation. For example, an identity caster rotation gives a yaw of 180.
			eff.transform.rotation = Quaternion.Euler(0, 180, 0) * unitGeom.posTrans_.rotation;
			
			AdjustEffectTrans(attr, unitGeom);

			res.attributes_ = attr;
			return res;
		}
		
		//effects
		public EffectSet createEffect(string name, int target, bool playerGroup, int targetSize = 1)
		{
			var positions = playerGroup ? playerPositions_ : enemyPositions_;
			if (target < 0 || positions.Length <= target)
			{
				return new EffectSet();
			}
			
			return createEffect(name, getUnitGameObject(playerGroup ? ModelGroup.GroupType.Player : ModelGroup.GroupType.Enemy, target), targetSize);
		}
		/// <summary>
		/// A pooled instance from WildCard is reused when available and is reactivated and
		/// reparented. Otherwise the prefab is loaded and instantiated. New instances are
		/// registered as temporary, and pooled ones instead have their timer set to the effect's
		/// duration.
		/// </summary>
		public EffectSet createEffect(string name, UnitGeometry geom, int targetSize = 1)
		{
			GameObject eff = null;
			var cache = Effect.Manager.WildCard.Get(name);
			if(null == cache){
				var prefab = TALVORA.Ab.Manager.LoadAsset(name) as GameObject;
				if(null == prefab){
					return new EffectSet();
				}
				eff = UnityEngine.Object.Instantiate(prefab, mModelRoot) as GameObject;
			}else{
				cache.SetActive(true);
				eff = cache.gameObject;
				eff.transform.SetParent(mModelRoot);
			}

			// The target's local pose is copied into a local pose under mModelRoot.
			eff.transform.localPosition = geom.posTrans_.localPosition;
			eff.transform.localRotation = geom.posTrans_.localRotation;

			SetEffectScale(eff, targetSize, geom.attributes_.radius_);

			var attr = eff.GetComponent<EffectAttributes>();
			var res = new EffectSet(eff.GetComponentInChildren<ParticleSystem>(), attr);
			if(null == cache){
				addTemporary(eff, attr);
			}else{
				cache.Timer.SetDuration(EffectAttributes.getDuration(eff), true);
			}
			if(null != attr){
				// Shake starts only when both its duration and its strength are non-zero.
				if(attr.shakeDuration_ != 0f && attr.shakeStrength_ != 0f){
					viewCamera_.setShake(attr.shakeDuration_, attr.shakeStrength_, attr.hitDelay_);
				}
				AdjustEffectTrans(attr, geom);
				if(attr.trembleStop_ != 0f){
					var shaker = geom.gob_.GetComponent<Shaker>();
					if(null == shaker){
						shaker = geom.gob_.AddComponent<Shaker>();
					}
					// The shaker receives the start time and the length. For example, a start of
					// 0.2 and a stop of 0.8 give Init(0.2, 0.6).
					shaker.Init(attr.trembleStart_, attr.trembleStop_ - attr.trembleStart_);
				}
			}
			return res;
		}

		/// <summary>
		/// Places each configured node of an effect relative to the target. Plain cases copy a
		/// position or rotation once. Tracking cases attach a LinkPosition component once and
		/// re-Init it on each call, so the node keeps following. Entries without a node are
		/// skipped.
		/// </summary>
		private void AdjustEffectTrans(EffectAttributes attr, UnitGeometry geom)
		{
			foreach(var posTypeSet in attr.posTypes_){
				if(null == posTypeSet.node_){
					continue;
				}
				switch(posTypeSet.type_){
				case EffectAttributes.PositionType.WorldCenter:
					posTypeSet.node_.localPosition = new Vector3(0f, 0f, 0f);
					posTypeSet.node_.rotation = geom.posTrans_.rotation;
					break;
				case EffectAttributes.PositionType.TargetRoot:
					// Takes x and z from the camera target but keeps the height of the position
					// root, so the node sits on the unit's ground level.
					var cameraTarget = geom.attributes_.cameraTarget_;
					posTypeSet.node_.position = new Vector3(cameraTarget.position.x,
					                                        geom.posTrans_.position.y,
					                                        cameraTarget.position.z);
					posTypeSet.node_.rotation = geom.posTrans_.rotation;
					break;
				case EffectAttributes.PositionType.TargetChest:
					var chest = DevilAttributes.find(geom.gob_, 2);
					posTypeSet.node_.position = chest.position;
					break;
				case EffectAttributes.PositionType.TargetChestAndTracking:
					var followChest = posTypeSet.node_.gameObject.GetComponent<LinkPosition>();
					if(null == followChest){
						followChest = posTypeSet.node_.gameObject.AddComponent<LinkPosition>();
					}
					var trans = DevilAttributes.find(geom.gob_, 2);
					followChest.Init(trans, posTypeSet.node_);
					break;
				case EffectAttributes.PositionType.TargetHead:
					var eyes = DevilAttributes.find(geom.gob_, 1);
					posTypeSet.node_.position = eyes.position;
					break;
				case EffectAttributes.PositionType.TargetHeadAndTracking:
					var followHead = posTypeSet.node_.gameObject.GetComponent<LinkPosition>();
					if(null == followHead){
						followHead = posTypeSet.node_.gameObject.AddComponent<LinkPosition>();
					}
					var head = DevilAttributes.find(geom.gob_, 1);
					followHead.Init(head, posTypeSet.node_);
					break;
				case EffectAttributes.PositionType.TargetsCenter:
					// This relies on mTargetsCenter having been set before the effect is created.
					posTypeSet.node_.localPosition = this.mTargetsCenter;
					posTypeSet.node_.rotation = Quaternion.Euler(0, 180, 0) * geom.posTrans_.rotation;
					break;
				case EffectAttributes.PositionType.RotateTowardCaster:
					posTypeSet.node_.rotation = geom.posTrans_.rotation;
					break;
				case EffectAttributes.PositionType.TargetCameraTarget:
					var cameraTargetPos = DevilAttributes.find(geom.gob_, 3);
					posTypeSet.node_.position = cameraTargetPos.position;
					break;
				case EffectAttributes.PositionType.TargetCameraTargetAndTracking:
					var followCameraTargetPos = posTypeSet.node_.gameObject.GetComponent<LinkPosition>();
					if (null == followCameraTargetPos)
					{
						followCameraTargetPos = posTypeSet.node_.gameObject.AddComponent<LinkPosition>();
					}
					var head2 = DevilAttributes.find(geom.gob_, 3);
					followCameraTargetPos.Init(head2, posTypeSet.node_);
					break;
				}
			}
		}
		
		/// <summary>
		/// A targetSize of 3 or more scales by 1.5 first, and that is then multiplied by the factor
		/// from the target's radius. For example, a targetSize of 3 with a radius factor of 1.2
		/// gives 1.8. Without EffectAttributes, no scale is applied.
		/// </summary>
		private void SetEffectScale(GameObject effectObj, int targetSize, float targetRadius)
		{
			var effectAttr = effectObj.GetComponent<EffectAttributes>();
			float scale = 1f;
			if(3 <= targetSize){
				scale = 1.5f;
				targetSize -= 3;
			}
			if (effectAttr != null)
			{
				scale *= effectAttr.getScaleFromDevilRadius(targetRadius);
				effectAttr.setScale(scale);
			}
			
			// When the context exists and graphics quality is Normal or lower, the first Light in
			// the effect is switched off.
			if (TALVORA.Common.Singleton<Common.Context>.Instance != null
			    && TALVORA.Common.Singleton<Common.Context>.Instance.GraphicsQuality <= Utility.ShaderSet.GraphicsQualityLevel.Normal)
			{
				var spotLight = effectObj.GetComponentInChildren<Light>();
				if (spotLight != null)
				{
					spotLight.gameObject.SetActive(false);
				}
			}
		}

		private Vector3 getCenterPosition(ModelGroup.GroupType group, float partOppsiteRatio)
		{
			return Vector3.zero;
		}

		// for analyze
		private void updateAnalyze(Action action, bool counter = false)
		{
			var targets = new List<ModelDevil>();
			for(int index = 0; index < action.numTargets_; ++index){
				targets.Add(action.targetEffects_[index].Unit);
			}
			updateAnalyze(targets, action, counter);
		}
		private void updateAnalyze(ModelDevil targetModel, Action action, bool counter = false)
		{
			// Wraps one target in a single-item list so both overloads share the list version.
			var targets = new List<ModelDevil>();
			targets.Add(targetModel);
			updateAnalyze(targets, action, counter);
		}
	}
}
