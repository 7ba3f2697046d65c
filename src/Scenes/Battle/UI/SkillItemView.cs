/*
 * Builds one skill button in the battle UI from one of four prefabs and fills it from a unit and
 * its skill data. Setup receives idx with the skill index in the low 16 bits and state flags above
 * them. It adds Flag_Locked for an awake skill on an unawakened unit, stores the result, and reads
 * the flags to pick the stop label and decide whether the button counts as usable. SetupActive
 * fills in the cost, attribute icon, target icon and click wiring for active skills. On click, any
 * set flag produces a fly text message instead, and only a flag-free index reaches onClick, masked
 * back to the plain skill index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex;
using Peltevex.Utility;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Battle.UI {
	public class SkillItemView : MonoBehaviour, LinkedListNode<SkillItemView> {
		public const string PrefabPathSkillButton			= "battle_skill_button";
		public const string PrefabPathPassiveButton			= "battle_passive_skill_button";
		public const string PrefabPathNoneButton				= "battle_none_skill_button";		// いない時に仮表示するためのボタン
		public const string PrefabPathEmptyButton			= "battle_empty_skill_button";		// スキルボタン
		/// <summary>
		/// Overlay label shown over a skill that cannot be used; every call does nothing when
		/// gobBase_ is not assigned.
		/// </summary>
		[Serializable]
		public class Stop {
			[SerializeField]
			private GameObject	gobBase_;
			[SerializeField]
			private Text		txtTitle_;
			[SerializeField]
			private Color		colorMP_	= Color.red;
			[SerializeField]
			private Color		colorClose_	= Color.cyan;
			[SerializeField]
			private Color		colorNumber_ = Color.red;
			public void Hide() {
				if( gobBase_ == null ) {
					return;
				}
				gobBase_.gameObject.SetActive( false );
				txtTitle_.gameObject.SetActive( false );
			}
			public void SetMP() {
				SetTitle( TALVORA.Text.Manager.GetText( "battle_not_enough_mp" ), colorMP_ );
			}
			public void SetHP() {
				SetTitle( TALVORA.Text.Manager.GetText( "battle_not_enough_hp" ), colorMP_ );
			}
            public void SetPVP() {
                SetTitle(TALVORA.Text.Manager.GetText("battle_skill_pvp_disable"), colorMP_);
            }
            public void SetClose() {
				SetTitle( TALVORA.Text.Manager.GetText( "battle_close" ), colorClose_ );
            }
            /// <summary>
            /// 発動リミット
            /// </summary>
            public void SetNumber() {
                SetTitle(TALVORA.Text.Manager.GetText("battle_skill_limit_over"), colorNumber_);
            }
			/// <summary>
			/// Returns false without touching txtTitle_ when gobBase_ is missing, and true after
			/// showing the label.
			/// </summary>
			private bool SetTitle( string title, Color color ) {
				if( gobBase_ == null ) {
					return( false );
				}
				gobBase_.gameObject.SetActive( true );
				txtTitle_.gameObject.SetActive( true );
				txtTitle_.text = title;
				txtTitle_.color = color;
				return( true );
			}
		}
		/// <summary>
		/// Optional badge for awake skills; each setter returns early when its reference is not
		/// assigned.
		/// </summary>
		[Serializable]
		public class AwakeMPDec {
			[SerializeField]
			private GameObject	gobBase_;
			[SerializeField]
			private Text		txtMp_;
			public void SetActive( bool isActive ) {
				if( gobBase_ == null ) {
					return;
				}
				gobBase_.SetActive( isActive );
			}
			public void SetText( int mp ) {
				if( txtMp_ == null ) {
					return;
				}
				txtMp_.text = TALVORA.Text.Manager.GetText( "battle_awake_skill_mp", mp ); 
			}
		}

		public enum Type {
			Active,
			Passive,
			Empty,
			None,
		}

		/// <summary>
		/// idx layout: bits 0-15 hold the skill index and each flag is a single higher bit, so
		/// several flags can be combined. For example, index 3 with too little MP is 0x20003, and
		/// 0x20003 &amp; IndexMask gives 3.
		/// </summary>
		public const int		IndexMask			= 0x0ffff;
		public const int		Flag_HPNotEnough	= 0x10000;
		public const int		Flag_MPNotEnough	= 0x20000;
		public const int		Flag_Locked			= 0x40000;
		public const int		Flag_Close			= 0x80000;
        public const int        Flag_OverUseLimit   = 0x100000;
        public const int        Flag_PvpDisabled    = 0x200000;

        /// <summary>
        /// Both callbacks receive the masked skill index, never the flags.
        /// </summary>
        public Action<int>		onClick;
		public Action<int>		onPressed;

		[SerializeField]
		private Text						txtName;
		[SerializeField]
		private Text						txtCostType;
		[SerializeField]
		private Text						txtCost;
		[SerializeField]
		private RawImage					attrRowImgIcon;
		[SerializeField]
		private Image						targteImgIcon_;
		[SerializeField]
		private GameObject					lockCover_;
		[SerializeField]
		private GameObject					lockIcon_;
		[SerializeField]
		private GameObject					lockLimitIcon_;
		[SerializeField]
		private Transform					trsMPRoot_;

		[SerializeField]
		private Button 						btn;
		[SerializeField]
		private LongPressEvent				evtLongPress;
		[SerializeField]
		private GameObject					useLimitRoot;
		[SerializeField]
		private Text						useLimit;
		[SerializeField]
		private Text                        txtEmpty_;
		[SerializeField]
		private Text                        txtPassive_;
		[SerializeField]
		private Stop						stop_;
		[SerializeField]
		private Sprite						sprTargetSingle;
		[SerializeField]
		private Sprite						sprTargetRandom;
		[SerializeField]
		private Sprite						sprTargetAll;
		[SerializeField]
		private AwakeMPDec					awakeMpDec_;

        [SerializeField]
        private TALVORA.uGUI.PolygonalImage2D polygonal_;
        [SerializeField]
        private bool                        isPolygonalDisable_;

        /// <summary>
        /// Next item when chained through the LinkedListNode interface.
        /// </summary>
        private SkillItemView				next_;

		private string						unitName_;
		/// <summary>
		/// Full idx including flags, as stored by Setup; it is masked wherever a plain index is
		/// needed.
		/// </summary>
		private int 						skillIndex;
		

		private bool 						locked_;
		public Type							IconType {
			get; private set;
		}
		public bool				IsActive {
			get { return( IconType == Type.Active ); }
		}
		public bool				IsPassive {
			get { return( IconType == Type.Passive ); }
		}
		public bool				IsEmpty {
			get { return( IconType == Type.Empty ); }
		}
		public bool				IsNone {
			get { return( IconType == Type.None ); }
		}

		public Transform		MpNameRoot {
			get { return( trsMPRoot_ ); }
		}


		public const string		Highlighted			= "Highlighted";
		/// <summary>
		/// Each factory loads its prefab and records the matching IconType, which drives the Is
		/// properties.
		/// </summary>
		public static SkillItemView CreateActive( Transform root ) {
			SkillItemView	item	= Manager.Create<SkillItemView>( ResourcePath.createUI( PrefabPathSkillButton ), root,  "battle", null, TALVORA.uGUI.Layer.UI, false );
			item.IconType			= Type.Active;
			return( item );
		}
		public static SkillItemView CreatePassive( Transform root ) {
			SkillItemView	item	= Manager.Create<SkillItemView>( ResourcePath.createUI( PrefabPathPassiveButton ), root,  "battle", null, TALVORA.uGUI.Layer.UI, false );
			item.IconType			= Type.Passive;
			return( item );
		}
		public static SkillItemView CreateEmpty( Transform root ) {
			SkillItemView	item	= Manager.Create<SkillItemView>( ResourcePath.createUI( PrefabPathEmptyButton ), root,  "battle", null, TALVORA.uGUI.Layer.UI, false );
			item.IconType			= Type.Empty;
			return( item );
		}
		public static SkillItemView CreateNone( Transform root ) {
			SkillItemView	item	= Manager.Create<SkillItemView>( ResourcePath.createUI( PrefabPathNoneButton ), root,  "battle", null, TALVORA.uGUI.Layer.UI, false );
			item.IconType			= Type.None;
			return( item );
		}
		public void clear()
		{

		}
		public void SetUseLimit(int num){
			useLimit.text = num.ToString();
		}
		/// <summary>
		/// Shows the item and replays the Highlighted trigger only when the button is interactable.
		/// </summary>
		public void	activate() {
			gameObject.SetActive( true );
			if( btn.interactable == true ) {
				btn.animator.SetTrigger( Highlighted );
			}
		}
		/// <summary>
		/// Order matters: the lock flag is OR'd into idx before isCanUse is computed, so a locked
		/// skill is never usable. A null skill still sets the lock state and index, but Setup stops
		/// after hiding the stop label.
		/// </summary>
		public void Setup( ModelDevil unit, Http.DevilSkill.SCObsBD skill, int idx )
		{
            // In light mode, items marked isPolygonalDisable_ turn the polygonal image off.
            if(isPolygonalDisable_ && GameManager.IsLightMode && polygonal_ != null) {
                polygonal_.enabled = false;
            }

            if (skill != null) {
				txtName.text			= skill.name;
			}
			if (lockLimitIcon_ != null) {
				lockLimitIcon_.SetActive(false);
			}

			unitName_						= unit.Name;
			// This local holds the plain index for the awake check and is separate from the stored
			// field.
			int skillIndex = idx & IndexMask;
			bool isAwakeSkill = unit.isSkillAwake(skillIndex);
			locked_ = unit.IsAwaked == false && isAwakeSkill;
			if( locked_ == true ) {
				idx |= Flag_Locked;
				if ( lockCover_ != null ) {
					lockCover_.SetActive( true );
				}
				if ( lockIcon_ != null ) {
					lockIcon_.SetActive( true );
				}
			} else {
				if ( lockCover_ != null ) {
					lockCover_.SetActive( false );
				}
				if ( lockIcon_ != null ) {
					lockIcon_.SetActive( false );
				}
			}
			this.skillIndex = idx;

			// True only when no flag bit is set.
			bool isCanUse			= ( this.skillIndex & ~IndexMask ) == 0;
			if( skill == null ) {
				stop_.Hide();
				return;
			}

			Http.DevilSkill.SCObsActive active			= skill.active;
			// A locked passive skill stays clickable with its animator off, so OnClick can report
			// the lock; otherwise the button is made non-interactable.
			if( skill.passive != null ) {
                if(locked_ == true) {
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(OnClick);
                    btn.interactable = true;
                    btn.animator.enabled = false;
                }
                else {
                    btn.interactable		= false;
                }
				awakeMpDec_.SetActive( false );
			} else {
				SetupActive(active.cost_type, unit.GetSkillTotalCost(skill), 
										active.attr, skill.img, active.type, 
										active.target, isCanUse, unit.IsAwakeSkill(skill));
			}

			// Number of times the unit has used this skill.
			int	IsUseLimit				= unit.GetSkillUseCount(skill.id);
			if( txtEmpty_ != null ) {
				txtEmpty_.text			= TALVORA.Text.Manager.GetText("battle_skill_empty");
			}
			if( txtPassive_ != null ) {
				txtPassive_.text		= TALVORA.Text.Manager.GetText("battle_skill_passive");
			}
			// A use_limit_count of 0 means no limit and hides the counter; otherwise the remaining
			// count is shown. For example, a limit of 3 with 1 use shows 2.
			if(skill.active != null && skill.active.use_limit_count != 0){
				useLimitRoot.SetActive(true);
                SetUseLimit(skill.active.use_limit_count - IsUseLimit);

                if (locked_ == true && lockLimitIcon_ != null) {
					lockLimitIcon_.SetActive(true);					
				}
			} else {
				if( useLimitRoot != null ) {
					useLimitRoot.SetActive(false);
				}
			}
			// Stop label priority: PvP, use limit, HP, closed, MP. A locked skill, or one without
			// active data, shows no label.
			if( locked_ == false ) {
				if( active == null ) {
					stop_.Hide();
				} else if ( (this.skillIndex & Flag_PvpDisabled) != 0 ) {
                    stop_.SetPVP();
                } else if ( (this.skillIndex & Flag_OverUseLimit) != 0 ) {
                    stop_.SetNumber();
                } else if ((this.skillIndex & Flag_HPNotEnough) != 0) {
					stop_.SetHP();
				} else if( (this.skillIndex & Flag_Close) != 0 ) {
					stop_.SetClose();
				} else if ((this.skillIndex & Flag_MPNotEnough) != 0) {
					stop_.SetMP();
				} else {
					stop_.Hide();
				}
			} else {
				stop_.Hide();
			}
			SetupLongPress();
		}
		/// <summary>
		/// For buttons not backed by skill data. The use limit row is hidden only when useLimit is
		/// 0 or less, and is left as it was otherwise.
		/// </summary>
		public void SetupOther( string name, bool isLock = false, int useLimit = 0 )
		{
			stop_.Hide();
			txtName.text				= name;

			if( isLock == true ) {
				if ( lockCover_ != null ) {
					lockCover_.SetActive( true );
				}
				if ( lockIcon_ != null ) {
					lockIcon_.SetActive( true );
				}
			} else {
				if ( lockCover_ != null ) {
					lockCover_.SetActive( false );
				}
				if ( lockIcon_ != null ) {
					lockIcon_.SetActive( false );
				}
			}
			if ( useLimit <= 0 ) {
				useLimitRoot.SetActive( false );
				if ( lockLimitIcon_ != null ) {
					lockLimitIcon_.SetActive( false );
				}
			}
		}
		/// <summary>
		/// costType picks the cost label: 1 and 3 use MP, 2 and 4 use HP, and 3 and 4 add a percent
		/// sign, so cost 20 with type 4 shows 20%. A costType of 0 or any other value hides both
		/// texts.
		/// </summary>
		public void SetupActive( int costType, int cost, 
									int attr, string attrImg, 
									int activeType, int targetType, bool isCanUse, bool isAwakeSkill ) {
			switch( costType )
			{
			case 2:
				txtCostType.text		= TALVORA.Text.Manager.GetText( "battle_hp" );
				txtCost.text			= cost.ToString();
				txtCostType.enabled		= true;
				txtCost.enabled			= true;
				break;
			case 4:
				txtCostType.text		= TALVORA.Text.Manager.GetText( "battle_hp" );
				txtCost.text			= cost.ToString() + "%";
				txtCostType.enabled		= true;
				txtCost.enabled			= true;
				break;
			case 1:
				txtCostType.text		= TALVORA.Text.Manager.GetText( "battle_mp" );
				txtCost.text			= cost.ToString();
				txtCostType.enabled		= true;
				txtCost.enabled			= true;
				break;
			case 3:
				txtCostType.text		= TALVORA.Text.Manager.GetText( "battle_mp" );
				txtCost.text			= cost.ToString() + "%";
				txtCostType.enabled		= true;
				txtCost.enabled			= true;
				break;
			case 0:
			default:
				txtCostType.enabled		= false;
				txtCost.enabled			= false;
				break;
			}
			if( attr != 0 ) {
				attrRowImgIcon.gameObject.SetActive( true );
				// Uses the asset bundle texture when it loads; otherwise requests the same path
				// through ImageLoader.
				Texture2D	thyatra	= TALVORA.Ab.Manager.LoadAsset( Common.Static.GetImageFilePath( Common.Static.Icon.Skill, attrImg ) ) as Texture2D;
				if( thyatra == null ) {
					string	uriAttributeIcon		= Static.GetImageFilePath( Static.Icon.Skill, attrImg );
					Common.UI.ImageLoader.Request( attrRowImgIcon, uriAttributeIcon );
				} else {
					attrRowImgIcon.texture			= thyatra;
				}
			} else {
				attrRowImgIcon.texture		= null;
				attrRowImgIcon.gameObject.SetActive( false );
			}

			// Only active types 1, 2, 5 and 6 show a target icon.
			switch( activeType ) {
			case 1:
			case 2:
			case 5:
			case 6:
				if( targteImgIcon_ != null ) {
					SetupTarget( targetType );
				}
				break;
			default:
				if( targteImgIcon_ != null ) {
					targteImgIcon_.gameObject.SetActive( false );
				}
				break;
			}
			// Listeners are cleared first so that repeated setup does not stack OnClick calls.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener (OnClick);
			btn.animator.enabled = true;
			btn.image.color = Color.white;


			// An unusable skill keeps its click handler, so OnClick can still show why; only the
			// animator is turned off and interactable is left unchanged.
			if( isCanUse == false ) {
				btn.animator.enabled = false;
			} else {
				btn.interactable = true;
				// The trigger is set only while the object is active in the hierarchy.
				if( gameObject.activeInHierarchy == true ) {
					btn.animator.SetTrigger( Highlighted );
				}
			}
			if( isAwakeSkill == false ) {
				awakeMpDec_.SetActive( false );
			} else {
				awakeMpDec_.SetActive( true );
				awakeMpDec_.SetText( 1 );
			}
		}
		public void SetupLongPress() {
			if( evtLongPress != null ) {
				// Removes existing listeners first so that only one OnPressed listener exists.
				evtLongPress.onLongPress.RemoveAllListeners();
				evtLongPress.onLongPress.AddListener( OnPressed );
			}
		}

		private void OnClick() {
			// Message priority here is closed, PvP, use limit, HP, locked, MP, which differs from
			// the stop label order; onClick fires only when no flag is set.
			if( (skillIndex & Flag_Close) != 0 ) {
				Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("battle_condition_closed", unitName_));
			} else if( (skillIndex & Flag_PvpDisabled) != 0 ) {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("battle_action_short_pvp_disable"));
            } else if( (skillIndex & Flag_OverUseLimit) != 0 ) {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("battle_fly_skill_limit_over"));
            } else if ((skillIndex & Flag_HPNotEnough) != 0) {
				Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("battle_action_short_hp"));
			} else if( (skillIndex & Flag_Locked) != 0 ) {
				Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("battle_action_short_arousal_disable"));
			} else if( (skillIndex & Flag_MPNotEnough) != 0 ) {
				Common.UI.FlyText.View.Add (TALVORA.Text.Manager.GetText ("battle_action_short_mp"));
            } else {
                if (onClick != null) {
                    onClick(skillIndex & IndexMask);
                }
            }
		}
		private void OnPressed() {
			if( onPressed != null ) {
				onPressed( skillIndex & IndexMask );
			}
		}
		private void OnDisabled() {
			// Leaves the button interactable but with its animator off.
			btn.interactable		= true;
			btn.animator.enabled	= false;
		}
		// LinkedListNode
		public SkillItemView getNext() {
			return( next_ );
		}
		public void setNext( SkillItemView node ) {
			next_	= node;
		}

		// ターゲットアイコンセット
		private void SetupTarget(int target_type){
			if (targteImgIcon_ == null) {
				return;
			}
			targteImgIcon_.gameObject.SetActive(true);
			// Target types 0 and 3 show the single sprite, 2 and 5 the random sprite, and 1 and 4
			// the all sprite; any other value hides the icon.
			switch( target_type ) {
			case 0:
			case 3:
				targteImgIcon_.sprite = sprTargetSingle;
				break;
			case 2:
			case 5:
				targteImgIcon_.sprite = sprTargetRandom;
				break;
			case 1:
			case 4:
				targteImgIcon_.sprite = sprTargetAll;
				break;
			default:
				targteImgIcon_.gameObject.SetActive(false);
				break;
			}
		}
	}
}
