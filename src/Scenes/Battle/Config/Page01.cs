/*
 * Debug configuration page for the battle scene. It holds a set of Dialog<T> panels, each wrapping
 * a serializable data class: other battle code reads the panel's toggles, sliders and inputs
 * through the page's properties, and the panel's buttons fire battle events through EventManager.
 * Awake calls Setup on every dialog and wires the page's own buttons, Open opens every dialog,
 * Update drives the camera and memory data each frame, and OnDestroy drops the rate and cheat
 * listeners. DevilInfoSetup fills the player and enemy slots from GameManager's groups; clicking a
 * slot loads it into the detail panel, which writes forced settings back into that slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Peltevex.Common;
using Peltevex.Scenes.Battle;

namespace Peltevex.Scenes.Battle.Config
{
	/// <summary>
	/// Holds one Dialog field per debug panel plus the player and enemy slot arrays; every dialog's
	/// Setup runs in Awake, before any of the page's buttons are wired.
	/// </summary>
	public class Page01 : PageBase
	{

#region SerializeField
		/// <summary>
		/// The slider's value is written straight to the scroll view group's alpha with no scaling.
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.Slider	sliderAlpha_;
		[SerializeField]
		private CanvasGroup				scrollViewGroup_;

		[SerializeField]
		private DialogState			state_		= null;
		[SerializeField]
		private DialogFlag			flag_		= null;
		[SerializeField]
		private DialogOther			other_		= null;
		[SerializeField]
		private DialogRate			rate_		= null;
		[SerializeField]
		private DialogDevilInfo		devilInfo_	= null;
		[SerializeField]
		private DialogDebug			debug_		= null;
		[SerializeField]
		private DialogDebug3		debug3_		= null;
		[SerializeField]
		private DialogCameraCtl		cameraCtr_	= null;

		[SerializeField]
		private UnityEngine.UI.Button btnSkip_		= null;
		[SerializeField]
		private UnityEngine.UI.Button btnPause_		= null;
		[SerializeField]
		private UnityEngine.UI.Button btnSave_		= null;
		[SerializeField]
		private UnityEngine.UI.Button btnSaveClear_	= null;
		[SerializeField]
		private UnityEngine.UI.Button btnLoad_		= null;

		/// <summary>
		/// Fixed unit slots, filled in group order by DevilInfoSetup and searched by GetInfo; each
		/// array needs at least as many entries as its group has members.
		/// </summary>
		[SerializeField]
		private DevilInfo[] playerDevil_ = null;
		[SerializeField]
		private DevilInfo[] enemyDevil_ = null;

		[SerializeField]
		private DialogCheat				cheat_		= null;
		[SerializeField]
		private DialogMemory			memory_		= null;
		[SerializeField]
		private DialogBattleInfo		info_		= null;
		[SerializeField]
		private DialogEnemySet			enemySet_	= null;
#endregion SerializeField

		/// <summary>
		/// Time scale stored by the pause button; 0 means the page has not paused the game, and any
		/// other value is the scale to restore on the next press.
		/// </summary>
		private float prevTimeScale_ = 0.0f;

		/// <summary>
		/// Forced-state switches: other code asks IsOn with a state id, or reads IsForce, which
		/// comes from a toggle outside the state mapping.
		/// </summary>
		[System.Serializable]
		public class StateData : DataBase
		{
#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForce_			= null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglPoison_			= null;		// 毒
			[SerializeField]
			private UnityEngine.UI.Toggle	tglBind_			= null;		// 動封
			[SerializeField]
			private UnityEngine.UI.Toggle	tglCharm_			= null;		// 魅了
			[SerializeField]
			private UnityEngine.UI.Toggle	tglClose_			= null;		// 沈黙
			[SerializeField]
			private UnityEngine.UI.Toggle	tglCurse_			= null;		// 呪い
			[SerializeField]
			private UnityEngine.UI.Toggle	tglInfirmity_		= null;		// 虚弱
			[SerializeField]
			private UnityEngine.UI.Toggle	tglRepelPhys_		= null;		// 物理反射
			[SerializeField]
			private UnityEngine.UI.Toggle	tglRepelMagic_		= null;		// 魔法反射
			[SerializeField]
			private UnityEngine.UI.Toggle	tglRepelAlmighty_	= null;		// 万能反射
			[SerializeField]
			private UnityEngine.UI.Toggle	tglChargePhys_		= null;		// 力溜め
			[SerializeField]
			private UnityEngine.UI.Toggle	tglChargeMagic_		= null;		// 魔法溜め
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceCritical_	= null;		// 力み
			[SerializeField]
			private UnityEngine.UI.Toggle	tglBarrier_			= null;		// 魔法障壁
			[SerializeField]
			private UnityEngine.UI.Toggle	tglRedia_			= null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglAvoidDeath_		= null;		// 死せず


			public bool IsForce
			{
				get
				{
					return tglForce_.isOn;
				}
			}
#endregion SerializeField

			public override void Setup()
			{
			}

			/// <summary>
			/// Calls func once for each of fifteen toggle and Define.State id pairs, in a fixed
			/// order; tglForce_ is not among them, so it is only visible through IsForce.
			/// </summary>
			public void StateItemFunc(System.Action<UnityEngine.UI.Toggle, int> func)
			{
				func(tglPoison_			, (int)Define.State.POISON);
				func(tglBind_			, (int)Define.State.BIND);
				func(tglCharm_			, (int)Define.State.CHARM);
				func(tglClose_			, (int)Define.State.CLOSE);
				func(tglCurse_			, (int)Define.State.CURSE);
				func(tglInfirmity_		, (int)Define.State.INFIRMITY);

				func(tglRepelPhys_		, (int)Define.State.REFLECTION);
				func(tglRepelMagic_		, (int)Define.State.REFLECTION_MAGIC);
				func(tglRepelAlmighty_	, (int)Define.State.REFLECTION_UNIVERSAL);

				func(tglChargePhys_		, (int)Define.State.POWER);
				func(tglChargeMagic_	, (int)Define.State.MAGIC);

				func(tglForceCritical_	, (int)Define.State.CRITICAL);
				func(tglBarrier_		, (int)Define.State.BARRIER);
				func(tglRedia_			, (int)Define.State.KOUGI);
				func(tglAvoidDeath_		, (int)Define.State.AVOID_DEATH);
			}

			/// <summary>
			/// Walks every pair and keeps the isOn of the toggle whose id equals statusType, so an
			/// id with no mapped toggle, or whose toggle is unassigned, yields false; for example
			/// IsOn((int)Define.State.CURSE) returns tglCurse_.isOn.
			/// </summary>
			public bool IsOn(int statusType)
			{
				bool result = false;

				StateItemFunc((tgl, type) =>
				{
					if( tgl == null             ){ return; }
					if( type != statusType      ){ return; }

					result = tgl.isOn;
				});

				return result;
			}
		}

		
		/// <summary>
		/// Wraps the skip-speed slider; Speed reads its current value each time it is asked.
		/// </summary>
		[System.Serializable]
		public class OtherData : DataBase
		{
#region SerializeField
			[SerializeField]
			private SliderItem skipSpeed_	= null;
#endregion SerializeField

			public float Speed
			{
				get
				{
					return skipSpeed_.Value;
				}
			}

			public override void Setup()
			{
				skipSpeed_.Setup();
			}
		}


		/// <summary>
		/// レート
		/// </summary>
		[System.Serializable]
		public class RateData : DataBase
		{
#region SerializeField
			[SerializeField]
			private LogItem logItem_ = null;
#endregion SerializeField

			/// <summary>
			/// Registers the EventAddRateLog listener under this instance as owner; OnDestroy
			/// removes every listener registered under that owner.
			/// </summary>
			public override void Setup()
			{
				logItem_.Setup();

				var evMagr = BattleCommon.Singleton<EventManager>.Instance;

				evMagr.AddListener<EventAddRateLog>(this, instance =>
				{
					// One event may carry both text and isEnd: the text is added first and a new
					// page started after it, so the last line lands on the old page; an event with
					// an empty log only ends the page.
					if( instance.log.Length > 0 )
					{
						logItem_.AddLog(instance.log);
					}

					if( instance.isEnd )
					{
						logItem_.NewPage();
					}
				});
			}

			public override void OnDestroy()
			{
				EventManager.SafeAllRemove(this);
			}
		}


		/// <summary>
		/// Counter, damage-roll and skill-condition switches that other code reads live from their
		/// controls, plus three buttons that send EventPress.
		/// </summary>
		[Serializable]
		public class FlagData : DataBase
		{
#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceCounter_	= null;
			[SerializeField]
			private SliderItem				sliderCounterPower_ = null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceRandomMax_	;			// 乱１～最大指定
			[SerializeField]
			private SliderItem				sliderCorrectPower_	;
			[SerializeField]
			private UnityEngine.UI.Button	btnPressUp_			;
			[SerializeField]
			private UnityEngine.UI.Button	btnPressDown_		;
			[SerializeField]
			private UnityEngine.UI.Button	btnPressOne_		;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglCondSkillConf_	;			// スキル条件発動かどうか
			[SerializeField]
			private UnityEngine.UI.Toggle	tglActiveSkillConf_	;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglCoopTurn_		;			// 連携フラグを強制でONにする
#endregion SerializeField

			public bool ForceCounter
			{
				get { return tglForceCounter_.isOn; }
			}

			public float CounterPower
			{
				get { return sliderCounterPower_.Value; }
			}

			public bool ForceRandomMax
			{
				get { return tglForceRandomMax_.isOn; }
			}

			public float CorrectPower
			{
				get { return sliderCorrectPower_.Value; }
			}

			public bool IsCondSkillConf
			{
				get { return tglCondSkillConf_.isOn; }
			}

			public bool IsActiveSkillConf
			{
				get { return tglActiveSkillConf_.isOn; }
			}

			public bool IsForceCoopTurn
			{
				get { return tglCoopTurn_.isOn; }
			}

			/// <summary>
			/// Each press button sends its own EventPress with a single field set: isUp, isDown, or
			/// set = 0.
			/// </summary>
			public override void Setup()
			{
				sliderCounterPower_.Setup();
				sliderCorrectPower_.Setup();

				btnPressUp_.onClick.AddListener(() =>
				{
					EventManager.SafeTrigger(new EventPress() { isUp = true });
				});

				btnPressDown_.onClick.AddListener(() =>
				{
					EventManager.SafeTrigger(new EventPress() { isDown = true });
				});

				btnPressOne_.onClick.AddListener(() =>
				{
					EventManager.SafeTrigger(new EventPress() { set = 0 });
				});
			}
		}


		/// <summary>
		/// 異常系
		/// </summary>
		[Serializable]
		public class Debug3Data : DataBase
		{
#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Toggle	tglTalkDmgMax_ = null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglTalkDmgFirst_ = null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglTalkDmgAll_ = null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglConnectFail_ = null;
#endregion SerializeField

			public bool IsTalkDmgMax
			{
				get { return tglTalkDmgMax_.isOn; }
			}

			public bool IsTalkDmgFirst
			{
				get { return tglTalkDmgFirst_.isOn; }
			}

			public bool IsTalkDmgAll
			{
				get { return tglTalkDmgAll_.isOn; }
			}

			public bool IsConnectFail
			{
				get { return tglConnectFail_.isOn; }
			}


			public override void Setup()
			{
			}
		}


		/// <summary>
		/// デビルの詳細情報
		/// </summary>
		[Serializable]
		public class DevilInfoData : DataBase
		{
			/// <summary>
			/// Label shown whenever neither the typed nor the dropdown choice yields a usable
			/// forced skill. The panel edits one selected slot, held in info_, and every control
			/// handler writes into it only while it is non-null.
			/// </summary>
			const string ForceTextDefault = "強制スキル発動";

#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceDrain_		= null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceRepel_		= null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceVoid_		= null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceMiss_		= null;
			[SerializeField]
			private UnityEngine.UI.Toggle	tglForceWeak_		= null;
			[SerializeField]
			private UnityEngine.UI.Text		txtHP_				= null;
			[SerializeField]
			private PageBase.InputFieldItem	inputForceSkillId_	= null;
			[SerializeField]
			private PageBase.DropDownItem	dropDownForceSkill_	= null;
			[SerializeField]
			private UnityEngine.UI.Text		txtForceSkillValue_	= null;
			[SerializeField]
			private UnityEngine.UI.Button	btnDie_				= null;
#endregion SerializeField

			/// <summary>
			/// Null while no slot is selected and while BtnClick is loading a slot's values into
			/// the controls; each handler checks it before writing.
			/// </summary>
			private DevilInfo info_		= null;

			public DevilInfo Info
			{
				get
				{
					return info_;
				}
			}


			/// <summary>
			/// Each force toggle copies its new state into the matching flag of the selected slot
			/// as soon as it changes.
			/// </summary>
			public override void Setup()
			{
				tglForceDrain_		.onValueChanged.AddListener(isOn => { if( info_ != null ){ info_.IsForceDrain	= isOn; } });
				tglForceRepel_		.onValueChanged.AddListener(isOn => { if( info_ != null ){ info_.IsForceRepel	= isOn; } });
				tglForceVoid_		.onValueChanged.AddListener(isOn => { if( info_ != null ){ info_.IsForceVoid	= isOn; } });
				tglForceMiss_		.onValueChanged.AddListener(isOn => { if( info_ != null ){ info_.IsForceMiss	= isOn; } });
				tglForceWeak_		.onValueChanged.AddListener(isOn => { if( info_ != null ){ info_.IsForceWeak	= isOn; } });

				inputForceSkillId_.Setup(() =>
				{
					if( info_ == null ){ return; }

					// Text that does not parse as an int clears the typed choice to 0; either way
					// SetupForceSkill then recomputes the effective forced skill from both
					// choices.
					if( int.TryParse(inputForceSkillId_.Value, out int skillId) == false )
					{
						info_.ForceSkillInput = 0;
						SetupForceSkill(info_);
						return;
					}

					info_.ForceSkillInput = skillId;
					SetupForceSkill(info_);
				});

				dropDownForceSkill_.Setup(() =>
				{
					if( info_ == null ){ return; }

					// Matches the dropdown's selected text against skill names in RawSkillBD.
					// Array.Find returns the first match, so with duplicate names the earliest
					// skill's id is taken, and text matching no skill resets the dropdown choice
					// to 0.
					var skill = Array.Find(info_.Model.RawSkillBD, elm =>
					{
						if( elm == null ){ return false; }
						return elm.name == dropDownForceSkill_.ValueStr;
					});

					if( skill == null )
					{
						info_.ForceSkillDrop = 0;
						SetupForceSkill(info_);
						return;
					}

					info_.ForceSkillDrop = skill.id;
					SetupForceSkill(info_);
				});

				btnDie_.onClick.AddListener(() =>
				{
					// Like the other handlers, pressing the button before any unit has been
					// selected does nothing.
					if( info_ == null ){ return; }
					EventManager.SafeTrigger(new EventDeath() { target = info_.Model });
				});
			}

			/// <summary>
			/// Loads a slot into the panel. info_ is cleared first so that setting the toggles,
			/// which raises their onValueChanged, writes into no slot at all; the new slot is
			/// selected only after every control holds its values.
			/// </summary>
			public void BtnClick(DevilInfo info)
			{
				info_ = null;

				tglForceDrain_.isOn		= info.IsForceDrain;
				tglForceRepel_.isOn		= info.IsForceRepel;
				tglForceVoid_.isOn		= info.IsForceVoid;
				tglForceMiss_.isOn		= info.IsForceMiss;
				tglForceWeak_.isOn		= info.IsForceWeak;
				txtHP_.text				= $"HP {info.Model.HP}";

				inputForceSkillId_.Item.text = info.ForceSkillInput.ToString();

				// Example: RawSkillBD = [A, null, B, C], with C.active null and ForceSkillDrop
				// equal to B.id, gives the list [none, A, B] and index 2; a stored id that is not
				// in the list leaves index 0.
				var skillList = new List<string>();
				int skillIndex = 0;
				skillList.Add("指定なし");

				for( int cnt = 0; cnt < info.Model.RawSkillBD.Length; cnt++ )
				{
					var skill = info.Model.RawSkillBD[cnt];
					if( skill == null           ){ continue; }
					if( skill.active == null    ){ continue; }

					if( info.ForceSkillDrop == skill.id )
					{
						// The dropdown index is the position this skill takes in the list, which
						// already holds the "指定なし" entry at slot 0 and only the skills not skipped.
						skillIndex = skillList.Count;
					}

					skillList.Add(skill.name);
				}

				dropDownForceSkill_.Refresh(skillList, skillIndex);

				SetupForceSkill(info);

				info_ = info;
			}

			/// <summary>
			/// Only forgets the selected slot; the controls keep showing its last values.
			/// </summary>
			public void Clear()
			{
				info_ = null;
			}

			/// <summary>
			/// Resets the effective forced skill, then tries the typed id and, failing that, the
			/// dropdown id. The first id that is positive and found by FindDevilSkill with an
			/// active part becomes ForceSkillId, and its name replaces the label. Example: input 0,
			/// drop 120 gives 120; input 55, drop 120 gives 55 if skill 55 is active, otherwise
			/// 120; if neither qualifies, ForceSkillId stays 0.
			/// </summary>
			private void SetupForceSkill(DevilInfo info)
			{
				info.ForceSkillId = 0;
				txtForceSkillValue_.text = ForceTextDefault;

				System.Func<int, bool> func = (selectId) =>
				{
					if( selectId > 0 )
					{
						bool enable = true;
						var skillBD = Common.Context.FindDevilSkill(selectId);
						if( skillBD == null || skillBD.active == null )
						{
							enable = false;
						}
						else
						{
							txtForceSkillValue_.text = skillBD.name;
							info.ForceSkillId = selectId;
						}

						return enable;
					}

					return false;
				};

				if( func(info.ForceSkillInput) == true ){ return; }

				if( func(info.ForceSkillDrop) == true ){ return; }
			}
		}


		/// <summary>
		/// デビルの情報保持
		/// </summary>
		[System.Serializable]
		public class DevilInfo
		{
#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Button btn_			= null;
			[SerializeField]
			private UnityEngine.UI.Text txtButton_		= null;

			public UnityEngine.UI.Button Btn
			{
				get
				{
					return btn_;
				}
			}

			public UnityEngine.UI.Text TxtBtn
			{
				get
				{
					return txtButton_;
				}
			}

			/// <summary>
			/// Per-slot forced settings edited through DevilInfoData. ForceSkillInput holds the
			/// typed id, ForceSkillDrop the dropdown id, and ForceSkillId the effective id that
			/// SetupForceSkill picks from those two.
			/// </summary>
			public bool IsForceDrain	{ get; set; }
			public bool IsForceRepel	{ get; set; }
			public bool IsForceVoid		{ get; set; }
			public bool IsForceMiss		{ get; set; }
			public bool IsForceWeak		{ get; set; }
			public ModelDevil Model		{ get; set; }
			public int ForceSkillId		{ get; set; }
			public int ForceSkillInput	{ get; set; }
			public int ForceSkillDrop	{ get; set; }
#endregion SerializeField

			/// <summary>
			/// Empties the label and model but leaves the force flags and skill ids as they were,
			/// so a slot refilled by DevilInfoSetup keeps its earlier settings.
			/// </summary>
			public void Clear()
			{
				txtButton_.text = "なし";
				Model = null;
			}
		}


		/// <summary>
		/// デバッグ操作用
		/// </summary>
		[System.Serializable]
		public class DebugData : DataBase
		{
#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Button btnEnemyDeath_		= null;
			[SerializeField]
			private UnityEngine.UI.Button btnEnemyAnyDeath_		= null;
			[SerializeField]
			private UnityEngine.UI.Button btnPlayerDeath_		= null;
			[SerializeField]
			private UnityEngine.UI.Button btnPlayerAnyDeath_	= null;
			[SerializeField]
			private UnityEngine.UI.Toggle tglForceAssist_		= null;
			[SerializeField]
			private UnityEngine.UI.Toggle tglIgnoreAssist_		= null;
			[SerializeField]
			private UnityEngine.UI.Toggle tglEnemyDamageZero_	= null;
			[SerializeField]
			private UnityEngine.UI.Toggle tglPlayerDamageZero_	= null;
			[SerializeField]
			private UnityEngine.UI.Toggle tglForceSupport_		= null;



			public bool ForceAssist
			{
				get
				{
					return tglForceAssist_.isOn;
				}
			}

			public bool IgnoreAssist
			{
				get
				{
					return tglIgnoreAssist_.isOn;
				}
			}

			public bool EnemyDamageZero
			{
				get
				{
					return tglEnemyDamageZero_.isOn;
				}
			}

			public bool PlayerDamageZero
			{
				get
				{
					return tglPlayerDamageZero_.isOn;
				}
			}

			public bool ForceSupport
			{
				get
				{
					return tglForceSupport_.isOn;
				}
			}
#endregion SerializeField

			/// <summary>
			/// Kill buttons send EventDeath and near-kill buttons send EventNearDeath, with
			/// isPlayer choosing the side; no target is set, whereas the detail panel's button
			/// names a specific model.
			/// </summary>
			public override void Setup()
			{
				btnEnemyDeath_		.onClick.AddListener(() => { EventManager.SafeTrigger(new EventDeath()		{ isPlayer = false }); });
				btnEnemyAnyDeath_	.onClick.AddListener(() => { EventManager.SafeTrigger(new EventNearDeath()	{ isPlayer = false }); });
				btnPlayerDeath_		.onClick.AddListener(() => { EventManager.SafeTrigger(new EventDeath()		{ isPlayer = true }); });
				btnPlayerAnyDeath_	.onClick.AddListener(() => { EventManager.SafeTrigger(new EventNearDeath()	{ isPlayer = true }); });
			}
		}


		/// <summary>
		/// カメラ移動用（デバッグ）
		/// </summary>
		[System.Serializable]
		public class CameraControlData : DataBase
		{
#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Button btnLeft_			= null;
			[SerializeField]
			private UnityEngine.UI.Button btnRight_			= null;
			[SerializeField]
			private UnityEngine.UI.Button btnUp_			= null;
			[SerializeField]
			private UnityEngine.UI.Button btnDown_			= null;
			[SerializeField]
			private UnityEngine.UI.Button btnRotLeft_		= null;
			[SerializeField]
			private UnityEngine.UI.Button btnRotRight_		= null;
			[SerializeField]
			private UnityEngine.UI.Button btnRotUp_			= null;
			[SerializeField]
			private UnityEngine.UI.Button btnRotDown_		= null;
			[SerializeField]
			private UnityEngine.UI.Button btnFront_			= null;
			[SerializeField]
			private UnityEngine.UI.Button btnBack_			= null;
			[SerializeField]
			private UnityEngine.UI.Toggle tglDrag_			= null;

			/// <summary>
			/// Step of the button currently held, or null when none is held. Pos is a local
			/// translation per update; Rot holds degrees about the local right axis (x) and world
			/// up (y). Both are scaled by acc_.
			/// </summary>
			private Data data_ = null;
			private Vector3 preMousePos_ = Vector3.zero;
			private bool isTouchOn_ = false;
			/// <summary>
			/// Hold acceleration: reset to 1 on release and raised by 0.4 on every CameraUpdate up
			/// to 7, so a held button moves seven times faster after about fifteen updates.
			/// </summary>
			private float acc_				= 1.0f;
			private float wheelSpeed_		= 1.0f;
			private float moveSpeed_		= 0.3f;
			/// <summary>
			/// Degrees per unit of input for dragging and for the rotation buttons; the button
			/// steps copy this value when Setup runs, so changing it later affects only dragging.
			/// </summary>
			private float rotateSpeed_		= 0.3f;

			/// <summary>
			/// Must be set before a button is held or a drag starts, because CameraUpdate and
			/// DragUpdate read its Manager and camera.
			/// </summary>
			private ViewCamera camera_ = null;

			#endregion SerializeField

			public ViewCamera Camera
			{
				get
				{
					return camera_;
				}
				set
				{
					camera_ = value;
				}
			}


			/// <summary>
			/// For each button, takes the EventTrigger already on it (the button must carry one)
			/// and adds PointerDown and PointerUp entries. Pressing stores that button's step and
			/// applies it once immediately; releasing clears the step and resets acc_. Movement
			/// therefore continues only while the button is held, through Update.
			/// </summary>
			public override void Setup()
			{
				System.Action<UnityEngine.UI.Button, Vector3, Vector3> action = (btn, pos, rot) =>
				{
					var button = btn.GetComponent<UnityEngine.EventSystems.EventTrigger>();

					var wasDown = new UnityEngine.EventSystems.EventTrigger.Entry();
					wasDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
					wasDown.callback.AddListener((data) =>
					{
						data_ = new Data()
						{
							Pos = pos,
							Rot = rot
						};

						CameraUpdate();
					});

					var wasUp = new UnityEngine.EventSystems.EventTrigger.Entry();
					wasUp.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
					wasUp.callback.AddListener((data) =>
					{
						data_ = null;
						acc_ = 1.0f;
					});

					button.triggers.Add(wasDown);
					button.triggers.Add(wasUp);
				};

				// Moves are 0.01 units along one local axis per update before acceleration, so at
				// the cap of 7 they are 0.07 units per update.
				action(btnLeft_		, new Vector3() { x = -0.01f }	, Vector3.zero );
				action(btnRight_	, new Vector3() { x =  0.01f }	, Vector3.zero );
				action(btnUp_		, new Vector3() { y =  0.01f }	, Vector3.zero );
				action(btnDown_		, new Vector3() { y = -0.01f }	, Vector3.zero );
				action(btnFront_	, new Vector3() { z =  0.01f }	, Vector3.zero );
				action(btnBack_		, new Vector3() { z = -0.01f }	, Vector3.zero );

				// Rotation steps are plus or minus rotateSpeed_ (0.3 degrees) before acceleration:
				// about world up for left and right, about local right for up and down.
				action(btnRotLeft_	, Vector3.zero , new Vector3() { y = -rotateSpeed_} );
				action(btnRotRight_	, Vector3.zero , new Vector3() { y =  rotateSpeed_} );
				action(btnRotUp_	, Vector3.zero , new Vector3() { x = -rotateSpeed_} );
				action(btnRotDown_	, Vector3.zero , new Vector3() { x =  rotateSpeed_} );

				// Touch dragging runs only while this toggle is on.
				tglDrag_.onValueChanged.AddListener(isOn => { isTouchOn_ = isOn; });
			}


			/// <summary>
			/// Called every frame from Page01.Update: the held-button step is applied first, then
			/// touch dragging.
			/// </summary>
			public override void Update( float delta )
			{
				CameraUpdate();
				TouchUpdate();
			}

			/// <summary>
			/// Applies the held step once. Translate uses the camera's local axes, so front and
			/// back follow where the camera looks. Pitch turns about the camera's own right axis
			/// and yaw turns about world up, which keeps the horizon level. The manager's stop and
			/// RemoveParam run before the transform is changed.
			/// </summary>
			private void CameraUpdate()
			{
				if( data_ == null ){ return; }

				acc_ += 0.4f;
				if( acc_ >= 7.0f ){ acc_ = 7.0f; }

				var manager = Camera.Manager;
				var camera = Camera.camera;
				var t = camera.transform;

				var pos = t.localPosition;
				var rot = t.localRotation;

				manager.stop();
				manager.RemoveParam();

				t.Translate(data_.Pos * acc_);
				t.RotateAround(t.position, t.right, data_.Rot.x * acc_);
				t.RotateAround(t.position, Vector3.up, data_.Rot.y * acc_);
			}

			/// <summary>
			/// Mouse form of the drag. The wheel moves the camera. Pressing the left or right
			/// button resets the anchor to the pointer, so the press itself causes no jump. The
			/// pointer position then goes to DragUpdate.
			/// </summary>
			private void MouseUpdate()
			{
				if( isTouchOn_ == false ){ return;	}

				float axis = Input.GetAxis( "Mouse ScrollWheel" );

				if( axis != 0.0f )
				{
					MouseWheel( axis );
				}

				if( Input.GetMouseButtonDown( 0 ) || Input.GetMouseButtonDown( 1 ) )
				{
					preMousePos_ = Input.mousePosition;
				}

				DragUpdate( Input.mousePosition );
			}

			private void TouchUpdate()
			{
				if( isTouchOn_ == false ){ return; }

				// With no touch, the anchor is reset to zero, which marks the next touch as a
				// fresh start.
				if( Input.touchCount <= 0 )
				{
					preMousePos_ = Vector3.zero;
					return;
				}

				Vector3 pos = Vector3.zero;
				Touch touch = Input.GetTouch(0);
				pos.x = touch.position.x;
				pos.y = touch.position.y;

				// On the first frame of a touch, the anchor is set to the touch itself, so the
				// delta is zero and DragUpdate does nothing; rotation starts with the next frame's
				// movement. A touch exactly at the screen origin also reads as a fresh start.
				if( preMousePos_ == Vector3.zero )
				{
					preMousePos_ = pos;
				}

				DragUpdate(pos);
			}

			/// <summary>
			/// Rotates by the pointer's movement since the anchor, ignoring changes smaller than
			/// 0.00001. Horizontal movement turns about world up and vertical movement about local
			/// right, with y negated. Dragging 10 pixels right yaws 3 degrees; dragging 10 pixels
			/// up pitches by -3 degrees.
			/// </summary>
			private void DragUpdate( Vector3 mousePos )
			{
				Vector3 delta = mousePos - preMousePos_;
				if( delta.magnitude < 0.00001f )
				{
					return;
				}

				var manager = Camera.Manager;
				var camera = Camera.camera;
				var t = camera.transform;

				manager.stop();
				manager.RemoveParam();

				CameraRotate( new Vector2( -delta.y, delta.x ) * rotateSpeed_ );

				// The anchor moves only after a rotation; movement below the threshold keeps the
				// old anchor, so slow drags add up until they pass the threshold.
				preMousePos_ = mousePos;
			}

			/// <summary>
			/// Moves along the camera's forward direction by delta times wheelSpeed_; a positive
			/// wheel value moves forward.
			/// </summary>
			private void MouseWheel( float delta )
			{
				var camera = Camera.camera;
				var t = camera.transform;

				t.position += t.forward * delta * wheelSpeed_;
			}

			private void CameraRotate( Vector2 angle )
			{
				var camera = Camera.camera;
				var t = camera.transform;

				//自分対象軸
				t.RotateAround( t.position, t.right, angle.x );

				//絶対対象軸
				t.RotateAround( t.position, Vector3.up, angle.y );
			}

			private class Data
			{
				public UnityEngine.Vector3 Pos { get; set; }
				public UnityEngine.Vector3 Rot { get; set; }
			}
		}


		/// <summary>
		/// 敵セット情報
		/// </summary>
		[Serializable]
		public class EnemySetData : DataBase
		{
			/// <summary>
			/// Joined to GetDir() by plain concatenation, so GetDir's result must end with a path
			/// separator.
			/// </summary>
			public const string FileName = "EnemySet.txt";

#region SerializeField
			[SerializeField]
			private UnityEngine.UI.Button	btnSave_		= null;
			[SerializeField]
			private UnityEngine.UI.Button	btnDelete_		= null;
			[SerializeField]
			private UnityEngine.UI.Button	btnFirstCopy_	= null;
			[SerializeField]
			private InData[]				inData_			= null;
			/// <summary>
			/// Last data written by SetSerialize or read by SetDeserialize; each call replaces it
			/// wholesale.
			/// </summary>
			private SerializeData			serializeData_	= null;
#endregion SerializeField

			/// <summary>
			/// セットアップ
			/// </summary>
			public override void Setup()
			{
				foreach( var elm in inData_ )
				{
					elm.Setup();
				}
			}

			/// <summary>
			/// 安全デシリアライズ
			/// </summary>
			public static SerializeData SafeDeserializeData()
			{
				// Returns null for a missing file, an empty file, or JSON that parses to null; the
				// file is read as code page 932, the same encoding SetSerialize writes.
				var path = GetDir() + FileName;

				// ファイルが存在しない場合は null 返し
				if( System.IO.File.Exists(path) == false )
				{
					return null;
				}

				SerializeData data = null;

				using( var stream = new System.IO.StreamReader( path, System.Text.Encoding.GetEncoding(932) ) )
				{
					string json = stream.ReadToEnd();
					if( json == null || json.Length <= 0 )
					{
						return data;
					}

					var value = UnityEngine.JsonUtility.FromJson<SerializeData>(json);
					if( value == null )
					{
						return data;
					}

					data = value;
				}

				return data;
			}

			/// <summary>
			/// Rebuilds serializeData_ from the panels and overwrites the file. The set array has
			/// one slot per InData, and a null InData leaves its slot null. Each skill records only
			/// its id, read through the indexer; pri and expPri keep their default 0, and aiType is
			/// not assigned.
			/// </summary>
			private void SetSerialize()
			{
				serializeData_			= new SerializeData();
				serializeData_.set		= new SerializeData.Set[inData_.Length];

				for( int cnt = 0; cnt < inData_.Length; cnt++ )
				{
					var elm = inData_[cnt];
					if( elm == null )
					{
						continue;
					}

					var set = new SerializeData.Set();
					set.skills = new SerializeData.Set.Skill[elm.SkillData.Length];

					for( int cnt2 = 0; cnt2 < set.skills.Length; cnt2++ )
					{
						var skill = new SerializeData.Set.Skill();
						skill.id = elm[cnt2];

						set.skills[cnt2] = new SerializeData.Set.Skill();
						set.skills[cnt2] = skill;
					}

					serializeData_.set[cnt] = set;
				}


				var filePath = GetDir() + FileName;

				using( var stream = new System.IO.StreamWriter(filePath, false, System.Text.Encoding.GetEncoding(932)) )
				{
					stream.Write(UnityEngine.JsonUtility.ToJson(serializeData_));
				}
			}

			/// <summary>
			/// Copies saved skill ids back into the panels by position: set i goes to InData i,
			/// stopping at whichever array is shorter, and null saved skills are skipped.
			/// SetSkillId updates the field and resolves the name, so an id with no table entry
			/// becomes 0 and 'Unknown'. A missing or empty file leaves the panels untouched.
			/// </summary>
			private void SetDeserialize()
			{
				serializeData_ = SafeDeserializeData();
				if( serializeData_ == null )
				{
					return;
				}

				for( int set = 0; set < inData_.Length; set++ )
				{
					if( set >= serializeData_.set.Length )
					{
						break;
					}

					var srcSet = serializeData_.set[set];
					var dstSet = inData_[set];

					for( int skill = 0; skill < srcSet.skills.Length; skill++ )
					{
						if( srcSet.skills[skill] == null )
						{
							continue;
						}

						var dstSkill = dstSet.SkillData[skill];
						if( dstSkill != null )
						{
							dstSkill.SetSkillId( srcSet.skills[skill].id );
						}
					}
				}
			}


			/// <summary>
			/// Shape of the JSON file: an array of sets, each holding per-skill id and two priority
			/// values plus an AI type. JsonUtility reads and writes these through the public fields
			/// of [Serializable] classes.
			/// </summary>
			[Serializable]
			public class SerializeData
			{
				public Set[] set;

				[Serializable]
				public class Set
				{
					public Skill[] skills;
					public AIType aiType;

					[Serializable]
					public class Skill
					{
						public int id = 0;
						public int pri = 0;
						public int expPri = 0;
					}

					[Serializable]
					public class AIType
					{
						public int type = 0;
					}
				}
			}

			/// <summary>
			/// One enemy's skill panel of SkillNum (6) rows. Each row is an InputData bound in
			/// Setup to child objects found by name.
			/// </summary>
			[Serializable]
			public class InData
			{
				public const string SkillInputName	= "skill_input_";
				public const string PriorityName	= "pri_";
				public const string None			= "-";
				public const int SkillNum = 6;

#region SerializeField
				[SerializeField]
				private GameObject goSkill_			= null;
				[SerializeField]
				private GameObject goPriority_		= null;
				[SerializeField]
				private GameObject goExpPriority_	= null;
				[SerializeField]
				private UnityEngine.UI.Dropdown dropAiType_	= null;

				/// <summary>
				/// Starts with null entries and is filled with fresh InputData in Setup, so before
				/// Setup the indexer returns 0 for every row.
				/// </summary>
				private InputData[] skillData_		= new InputData[SkillNum];

				/// <summary>
				/// データアクセス
				/// </summary>
				public int this[int index]
				{
					// Returns 0 for an index past the last row or for a row not yet created; for
					// example this[6] is 0 because the rows run from 0 to 5.
					get
					{
						return index < skillData_.Length && skillData_[index] != null ?
							skillData_[index].SkillId : 0;
					}
				}

				public InputData[] SkillData
				{
					get
					{
						return skillData_;
					}
				}

				private enum AIType
				{
					None,
					AHO,
					Middle,
					AiAuto,
				}

				/// <summary>
				/// Rows are numbered 1 to 6 in the hierarchy and 0 to 5 in skillData_, so the child
				/// 'skill_input_3' binds row 2. Priority and ExpPriority rows both look for
				/// children named 'pri_' plus the number, each under its own parent. A missing
				/// parent or child leaves that row without that control.
				/// </summary>
				public void Setup()
				{
					// Every row is created before any binding, so a row whose children are missing
					// still exists and reads as skill 0.
					for( int cnt = 1; cnt < SkillNum + 1; cnt++ )
					{
						skillData_[cnt - 1] = new InputData();
					}

					if( goSkill_ != null )
					{
						for( int cnt = 1; cnt < SkillNum + 1; cnt++ )
						{
							var obj = goSkill_.transform.Find( SkillInputName + cnt );
							if( obj == null ){ continue; }

							var text = obj.GetComponentInChildren<UnityEngine.UI.Text>();
							var input = obj.GetComponentInChildren<UnityEngine.UI.InputField>();

							skillData_[cnt - 1].SetSkill( text, input );
						}
					}

					if( goPriority_ != null )
					{
						for( int cnt = 1; cnt < SkillNum + 1; cnt++ )
						{
							var obj = goPriority_.transform.Find( PriorityName + cnt );
							if( obj == null ){ continue; }

							var input = obj.GetComponentInChildren<UnityEngine.UI.InputField>();

							skillData_[cnt - 1].SetPri( input );
						}
					}

					if( goExpPriority_ != null )
					{
						for( int cnt = 1; cnt < SkillNum + 1; cnt++ )
						{
							var obj = goExpPriority_.transform.Find( PriorityName + cnt );
							if( obj == null ){ continue; }

							var input = obj.GetComponentInChildren<UnityEngine.UI.InputField>();

							skillData_[cnt - 1].SetExpPri( input );
						}
					}

					if( dropAiType_ != null )
					{
					}
				}

				[Serializable]
				public class InputData
				{
					private UnityEngine.UI.Text			txtSkill_		= null;
					private UnityEngine.UI.InputField	inputSkill_		= null;
					private UnityEngine.UI.InputField	inputPri_		= null;
					private UnityEngine.UI.InputField	inputExpPri_	= null;

					/// <summary>
					/// The skill id starts at 0 and both priorities at -1 until values are entered
					/// or SetSkillId runs.
					/// </summary>
					public InputData()
					{
						SkillId = 0;
						Priority = -1;
						ExpPriority = -1;
					}

					public int SkillId
					{
						get; set;
					}

					/// <summary>
					/// 優先度
					/// </summary>
					public int Priority
					{
						get; set;
					}

					// 経験スキルの採用優先度
					public int ExpPriority
					{
						get; set;
					}

					public void SetSkill( UnityEngine.UI.Text txt, UnityEngine.UI.InputField input )
					{
						txtSkill_		= txt;
						inputSkill_		= input;

						// Only text that parses as an int is applied, through SetSkillId; other
						// text leaves SkillId unchanged while the field keeps what was typed.
						inputSkill_.onEndEdit.AddListener( value =>
						{
							int num = 0;
							if( int.TryParse( value, out num ) == true )
							{
								SetSkillId(num);
							}
						});
					}

					public void SetPri( UnityEngine.UI.InputField input )
					{
						inputPri_		= input;

						// As with the skill field, text that does not parse leaves Priority at its
						// last value.
						inputPri_.onEndEdit.AddListener( (value) =>
						{
							int num = 0;
							if( int.TryParse( value, out num ) == true )
							{
								Priority = num;
							}
						});
					}

					public void SetExpPri( UnityEngine.UI.InputField input )
					{
						inputExpPri_	= input;

						inputExpPri_.onEndEdit.AddListener( (value) =>
						{
							int num = 0;
							if( int.TryParse( value, out num ) == true )
							{
								ExpPriority = num;
							}
						});
					}

					/// <summary>
					/// Writes the id into the field, then resolves it with FindDevilSkill. A known
					/// id sets SkillId and shows the skill name. An unknown id, for example 999
					/// with no entry, sets SkillId to 0, rewrites the field to '0' and shows
					/// 'Unknown'.
					/// </summary>
					public void SetSkillId( int skillId )
					{
						inputSkill_.text = skillId.ToString();
						var skillTbl = Peltevex.Common.Context.FindDevilSkill(skillId);

						if( skillTbl != null )
						{
							SkillId = skillId;
							txtSkill_.text = skillTbl.name;
						}
						else
						{
							SkillId = 0;
							inputSkill_.text = "0";
							txtSkill_.text = "Unknown";
						}
					}

					/// <summary>
					/// Copies the skill id from the argument into this row, going through
					/// SetSkillId so the name lookup and its fallback apply; priorities are not
					/// copied.
					/// </summary>
					public void CopyTo(InputData src)
					{
						SetSkillId(src.SkillId);
					}
				}
#endregion SerializeField
			}
		}


		/// <summary>
		/// 不正行為
		/// </summary>
		[Serializable]
		public class CheatData : DataBase
		{
#region SerializeField
			[SerializeField]
			private LogItem logItem_ = null;


			/// <summary>
			/// Each of these shows the text produced when DialogOpen runs the matching obscured
			/// type's encrypt routine on a zero or false input.
			/// </summary>
			[SerializeField]
			private TextItem txtIntCryptoKey_ = null;
			[SerializeField]
			private TextItem txtShortCryptoKey_ = null;
			[SerializeField]
			private TextItem txtLongCryptoKey_ = null;
			[SerializeField]
			private TextItem txtFloatCryptoKey_ = null;
			[SerializeField]
			private TextItem txtDoubleCryptoKey_ = null;
			[SerializeField]
			private TextItem txtBoolCryptoKey_ = null;
			[SerializeField]
			private TextItem txtByteCryptoKey_ = null;
			[SerializeField]
			private TextItem txtSByteCryptoKey_ = null;

			[SerializeField]
			private TextItem txtCheatCount_ = null;
			[SerializeField]
			private TextItem txtCheatCountInitValue_ = null;
			[SerializeField]
			private LogItem cheatLogItem_ = null;
#endregion SerializeField

			/// <summary>
			/// The upper log receives EventCheatLog entries in the same order as the rate log: text
			/// first, then a new page on isEnd. The cheat log is only cleared, each time the dialog
			/// opens.
			/// </summary>
			public override void Setup()
			{
				logItem_.Setup();
				cheatLogItem_.Setup();

				var evMagr = BattleCommon.Singleton<EventManager>.Instance;

				evMagr.AddListener<EventCheatLog>(this, instance =>
				{
					if( instance.log.Length > 0 )
					{
						logItem_.AddLog(instance.log);
					}

					if( instance.isEnd )
					{
						logItem_.NewPage();
					}
				});
			}

			public override void OnDestroy()
			{
				EventManager.SafeAllRemove(this);
			}

			/// <summary>
			/// Refreshes the display on every open: first the encrypt outputs, then the cheat count
			/// and its initial random value from Cheat.DataManager, then a cleared cheat log.
			/// </summary>
			public override void DialogOpen()
			{
				var gm = BattleCommon.Singleton<GameManager>.Instance;


				txtIntCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.Encrypt(0).ToString());
				txtShortCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredShort.EncryptDecrypt((short)0).ToString());
				txtLongCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.Encrypt((long)0).ToString());
				txtFloatCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Encrypt(0).ToString());
				txtDoubleCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.Encrypt(0).ToString());
				txtBoolCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.Encrypt(false).ToString());
				txtByteCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredByte.EncryptDecrypt((byte)0).ToString());
				txtSByteCryptoKey_	.SetText1(CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte.EncryptDecrypt((sbyte)0).ToString());


				var manager = BattleCommon.Singleton<Cheat.DataManager>.Instance;
				txtCheatCount_			.SetText1(manager.GetCheatCount().ToString());
				txtCheatCountInitValue_	.SetText1(manager.CountRandomValue.ToString());

				cheatLogItem_.Clear();
			}
		}


		/// <summary>
		/// メモリ関連
		/// </summary>
		[Serializable]
		public class MemoryData : DataBase
		{
#region SerializeField
			[SerializeField]
			private TextItem txtMonoHeapSize_		= null;
			[SerializeField]
			private TextItem txtReservedMemory_	= null;
#endregion SerializeField

			public override void Setup()
			{
			}

			public override void Update(float delta)
			{
			}
		}


		/// <summary>
		/// 戦闘中情報
		/// </summary>
		[Serializable]
		public class BattleInfoData : DataBase
		{
#region SerializeField
			/// <summary>
			/// Speed rows for each side, exposed through properties so that other code can fill
			/// them during battle.
			/// </summary>
			[SerializeField]
			private Speed					playerSpeed_	= null;
			[SerializeField]
			private Speed					enemySpeed_		= null;
			[SerializeField]
			private PageBase.LogItem		logItem_		= null;

			public Speed PlayerSpeed
			{
				get
				{
					return playerSpeed_;
				}
			}

			public Speed EnemySpeed
			{
				get
				{
					return enemySpeed_;
				}
			}
#endregion SerializeField

			public override void Setup()
			{
				logItem_.Setup();
			}

			/// <summary>
			/// Rebuilds the log on every open: allies, then enemies, one block per unit followed by
			/// a blank line, ending with NewPage. A block lists the name and the base skills. The
			/// passive-level and world-passive skills follow when those lists are non-empty, then
			/// each timed state passive whose state currently holds on its target.
			/// </summary>
			public override void DialogOpen()
			{
				logItem_.Clear();

				var gm = BattleCommon.Singleton<GameManager>.Instance;

				System.Action<ModelDevil> infoFunc = _devil =>
				{
					logItem_.AddLog("＜" + _devil.Name + "＞");

					logItem_.AddLog("　[基本]");
					foreach( var bd in _devil.SkillBD )
					{
						if( bd == null ){ continue; }
						logItem_.AddLog("　　" + bd.name);
					}

					if( _devil.SubPassive.Level.Skills.Count > 0 )
					{
						logItem_.AddLog("　[パッシブレベル]");
						foreach( var skillBD in _devil.SubPassive.Level.Skills )
						{
							if( skillBD == null ){ continue; }
							logItem_.AddLog("　　" + skillBD.name);
						}
					}

					if( _devil.Group.WorldPsv.Skills().Length > 0 )
					{
						logItem_.AddLog("　[味方全体に効果発動中]");
						foreach( var skillBD in _devil.Group.WorldPsv.Skills() )
						{
							if( skillBD == null ){ continue; }
							logItem_.AddLog("　　" + skillBD.name);
						}
					}

					var list = _devil.SubPassive.State.DataList;
					// Set once per unit, so the timed passive heading is written just before the
					// first active entry, and not at all when none apply.
					bool isStateActive = false;

					foreach( var data in list )
					{
						if( data == null ){ continue; }

						System.Func<short, sbyte, bool> stateSt = (_status, _target) =>
						{
							bool success = false;

							string strState = Const.Text.Condition(_status);

							// A unit counts only if it exists, is alive and has the condition.
							System.Func<ModelDevil, bool> isEnable = _devil2 =>
							{
								if( _devil2 == null         ){ return false; }
								if( _devil2.IsDead()        ){ return false; }
								return _devil2.Conditions.hasType(_status);
							};

							System.Action<bool, string> resultFunc = (_isEnable, _strTarget) =>
							{
								if( !_isEnable              ){ return; }

								if( !isStateActive )
								{
									logItem_.AddLog("　[期間パッシブ]");
									isStateActive = true;
								}

								logItem_.AddLog(string.Format("　　[{0}] が [{1}]状態  {2}", _strTarget, strState, data.Skill.name));
							};

							// Enemy-side targets are checked against the group that GetOppData
							// returns for this unit; when that group is null, the enemy cases log
							// nothing.
							var group = BattleCommon.Singleton<GameManager>.Instance.GetOppData(_devil).ModelGroup;

							// Target values with no case below log nothing.
							switch( (Define.StatePsvTarget)(sbyte)data.State.target )
							{
							case Define.StatePsvTarget.SELT:		// 自分
								success = isEnable(_devil);
								resultFunc(success, "自分自身");
								break;

							case Define.StatePsvTarget.MEMBER:		// 配下の誰か
							case Define.StatePsvTarget.ASSIST:		// アシストした配下
							case Define.StatePsvTarget.SINGLE:
								foreach( var elm in _devil.Group )
								{
									if( isEnable(elm) )
									{
										success = true;
										break;
									}
								}

								resultFunc(success, "味方の誰か");
								break;

							// Requires every living ally to have the condition. Null and dead
							// members are skipped, so a group whose members are all dead counts as
							// success. Example: A alive and poisoned, B dead, C alive without
							// poison gives false.
							case Define.StatePsvTarget.MEMBER_ALL:		// 配下全体
								success = true;

								foreach( var elm in _devil.Group )
								{
									if( elm == null || elm.IsDead() ){ continue; }

									if( !isEnable(elm) )
									{
										success = false;
										break;
									}
								}

								resultFunc(success, "味方全体");
								break;

							case Define.StatePsvTarget.TARGET:		// 攻撃対象
							case Define.StatePsvTarget.OWN_ENEMY:	// 自分の敵陣営
							case Define.StatePsvTarget.LEADER:
								if( group != null )
								{
									foreach( var elm in group )
									{
										if( isEnable(elm) )
										{
											success = true;
											break;
										}
									}

									resultFunc(success, "敵の誰か");
								}
								break;

							case Define.StatePsvTarget.TARGET_ALL:	// 攻撃対象全体
								if( group != null )
								{
									success = true;

									foreach( var elm in group )
									{
										if( elm == null || elm.IsDead() ){ continue; }

										if( !isEnable(elm) )
										{
											success = false;
											break;
										}
									}

									resultFunc(success, "敵全体");
								}
								break;

							// Logs one line for each opponent that has the condition, naming each
							// one, instead of a single summary line.
							case Define.StatePsvTarget.TARGET_SINGLE:// 攻撃対象の単体
								if( group != null )
								{
									foreach( var elm in group )
									{
										if( isEnable(elm) )
										{
											success = true;
											resultFunc(true, "攻撃対象:" + elm.Name);
										}
									}
								}
								break;
							}

							return success;
						};


						var state = data.State;

						if( state.good != null )
						{
							foreach( var good in state.good )
							{
								// State values of 0 or below are skipped; the rest are turned into
								// condition ids with GetGoodValue or GetBadValue and checked
								// against the passive's target.
								if( (sbyte)good <= 0 ){ continue; }
								if( !stateSt((short)Const.Devil.GetGoodValue(good), state.target) ){ continue; }
							}
						}

						if( state.bad != null )
						{
							foreach( var bad in state.bad )
							{
								if( (sbyte)bad <= 0 ){ continue; }
								if( !stateSt((short)Const.Devil.GetBadValue(bad), state.target) ){ continue; }
							}
						}
					}
				};

				var playerGroup = gm.Model.PlayerGroup;
				var enemyGroup = gm.Model.EnemyGroup;

				logItem_.AddLog("・味方");
				foreach( var devil in playerGroup )
				{
					infoFunc(devil);
					logItem_.AddLog("");
				}

				logItem_.AddLog("");
				logItem_.AddLog("・敵");
				foreach( var devil in enemyGroup )
				{
					infoFunc(devil);
					logItem_.AddLog("");
				}

				logItem_.NewPage();
			}

			public override void OnDestroy()
			{
				EventManager.SafeAllRemove(this);
			}

			/// <summary>
			/// Column of speed rows filled one unit at a time: Clear returns to the first row and
			/// blanks all rows, Start writes the current unit's name and AGI, and Next advances.
			/// Curr indexes devils_ directly, so Next calls must keep the index below
			/// devils_.Length while Curr is used.
			/// </summary>
			[Serializable]
			public class Speed
			{
				[SerializeField]
				private UnityEngine.UI.Text		txtSpeed_		= null;
				[SerializeField]
				private DevilSpeed[]			devils_			= null;
				private int						currIndex_		= 0;


				public DevilSpeed Curr
				{
					get { return devils_[currIndex_]; }
				}

				public void SetBattleSpeed( int speed )
				{
					txtSpeed_.text = speed.ToString();
				}

				public void Start(ModelDevil devil)
				{
					Curr.TxtName.text = devil.Name;
					Curr.TxtAgi.text = devil.AGI.ToString();
				}

				public void Next()
				{
					currIndex_++;
				}

				public void Clear()
				{
					currIndex_ = 0;

					foreach( var elm in devils_ )
					{
						elm.Clear();
					}
				}


				/// <summary>
				/// 素早さ保持クラス
				/// </summary>
				[Serializable]
				public class DevilSpeed
				{
#region SerializeField
					[SerializeField]
					private UnityEngine.UI.Text		txtName_	= null;
					[SerializeField]
					private UnityEngine.UI.Text		txtValue_	= null;
					[SerializeField]
					private UnityEngine.UI.Text		txtAgi_		= null;
					[SerializeField]
					private UnityEngine.UI.Text		txtMgtm_	= null;
					[SerializeField]
					private UnityEngine.UI.Text		txtPsv_		= null;

					public UnityEngine.UI.Text TxtName
					{
						get { return txtName_; }
					}

					public UnityEngine.UI.Text TxtValue
					{
						get { return txtValue_; }
					}

					public UnityEngine.UI.Text TxtAgi
					{
						get { return txtAgi_; }
					}

					public UnityEngine.UI.Text TxtMgtm
					{
						get { return txtMgtm_; }
					}

					public UnityEngine.UI.Text TxtPsv
					{
						get { return txtPsv_; }
					}
#endregion SerializeField

					public void Clear()
					{
						TxtName.text = string.Empty;
						TxtValue.text = string.Empty;
						TxtAgi.text = string.Empty;
						TxtMgtm.text = string.Empty;
						TxtPsv.text = string.Empty;
					}


					public void Speed(int total)
					{
						TxtValue.text = total.ToString();
					}

					/// <summary>
					/// Shows the value followed by a percent sign, for example Psv(15) shows '15%';
					/// Mgtm formats the same way.
					/// </summary>
					public void Psv(int psv)
					{
						TxtPsv.text = psv.ToString() + "%";
					}

					public void Mgtm(int mgtm)
					{
						TxtMgtm.text = mgtm.ToString() + "%";
					}
				}
			}
		}


#region DataClass
		/// <summary>
		/// Concrete dialog types, one for each data class, so that each can be a serialized field
		/// on the page.
		/// </summary>
		[Serializable]
		public class DialogState : Dialog<StateData>{}

		[Serializable]
		public class DialogOther : Dialog<OtherData>{}

		[Serializable]
		public class DialogRate : Dialog<RateData>{}

		[Serializable]
		public class DialogFlag : Dialog<FlagData>{}

		[Serializable]
		public class DialogDebug3 : Dialog<Debug3Data>{}

		[Serializable]
		public class DialogDevilInfo : Dialog<DevilInfoData>{}

		/// <summary>
		/// Opening this dialog only activates its object.
		/// </summary>
		[Serializable]
		public class DialogDebug : Dialog<DebugData>
		{
			public override void Open()
			{
				objDialog_.SetActive(true);
			}
		}

		[Serializable]
		public class DialogCameraCtl : Dialog<CameraControlData>{}

		[Serializable]
		public class DialogCheat : Dialog<CheatData>{}

		[Serializable]
		public class DialogMemory : Dialog<MemoryData>{}

		[Serializable]
		public class DialogBattleInfo : Dialog<BattleInfoData>{}

		[Serializable]
		public class DialogEnemySet : Dialog<EnemySetData>{}
#endregion DataClass

#region Property
		/// <summary>
		/// 状態フラグデータ参照
		/// </summary>
		public StateData State
		{
			// These properties give other battle code the live control values of each panel
			// through its dialog's Data.
			get { return state_.Data; }
		}


		/// <summary>
		/// その他
		/// </summary>
		public OtherData Other
		{
			get { return other_.Data; }
		}


		/// <summary>
		/// レートデータ参照
		/// </summary>
		public RateData Rate
		{
			get
			{
				return rate_.Data;
			}
		}

		/// <summary>
		/// フラグデータ参照
		/// </summary>
		public FlagData Flag
		{
			get
			{
				return flag_.Data;
			}
		}


		/// <summary>
		/// デビル詳細情報
		/// </summary>
		public DevilInfoData Info
		{
			get
			{
				return devilInfo_.Data;
			}
		}

		/// <summary>
		/// デバッグダイアログデータ参照
		/// </summary>
		public DebugData Debug
		{
			get
			{
				return debug_.Data;
			}
		}

		/// <summary>
		/// デバッグダイアログデータ参照
		/// </summary>
		public Debug3Data Debug3
		{
			get
			{
				return debug3_.Data;
			}
		}

		/// <summary>
		/// カメラ操作ダイアログデータ参照
		/// </summary>
		public CameraControlData CameraCtr
		{
			get
			{
				return cameraCtr_.Data;
			}
		}


		/// <summary>
		/// 不正行為
		/// </summary>
		public CheatData Cheat
		{
			get { return cheat_.Data; }
		}

		/// <summary>
		/// メモリ使用量
		/// </summary>
		public MemoryData Memory
		{
			get { return memory_.Data; }
		}

		/// <summary>
		/// 戦闘中情報
		/// </summary>
		public BattleInfoData BattleInfo
		{
			get { return info_.Data; }
		}

		/// <summary>
		/// 敵セット情報
		/// </summary>
		public EnemySetData EnemySet
		{
			get { return enemySet_.Data; }
		}
#endregion Property


		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// Opens all twelve dialogs in a fixed order.
			state_.Open();
			other_.Open();
			rate_.Open();
			flag_.Open();
			devilInfo_.Open();
			debug_.Open();
			cameraCtr_.Open();
			cheat_.Open();
			memory_.Open();
			debug3_.Open();
			info_.Open();
			enemySet_.Open();
		}


		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
		}


		/// <summary>
		/// 保存
		/// </summary>
		public void Save()
		{
			// Only the state, debug, flag and debug3 dialogs take part in save, save-clear and
			// load.
			state_.Save();
			debug_.Save();
			flag_.Save();
			debug3_.Save();
		}

		/// <summary>
		/// 保存クリア
		/// </summary>
		public void SaveClear()
		{
			state_.SaveClear();
			debug_.SaveClear();
			flag_.SaveClear();
			debug3_.SaveClear();
		}

		/// <summary>
		/// ロード(保存したページ設定を反映させる)
		/// </summary>
		public void Load()
		{
			state_.Load();
			debug_.Load();
			flag_.Load();
			debug3_.Load();
		}


		/// <summary>
		/// デビル関連のセットアップ
		/// </summary>
		public void DevilInfoSetup()
		{
			// Does nothing when no GameManager instance exists. Otherwise it hides the detail
			// dialog, drops its selection, empties every slot, then fills slots in group order so
			// that slot i holds the group's i-th unit; slots past the group size stay empty with a
			// null Model.
			var gm = BattleCommon.Singleton<GameManager>.Instance;
			if( gm == null ){ return; }

			devilInfo_.ObjDialog.SetActive(false);
			devilInfo_.Data.Clear();

			var model = gm.Model;
			var playerGroup = model.PlayerGroup;
			var enemyGroup = model.EnemyGroup;

			foreach( var elm in playerDevil_ )
			{
				elm.Clear();
			}

			foreach( var elm in enemyDevil_ )
			{
				elm.Clear();
			}

			int i = 0;
			foreach( var elm in playerGroup )
			{
				var devil = playerDevil_[i++];
				devil.TxtBtn.text = elm.Name;
				devil.Model = elm;
			}

			i = 0;
			foreach( var elm in enemyGroup )
			{
				var devil = enemyDevil_[i++];
				devil.TxtBtn.text = elm.Name;
				devil.Model = elm;
			}
		}

		/// <summary>
		/// Finds the slot holding model, checking player slots before enemy slots; empty slots are
		/// skipped, and null is returned when none match. model must be non-null, since its fields
		/// are read.
		/// </summary>
		public DevilInfo GetInfo(ModelDevil model)
		{
			System.Func<DevilInfo[], DevilInfo> func = (info) =>
			{
				foreach( var elm in info )
				{
					if( elm.Model == null ){ continue; }
					// Side is compared as well as Uniq, so a player and an enemy with equal Uniq
					// values are not mistaken for each other.
					if( model.IsPlayer != elm.Model.IsPlayer ){ continue; }
					if( elm.Model.Uniq == model.Uniq )
					{
						return elm;
					}
				}

				return null;
			};

			DevilInfo result = null;

			result = func(playerDevil_);
			if( result != null ){ return result; }

			result = func(enemyDevil_);
			if( result != null ){ return result; }

			return null;
		}


#region Unity
		/// <summary>
		/// Sets up all twelve dialogs once, then wires the page-level controls and the slot
		/// buttons.
		/// </summary>
		private void Awake()
		{
			state_.Setup();
			other_.Setup();
			rate_.Setup();
			flag_.Setup();
			devilInfo_.Setup();
			debug_.Setup();
			cameraCtr_.Setup();
			cheat_.Setup();
			memory_.Setup();
			debug3_.Setup();
			info_.Setup();
			enemySet_.Setup();

			sliderAlpha_.onValueChanged.AddListener(( value ) =>
			{
				scrollViewGroup_.alpha = value;
			});

			btnSkip_.onClick.AddListener(() =>
			{
				EventManager.SafeTrigger(new EventSkip());
			});

			// Toggles pause: the first press stores the current scale and sets 0, and the next
			// press restores it and clears the store. From scale 1: press gives 0 with 1 stored,
			// press again gives 1 with 0 stored. If the scale is already 0 when pressed, 0 is
			// stored and the next press takes the pause branch again.
			btnPause_.onClick.AddListener(() =>
			{
				if( prevTimeScale_ != 0 )
				{
					Time.timeScale = prevTimeScale_;
					prevTimeScale_ = 0;
				}
				else
				{
					prevTimeScale_ = Time.timeScale;
					Time.timeScale = 0.0f;
				}
			});

			btnSave_.onClick.AddListener(() =>
			{
				Save();
			});

			btnSaveClear_.onClick.AddListener(() =>
			{
				SaveClear();
			});

			btnLoad_.onClick.AddListener(() =>
			{
				Load();
			});

			// Each slot button ignores an empty slot. Clicking the slot already shown while the
			// dialog is open hides it; any other click shows the dialog and loads that slot. elm
			// is captured per iteration, so each button acts on its own slot.
			System.Action<DevilInfo[]> initDevilInfo = ( info ) =>
			{
				foreach( var elm in info )
				{
					elm.Btn.onClick.AddListener(() =>
					{
						if( elm.Model == null ){ return; }
						if( devilInfo_.ObjDialog.activeSelf && devilInfo_.Data.Info == elm )
						{
							devilInfo_.ObjDialog.SetActive(false);
						}
						else
						{
							devilInfo_.ObjDialog.SetActive(true);
							devilInfo_.Data.BtnClick( elm );
						}
					});
				}
			};

			initDevilInfo( playerDevil_ );
			initDevilInfo( enemyDevil_ );
		}

		private void Start()
		{
		}

		/// <summary>
		/// Only the camera and memory data get per-frame updates; the other panels are read from
		/// their controls when asked.
		/// </summary>
		private void Update()
		{
			cameraCtr_.Data.Update(Time.deltaTime);
			memory_.Data.Update(Time.deltaTime);
		}

		/// <summary>
		/// Removes the event listeners that the rate and cheat data registered in their Setup.
		/// </summary>
		private void OnDestroy()
		{
			rate_.Data.OnDestroy();
			cheat_.Data.OnDestroy();
		}
#endregion Unity
	}
}
