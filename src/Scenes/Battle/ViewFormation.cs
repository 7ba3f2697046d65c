/*
 * Drives the battle scene's unit display: enemy gauges, the analyze panel, talk icons, unit
 * visibility and animation, the player and enemy formations, and the waiting-camera framing.
 * Player and enemy state lives in parallel arrays that are indexed by ModelDevil.Index: position
 * transforms, unit objects, animators, attributes and enemy gauges. changeEnemyFormation loads a
 * layout and copies it into the enemy positions. It then calls AdjWaitEnemyFormation, which spaces
 * the enemies apart and installs the FOV, rotation and position recalculation delegates. Those
 * delegates call CalcWaitCameraFov, CalcWaitCameraRot and CalcFovWithTop, which all write into
 * waitCameraParam_. ClearPlayerPositions and ClearEnemyPositions parent unit objects back under
 * their position transforms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http;
using Peltevex.Game;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Scenes.Battle;
using UnityEngine.Events;

namespace Peltevex.Scenes.Battle {
	public partial class View : MonoBehaviour {

		/// <summary>
		/// Only the Enemy group is handled, so a Player call does nothing; every enemy gauge is
		/// hidden and the analyze panel is switched off with no target.
		/// </summary>
		public void hideGroupGauge(ModelGroup.GroupType group) {
			if (group == ModelGroup.GroupType.Enemy) {
				for (var i = 0; i < enemyUnitStatus_.Length; ++i) {
					enemyUnitStatus_[i].Show(false);
				}
				// アナライズ表示非表示
				CallEventAnalyzeActive(false, null);
			}
		}

		/// <summary>
		/// Hides every enemy gauge like hideGroupGauge, but leaves the analyze panel as it is.
		/// </summary>
		public void HideEnemyGauge() {
			for (var i = 0; i < enemyUnitStatus_.Length; ++i) {
				enemyUnitStatus_[i].Show(false);
			}
		}

		/// <summary>
		/// Calls EnemyUpdateStatusIcon for each devil in the model's enemy group, which skips any
		/// devil that has no matching gauge.
		/// </summary>
		public void EnemyGroupUpdateStatusIcon() {
			var gm = BattleCommon.Singleton<GameManager>.Instance;
			var model = gm.Model;
			var targetGroup = model.EnemyGroup;
			foreach (ModelDevil dev in targetGroup) {
				EnemyUpdateStatusIcon(dev);
			}
		}
		public void EnemyUpdateStatusIcon(ModelDevil devil) {
			// Player devils have no enemy gauge, and out-of-range or empty slots are skipped
			// silently rather than throwing.
			if (devil == null || devil.IsPlayer) { return; }
			if (enemyUnitStatus_.Length <= devil.Index) { return; }
			if (enemyUnitStatus_[devil.Index] == null) { return; }
			enemyUnitStatus_[devil.Index].UpdateStatusIcon(devil);
		}

		/// <summary>
		/// Picks the player or enemy arrays by IsPlayer; the animation name is looked up by the
		/// enum's integer value, so AnimationNames must follow the enum order.
		/// </summary>
		public void PlayModelAnim(ModelDevil devil, View.AnimationID animationId) {
			if(devil == null) { return; }

			var index = devil.Index;
			var units = devil.IsPlayer ? playerUnits_ : enemyUnits_;
			var animators = devil.IsPlayer ? playerAnimators_ : enemyAnimators_;
			// Both arrays are bounds-checked because the unit and animator arrays can differ in
			// length.
			if(index >= units.Length || index >= animators.Length) { return; }
			if(units[index] == null || animators[index] == null) { return; }
			animators[index].Play(AnimationNames[(int)animationId]);
		}

		/// <summary>
		/// Returns false while any gauge that is active in the hierarchy is still running its alpha
		/// tween; hidden gauges are ignored, and an empty gauge array returns true.
		/// </summary>
		public bool IsTurnAnimEnd()
		{
			for (var index = 0; index < enemyUnitStatus_.Length; ++index)
			{
				if (!enemyUnitStatus_[index].gameObject.activeInHierarchy) { continue; }
				if (enemyUnitStatus_[index].IsTwnAlphaAnimPlay)
				{
					return false;
				}
			}
			return true;
		}

		public void showFeel(int index, int score) {
			// A single shared feel widget shows the score.
			talkFeels_.Show(score);
		}

		public void SetFeelPos(ModelDevil devil, Vector3 pos) {
			talkFeels_.SetTargetPos(devil, pos);
		}

		public void SetFeelActive(bool isActive) {
			// talkFeels_ is null after resetGroup clears the enemy side, so this guard keeps the
			// method usable at that point.
			if (talkFeels_ != null) {
				talkFeels_.gameObject.SetActive(isActive);
			}
		}

		public void showTalkIcon(ModelDevil devil, UnityEngine.Events.UnityAction action) {
			// Replaces any earlier click callback and anchors the icon to the enemy position slot
			// at devil.Index, so the devil must be an enemy with a valid index.
			TalkIcon.onClick = action;
			TalkIcon.SetTarget(enemyPositions_[devil.Index]);
			TalkIcon.Show();
		}

		public void showLvDisp(int index, int lv) {
			lvViews_[index].Show(lv);
		}

		public void hideTalkIcon() {
			TalkIcon.Hide();
		}

		public void hideUnitGauge(ModelDevil unit) {
			if (unit == null) { return; }
			// Only enemy units have gauges, so for a player unit the loop below finds no match and
			// nothing changes.
			var units = (int)unit.Group.Type == (int)ModelGroup.GroupType.Player ? playerUnits_ : enemyUnits_;
			for (int i = 0; i < units.Length; i++) {
				if (unit.Index == i && (unit.Group.Type == ModelGroup.GroupType.Enemy)) {
					if (enemyUnitStatus_.Length > i) {
						enemyUnitStatus_[i].Show(false);
						//アナライズ表示非表示

						CallEventAnalyzeActive(false, unit);
					}
				}
			}
		}

		public void resetGroup(ModelGroup.GroupType group) {
			// Player reset destroys slots 0 to 4 and re-activates the positions; enemy reset
			// destroys slots 0 to 5 along with gauges, talk icons, level views and feels, then
			// re-activates the positions; either side clears that side's camera transforms.
			if ((int)group == (int)ModelGroup.GroupType.Player) {
				destroyGroup(0, 4, playerUnits_, ref playerVPs_, ref playerRenderers_, ref playerAnimators_, ref playerAttributes_);
				foreach (var pos in playerPositions_) {
					pos.gameObject.SetActive(true);
				}
				viewCamera_.setPlayerTransforms(null, null);
			} else {
				destroyGroup(0, 5, enemyUnits_, ref enemyVPs_, ref enemyRenderers_, ref enemyAnimators_, ref enemyAttributes_);
				destroyGauges();
				destroyTalkIcons();
				destroyLvView();
				destroyTalkFeels();
				// Uses an empty array rather than null, so the many `enemyUnitStatus_.Length > i`
				// guards keep working after a reset.
				enemyUnitStatus_ = new EnemyGaugeItemView[0];

				TalkIcon = null;

				talkFeels_ = null;
				lvViews_ = new LvView[0];
				// After this, enemy methods that check enemyUnits_ for null treat the side as
				// having no units.
				enemyUnits_ = null;
				foreach (var pos in enemyPositions_) {
					pos.gameObject.SetActive(true);
				}
				viewCamera_.setEnemyTransforms(null, null);
			}
		}

		public void showActiveOnlySummon(int index) {
			// Loads the player-turn layout again, then shows only the summoned unit and moves its
			// position to the layout's first slot; other positions are hidden, and null unit slots
			// are left untouched.
			playerFormationPlayerTurn_.deserialize(PlayerFormationPlayerTurnPath);
			for (int i = 0; i < playerUnits_.Length; i++) {
				if (playerUnits_[i] == null) {
					continue;
				}
				bool eq = (i == index);
				if (eq) {
					playerUnits_[i].SetActive(true);
					playerPositions_[i].gameObject.SetActive(true);
					playerPositions_[i].localPosition = playerFormationPlayerTurn_.Positions[0];
				} else {
					playerPositions_[i].gameObject.SetActive(false);
				}
			}
		}

		public void activatePlayerUnits(int index) {
			// Every existing unit object is activated, but every position except index is
			// deactivated; when units are parented under their positions, only index stays visible
			// in the hierarchy.
			for ( int i = 0; i < playerUnits_.Length; i++ ) {
				if ( playerUnits_[i] == null ) {
					continue;
				}

				playerUnits_[i].SetActive(true);

				if (i != index) {
					playerPositions_[i].gameObject.SetActive(false);
				}
			}
		}

		public void resetUnitPositions(ModelGroup.GroupType activeGroup, bool isBossBattle) {
			// Units are reset to zero under their positions first, so moving the position
			// transforms with the formation carries the units with them.
			ClearPlayerPositions();
			ClearEnemyPositions();
			changePlayerFormation(activeGroup == ModelGroup.GroupType.Player);
		}

		// 味方のユニット表示制御
		public void showOneUnit(ModelDevil unit, bool isShow = true, bool isOtherHide = true, bool isModelOnly = false) {
			// The matching slot is shown through activateWithAnimationDelay or hidden, and other
			// slots are hidden when isOtherHide is set; for an enemy that is not model-only, the
			// gauge follows isShow and its TargetDevil becomes the analyze target.
			if (unit == null) { return; }
			var positions = unit.IsPlayer ? playerPositions_ : enemyPositions_;
			var units = unit.IsPlayer ? playerUnits_ : enemyUnits_;
			var animators = unit.IsPlayer ? playerAnimators_ : enemyAnimators_;

			// Stays null when no gauge exists for this index, which switches the analyze panel off
			// below.
			ModelDevil uitsAt = null;

			for ( int i = 0; i < units.Length; i++ ) {
				if ( unit.Index == i ) {
					if(isShow) {
						activateWithAnimationDelay(positions[i], units[i], animators[i]);
					} else {
						positions[i].gameObject.SetActive(false);
					}
					if(unit.Group.IsEnemy && !isModelOnly) {
						if (enemyUnitStatus_.Length > i) {
							enemyUnitStatus_[i].Show(isShow);
							uitsAt = enemyUnitStatus_[i].TargetDevil;
						}
					}
				} else if ( isOtherHide ) {
					positions[i].gameObject.SetActive(false);
					if (unit.Group.Type == ModelGroup.GroupType.Enemy) {
						if (enemyUnitStatus_.Length > i) {
							enemyUnitStatus_[i].Show(false);
						}
					}
				}
			}
			// 敵キャラでモデルのみでない場合はアナライズの表示、非表示を行う
			if(isShow && unit.IsEnemy && !isModelOnly) {
				// アナライズ表示
				if(uitsAt != null) {
					CallEventAnalyzeActive(true, uitsAt);
				} else {
					CallEventAnalyzeActive(false, null);
				}
				
			}
		}
		public void HideOneUnit(ModelDevil unit) {
			// Hides only this unit and its gauge and leaves the other units visible; the analyze
			// block is skipped because isShow is false.
			showOneUnit(unit, false, false, false);
		}

		// 敵のユニット表示制御
		public void showOneUnit(int index, bool showState, bool playerGroup) {
		
			// Index-based overload: only the position at index stays active. On the enemy side,
			// every gauge, not just the one at index, is set to showState, and an analyze event is
			// raised once per gauge.
			var positions = playerGroup ? playerPositions_ : enemyPositions_;
			var units = playerGroup ? playerUnits_ : enemyUnits_;
			for ( int i = 0; i < units.Length; i++ ) {
				bool eq = ( index == i );
				positions[i].gameObject.SetActive(eq);
				if (!playerGroup) {
					// 敵キャラの場合はステータスGaugeも制御
					if (enemyUnitStatus_.Length > i) {
						enemyUnitStatus_[i].Show(showState);
						CallEventAnalyzeActive(showState, enemyUnitStatus_[i].TargetDevil);
					}
				}
			}
		}

		public void changeTurn(ModelGroup.GroupType type) {
			// Clears the camera target of the side whose turn starts; the camera is stopped for
			// every type, including unlisted ones.
			switch (type) {
			//プレイヤーのターン
			case ModelGroup.GroupType.Player:
				viewCamera_.clearPlayerTarget();
				break;

			//エネミーのターン
			case ModelGroup.GroupType.Enemy:
				viewCamera_.clearEnemyTarget();
				break;
			}

			viewCamera_.stop();
		}

		public void updateUnit(ModelDevil unit, StatusView.UpdateInfo statusUpdateInfo = null, bool isEnemyAnimation = true) {
			// unit must be non-null because it is read directly; an enemy gauge is refreshed with
			// that slot's attributes, and the unit-update event is raised for both sides.
			if (unit.IsEnemy) {
				if (enemyUnitStatus_.Length > unit.Index && enemyUnitStatus_[unit.Index] != null) {
					enemyUnitStatus_[unit.Index].Refresh(unit, isEnemyAnimation, enemyAttributes_[unit.Index]);
					// アナライズの表示内容を更新する。
					EventManager.SafeTrigger(new EventAnalyzeRefresh(unit,false));
				}
			}
			// 味方、敵問わず更新（プレイヤーステータス用）
			EventManager.SafeTrigger(new EventUnitUpdate { devil = unit, statusUpdateInfo = statusUpdateInfo });
		}

		public void SetEnemyAttrBlink(ModelDevil playerDevil) {
			// Builds a bit mask of attributes by OR-ing the attr of each active skill and then the
			// passive enchant mask; for example, attrs 0x01 and 0x04 with an enchant of 0x02 give
			// 0x07.
			int result = 0;
			foreach (var active in playerDevil.Actives) {
				// The byte casts keep only the low 8 bits of each attr and of the running mask.
				result = (byte)(result | (byte)active.active.attr);
			}
			// 付与されている属性を渡す
			result |= SkillPassive.AttackEnchant(playerDevil);
			EventManager.SafeTrigger(new EventAnalyzeBlink(result));
		}

		public void StopEnemyAttrBlink() {
			EventManager.SafeTrigger(new EventAnalyzeBlink(-1));	// マイナスを渡すと点滅はさせない
		}

		public void changeTurnDummy(ModelGroup.GroupType type) {
			// Moves the formation of the side whose turn starts, then resets only that side's
			// units to zero under their positions.
			switch (type) {
			// プレイヤーのターン
			case ModelGroup.GroupType.Player:
				changePlayerFormation(true);
				ClearPlayerPositions();
				break;

			// エネミーのターン
			case ModelGroup.GroupType.Enemy:
				changePlayerFormation(false);
				ClearEnemyPositions();
				break;
			}
		}

		// 味方の陣形変更
		public void changePlayerFormation(bool playerTurn) {

			if (playerTurn) {
				// A Length of 0 means the layout has not been loaded yet, so each layout file is
				// read once and then reused; copyTo writes it into playerPositions_.
				if( playerFormationPlayerTurn_.Length == 0 ) {
					playerFormationPlayerTurn_.deserialize(PlayerFormationPlayerTurnPath);
				}
				playerFormationPlayerTurn_.copyTo(playerPositions_);
			} else {
				if( playerFormationEnemyTurn_.Length == 0 ) {
					playerFormationEnemyTurn_.deserialize(PlayerFormationEnemyTurnPath);
				}
				playerFormationEnemyTurn_.copyTo(playerPositions_);
			}
		}

		public int changeEnemyFormation(bool normal) {
			var result = -1;

			// A boss layout request is turned into the normal layout when there are 2 or 4 enemy
			// slots, so the boss layout is used only for other slot counts.
			if (!normal) {
				if (enemyUnits_.Length == 2) {
					normal = true;
				}
				//1VS3が存在しないためNormalに変更。
				if(enemyUnits_.Length == 4) {
					normal = true;
				}
			}

			if (normal) {
				enemyFormation_.deserialize(EnemyFormationNormalPath);
			} else {
				enemyFormation_.deserialize(EnemyFormationBossPath);
			}
			// Counts only non-null slots, so unitsCount can be smaller than enemyUnits_.Length;
			// copyToAdaptive receives this count and the boss flag.
			int unitsCount = 0;
			//アクティブなユニットのカウント
			if ( enemyUnits_ != null ) {
				for ( int i = 0; i < enemyUnits_.Length; i++ ) {
					if ( enemyUnits_[i] == null ) {
						continue;
					}
					unitsCount++;
				}
			}
			
			enemyFormation_.copyToAdaptive(enemyPositions_, unitsCount, !normal);

			if (result >= 1) {
				Vector3 swap = enemyPositions_[result].localPosition;
				enemyPositions_[result].localPosition = enemyPositions_[0].localPosition;
				enemyPositions_[0].localPosition = swap;
				var trans = enemyInitTrans_[result];
				enemyInitTrans_[result] = enemyInitTrans_[0];
				enemyInitTrans_[0] = trans;
			} else {
				result = 0;
			}

			//カメラ座標調整
			AdjWaitEnemyFormation();

			return result;
		}

		public void changeEnemyFormationDummy(bool normal) {
			// After the formation is laid out, each existing enemy object is scaled uniformly, to
			// 1.0 for the normal layout or 1.5 for the boss layout.
			changeEnemyFormation(normal);

			var scale = normal ? 1.0f : 1.5f;

			if (enemyUnits_ != null) {
				for (int i = 0; i < enemyUnits_.Length; ++i) {
					if (null == enemyUnits_[i]) {
						continue;
					}

					enemyUnits_[i].transform.localScale = new Vector3(scale, scale, scale);
				}
			}
		}

		public void AdjWaitEnemyFormation() {
			// Spreads enemies by the slot count, 2 to 4; any other count leaves positions as they
			// are, and the camera delegates below are installed in every case.
			var eUnitNum = enemyUnits_.Length;
			// Holds a snapshot of the positions just after the formation copy; correction uses
			// these as bounds that units may not cross inward.
			var defaultPos = new Vector3[eUnitNum];
			//現在値をDefaultとして保存
			for (var i = 0; i < eUnitNum; i++) {
				defaultPos[i] = enemyPositions_[i].localPosition;
			}

			//キャラを押し出す
			Action<int, bool, int, bool> dropOutEnemy = (int indexA, bool lockA, int indexB, bool lockB) => {
				// Sets the x gap to the larger radius plus the smaller radius times
				// EnemyDevilPosDiff, with negative radii clamped to 0. With radii 1.0 and 0.5, a
				// factor of 0.8 and a current gap of 2.0, checkDist is 1.4 and movePosX is 0.6; an
				// unlocked pair each moves 0.3. When indexA lies at the larger x, the pair ends
				// exactly checkDist apart.
				var trans01 = enemyPositions_[indexA];
				var radius01 = Mathf.Max(enemyAttributes_[indexA].radius_, 0f);
				var pos01 = trans01.localPosition;
				var trans02 = enemyPositions_[indexB];
				var radius02 = Mathf.Max(enemyAttributes_[indexB].radius_, 0f);
				var pos02 = trans02.localPosition;

				var checkDist = 0f;
				if (radius01 > radius02) {
					checkDist = (radius01 + radius02 * adjValue_.EnemyDevilPosDiff);
				} else {
					checkDist = (radius02 + radius01 * adjValue_.EnemyDevilPosDiff);
				}

				var currentDist = Mathf.Abs(pos01.x - pos02.x);

				var movePosX = currentDist - checkDist;

				// A locked side stays put and the other side takes the full move; with neither
				// locked, the move is split in half.
				if (lockA) {
					trans02.localPosition = new Vector3(pos02.x + (movePosX), pos02.y, pos02.z);
				}
				else if (lockB) {
					trans01.localPosition = new Vector3(pos01.x - (movePosX), pos01.y, pos01.z);
				}
				else {
					var halfMove = movePosX / 2.0f;
					trans01.localPosition = new Vector3(pos01.x - halfMove, pos01.y, pos01.z);
					trans02.localPosition = new Vector3(pos02.x + halfMove, pos02.y, pos02.z);
				}
			};

			//既存のポジションから外に出ていた場合、既存位置に戻す
			Action<bool, int, int> correction = (bool isPlus, int idx, int otherIdx) => {
				// With isPlus set, idx may not sit below its default x, otherwise it may not sit
				// above it; a unit past its bound is moved back, for example from 0.7 to a default
				// of 1.0 with +0.3. otherIdx, when given, moves by the same amount so the pair's
				// spacing is kept.
				var trans01 = enemyPositions_[idx];
				var pos01 = trans01.localPosition;
				var moveValue = 0f;
				if(isPlus) {
					if (pos01.x > defaultPos[idx].x) {
						return;
					} else {
						moveValue = defaultPos[idx].x - pos01.x;
					}
				} else {
					if (pos01.x < defaultPos[idx].x) {
						return;
					} else {
						moveValue = defaultPos[idx].x - pos01.x;
					}
				}
				trans01.localPosition = new Vector3(trans01.localPosition.x + moveValue, trans01.localPosition.y, trans01.localPosition.z);

				if (otherIdx >= 0) {
					var trans02 = enemyPositions_[otherIdx];
					var moveValue02 = moveValue;
					trans02.localPosition = new Vector3(trans02.localPosition.x + moveValue02, trans02.localPosition.y, trans02.localPosition.z);
				}
			};

			//原点を一項に合わせる
			Action<int, int> originAlignment = (int indexL, int indexR) => {
				// Only the unit nearer the origin moves, by half the difference in absolute x;
				// with |x| of 2 at indexL and 1 at indexR, indexR's x drops by 0.5.
				var trans01 = enemyPositions_[indexL];
				var trans02 = enemyPositions_[indexR];
				var pos01 = trans01.localPosition;
				var pos02 = trans02.localPosition;

				var pos01Value = Mathf.Abs(trans01.localPosition.x);
				var pos02Value = Mathf.Abs(trans02.localPosition.x);

				if (pos01Value > pos02Value) {
					trans02.localPosition = new Vector3(pos02.x - ((pos01Value - pos02Value) * 0.5f), pos02.y, pos02.z);
				}
				else if(pos01Value < pos02Value){
					trans01.localPosition = new Vector3(pos01.x + ((pos02Value - pos01Value) * 0.5f), pos01.y, pos01.z);
				}
			};
			
			//原点に固める処理
			Action<int,int> originStuffy = (int indexL, int indexR) => {
				// Makes the pair symmetric about the origin by snapping the nearer unit to the
				// farther one's distance; with indexL at 1.5 and indexR at -1.0, indexR becomes
				// -1.5.
				var trans01 = enemyPositions_[indexL];
				var trans02 = enemyPositions_[indexR];
				var pos01 = trans01.localPosition;
				var pos02 = trans02.localPosition;

				var pos01Value = Mathf.Abs(trans01.localPosition.x);
				var pos02Value = Mathf.Abs(trans02.localPosition.x);

				if (pos01Value > pos02Value) {
					trans02.localPosition = new Vector3(-pos01Value, pos02.y, pos02.z);
				}
				else if(pos01Value < pos02Value) {
					trans01.localPosition = new Vector3(pos02Value, pos01.y, pos01.z);
				}
			};

			// Switches on array length, not on the non-null count used by changeEnemyFormation.
			switch (eUnitNum) {
				case 2:
					dropOutEnemy(0, false, 1, false);
					correction(false, 1, -1);
					correction(true, 0, -1);
					break;
				
				case 3:
					//1vs2の場合
					if (BattleCommon.Singleton<GameManager>.Instance.Wave.IsBossWave) {
						dropOutEnemy(1, false, 0, true);
						dropOutEnemy(0, true, 2, false);
						correction(false, 2, -1);
						correction(true, 1, -1);
						originStuffy(1, 2);
					}
					//2vs1の場合
					else {
						dropOutEnemy(0, false, 1, true);
						dropOutEnemy(1, true, 2, false);
						correction(false, 2, -1);
						correction(true, 0, -1);
						originStuffy(0, 2);
					}
					break;

				case 4:
					//ボス以外は縮小されて出現するため、非ボスと同じ処理で問題ない
					dropOutEnemy(1, false, 2, false);
					dropOutEnemy(0, false, 1, true);
					dropOutEnemy(2, true, 3, false);
					//確実に守る
					correction(true, 1, 0);
					correction(false, 2, 3);
					correction(false, 3, 2);
					correction(true, 0, 1);
					//原点の調整
					originAlignment(0, 3);
					break;
				default:
					break;
			}

			//改めてキャラ２体の中心点をカメラの視線として計算
			//Camera.Fovの値の算出関数
			FovRecalcFunc = (Vector3 cameraPos, bool isCalcRot, float fov) => {
				// When the parameter is in use, the final FOV is the larger of the given fov and
				// the recalculated one and is stored as OrgFov too; pitch and top fitting are
				// recalculated only if isCalcRot is set.
				if (waitCameraParam_.IsUse) {
					waitCameraParam_.Fov = fov;
					CalcWaitCameraFov(cameraPos);
					waitCameraParam_.Fov = Mathf.Max(fov, waitCameraParam_.Fov);
					waitCameraParam_.OrgFov = waitCameraParam_.Fov;

					if(isCalcRot && CalcWaitCameraRot(cameraPos)) {
						CalcFovWithTop(cameraPos);
					}
					
					return waitCameraParam_.Fov;
				}
				return fov;
			};

			//Camera.rotation.eulerAngles.Xの値の算出関数
			RotRecalcFunc = (cameraPos, rot) => {
				// Only the x Euler angle is replaced, by RotX converted from radians; y and z are
				// kept.
				if (waitCameraParam_.IsUse && CalcWaitCameraRot(cameraPos)) {
					Vector3 position = rot.eulerAngles;
					position.x = waitCameraParam_.RotX * Mathf.Rad2Deg;
					
					rot = Quaternion.Euler(position);
				}
				return rot;
			};

			//Camera.positionの値の算出関数
			PosRecalcFunc = (pos, target, fovy) => {
				// If no target player or camera target exists, pos is returned unchanged; the
				// height is at least the target's y plus radius times HEIGHT_SCALE plus 0.1, and
				// never below the incoming y.
				if ( waitCameraParam_.IsUse ) {
					viewCamera_.getTargetPlayer(out Transform playerTrans, out DevilAttributes attr);
					if (playerTrans == null || attr == null || attr.cameraTarget_ == null) {
						return pos;
					}
					float yPosition = attr.cameraTarget_.position.y + (attr.radius_ * HEIGHT_SCALE) + 0.1f;
					yPosition = Mathf.Max(pos.y, yPosition);

					Matrix4x4 parentMtx = viewCamera_.camera.transform.parent.worldToLocalMatrix;
					Vector3 localTartgetPosition = parentMtx.MultiplyPoint3x4(playerTrans.position);
					// The distance grows as fovy narrows below OFFSET_FOV; at half of OFFSET_FOV
					// it becomes OFFSET_Z times 1.2.
					float offset_z = OFFSET_Z + (OFFSET_Z * (1f- fovy / OFFSET_FOV) * 0.4f);
					
					Vector3 vecN = (localTartgetPosition - target).normalized;
					pos = localTartgetPosition - vecN * offset_z;
					pos.y = yPosition;

					var camera = viewCameara.camera;
					// Converts vertical FOV to horizontal using the aspect ratio; at 1920x1080
					// with 60 degrees vertical, this gives about 91.5 degrees.
					float hFovRad = 2 * Mathf.Atan( (camera.pixelWidth / (float)camera.pixelHeight) * Mathf.Tan((fovy * Mathf.Deg2Rad) / 2) );
					var distH = Mathf.Tan(hFovRad / 2) * (pos.z - localTartgetPosition.z);
					// Shifts the camera sideways, at right angles to the line of sight about y, by
					// EDGE_POS times the half-width visible at the player's depth.
					var offsetVec = Quaternion.Euler( 0, -90, 0) * vecN * (distH * EDGE_POS);
					pos = pos + offsetVec;
				}
				return pos;
			};
		}

		/// <summary>
		/// Uses the outermost index pair for 2, 3 or 4 slots and leaves Fov unchanged for other
		/// counts; all the work is done in the XZ plane.
		/// </summary>
		public void CalcWaitCameraFov(Vector3 cameraPosition) {
			if ( enemyUnits_ == null ) {
				return;
			}

			//カウントの取得。ユニットは４以上増えることはない前提
			int eUnitNum = enemyUnits_.Length;
			var calc = new Action<int, int>((lIdx, rIdx) => {
				var toVec2 = new Func<Vector3, Vector2>((item) => {
					return new Vector2 { x = item.x, y = item.z };
				});
				//エネミーの姿勢情報が格納されているか
				if (enemyAttributes_[lIdx] == null) {
					return;
				}
				//エネミーの姿勢情報が格納されているか
				if (enemyAttributes_[rIdx] == null) {
					return;
				}

				if (enemyPositions_[lIdx] == null) {
					return;
				}
				if (enemyPositions_[rIdx] == null) {
					return;
				}

				var center = Vector3.zero;
				var camera = viewCamera_.camera;

				//キャラの中心
				for ( var i = 0; i < eUnitNum; i++ ) {
					center += enemyPositions_[i].position;
				}
				// The center is the average of every enemy position.
				center /= eUnitNum;
				var posV = (toVec2(center) - toVec2(cameraPosition));
				//キャラの中心点
				var rightV = toVec2(enemyPositions_[rIdx].position) - toVec2(cameraPosition);
				//　cameraから敵に伸びる二次元位置情報を元に算出
				var leftV = toVec2(enemyPositions_[lIdx].position) - toVec2(cameraPosition);

				var rUnitRadius = Mathf.Max(enemyAttributes_[rIdx].radius_, 0.17f) * adjValue_.CameraFovR;
				var lUnitRadius = Mathf.Max(enemyAttributes_[lIdx].radius_, 0.17f) * adjValue_.CameraFovL;
				var rUnitLength = (rightV - posV).magnitude;
				rUnitLength += rUnitRadius;
				// The end point is pushed outward from the center toward the unit by its radius,
				// which is at least 0.17 and is scaled per side by CameraFovR or CameraFovL.
				var rUnitReLengthV = posV + ((rightV - posV).normalized * rUnitLength); // エネミー０の半径だけカメラから伸ばした位置

				//cameraの座標から見たエネミー０半径伸ばした場合の座標
				var rAngle = (Vector2.Dot(rUnitReLengthV, posV) / (posV.magnitude * rUnitReLengthV.magnitude));
				var rAngleTest = Mathf.Acos(rAngle);
				//cameraの座標からみた、エネミー１の中心地
				var lUnitLength = (leftV - posV).magnitude;
				lUnitLength += lUnitRadius;
				var lUnitReLengthV = posV + ((leftV - posV).normalized * lUnitLength);

				//様視点から、１番にキャラが向かせる可能性のあるキャラの座標を算出する。
				var lAngle = (Vector2.Dot(lUnitReLengthV, posV) / (posV.magnitude * lUnitReLengthV.magnitude));
				var lAngleTest = Mathf.Acos(lAngle);

				// acos returns NaN when its argument falls outside the range from -1 to 1, for
				// example when a zero-length vector divides by zero; Fov is then left as it is.
				if (float.IsNaN(rAngleTest) || float.IsNaN(lAngleTest)) {
					return;
				}

				var max = Mathf.Max(rAngleTest, lAngleTest);

				// The wider side angle becomes the half-angle, converted to a vertical FOV by
				// height over width; 0.5 rad on 1920x1080 gives about 34.2 degrees.
				waitCameraParam_.Fov = 2 * Mathf.Atan( (camera.pixelHeight / (float)camera.pixelWidth) * Mathf.Tan(max) ) * Mathf.Rad2Deg;
			});

			switch (eUnitNum) {
				case 2:
					calc(0, 1);
					break;
				case 3:
					calc(0, 2);
					break;
				case 4:
					calc(0, 3);
					break;
			}
		}

		/// <summary>
		/// Widens Fov when the top of the unit at EnemyUnitsTopIndex, taken as its initial Top plus
		/// a CameraFovTopTl margin, rises above the frame's upper edge.
		/// </summary>
		public void CalcFovWithTop(Vector3 cameraPosition) {
			var gm = BattleCommon.Singleton<GameManager>.Instance;
			int topIndex = EnemyUnitsTopIndex;
			var target = enemyPositions_[topIndex];
			var initEUnit = enemyInitTrans_[topIndex];
			var camera = viewCamera_.camera;

			var sUp = adjValue_.CameraFovTopTl;
			//12pro固有処理。画面サイズのみを見ると比率が違うため、対象機種のみの調整を行う
			float ofs = camera.pixelHeight - gm.UISafeArea.yMax;
			// The margin grows by 0.8 times the share of half the screen height that lies above
			// the safe area.
			if (ofs > 0.0f) {
				float ofsRat = ofs / (camera.pixelHeight / 2.0f);
				sUp += 0.8f * ofsRat;
			}

			//カメラからMaxのユニットトランスフォームの伸びているベクトル
			var tEnemyPos = target.position - cameraPosition;
			//カメラから上まで伸びているベクトル
			var v1 = new Vector3(
				tEnemyPos.x,
				(sUp + initEUnit.Top) - cameraPosition.y,
				tEnemyPos.z);
			//カメラから敵までのベクトルの0Yにしたもの
			var v2 = new Vector3(
				tEnemyPos.x,
				0,
				tEnemyPos.z);

			//Top地点のユニットを中心として上方向にへrだ体カメラの角度を取得
			float td = Vector3.Angle(v1, v2);
			//下向きのため補正
			if (v1.y < 0) {
				td *= -1;
			}
			// This is the upper edge's angle above horizontal: half the FOV minus the downward
			// pitch; with Fov 40 and RotX 0.2 rad, it is about 8.54 degrees.
			var ofsA = waitCameraParam_.Fov / 2.0f - waitCameraParam_.RotX * Mathf.Rad2Deg;

			//もし上方向の可能性のあるFovがRot.xの固定値を超えていた場合は変更する
			if (td > ofsA) {
				// The overshoot is multiplied by 1.9; a td of 10 against 8.54 adds about 2.77
				// degrees.
				waitCameraParam_.Fov += (td - ofsA) * 1.9f;
			}
		}

		/// <summary>
		/// Returns true whenever enemyUnits_ is non-null, even when the count is outside 1 to 4 and
		/// nothing is calculated; Fov should be current first, because RotX adds a share of it.
		/// </summary>
		public bool CalcWaitCameraRot(Vector3 cameraPosition,bool isLookSp = false) {
			if ( enemyUnits_ == null ) {
				return false;
			}

			var gm = BattleCommon.Singleton<GameManager>.Instance;

			//カウントの取得。ユニットは４以上増えることはない前提
			int eUnitNum = enemyUnits_.Length;
			var calc = new System.Action(() => {
				var toVec2 = new Func<Vector3, Vector2>((item) => {
					return new Vector2 { x = item.x, y = item.z };
				});
				//キャラの中心
				
				Vector3 centerPos = Vector3.zero;
				var camera = viewCamera_.camera;
				if (enemyPositions_.Length <= 0) {
					return;
				}
				int rightestIdx = 0;
				int leftestIdx = 0;
				//計算の都合色に先にキャラの中心を計算
				for ( int i = 1; i < eUnitNum; i++ ) {
					if (enemyPositions_[rightestIdx].localPosition.x < enemyPositions_[i].localPosition.x) {
						rightestIdx = i;
					}
					else if (enemyPositions_[leftestIdx].localPosition.x > enemyPositions_[i].localPosition.x) {
						leftestIdx = i;
					}
				}
				// Aims at the midpoint between the leftmost and rightmost units by local x, not at
				// the average of all units.
				centerPos += enemyPositions_[rightestIdx].position;
				centerPos += enemyPositions_[leftestIdx].position;
				centerPos /= 2.0f;
				//カメラ地点から抹茶算出した地点の距離を求める
				var distance = Mathf.Atan2(cameraPosition.y, Vector2.Distance(toVec2(centerPos), toVec2(cameraPosition)));
				//カメラ角度の設定
				var fovRad = waitCameraParam_.Fov / 2.0f * Mathf.Deg2Rad;

				//補正値を基づいて調整
				var rotRat = adjValue_.CameraLookEnemyRat[0];
				//エネミー人数に行って中ワシ跡十の調整
				if(adjValue_.CameraLookEnemyRat.Length > eUnitNum - 1) {
					// Picks the ratio by enemy count and falls back to the first entry when the
					// table is shorter.
					rotRat = adjValue_.CameraLookEnemyRat[eUnitNum - 1];
				}
				
				var offset = camera.pixelHeight - gm.UISafeArea.yMax;
				if (offset > 0.0f) {
					float ofsRat = offset / (camera.pixelHeight / 2.0f);
					// Reduces the ratio by the safe-area share; for example, 0.3 with a share of
					// 0.1 becomes 0.27.
					rotRat -= rotRat * ofsRat;
				}
				var eCenterFovAngle = fovRad * rotRat;

				waitCameraParam_.RotX = distance + eCenterFovAngle;
			});

			switch ( eUnitNum ) {
				case 1:
					calc();
					break;
				case 2:
					calc();
					break;
				case 3:
					calc();
					break;
				case 4:
					calc();
					break;
			}

			return true;
		}

		public void SetUseCalcCameraParam(bool isUse) {
			// Both branches set IsUse to isUse; while it is false, the three recalculation
			// delegates return their inputs unchanged.
			if (isUse) {
				waitCameraParam_.IsUse = isUse;
			}
			else {
				waitCameraParam_.IsUse = false;
			}
		}

		public void ClearPlayerPositions() {
			// Parents each existing player unit under its position at zero offset and rotation;
			// playerUnits_ is indexed over playerPositions_.Length, so the two arrays must match
			// in length.
			for ( int index = 0; index < playerPositions_.Length; ++index ) {
				if ( null == playerUnits_[index] ) {
					continue;
				}

				playerUnits_[index].transform.SetParent(playerPositions_[index]);
				playerUnits_[index].transform.localPosition = Vector3.zero;
				playerUnits_[index].transform.localRotation = Quaternion.identity;
			}
		}

		public void ClearEnemyPositions() {
			// Every enemy slot is dereferenced here, so the slots must be non-null; visible gauges
			// are moved to the position with an EnemyWaitHPHeight offset.
			var gm = BattleCommon.Singleton<GameManager>.Instance;
			if (enemyUnits_ != null ) {
				for ( int index = 0; index < enemyUnits_.Length; index++ ) {
					var eUnit = enemyUnits_[index];
					var trans = eUnit.transform;
					var posTrans = enemyPositions_[index];
					//ペアレントがしっかりと紐づいていなかった場合は初期値に戻す
					if (trans.parent != posTrans) {
						trans.SetParent(posTrans);
					}
					trans.localPosition = Vector3.zero;
					trans.localRotation = Quaternion.identity;
					
					if (enemyUnitStatus_[index].IsShow()) {
						var pos = enemyPositions_[index].transform.position;
						enemyUnitStatus_[index].ResetTargetPos(pos, new Vector2(0f, adjValue_.EnemyWaitHPHeight));
					}
				}
			}
		}

		/// <summary>
		/// devil.Index must be valid in both arrays; the position is also re-activated before the
		/// unit is placed at zero under it.
		/// </summary>
		public void ClearUnitPosition(ModelDevil devil) {
			Transform[] positions = null;
			GameObject[] units = null;
			if ( devil.IsPlayer ) {
				positions = playerPositions_;
				units = playerUnits_;
			} else {
				positions = enemyPositions_;
				units = enemyUnits_;
			}

			var pos = positions[devil.Index];
			var unit = units[devil.Index];
			pos.gameObject.SetActive(true);
			unit.transform.SetParent(pos);
			unit.transform.localPosition = Vector3.zero;
			unit.transform.localRotation = Quaternion.identity;
		}

		public void linkUnitPositions(ModelGroup.GroupType type) {
			if (enemyUnits_ != null ) {
				// worldPositionStays is true, so units keep their current world pose, unlike
				// ClearEnemyPositions, which zeroes their local pose.
				for (int index = 0; index < enemyUnits_.Length; ++index) {
					enemyUnits_[index].transform.SetParent(enemyPositions_[index], true);
				}
			}
		}

		public void setDead(GameObject gameObject) {
			// A null object is ignored.
			if ( gameObject != null ) {
				gameObject.SetActive(false);
			}
		}
	}
} // namespace Peltevex.Scenes.Battle
