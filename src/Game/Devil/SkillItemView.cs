/*
 * Builds and configures one skill slot in the devil skill UI. Create looks up the skill data when
 * none is given, picks an active, passive, empty or none prefab through GetSkillType, instantiates
 * it and, except for the none prefab, runs Setup. Setup fills the name, cost, target, use-limit
 * and icon widgets from the data and rewires the press handler so that clicks and long presses
 * report the slot index and is_awk through onClick and onLongPress. It then shows the learn frame
 * and lock overlays for the slot's row. The other public methods only fire animator triggers or
 * toggle single objects once the view is set up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http;
using Peltevex.Http.DevilSkill;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;
using TALVORA.Art.GUI;

namespace Peltevex.Game.Devil {
	public class SkillItemView : MonoBehaviour {
		[Serializable]
		public class LearnObject{
			public GameObject	go_root;
			public GameObject	go_only;	//格2枠に一つのみ習得
			public GameObject	go_mutual;	//交互習得可能
		}

		/// <summary>
		/// Row positions come from idx/3+1 in Setup, so indices 0 to 2 give POS_TOP and 3 to 5 give
		/// POS_BOTTOM. Index 6 or higher gives 3 or more, which SetBase ignores and SetLock treats
		/// like POS_NONE.
		/// </summary>
		private const int POS_NONE   = 0;
		private const int POS_TOP    = 1;
		private const int POS_BOTTOM = 2;

		/// <summary>
		/// Both callbacks receive the index and is_awk captured by Setup. They are read only when a
		/// press fires, so they can be assigned after Setup.
		/// </summary>
		public Action<int,bool> onClick;
		public Action<int,bool> onLongPress;

		[SerializeField] private Text txtName;
		[SerializeField] private Text txtHPCostType;
		[SerializeField] private Text txtHPCost;
		[SerializeField] private Text txtMPCostType;
		[SerializeField] private Text txtMPCost;
		[SerializeField] private Text txtUseLimit;
		[SerializeField] private GameObject goUseLimit;
		[SerializeField] private GameObject goEmpty;
		[SerializeField] private RawImage rimgIcon;
		[SerializeField] private Image imgTargetIcon;
		[SerializeField] private Sprite spr_target_single;
		[SerializeField] private Sprite spr_target_random;
		[SerializeField] private Sprite spr_target_all;
		[SerializeField] private LongPressEvent evt;
		[SerializeField] private Animator anim;
		[SerializeField] private MaterialChanger matChanger;
		[SerializeField] private GameObject goMP_less;
		[SerializeField] private Text txt_mp_less;

		[SerializeField] private LearnObject learn_top;
		[SerializeField] private LearnObject learn_bottom;

		[SerializeField] private GameObject go_lock_root;
		[SerializeField] private GameObject go_lock_normal;
		[SerializeField] private GameObject go_lock_learn_top;
		[SerializeField] private GameObject go_lock_learn_bottom;
		[SerializeField] private GameObject go_lock_limit_icon;

		[SerializeField] private GameObject skill_card_root;
		[SerializeField] private RawImage skill_card_img;
		[SerializeField] private Text skill_card_txt;

		/// <summary>
		/// Not null once Setup has run, because a missing skill is replaced with a level-1 SCSkill
		/// carrying the data's id; it stays null on views that skipped Setup.
		/// </summary>
		SCSkill 		skill_;
		private string stock_anim_name;
		public SCSkill Skill {
			get{ return skill_; }
		}
		/// <summary>
		/// Reads false and ignores writes when no LongPressEvent is assigned.
		/// </summary>
		public bool IsLongPressView{
			get {
				if (evt != null) {
					return evt.isLongPressView;
				}
				return false;
			}
			set {
				if (evt != null) {
					evt.isLongPressView = value;
				}
			}
		}
		/// <summary>
		/// When sbd is null it is fetched by skill.id, so skill must then be non-null. For the none
		/// prefab (no data and not a change slot) Setup is skipped, which leaves Skill null and no
		/// press handlers wired.
		/// </summary>
		public static SkillItemView Create(SCSkill skill,SCBD sbd,int idx,bool isLock,bool isChange,bool isLearn,bool is_awk,Transform root,string animTrigger="entry",bool isActive=true,bool isLearnSlot=false,bool isSkillCard = false) {
			string path = "Prefabs/Devil/devil_skill_";
			bool setup_flag = true;
			if( sbd == null ){
				sbd = Context.FindDevilSkill( skill.id );
			}

			var type = GetSkillType( sbd, isChange );

			switch(type) {
			case SkillType.ACTIVE:		path += "active";	break;
			case SkillType.PASSIVE:		path += "passive";	break;
			case SkillType.EMPTY:		path += "empty";	break;
			default:{
				path += "none";
				setup_flag = false;
				break;
			}
			}

			var inst = Manager.Create<SkillItemView>( path,root );
			if( setup_flag == true ){
				inst.Setup(skill, sbd, idx,isLock,isChange,isLearn,animTrigger,isActive,isLearnSlot, is_awk, isSkillCard);
			}
			return inst;
		}
		public enum SkillType{
			NONE = 0,
			EMPTY,
			PASSIVE,
			ACTIVE,
		}

		/// <summary>
		/// A data record counts as ACTIVE only when it has an active part whose type is not NONE;
		/// any other record is PASSIVE, even one with no passive part. Without data, a change slot
		/// is EMPTY and any other slot is NONE.
		/// </summary>
		public static SkillType GetSkillType(SCBD sbd,bool isChange){
			var type = SkillType.NONE;
			if( sbd != null ){
				if( sbd.active != null && sbd.active.type != (int)Forms.SkillActiveType.NONE ){
					type = SkillType.ACTIVE;
				}else{
					type = SkillType.PASSIVE;
				}
			}else if( isChange == true ){
				type = SkillType.EMPTY;
			}

			else{
				type = SkillType.NONE;
			}

			return type;
		}





		public void SetName(string name){
			if(txtName != null) {
				txtName.text = name;
			}
		}
		public void OnLearnSelected() {
			if(anim != null) {
				anim.SetTrigger("learn_entry");
			}
		}
		public void OnLevelUp(){
			if(anim != null) {
				anim.SetTrigger("Lvup");
			}
		}
		public void SetEntry() {
			if(anim != null) {
				anim.SetTrigger("entry");
			}
		}
		public void SetNormal() {
			if(anim != null) {
				anim.SetTrigger("Normal");
			}
		}

		public void Disable(){
			if(anim != null) {
				anim.SetTrigger("Disabled");
			}
		}

		/// <summary>
		/// Gray-out follows the enabled state of the MaterialChanger component, so true turns the
		/// effect on and false turns it off.
		/// </summary>
		public void GrayOut( bool flag ){
			if( matChanger != null ){
				matChanger.enabled = flag;
			}
		}
		/// <summary>
		/// Hides the three lock frames but leaves go_lock_root and the limit icon as SetLock left
		/// them.
		/// </summary>
		public void SetLockLight(){
			if( go_lock_normal != null ){		go_lock_normal.SetActive( false ); }
			if( go_lock_learn_top != null ){	go_lock_learn_top.SetActive( false ); }
			if( go_lock_learn_bottom != null ){	go_lock_learn_bottom.SetActive( false ); }
		}

		/// <summary>
		/// A speed of 1000 makes running animations reach their end almost at once; false restores
		/// normal speed.
		/// </summary>
		public void Skip(bool skip) {
			var s = skip ? 1000.0f : 1.0f;
			if(anim != null) {
				anim.speed = s;
			}
		}
		public void SetEmpty( bool flag ){
			if( goEmpty != null ){
				goEmpty.SetActive( flag );
			}
		}
		/// <summary>
		/// Either skill or sbd must be non-null, because a missing skill is rebuilt from sbd.id.
		/// evt, rimgIcon, imgTargetIcon, goUseLimit, txtUseLimit and skill_card_root are used
		/// without null checks and must be assigned in the prefab.
		/// </summary>
		public void Setup(SCSkill skill,SCBD sbd,int idx,bool isLock,bool isChange,bool isLearn,string animTrigger,bool isActive,bool isLearnSlot,bool is_awk,bool isSkillCard=false) {
			bool showLimit = false;
			if( skill != null ){
				this.skill_ = skill;
			}else{
				this.skill_ = new SCSkill();
				this.skill_.id = sbd.id;
				this.skill_.lv = 1;
			}

			if( anim != null && !string.IsNullOrEmpty(animTrigger)) {
				anim.SetTrigger(animTrigger);
			}
			// Listeners are cleared before adding, so calling Setup again on the same view does
			// not stack handlers.
			evt.onClick.RemoveAllListeners();
			evt.onClick.AddListener( delegate() {
				if( onClick != null ){
	                onClick( idx, is_awk );
				}
	        });
	        evt.onLongPress.RemoveAllListeners();
	        evt.onLongPress.AddListener(delegate () {
				if( onLongPress != null ){
	                onLongPress(idx, is_awk);
				}
	        });

			if( sbd != null ){

				SetName( sbd.name );

				if( sbd.active != null ){
					
					// The cost comes from the skill argument as passed, not from skill_.
					var mp_cost = sbd.active.GetCalcCost( skill );
					if( goMP_less != null ){
						goMP_less.SetActive( is_awk );
						// For is_awk slots, and only when goMP_less is assigned, the badge shows a
						// fixed reduction of 1 and the shown cost drops by one but never below 1:
						// a cost of 5 shows 4, while a cost of 1 stays 1.
						if( is_awk ){
							var less_mp = 1;
							txt_mp_less.text = TALVORA.Text.Manager.GetText("skill_less_mp",less_mp);
							if( mp_cost > 1 ){
								mp_cost--;
							}
						}
					}

					// Cost and icon are set only for real active types; a record whose active type
					// is NONE gets no cost text, and the icon keeps its prefab state.
					if( sbd.active.type != (int)Forms.SkillActiveType.NONE ){
						SetupCost((int)sbd.active.cost_type,mp_cost);
						rimgIcon.gameObject.SetActive( true );
						// The icon component stays hidden when the skill has no attribute, though
						// the image is still requested.
						rimgIcon.enabled = ( sbd.active.attr == (int)Forms.SkillActiveAttr.NONE ) ? false : true;
						var path = Static.GetImageFilePath( Static.Icon.Skill,sbd.img );
						ImageLoader.Request(rimgIcon,path);
					}

					// Only damage, buff, curing and recovery skills show a target icon; other
					// types hide it.
					switch((Forms.SkillActiveType)sbd.active.type){
						case Forms.SkillActiveType.DAMAGE:
						case Forms.SkillActiveType.BUFF:
						case Forms.SkillActiveType.CURING:
						case Forms.SkillActiveType.RECOVERY:{
							SetupTarget(sbd.active.target);
							break;
						}
						default:{
							imgTargetIcon.gameObject.SetActive(false);
							break;
						}
					}

					// showLimit later decides whether the lock overlay shows its limit icon.
					if( sbd.active.use_limit_count > 0 ){
						txtUseLimit.text = sbd.active.use_limit_count.ToString();
						showLimit = true;
						goUseLimit.SetActive(true);
					}else{
						goUseLimit.SetActive( false );
					}
				}else if( sbd.passive != null ){
					rimgIcon.gameObject.SetActive( true );
					var path = Static.GetImageFilePath( Static.Icon.Skill,"psv" );
					ImageLoader.Request(rimgIcon,path);
				}
			}else if( !isLearnSlot ){
				evt.isLongPressView = false;
			}

			// Both learn frames are hidden first because SetBase only turns objects on.
			if( learn_top != null ){		learn_top.go_root.SetActive( false ); }
			if( learn_bottom != null ){	learn_bottom.go_root.SetActive( false ); }
			if( isChange == true || isLearn == true ){
				// For example, idx 4 gives 4/3+1 = 2, so the bottom frame is shown.
				SetBase( idx/3+1,isChange,isLearn );
			}
			// The lock overlays are cleared before SetLock so that a reused view does not keep an
			// earlier lock state.
			ResetLock();
			if( isLock == true ){
				// Change or learn slots use the lock frame for their row; other slots use the
				// normal frame.
				SetLock(showLimit,isChange || isLearn,idx/3+1);
			}

			// The card badge uses a fixed image file and text key whatever the skill is.
			skill_card_root.SetActive( isSkillCard );
			if( isSkillCard == true ){
				ImageLoader.Request(skill_card_img, "item_ic_skill_card.png");
				skill_card_txt.text = TALVORA.Text.Manager.GetText("learn_skill_card_possession");
			}
		}
		/// <summary>
		/// Shows one of the HP or MP cost pairs, adding a percent sign for the percentage types, or
		/// hides both for NONE and for unknown cost types.
		/// </summary>
		private void SetupCost(int cost_type,int cost_num) {
			switch((Forms.SkillActiveCostType)cost_type){
				case Forms.SkillActiveCostType.NONE:
				default:{
					txtMPCostType.enabled = false;
					txtMPCost.enabled = false;
					txtHPCostType.enabled = false;
					txtHPCost.enabled = false;
					break;
				}
				case Forms.SkillActiveCostType.HP_VALUE:{
					txtHPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_hp");
					txtHPCost.text = cost_num.ToString();
					txtHPCostType.enabled = true;
					txtHPCost.enabled = true;
					txtMPCostType.enabled = false;
					txtMPCost.enabled = false;
					break;
				}
				case Forms.SkillActiveCostType.HP_PARCENT:{
					txtHPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_hp");
					txtHPCost.text = cost_num.ToString() + "%";
					txtHPCostType.enabled = true;
					txtHPCost.enabled = true;
					txtMPCostType.enabled = false;
					txtMPCost.enabled = false;
					break;
				}
				case Forms.SkillActiveCostType.MP_VALUE:{
					txtMPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_mp");
					txtMPCost.text = cost_num.ToString();
					txtMPCostType.enabled = true;
					txtMPCost.enabled = true;
					txtHPCostType.enabled = false;
					txtHPCost.enabled = false;
					break;
				}
				case Forms.SkillActiveCostType.MP_PARCENT:{
					txtMPCostType.text = TALVORA.Text.Manager.GetText("skill_consume_mp");
					txtMPCost.text = cost_num.ToString() + "%";
					txtMPCostType.enabled = true;
					txtMPCost.enabled = true;
					txtHPCostType.enabled = false;
					txtHPCost.enabled = false;
					break;
				}
			}
		}
		/// <summary>
		/// Self and single-friend targets share the single sprite, and random and all targets use
		/// their sprites for friend or enemy alike; any other value hides the icon.
		/// </summary>
		private void SetupTarget(int target_type) {
			imgTargetIcon.gameObject.SetActive( true );
			switch( (Forms.SkillActiveTarget)target_type){
				case Forms.SkillActiveTarget.SELF:
				case Forms.SkillActiveTarget.FRIEND_SINGLE:{
					imgTargetIcon.sprite = spr_target_single;
					break;
				}
				case Forms.SkillActiveTarget.FRIEND_RANDOM:
				case Forms.SkillActiveTarget.ENEMY_RANDOM:{
					imgTargetIcon.sprite = spr_target_random;
					break;
				}
				case Forms.SkillActiveTarget.FRIEND_ALL:
				case Forms.SkillActiveTarget.ENEMY_ALL:{
					imgTargetIcon.sprite = spr_target_all;
					break;
				}
				default:{
					imgTargetIcon.gameObject.SetActive( false );
					break;
				}
			}
		}

		/// <summary>
		/// Only rows 1 and 2 get a frame, and other positions return with no change. When both
		/// flags are true, go_mutual wins if assigned; go_only is shown only when go_mutual is
		/// absent or is_change is false.
		/// </summary>
		private void SetBase( int pos, bool is_change, bool is_learn ){

			LearnObject current = null;
			switch(pos){
				case POS_TOP:{		current = learn_top;		break;	}
				case POS_BOTTOM:{	current = learn_bottom;		break;	}
				default:{
					return;
				}
			}
			if( current == null ){ return; }

			if( current.go_root != null ){
				current.go_root.SetActive( true );
			}
			if( current.go_mutual != null && is_change == true ){
				current.go_mutual.SetActive( true );
			}else if( current.go_only != null && is_learn == true ){
				current.go_only.SetActive( true );
			}
		}
		/// <summary>
		/// The limit icon is set on or off explicitly, so it always follows is_limit.
		/// </summary>
		private void SetLock(bool is_limit, bool is_change_base, int pos){
			if(go_lock_root != null) {
				go_lock_root.SetActive(true);
			}
			if(is_change_base == true) {
				switch(pos) {
					case POS_NONE:
					default: {
						if(go_lock_normal != null) {
							go_lock_normal.SetActive(true);
						}
						break;
					}
					case POS_TOP: {
						if(go_lock_learn_top != null) {
							go_lock_learn_top.SetActive(true);
						}
						break;
					}
					case POS_BOTTOM: {
						if(go_lock_learn_bottom != null) {
							go_lock_learn_bottom.SetActive(true);
						}
						break;
					}
				}
			} else {
				if(go_lock_normal != null) {
					go_lock_normal.SetActive(true);
				}
			}
			if(go_lock_limit_icon != null) {
				go_lock_limit_icon.SetActive(is_limit);
			}
		}
		private void ResetLock() {
			if(go_lock_root != null) {
				go_lock_root.SetActive(false);
			}
			if(go_lock_normal != null) {
				go_lock_normal.SetActive(false);
			}
			if(go_lock_learn_top != null) {
				go_lock_learn_top.SetActive(false);
			}
			if(go_lock_learn_bottom != null) {
				go_lock_learn_bottom.SetActive(false);
			}
			if(go_lock_limit_icon != null) {
				go_lock_limit_icon.SetActive(false);
			}
		}
	}
}
