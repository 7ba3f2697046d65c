/*
 * Handles player input during a battle: the menu buttons (change group, item, talk, speed,
 * withdraw, park info), touch and long-press gestures on the field, and long presses on devils
 * that open a detail scene. The touch handlers only set entries in flags_ and record positions;
 * other code reads them. The class also fits the battle camera to living units, computing a field
 * of view and a group aim point. It starts dramas only after clearing auto mode, double speed,
 * open menus and dialogs, and it chains tutorial analysis scenes one recorded popup kind at a
 * time. Finally, it applies per-turn MP gain and the RIDIA condition's restore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peltevex.Game;
using Peltevex.Common.UI.Dialog;
using Peltevex.Scenes.Battle.UI;
using TALVORA.Touch;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Game.Chat;
using System.Collections;
using Peltevex.Game.Drama;
using Peltevex.Common;
using Peltevex.Http.Drama;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Tutorial;
using Ionic.Zlib;
using Peltevex.Http.Battle;
using Peltevex.Scenes;
using Peltevex.Scenes.Battle.Tutorial;
using System.Text.RegularExpressions;
using Peltevex.Utility;
using UnityEngine.EventSystems;
using Peltevex.Scenes.DevilSimple;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Battle
		{
			using Dialog = Peltevex.Common.UI.Dialog;

			public partial class Control : MonoBehaviour, TALVORA.Scene.IBackKey
			{
				/// <summary>
				/// These are indices into flags_, not bit masks. onTouchDown and onClickedDevil set
				/// index 2; the press handlers set index 8, and onPressedUp clears it.
				/// </summary>
				private const int FLAG_START_TOUCH = 2;
				private const int FLAG_START_PRESS = 8;

				private void OnClickPark()
				{
					// The tap is ignored unless the model reports a park, so the gimmick
					// description only opens in park battles.
					if (model_.IsPark == false)
					{
						return;
					}

					// The close button gets an empty handler. Dismissal goes through the selection
					// callback, which clears gimmickDialog_ so the field tracks whether the dialog
					// is open.
					var closeButton = Dialog.Button.Close;
					closeButton.onClick = () => { };
					gimmickDialog_ = new Dialog.Control(null, model_.ParkGimmickDesc, null, select =>
					{
						this.gimmickDialog_ = null;
					}, Size.Auto, closeButton);
				}

				private void onClickChange()
				{
					if (false == this.IsValidMenuBtnTap()) {
						return;
					}

					// Gatekeeper battles refuse the change with an OK dialog before auto mode is
					// even checked.
					if (this.gameManager_.IsGateKeeper)
					{
						new Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_invalid_escape_btn_tap_gk"), null, null, Size.S, Dialog.Button.Ok);
						return;
					}

					// While auto mode is on the tap does nothing. Only on confirmation does the
					// pending command become a Change with an empty name; the change button is
					// then disabled so the change cannot be queued twice.
					if (AutoMode.Enable == false) {
						UI.Base<UI.ChangeDialog, Scene, ModelGroup, Action<bool>>.Create(null, scene_, model_.GetNextGroup(), (isOk) =>
							{
								if (isOk) {
									action_.command_.Type = Peltevex.Game.Battle.CommandType.Change;
									action_.command_.Name = string.Empty;
									viewUi_.Menu.SetChangeEnable(false);
									viewUi_.CloseSummonerMenu(false);
								}
							});
					}
				}

				private void onClickItem()
				{
					if (false == this.IsValidMenuBtnTap()) {
						return;
					}

					// Opens the item scene over the battle with the model's battle item data.
					scene_.OnAddScene("BattleItem", model_.BattleItem);
				}

				private void onClickTalk()
				{
					// Clears the command name first so a previously chosen name does not carry
					// into the talk command.
					action_.command_.Name = string.Empty;
					this.GotoTalk();

					this.viewUi_.CloseSummonerMenu(false);
				}

				private void OnClickSituation()
				{
					viewUi_.ShowSituation();
				}

				public void onClickSpeed ()
				{
					// Each guard returns before the sound plays: sub buttons disabled, auto/speed
					// lock (shows the lock message), then the talk tutorial (shows a warning).
					if (gameManager_.IsEnableSubButton == false){
						return;
					}

					if (isAutoAndSpeedLock_){
						Common.Context.DispLockMsg();
						return;
					}

					if (this.IsTutorialTalk){
						//チュートリアル中
						//操作を行わせない
						BattleCommon.TutorialWarning();
						return;
					}

					this.gameManager_.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_AUTO_DEC);

					// Both branches save the resulting speed as an int preference so it persists.
					// The tutorial-auto branch uses the view's separate tutorial speed cycle.
					if (this.IsTutorialAuto == false) {
						var speed = viewUi_.ChangeSpeed();
						Common.Static.setPrefInt (Common.Static.PrefKey.BattleSpeed, (int)speed);
					}
					else {
						var speed = viewUi_.ChangeSpped_Tutorial ();
						Common.Static.setPrefInt (Common.Static.PrefKey.BattleSpeed, (int)speed);
					}
				}

				private void OnClickTalkAuto()
				{
					UI.AutoTalk.Scene.Create(new UI.AutoTalk.Argument());
				}

				private void onClickWithdraw()
				{
					// Passes false to the tap check, whereas the other menu buttons use the
					// default argument.
					if (this.IsValidMenuBtnTap(false) == false) {
						return;
					}

					// Battle type 1 splits into social and non-social cases. Other types show the
					// generic caution unless the battle is a tutorial, where the tap does nothing.
					// Every callback clears drawDiaog_ first; -1 then returns, 1 confirms, and any
					// other value only closes the summoner menu.
					if (model_.BattleType == 1) {
						if (model_.IsSocial) {
							drawDiaog_ = new Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_gd_social_withdraw_caution"), null, selected =>
							{
								this.drawDiaog_ = null;
								if (selected == -1)
								{
									return;
								}
								
								if (selected == 1)
								{
									// Confirming records a withdraw result and moves the state
									// machine to the lose result. isWithdraw_ marks that the loss
									// came from withdrawing.
									model_.Result = Model.BattleResult.WITHDRAW;
									mode_.set(State.ResultLose);

									isWithdraw_ = true;

									viewUi_.CloseSummonerMenu(false);
								}
								else
								{
									viewUi_.CloseSummonerMenu(false);
								}
							}, Size.Auto, Button.OkCancel);
						}
						else{
						// Withdrawing needs enough dungeon action points. With a cost of 3,
						// holding 5 points gives the OK/Cancel caution showing the cost. Holding 2
						// points gives an OK-only notice, and no withdraw happens.
						if (model_.DungeonActionPoint >= Common.Context.consts.dungeon_withdraw_cost)
						{
							drawDiaog_ = new Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_dungeon_withdraw_caution", Common.Context.consts.dungeon_withdraw_cost), null, selected =>
							{
								this.drawDiaog_ = null;
								if (selected == -1)
								{
									return;
								}
								
								if (selected == 1)
								{
									model_.Result = Model.BattleResult.WITHDRAW;
									mode_.set(State.ResultLose);
									
									isWithdraw_ = true;

									viewUi_.CloseSummonerMenu(false);
								}
								else
								{
									viewUi_.CloseSummonerMenu(false);
								}
							}, Size.Auto, Button.OkCancel);
						}
						else
						{
							// This dialog never sets a result; any non -1 selection only closes
							// the summoner menu.
							drawDiaog_ = new Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_dungeon_withdraw_not_enough_caution") , null, selected =>
							{
								this.drawDiaog_ = null;
								if (selected == -1)
								{
									return;
								}
								
								viewUi_.CloseSummonerMenu(false);
							}, Size.Auto, Button.Ok);
						}
						}
					}else if (!model_.IsTutorial)
					{
						drawDiaog_ = new Dialog.Control(null, TALVORA.Text.Manager.GetText("battle_withdraw_caution"), null, selected =>
						{
							this.drawDiaog_ = null;
							if (selected == -1)
							{
								return;
							}
							
							if (selected == 1)
							{
								model_.Result = Model.BattleResult.WITHDRAW;
								mode_.set(State.ResultLose);

								isWithdraw_ = true;

								viewUi_.CloseSummonerMenu(false);
							}
							else
							{
								viewUi_.CloseSummonerMenu(false);
							}
						}, Size.Auto, Button.OkCancel);
					}
				}

				void onPressedDevil(ModelDevil devil){

					//ドラマ演出が走っている場合は何もしない
					if (ViewOnDrama.GetInstance() != null)
					{
						return;
					}
					if (mode_.isState(State.BattleStart) || mode_.isState(State.WaveStart)) {
						return;
					}

					bool isFakeMode = false;
					//プレイヤーが長押しされたら状態異常アイコン非表示フラグをたてる
					if (devil.IsPlayer == true) {
						devil.Data.anlz = -1;
					} else {
						if (gameManager_.IsAlzFakeMode) {
							isFakeMode = true;
						}
						devil.Data.anlz = devil.Analyze.attr;
					}
					// The detail scene gets a fresh SCDevil filled by copyTo, with anlz already
					// set.
					var data = new Peltevex.Http.Devil.SCDevil ();
					devil.Data.copyTo (data);
					scene_.OnAddScene ("DevilSimple", new DevilSimple.Argument (data, true, isFakeMode, devil.FakeAnalyze));
					
				}

				private void onClickedDevil(ModelDevil devil) {

					// A devil tap records the target and raises the same touch-start flag a global
					// tap raises.
					target_ = devil;
					flags_[FLAG_START_TOUCH] = true;
				}

				private void onTouchDown(Info info) {

					// Global taps are dropped while overlays are up, so touches on them do not
					// reach the battle field.
					if (this.IsEnableGrobalTap() == false) {
						return;
					}

					flags_[FLAG_START_TOUCH] = true;
					touchPosition_ = info.CurrentPosition;
				}

				private void onPressedDown(Info info) {

					if (this.IsEnableGrobalTap() == false) {
						return;
					}

					flags_[FLAG_START_PRESS] = true;
					pressedStartPosition_ = info.CurrentPosition;
				}

				private void onPressedUp(Info info) {
					// Release clears the press flag and timer without checking tap availability. A
					// press that began before an overlay opened still ends.
					flags_[FLAG_START_PRESS] = false;
					pressedTimer_ = 0f;
				}

				private void onPressedStationary(Info info) {

					if (this.IsEnableGrobalTap() == false) {
						return;
					}

					flags_[FLAG_START_PRESS] = true;
					// Stationary and move events update only the current position. The start
					// position stays as recorded in onPressedDown, so movement can be measured
					// against it.
					pressedCurrentPosition_ = info.CurrentPosition;
				}

				private void onPressedMove(Info info) {

					if (this.IsEnableGrobalTap() == false) {
						return;
					}

					flags_[FLAG_START_PRESS] = true;
					pressedCurrentPosition_ = info.CurrentPosition;
				}

				private bool IsEnableGrobalTap() {

					// Returns false while any required UI piece is still null, and while the
					// situation view, the menu wall or chat is open.
					if (this.viewUi_ == null) {
						return false;
					}
					if (this.viewUi_.SituationView == null) {
						return false;
					}
					if (this.viewUi_.Menu == null) {
						return false;
					}

					if (this.viewUi_.SituationView.IsShow) {
						return false;
					}
					if (this.viewUi_.Menu.IsWallShow) {
						return false;
					}
					if (Peltevex.Game.Chat.Control.IsChatOpen()) {
						return false;
					}

					return true;
				}

				private void destroyEnemies(int restHp) {
					for (int i = 0 ; i < model_.EnemyGroup.Length ; ++i) {
						// Dead enemies are skipped so they are not revived. The incHP amount sets
						// HP to exactly restHp: HP 120 with restHp 1 gives incHP(-119), leaving 1.
						if (model_.EnemyGroup[i].IsDead()) {
							continue;
						}
						model_.EnemyGroup[i].incHP(-model_.EnemyGroup[i].HP + restHp, true);
					}
				}

				private void destroyParty(int restHp) {
					model_.destroyParty(restHp);
				}

				private void ResetParty() {
					// Every group in PlayerGroups is reset. View condition effects are removed
					// before the model clears its conditions. HP and MP are raised to max by
					// adding the difference, then conditions are restored and skill counts reset.
					// Only the current PlayerGroup is marked alive in the 3D view.
					foreach (var group in model_.PlayerGroups) {
						foreach (var devil in group) {
							view3D_.RemoveConditionEffects(devil);
							devil.clearConditions();
							devil.clearBuffDebuff();
							devil.incHP(devil.HPMax - devil.HP, false);
							devil.incMP(devil.MPMax - devil.MP);
							devil.RestoreConditions();
							devil.InitSkillUseCount();
						}
						group.Summoner.ClearUseCnt();
					}
					foreach (var devil in model_.PlayerGroup) {
						view3D_.setAlive(devil);
					}
					// Re-applies the change button state from the model after the reset.
					viewUi_.Menu.SetChangeEnable(model_.EnableChangeGroup);
				}

				private void OnDamagePopupCreate(GameObject go, ModelDevil target, HitPopup.Type type, bool isPhy)
				{
					// Outside tutorials, when other-analyze is on, the context of each popup is
					// stored under its popup type. A later popup of the same type overwrites the
					// earlier one. A null unit or target is stored as GroupType.None.
					if (model_.BattleType != (int)Battle.BATTLE_TYPE.TUTORIAL)
					{
						if (isOtherAnalyzeExists_)
						{
							ModelDevil unit = action_.Unit;

							var unitgroup = unit != null ? unit.Group.Type : ModelGroup.GroupType.None;
							var targetgroup = target != null ? target.Group.Type : ModelGroup.GroupType.None;
							bool attrRepelFlag = false;
							// Repel/drain availability is checked on the side that received the
							// hit.
							if (targetgroup ==  ModelGroup.GroupType.Player)
							{
							    attrRepelFlag = conditionalManager_.CheckSPWithPlayer((int)Conditional.Base.SkillType.UseRepel) || conditionalManager_.CheckSPWithPlayer((int)Conditional.Base.SkillType.UseDrain);
							}
							else
							{
							    attrRepelFlag = conditionalManager_.CheckSPWithEnemy((int)Conditional.Base.SkillType.UseRepel) || conditionalManager_.CheckSPWithEnemy((int)Conditional.Base.SkillType.UseDrain);
							}

							dictTutorialAnalyze_[type] = new TutorialDevilAnalyzeType
							{
								IsPhy = isPhy,
								Unit = unitgroup,
								Target = targetgroup,
								IsAttrRepel = attrRepelFlag,
							};
						}
					}else if(model_.Wave == 2 && model_.ActionNum == 1 && gameManager_.Wave.Turn == 1)
					{
						go.tag = "tutorial_tgt_node_3";
						var receiver = go.GetComponent<EventReceiverSet>();
						if (receiver != null)
						{
							DramPlayProcess();
							receiver.OnEvent = _ =>
							{
								gameManager_.SetPause(true);
								DramaCreateWithBlur(Common.Static.TutorialPrefix + "006", UnPause);
							};
						}
					}
				}

				private void DamagePopupListner()
				{
					// Tutorial-only path for the same wave, action and turn, which goes through a
					// short delay instead of the popup's event.
					if (model_.BattleType != (int)Battle.BATTLE_TYPE.TUTORIAL)
					{
						return;
					}
					if (model_.Wave == 2 && model_.ActionNum == 1 && gameManager_.Wave.Turn == 1)
					{ 
						StartCoroutine(DelayTutorialPopupDamage());
					}
				}

				private IEnumerator DelayTutorialPopupDamage()
				{
				    // Waits about 0.1 seconds of scaled frame time before pausing; at 60 fps that
				    // is about 6 frames.
				    var time = 0f;
				    while (time < 0.1f)
				    {
				        time += Time.deltaTime;
				        yield return null;
				    }
				    
				    gameManager_.SetPause(true);
					DramaCreateWithBlur(Common.Static.TutorialPrefix + "006", UnPause);
				}

				private void UnPause(bool is_skip)
				{
					// Drama end callback: it unpauses whether or not the drama was skipped.
					gameManager_.SetPause(false);
				}

				private ModelDevil GetTalkTargetDevil()
				{
					if (model_.TalkTarget == null)
					{
						return null;
					}

					// Returns the first enemy whose Uniq matches talk_tgt and that is neither dead
					// nor dead-once. Skipped matches keep the loop running, and the result is null
					// when none qualifies.
					foreach (var enemy in model_.EnemyGroup)
					{
						if (model_.TalkTarget.talk_tgt == enemy.Uniq){
							if (enemy.IsDead()){
								//talk対象が倒れていたら対象から外す
								continue;
							}
							if (enemy.IsDeadOnce()){
								//復活チェックを行っているので除外
								continue;
							}
							return enemy;
						}
					}
					return null;
				}

				//ActionEffectにて生存デビルのカウントがずれて行くので
				//アクション後に生存リストを再度構築するようにした
				public void UpdateLivingList()
				{
					gameManager_.PlayerData.UpdateLivingList();
					gameManager_.EnemyData.UpdateLivingList();
				}

				/// <summary>
				/// Returns a vertical field of view in degrees. getMaxFovy accumulates a half-angle
				/// in radians, and modifier turns it into a full angle and clamps it. For example,
				/// 0.35 rad becomes 20.05°, doubles to 40.1°, and is capped to 35 if fovMaxLimit is
				/// 35. A missing group or transform returns a fixed 50 without the clamp.
				/// </summary>
				float getFovyForAliveUnit(Transform trns, CameraAnimation.FitTarget target, float aspect, float fovMaxLimit) {

					float fovy = 0f;
					Func<float, float> modifier = (rad) => {
						float degree = rad * Mathf.Rad2Deg;
						return Mathf.Min(degree * 2f, fovMaxLimit);
					};

					if (target == CameraAnimation.FitTarget.ENEMY_ALL || target == CameraAnimation.FitTarget.PARTY_ALL) {

						ModelGroup group = null;
						List<ObscuredInt> livingList = null;
						if (target == CameraAnimation.FitTarget.ENEMY_ALL) {
							group = model_.EnemyGroup;
							livingList = gameManager_.EnemyData.LivingList;
						} else if (target == CameraAnimation.FitTarget.PARTY_ALL) {
							group = model_.PlayerGroup;
							livingList = gameManager_.PlayerData.LivingList;
						}

						if (group == null) {
							return 50f;
						}

						foreach (var devil in group) {
							// Only devils whose Index is in the side's living list widen the view.
							if (livingList.Contains(devil.Index))
							{
								fovy = getMaxFovy(trns, devil, aspect, fovy);
							}
						}

						return modifier(fovy);
					}
					else if (target == CameraAnimation.FitTarget.ENEMY_TARGET) {

						Transform      trnsEnemy = null;
						DevilAttributes attrEnemy;
						getCurrentEnemy(out trnsEnemy, out attrEnemy);
						if (trnsEnemy == null) {
							return 50f;
						}

						fovy = getMaxFovy(trns, trnsEnemy, attrEnemy, aspect, fovy);

						return modifier(fovy);
					}
					else if (target == CameraAnimation.FitTarget.PARTY_TARGET) {

						Transform      trnsPlayer = null;
						DevilAttributes attrPlayer;
						getCurrentPlayer(out trnsPlayer, out attrPlayer);
						if (trnsPlayer == null) {
							return 50f;
						}

						fovy = getMaxFovy(trns, trnsPlayer, attrPlayer, aspect, fovy);

						return modifier(fovy);
					}
					else if (target == CameraAnimation.FitTarget.BOTH_TARGETS) {

						// Gathers the enemy target, then the player target. A null side is
						// skipped, so the other side is still fitted.
						Transform[]      trnsUnit = new Transform[2];
						DevilAttributes[] attrUnit = new DevilAttributes[2];
						getCurrentEnemy(out trnsUnit[0], out attrUnit[0]);
						getCurrentPlayer(out trnsUnit[1], out attrUnit[1]);

						for (int i = 0; i < 2; i++) {

							if (trnsUnit[i] == null) {
								continue;
							}

							fovy = getMaxFovy(trns, trnsUnit[i], attrUnit[i], aspect, fovy);
						}

						return modifier(fovy);
					}
					// An unmatched target leaves fovy at 0, so the result is 0 for a non-negative
					// limit.
					return modifier(fovy);
				}

				void getCurrentPlayer(out Transform trn, out DevilAttributes att) {

					view3D_.viewCameara.getTargetPlayer(out trn, out att);
				}

				void getCurrentEnemy(out Transform trn, out DevilAttributes att) {
					
					view3D_.viewCameara.getTargetEnemy(out trn, out att);
				}

				float getMaxFovy(Transform trns, ModelDevil devil, float aspect, float currentMax) {

					View.UnitGeometry geom = view3D_.getUnitGameObject(devil);
					return getMaxFovy(trns, geom.posTrans_, geom.attributes_, aspect, currentMax);
				}

				/// <summary>
				/// Fits a sphere around the unit in camera space and returns the larger of
				/// currentMax and the sphere's horizontal half-angle. A sphere not fully in front
				/// of the camera (z below radius) leaves currentMax unchanged. For example,
				/// pt=(2,1,10), radius 1, aspect 2 gives x extents 1.5 and 0.5 and depths 11 and 9;
				/// the largest is atan2(1.5, 9) ≈ 0.165 rad. pt.y is not used.
				/// </summary>
				float getMaxFovy(Transform trns, Transform unitTrns, DevilAttributes att, float aspect, float currentMax) {

					float currentFovy      = currentMax;

					Vector3 pt;
					float   radius;

					if (att != null) {
						radius = att.radius_;
						pt     = att.cameraTarget_.position;
					}
					else {
						// Without attributes, the Normal size radius is used and the centre is
						// lifted by that radius above the unit's position.
						radius = Const.BsRadius[(int)Const.BattleSizeType.Normal];
						pt     = unitTrns.position;
						pt.y += radius;
					}

					pt = trns.InverseTransformPoint(pt);

					if (pt.z < radius) {
						return currentFovy;
					}

					for (int j = 0; j < 2 ; ++j) {

						// Dividing by aspect turns a horizontal extent into the equivalent
						// vertical extent, so the fit is expressed as a vertical field of view.
						float dist = (j == 0 ? pt.x + radius : pt.x - radius) / aspect;

						if (dist < 0f) {
							dist *= -1f;
						}

						for (int k = 0; k < 2; ++k) {

							float depth = (k == 0 ? pt.z + radius : pt.z - radius);

							float nextFovy = Mathf.Abs(Mathf.Atan2(dist, depth));
							if (nextFovy > currentFovy) {
								currentFovy = nextFovy;
							}
						}
					}

					return currentFovy;
				}

				/// <summary>
				/// 敵デビル位置と回転角度を集約したTransformParam を返す。
				/// 4体の平均位置と回転
				/// </summary>
				/// <param name="param">Parameter.</param>
				void setEnemyCenter(ref CameraManager.TransformParam param, Transform cameraTransform) {
					this.setGroupCenter(ref param, model_.EnemyGroup, cameraTransform);
				}

				/// <summary>
				/// 味方デビル位置と回転角度を集約したTransformParam を返す。
				/// 4体の平均位置と回転
				/// </summary>
				/// <param name="param">Parameter.</param>
				void setPartyCenter(ref CameraManager.TransformParam param, Transform cameraTransform) {
					this.setGroupCenter(ref param, model_.PlayerGroup, cameraTransform);
				}

				/// <summary>
				///　グループに対して　4体の平均位置と回転
				/// </summary>
				void setGroupCenter(ref CameraManager.TransformParam param, ModelGroup devils, Transform cameraTransform) {

					// param is passed by ref and accumulates below, so both fields must start at
					// zero.
					param.position      = Vector3.zero;
					param.eulerAngles   = Vector3.zero;

					int num = 0;                       //カウンタ

					Vector3 posMin = new Vector3();    //位置の最小値
					Vector3 posMax = new Vector3();    //　　　最大値

					// Bounds for both sides are taken in the local frame of the first player
					// position's parent, then converted back to world.
					var spotlightPos = view3D_.playerPositions_[0].parent;

					List<ObscuredInt> livingList = null;
					if (devils.Type == ModelGroup.GroupType.Enemy) {
						livingList = gameManager_.EnemyData.LivingList;
					} else {
						livingList = gameManager_.PlayerData.LivingList;
					}

					foreach (var devil in devils) {
						
						if (livingList.Contains(devil.Index)) {
						
							//ダメージ表示位置と回転
							View.UnitGeometry     geom  = view3D_.getUnitGameObject(devil);
							Transform trnsDevil = view3D_.getUnitTransform(devil);
							//ダメージ表示位置の取得
							Vector3 attPos;
							DevilAttributes att = geom.attributes_;
							if (att != null) {
								attPos = att.cameraTarget_.position;
							}
							else {
								attPos = trnsDevil.position;
								attPos.y += Const.BsRadius[(int)Const.BattleSizeType.Normal];
							}
							//スポットライトのローカル座標
							attPos = spotlightPos.worldToLocalMatrix.MultiplyPoint3x4(attPos);

							// The first living devil seeds the min, the max and the position;
							// later devils only widen the box. The centre is the box midpoint, not
							// the mean of positions.
							if (num == 0) {
								posMin = posMax = param.position = attPos;
							}
							else {
								if (attPos.x < posMin.x) {
									posMin.x= attPos.x;
								}
								if (attPos.x > posMax.x) {
									posMax.x= attPos.x;
								}
								if (attPos.y < posMin.y) {
									posMin.y = attPos.y;
								}
								if (attPos.y > posMax.y) {
									posMax.y = attPos.y;
								}
								if (attPos.z < posMin.z) {
									posMin.z = attPos.z;
								}
								if (attPos.z > posMax.z) {
									posMax.z = attPos.z;
								}
							}
							num += 1;
							param.eulerAngles += trnsDevil.eulerAngles;
						}
					}

					// With one living devil the position is that devil's point, and the angles are
					// already its rotation. With none, the position is the frame origin in world
					// space and the angles stay zero.
					if (num <= 1) {
						
						//１体なら位置は動かさない
						param.position      = spotlightPos.localToWorldMatrix.MultiplyPoint3x4(param.position);
					}
					else {

						posMin = spotlightPos.localToWorldMatrix.MultiplyPoint3x4(posMin);
						posMax = spotlightPos.localToWorldMatrix.MultiplyPoint3x4(posMax);
						param.position = (posMin + posMax) / 2f;

						param.eulerAngles /= (float)num;

						//左右揃えたい
						if (cameraTransform != null) {

							cameraTransform.LookAt(param.position);

							//カメラの左右に来る位置を探す
							float minX, maxX;
							// minX and maxX start at 0, so only devils left or right of the
							// camera's centre line replace the bounds. If all devils sit on one
							// side, the other bound keeps the box corner computed above.
							minX = maxX = 0f;
							foreach (var devil in devils) {
						
								if (livingList.Contains(devil.Index)) {
						
									//ダメージ表示位置と回転
									View.UnitGeometry     geom  = view3D_.getUnitGameObject(devil);
									Transform trnsDevil = view3D_.getUnitTransform(devil);

									//ダメージ表示位置の取得
									Vector3 attPos;
									float   radius;
									DevilAttributes att = geom.attributes_;
									if (att != null) {
										radius = att.radius_;
										attPos = att.cameraTarget_.position;
									}
									else {
										radius = Const.BsRadius[(int)Const.BattleSizeType.Normal];
										attPos = trnsDevil.position;
										attPos.y += radius;
									}

									//カメラのローカル座標
									Vector3 pt = cameraTransform.worldToLocalMatrix.MultiplyPoint3x4(attPos);

									if (pt.x < minX) {
										minX   = pt.x;

										//左側手前にあるか
										Vector3 v = Vector3.Cross((attPos - cameraTransform.position).normalized, Vector3.up);

										posMin = attPos + v * radius;
									}
									if (pt.x > maxX) {
										maxX   = pt.x;

										//右側手前にあるか
										Vector3 v = Vector3.Cross((attPos - cameraTransform.position).normalized, Vector3.up);

										posMax = attPos - v * radius;
									}
								}
							}

							// The two edge directions are taken at the centre's height and
							// averaged, then scaled by the camera-to-centre distance. Since the
							// average of two unit vectors is shorter than 1, the new aim point
							// lies between the edges and slightly nearer than before.
							Vector3 d1 = (new Vector3(posMin.x, param.position.y, posMin.z) - cameraTransform.position).normalized;
							Vector3 d2 = (new Vector3(posMax.x, param.position.y, posMax.z) - cameraTransform.position).normalized;

							param.position = (d1 + d2) * 0.5f * (param.position - cameraTransform.position).magnitude + cameraTransform.position;
						}
					}
				}

				private ViewOnDrama DramaCreateWithBlur(
					string path,
					Action<bool> endAction = null,
					Action<string> tapAction = null,
					Action<string[]> eventAction = null,
					bool is_black_bg = false)
				{
					// Both overloads create the drama on the overlay layer, route actor changes to
					// the blur, and then run DramPlayProcess before returning. The second overload
					// takes in-game tutorial data and a suffix instead of a path.
					var drama = ViewOnDrama.Create(
						path,
						endAction,
						tapAction,
						eventAction,
						is_black_bg,
						TALVORA.uGUI.Layer.Overlay,
						false);
					drama.OnActorChange = OnActorChange;
					DramPlayProcess();
					return drama;
				}

				private ViewOnDrama DramaCreateWithBlur(
					SCInGameTutorial igt,
					string suffix,
					Action<bool> endAction = null,
					Action<string> tapAction = null,
					Action<string[]> eventAction = null,
					bool is_black_bg = false)
				{
					var drama = ViewOnDrama.Create(
						igt,
						suffix,
						endAction,
						tapAction,
						eventAction,
						is_black_bg,
						TALVORA.uGUI.Layer.Overlay,
						false);
					drama.OnActorChange = OnActorChange;
					DramPlayProcess();
					return drama;
				}


				/// <summary>
				/// 夢レクション進行前処理
				/// </summary>
				public void DramPlayProcess()
				{
					//自動戦闘解除
					if (AutoMode.Enable)
					{
						AIAutoDisable();
					}
					//倍速解除
					if (IsTutorialAuto == false && gameManager_.Speed != Const.GameSpeed.Normal)
					{
						viewUi_.ChangeSpeed(Const.GameSpeed.Normal);
					}
					//SPゲージ長押し解除
					if (viewUi_.SituationView.IsShow)
					{
						viewUi_.HideSituation(false);
					}
					//味方デビルをメニューの長押しの解除
					viewUi_.Summoner.ForceCloseMenu();
					//チュートリアル演出中はサマリー出せないように
					if (model_.IsTutorial)
					{
						//チュートリアル演出中はサマリー出せないように
						BattleCommon.RemoveOtherScene(scene_);
					}
					RemoveAllDialog();
				}

				private void OnActorChange(bool val)
				{
					// The blur follows the actor-change flag.
					viewUi_.SetBlur(val);
				}

				//helper命令の自動による指示
				private void SelectHelperCommand(bool isForce = false)
				{
						// Lets the AI choose the helper's command unless the coop tutorial is
						// registered; isForce overrides that check.
						if (BattleCommon.Singleton<Tutorial.Manager>.Instance.GetTutorial(Tutorial.Coop.TutorialId()) == null || isForce) {
							AutoMode.SelectAIAuto(model_, action_);
						}
				}

				/// <summary>
				/// 初回場踏破敵用解説チュートリアル を監理に登録して始める。
				/// 登録実行後にfinishActionを実行する
				/// </summary>
				/// <param name="finishAction">Finish action.</param>
				private bool DoTutorialDevilAnalyzeOther<T>(System.Action finishAction) where T : OtherAnalyze, new()
				{
					// When the special tutorial is created, its finish chains back into
					// TutorialDevilAnalyzeOther so the remaining recorded kinds play in turn.
					// finishAction runs only when no further scene starts. A false return lets the
					// caller try the next kind.
					T newAction = BattleCommon.Singleton<Tutorial.Manager>.Instance.CreateSpecial<T>(this, model_);
					if (newAction != null)
					{
						newAction.FinishAction = () =>
						{
							if (!TutorialDevilAnalyzeOther(finishAction))
							{
								if (finishAction != null)
								{
									finishAction();
								}
							}
						};
						return true;
					}
					return false;
				}


				/// <summary>
				/// 味方の初回場踏破敵モード
				/// </summary>
				/// <param name="finishAction">Finish action.</param>
				private bool TutorialDevilAnalyzeOther(System.Action finishAction = null)
				{
					// Recorded types are checked in a fixed order: Invalid, Absorb, Mirror, Miss.
					// Each found entry is removed before its scene is tried, so it is consumed
					// even if nothing starts. For example, with Invalid and Miss recorded, the
					// first call starts Invalid, its finish starts Miss, and the next finish finds
					// nothing and runs finishAction.
					if (isOtherAnalyzeExists_ == false) {
						return false;
					}

					TutorialDevilAnalyzeType analize;

					//ダメージ無効
					if (dictTutorialAnalyze_.TryGetValue(HitPopup.Type.Invalid, out analize))
					{
						dictTutorialAnalyze_.Remove(HitPopup.Type.Invalid);
						//物理の場合
						if (analize.IsPlayablePhy){
							if (DoTutorialDevilAnalyzeOther<OtherAnalyzePhysInvalid>(finishAction))
							{
								return true;
							}
						}else
						{
							if (DoTutorialDevilAnalyzeOther<OtherAnalyzeAVoid>(finishAction))
							{
								return true;
							}
						}
					}
					
					
					//ダメージ吸収
					if (dictTutorialAnalyze_.TryGetValue(HitPopup.Type.Absorb, out analize))
					{
						dictTutorialAnalyze_.Remove(HitPopup.Type.Absorb);
						//物理の場合
						if (analize.IsPlayablePhy){
							if (DoTutorialDevilAnalyzeOther<OtherAnalyzePhysInvalid>(finishAction))
							{
								return true;
							}
						}else
						{
							if (DoTutorialDevilAnalyzeOther<OtherAnalyzeDrain>(finishAction))
							{
								return true;
							}
						}
					}
					
					//ダメージ反射
					if (dictTutorialAnalyze_.TryGetValue(HitPopup.Type.Mirror, out analize))
					{
						dictTutorialAnalyze_.Remove(HitPopup.Type.Mirror);
						//物理の場合
						if (analize.IsPlayablePhy){
							if (DoTutorialDevilAnalyzeOther<OtherAnalyzePhysInvalid>(finishAction))
							{
								return true;
							}
						}else
						{
							// Non-physical mirror hits are shown only when repel/drain use was
							// recorded for that popup.
							if (analize.IsAttrRepel)
							{
								if (DoTutorialDevilAnalyzeOther<OtherAnalyzeRepel>(finishAction))
								{
									return true;
								}
							}
						}
					}
									
					//回避
					if (dictTutorialAnalyze_.TryGetValue(HitPopup.Type.Miss, out analize))
					{
						dictTutorialAnalyze_.Remove(HitPopup.Type.Miss);
						if (analize.IsPlayableMiss)
						{
							if (DoTutorialDevilAnalyzeOther<OtherAnalyzeMiss>(finishAction))
							{
								return true;
							}
						}
					}
					return false;
				}

				public bool IsExistRareDevil()
				{
					return model_.EnemyGroup.IsExistRareDevil();
				}

				///<summary>
				///状態異常リディアの再生成
				///</summary>
				private bool TurnRestore(ModelDevil devil)
				{
					// The return value says whether a RIDIA restore action was prepared; MP gain
					// happens either way.
					bool isActiveSkill = false;
					
					//状態異常リディアの再生成
					if (devil.Conditions.hasType((int)Const.CONDITION.RIDIA))
					{
						// Resets action_ and fills it as a Restore with the computed heal and no
						// MP. The RIDIA heal skill is attached only so its effects can play.
						var heal = DevilCalc.Ridea(devil);
						action_.reset(false);
						action_.unitEffect_.result_   = Peltevex.Game.Battle.ActionResultType.Restore;
						action_.unitEffect_.hp_       = heal;
						action_.unitEffect_.mp_       = 0;
						
						//スキル情報参照(演出を含めたパラメータを格納するため必要な情報)
						var redia_normal = Peltevex.Common.Context.FindDevilSkill(BattleCommon.Singleton<GameManager>.Instance.BattleBD.consts.redia_heal_id);

						//スキルの効果は変更せず効果演出だけ制限する
						SCObsBD activeInLight = new SCObsBD();
						activeInLight.CopyFrom(redia_normal);
						// In light mode, invoke and world effects are blanked on the CopyFrom
						// result. Damaging skills keep only the normal hit effect, others none;
						// the skill's values are untouched.
						if (GameManager.IsLightMode && activeInLight.active != null)
						{
							SCObsActive ActiveLight = activeInLight.active;
							ActiveLight.invoke_effect = string.Empty;
							ActiveLight.world_effect = string.Empty;
							if (ActiveLight.IsDamage())
							{
								ActiveLight.hit_effect = Peltevex.Game.Battle.Effect.HitPath[(int) Peltevex.Game.Battle.Effect.Hit.Normal];
							}
							else
							{
								ActiveLight.hit_effect = string.Empty;
							}
						}
						action_.command_.SetSkill(activeInLight, devil);
						 
						ActionEffect.CalcBeforeAction(action_, devil);
						// The before-action process built from this action is stored in process_.
						process_ = view3D_.CreateBeforeAction(action_, viewUi_, null, program_);
						isActiveSkill = true;
						
					}
					
					//ターン経過時の自動回復
					if (devil.IsPlayer)
					{
						float restore;
						// Player MP gain is the base, plus the rounded-up summoner value when the
						// argument-12 lookup succeeds, plus passive and summed recovery, and it is
						// shown in the popup. For example, base 10, restore 2.3 rounded up to 3,
						// passive 1 and summation 2 give 16.
						int add = (int)Const.TurnRestoreMP;
						if (model_.PlayerGroup.Summoner.tryGetSummationParam1RandomByParam2(out restore, 12))
						{
							add += Number.roundUp(restore);
						}
						add += SkillPassive.MPRecoveryInc(devil);
						add += devil.getSummationMPRecovery();
						devil.incMP(add);
						viewUi_.MPPopup.Show(add);
					}
					else
					{
						// Enemies get the same gain without the summoner bonus and without a
						// popup.
						int add = (int)Const.TurnRestoreMP;
						add += SkillPassive.MPRecoveryInc(devil);
						add += devil.getSummationMPRecovery();
						devil.incMP(add);
					}
					return isActiveSkill;
				}
			}
		}
	}
}
