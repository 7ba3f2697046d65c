/*
 * Drives the result screen shown after a summon: a 3D intro and main animation in View3D, then a
 * UI card per summoned devil with name, greeting, rarity, arche type, grade and skill slots. Setup
 * wires the buttons and picks the first state: free categories (2 and 4) play one shared intro and
 * jump to the result list, others step through model_.devils one at a time. mode_ is a state
 * machine over State, advanced by proc() each Update; the Init and Term methods carry the State
 * names. Sound channels and the vibrator coroutine are shared fields, and every skip path first
 * silences them through StopSeAll.
 */
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.Text;
using Peltevex.Common;
using Peltevex.Sys.Sound;
using SE = Peltevex.Sys.Sound.SE;
using Peltevex.Utility;
using Peltevex.Http.Gacha;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Sys.UI;
using Peltevex.Sys;
using Peltevex.Sound;
using UnityEngine.UI;
using System;
using System.Collections;
using Peltevex.Common.Animation;
using Peltevex.Game.Devil;
using Peltevex.Sys.Vibrator;

namespace Peltevex.Scenes.GachaScene
{
	public class View : Peltevex.Utility.MVC.View
	{
		const int RARITY_MAX = 5;
		const int SKILL_MAX = 6;

		/// <summary>
		/// Event ids raised by animArche through animArcheEvent and handled in UiAnimSequence.
		/// </summary>
		const int ANIM_ARCHE_EVENT_DONE = 0;
		const int ANIM_ARCHE_EVENT_ARCHTYPE_OPEN = 1;
		const int ANIM_ARCHE_EVENT_AWAKEN_SKILL_OPEN = 2;
		const int ANIM_ARCHE_EVENT_LEARN_SKILL_OPEN = 3;
		const int ANIM_ARCHE_EVENT_AWAKEN_BALL = 4;
		const int ANIM_ARCHE_EVENT_LEARN_BALL = 5;

		/// <summary>
		/// Event ids received from skill item animations and from anim_anim_event; 0 is also used
		/// as the "done" id for the latter.
		/// </summary>
		const int ANIM_SKILL_EVENT_DONE = 0;
		const int ANIM_SKILL_EVENT_SE = 1;

		/// <summary>
		/// Seconds before vibration starts when the first intro plays, and when a later main part
		/// starts.
		/// </summary>
		const float VIBRATOR_DELAY_FIRST_TIME = 4.67f;
		const float VIBRATOR_TIME = 3.0f;
		const float VIBRATOR_DELAY_SECOND_TIME = 0f;

		public Action<int, bool> onNext;
		public Action onLast;
		public Action<Peltevex.Http.Devil.SCDevil> onLongPressDevil;
		public Action<Peltevex.Http.DevilSkill.SCSkill, bool> onSkill;
		public Action onDevilModelNext;

		public Action onResultPartFinish;

		[SerializeField] private Animator anim_root;
		[SerializeField] private EventReceiver anim_event;
		[SerializeField] private AnimAnimRoot anim_anim_root;
		[SerializeField] private EventReceiver anim_anim_event;

		[SerializeField] private AnimDevilBalloonRoot anim_devil_balloon_root;
		[SerializeField] private AnimMsgRoot anim_msg_root;
		[SerializeField] private AnimRarityRoot anim_rarity_root;

		[SerializeField] private Image[] rarity;

		[SerializeField] private Button btn_next_wall;
		[SerializeField] private Button btn_skip;
		[SerializeField] private Button btn_skip_wall;
	
		[SerializeField] private Text txt_name;
		[SerializeField] private Text txt_talk;

		[SerializeField] private Transform trs_root_ui;
		[SerializeField] private Transform trs_new_root;

		[SerializeField] private Transform[] trs_premium_model_skill;
		[SerializeField] private Transform[] trs_premium_model_skill_effect;
		[SerializeField] private Transform[] trs_prize_invisible_list;
		[SerializeField] private Transform trsAwakenSkillTarget;
		[SerializeField] private Transform trsLearnSkillTarget;

		[SerializeField] private Transform trsGradeRoot;
		[SerializeField] private Transform trsArcheRoot;

		[SerializeField] private Animator animArche;
		[SerializeField] private EventReceiver animArcheEvent;

		View3D view3d_;
		/// <summary>
		/// Indexed by skill slot, so a devil may have at most SKILL_MAX skills; entries may stay
		/// null for awaken or premium slots.
		/// </summary>
		SkillItemView[] skillItemViewArray = new SkillItemView[SKILL_MAX];
		ItemSkillView itemViewAwaken = null;
		ItemSkillView itemViewLearn = null;
		Model model_;
		int next_devil_idx;
		int devil_idx;
		int devil_rarity;
		bool devil_new;
		bool isIntroFinish;
		bool isMainFinish;

		bool isFirst = true;
		/// <summary>
		/// Zero marks a channel field as holding no playing sound, so StopSE skips it.
		/// </summary>
		const int seDefault_ = 0;
		int seAnm01_ = seDefault_;
		int seAnm02_ = seDefault_;
		int seAddBall1_ = seDefault_;
		int seAddBall2_ = seDefault_;
		int seAddSkl1_ = seDefault_;
		int seAddSkl2_ = seDefault_;
		int seAddSkl_archtype_ = seDefault_;
		bool skipMainAnim;

		Peltevex.Http.Devil.SCBD curDbd;

		/// <summary>
		/// SYS_DEC_NRM marks "nothing queued"; Update plays any other value once its count runs
		/// below zero.
		/// </summary>
		SE_SYS_CMN delayPlaySe = SE_SYS_CMN.SYS_DEC_NRM;							// PlayするSE
		int delayPlaySeCount = 0;													// Playするまでのカウント

		IEnumerator playVibratorCoroutine;

		enum State
		{
			None = 0,
			IntroPartFree,
			ResultPart,
			ResultPartWait,
			ResultPartEnd,
			ResultList,
			Term,
		}

		TALVORA.Common.Mode mode_;

		/// <summary>
		/// Loads the result UI prefab and binds it to the model and 3D view before returning it.
		/// </summary>
		public static View Create(Model model, View3D view3d)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/GachaScene/gacha_result_ui", null, "gacha_scene");
			view.Setup(model, view3d);

			return view;
		}

		/// <summary>
		/// Hides the whole UI root and moves to the list state once model and UI are done.
		/// </summary>
		public void onEndModelAndUI()
		{
			trs_root_ui.gameObject.SetActive(false);
			mode_.set(State.ResultList);
		}

		/// <summary>
		/// Clears the generated grade, arche and skill objects before entering Term.
		/// </summary>
		public void onEnd()
		{
			ResetHierarchy();
			mode_.set(State.Term);
		}

		// モデル切り替わってUIだけの状態
		public void onSet(int idx)
		{
			NextDevilModel(idx);
		}

		/// <summary>
		/// Runs the arche and skill-open animation for the current devil, started from
		/// anim_anim_root.onAnim. Handlers set on animArcheEvent play the open and ball sounds
		/// unless a skip is active, and the learn-side entries run only when the devil has a
		/// premium skill. The loop waits frame by frame for ANIM_ARCHE_EVENT_DONE, then plays the
		/// voice, starts each created skill item's entry animation and calls finish.
		/// </summary>
		IEnumerator UiAnimSequence(Action finish)
		{
			bool isDone = false;
			var devil = model_.devils[devil_idx];

			animArcheEvent.onEvent = (d) => {
				switch (d)
				{
				case ANIM_ARCHE_EVENT_DONE:
					isDone = true;
					break;
				case ANIM_ARCHE_EVENT_ARCHTYPE_OPEN:
					if (!skipMainAnim) {
						seAddSkl_archtype_ = SE.Player.Play(SE_SYS_CMN.GCH_OPEN_ARCHTYPE);
					}
					break;
				case ANIM_ARCHE_EVENT_AWAKEN_SKILL_OPEN:
					itemViewAwaken.SetEntry();
					if (!skipMainAnim) {
						seAddSkl1_ = SE.Player.Play(SE_SYS_CMN.GCH_ADD_SKL_ANM02);
					}
					break;
				case ANIM_ARCHE_EVENT_LEARN_SKILL_OPEN:
					if (devil.HasPremiumSkill()) {
						itemViewLearn.SetEntry();
						if (!skipMainAnim) {
							seAddSkl2_ = SE.Player.Play(SE_SYS_CMN.GCH_ADD_SKL_ANM02);
						}
					}
					break;
				case ANIM_ARCHE_EVENT_AWAKEN_BALL:
					if (!skipMainAnim) {
						seAddBall1_ = SE.Player.Play(SE_SYS_CMN.GCH_ADD_SKL_ANM01);
					}
					break;
				case ANIM_ARCHE_EVENT_LEARN_BALL:
					if (!skipMainAnim && devil.HasPremiumSkill()) {
						seAddBall2_ = SE.Player.Play(SE_SYS_CMN.GCH_ADD_SKL_ANM01);
					}
					break;
				}
			};

			SetTargetSkillCoord(devil);
			if (devil.HasPremiumSkill()) {
				animArche.SetTrigger("awaken_learn_entry");
			} else {
				animArche.SetTrigger("awaken_entry");
			}

			while (!isDone) {
				yield return null;
			}

			PlayVoice();

			foreach (var skillItemView in skillItemViewArray) {
				if (skillItemView == null) {
					continue;
				}
				skillItemView.SetEntry();
			}

			if (finish != null) {
				finish();
			}

			yield break;
		}

		/// <summary>
		/// Moves the awaken and learn effect targets onto the effect slot of those skills; a
		/// negative index means the devil has no such skill and the target keeps its old position.
		/// </summary>
		void SetTargetSkillCoord(Peltevex.Http.Gacha.SCGachaExecDevil devil)
		{
			var awakenSkillIndex = devil.GetAwakenSkillIndex();
			if (awakenSkillIndex >= 0) {
				trsAwakenSkillTarget.position = trs_premium_model_skill_effect[awakenSkillIndex].position;
			}
			if (devil.HasPremiumSkill()) {
				var premiumSillIndex = devil.GetPremiumSkillIndex();
				if (premiumSillIndex >= 0) {
					trsLearnSkillTarget.position = trs_premium_model_skill_effect[premiumSillIndex].position;
				}
			}
		}

		/// <summary>
		/// Button handlers are cleared before being added so each press fires one listener.
		/// devil_idx is still 0 here, so a paid summon starts at the first devil.
		/// </summary>
		void Setup(Model model, View3D view3d)
		{
			model_ = model;
			view3d_ = view3d;

			anim_anim_root.onAnim = ()=>
			{
				StartCoroutine(UiAnimSequence(()=>
				{
				}));
			};
						
			SetRarity(0);
			btn_next_wall.gameObject.SetActive(false);
			btn_next_wall.onClick.RemoveAllListeners();
			// Reports the current index with skip=false, then plays the out animations, which also
			// marks the main part finished.
			btn_next_wall.onClick.AddListener(()=>
			{
				if (onNext!=null) {
					onNext(devil_idx, false);
				}
				SetDevilModelOut();
			});

			btn_skip.onClick.RemoveAllListeners();
			// During the first intro this jumps to the main part; otherwise it reports the index
			// with skip=true.
			btn_skip.onClick.AddListener(()=>
			{
				if (IsIntroPartSkip()) {
					SkipIntroPart();
				} else {
					if (onNext!=null) {
						onNext(devil_idx, true);
					}
					SetDevilModelOut();
				}
			});
			btn_skip.gameObject.SetActive(false);

			btn_skip_wall.gameObject.SetActive(false);
			btn_skip_wall.onClick.RemoveAllListeners();
			// Free summon: stop sound, end the 3D sequence and go straight to the list, queueing
			// ANM03 for the next Update. Otherwise it skips the intro or, past the intro, forces
			// the UI animations to their end and waits for the next tap.
			btn_skip_wall.onClick.AddListener(() => {
				if (IsFreeGacha()) {
					StopSeAll();
					view3d_.Skip();
					mode_.set(State.ResultList);
					DelayPlay(SE_SYS_CMN.GCH_SUMMON_ANM03, 0);
				}
				else if (IsIntroPartSkip()) {
					SkipIntroPart();
				}
				else {
					SetDevilModelAnimSkip();
					mode_.set(State.ResultPartWait);
				}
			});

			if (!IsFreeGacha()) {
				NextDevilModel(devil_idx);
			}
			else {
				// Prize objects stay hidden for a free summon, which shows no per-devil card here.
				foreach(var trs in trs_prize_invisible_list) {
					if (trs == null) {
						continue;
					}
					trs.gameObject.SetActive(false);
				}
				SetFreeIntroPartModel();
				mode_.set(State.IntroPartFree);
			}
		}

		/// <summary>
		/// Queues one sound; with delayCount N it plays on the (N+1)th Update, e.g. 1 counts 1→0
		/// then 0→-1 and plays on the second frame.
		/// </summary>
		private void DelayPlay(SE_SYS_CMN se, int delayCount)
		{
			delayPlaySe = se;
			delayPlaySeCount = delayCount;
		}

		bool IsFreeGacha()
		{
			return model_.gacha_category == 2 || model_.gacha_category == 4;
		}

		/// <summary>
		/// Only records the index; the devil is built when entering ResultPart calls SetDevilModel.
		/// </summary>
		private void NextDevilModel(int _idx)
		{
			next_devil_idx = _idx;
			mode_.set(State.ResultPart);
		}
				
		/// <summary>
		/// Rebuilds the card for one devil after clearing the previous one. Requires a database
		/// entry for devil.id and a devildb.skl at least as long as devil.skl, since both are
		/// indexed by slot.
		/// </summary>
		private void SetDevilModel(int _idx)
		{
			devil_idx = _idx;

			ResetHierarchy();

			var devil = model_.devils[devil_idx];
			devil_new = devil.is_new;

			Peltevex.Http.Devil.SCBD devildb = Context.FindDevil(devil.id);
			curDbd = devildb;

			var raceName = Context.FindDevilRaceName(devildb.race);
			txt_name.text = TALVORA.Text.Manager.GetText("gacha_result_race_plus_name", raceName, devildb.name);
			txt_talk.text = devil.greeting;

			trs_new_root.gameObject.SetActive(devil_new);

			SetRarity(devil.rarity);
			ArcheView.Create(devil.arc, trsArcheRoot, ArcheView.Size.L);
			GradeView.Create(trsGradeRoot, devildb.grade);

			var awakenSkillIndex = devil.GetAwakenSkillIndex();
			var premiumSkllIndex = devil.GetPremiumSkillIndex();

			// premiumSkill以外
			for (int i=0; i<devil.skl.Length; ++i)
			{
				if (i != awakenSkillIndex && i != premiumSkllIndex) {
					Peltevex.Http.DevilSkill.SCBD skilldb = Context.FindDevilSkill(devil.skl[i].id);
					if (skilldb != null)
					{
						var isLearnOnly = (devildb.skl[i].id == devildb.skl_learn_only);
						var skillItem = ItemSkillEmptyView.Create(devil.skl[i], i, devildb.skl[i].is_learn, isLearnOnly, trs_premium_model_skill[i]);
						skillItemViewArray[i] = skillItem.GetSkillItemView();
						skillItem.onSkill = (skl, __idx)=>
						{
							if (onSkill!=null) {
								onSkill(skl, false);
							}
						};
					}
					else if (devildb.skl[i].is_learn) {
						SCSkill skill = new Peltevex.Http.DevilSkill.SCSkill();
						var skillItem = Peltevex.Game.Devil.SkillItemView.Create(skill, null, i, false, true, true, (i == awakenSkillIndex), trs_premium_model_skill[i]);
						skillItemViewArray[i] = skillItem;
					} else {
						Peltevex.Sys.UI.Manager.Create("Prefabs/GachaScene/gacha_result_none_item");
					}
					if (skilldb != null) {
						// A found skill with level 0 or below cannot be long-pressed.
						if (devil.skl[i].lv <= 0 && skillItemViewArray[i] != null) {
							skillItemViewArray[i].IsLongPressView = false;
						}
					}
				}

				// Slots whose database skill is awakened are hidden; their item lives under the
				// effect transform instead.
				trs_premium_model_skill[i].gameObject.SetActive(! devildb.skl[i].is_awake);
			}
			
			// The awaken item is only created when the database marks that slot as awakened.
			if (awakenSkillIndex >= 0) {
				var i = awakenSkillIndex;
				if (devildb.skl[i].is_awake) {
					var itemView2 = ItemSkillView.Create(devildb, devil.skl[i], i, true, trs_premium_model_skill_effect[i], true);
					itemViewAwaken = itemView2;
					itemView2.onSkill = (skl, __idx)=>
					{
						if (onSkill!=null) {
							onSkill(skl, true);
						}
					};
					// In an active tutorial, the next button stays disabled until the awaken
					// animation reports done, and its SE event plays the skill sound.
					if (model_.inGameTutorial != null && model_.inGameTutorial.id != 0) {
						btn_next_wall.interactable = false;
						itemView2.onAnimFinish = (d)=>
						{
							if (d == ANIM_SKILL_EVENT_DONE) {
								btn_next_wall.interactable = true;
							} else if (d == ANIM_SKILL_EVENT_SE) {
								if (!skipMainAnim) {
									seAddSkl1_ = SE.Player.Play(SE_SYS_CMN.GCH_ADD_SKL_ANM02);
								}
							}
						};
					} else {
						itemView2.onAnimFinish = (d)=>
						{
							if (d == ANIM_SKILL_EVENT_DONE) {
								SetDevilModelAnimSkipReset();
							}
						};
					}
				}
			}
				
			if (premiumSkllIndex >= 0) {
				var i = premiumSkllIndex;
				var itemView1 = ItemSkillView.Create(devildb, devil.skl[i], i, false, trs_premium_model_skill_effect[i], false);
				itemViewLearn = itemView1;
				itemView1.onSkill = (skl, __idx)=>
				{
					if (onSkill!=null) {
						onSkill(skl, false);
					}
				};
			}

			// The skip button shows for every devil but the last, e.g. with 3 devils it shows for
			// indexes 0 and 1.
			if (devil_idx < model_.devils.Length -1) {
				btn_skip.gameObject.SetActive(true);
			} else {
				btn_skip.gameObject.SetActive(false);
			}

			// The done event from anim_anim_event asks the owner to advance the 3D model.
			anim_anim_event.onEvent = (d)=>
			{
				if (d == ANIM_SKILL_EVENT_DONE) {
					if (onDevilModelNext!=null) {
						onDevilModelNext();
					}
				}
			};

			SetDevilModelAnim(devil);
		}

		/// <summary>
		/// Shows the skip button for the free intro, though it cannot be pressed.
		/// </summary>
		void SetFreeIntroPartModel()
		{
			btn_skip.gameObject.SetActive(true);
			btn_skip.interactable = false;
			SetDevilModelAnimSkipReset();
		}
		
		void ResetHierarchy()
		{
			ObjectUtil.clearChildren(trsGradeRoot);
			ObjectUtil.clearChildren(trsArcheRoot);
			foreach (var trs in trs_premium_model_skill) {
				ObjectUtil.clearChildren(trs);
			}
			foreach (var trs in trs_premium_model_skill_effect) {
				ObjectUtil.clearChildren(trs);
			}
		}

		/// <summary>
		/// Shows the first rarityNum star images, e.g. 3 turns on images 0 to 2 and hides the rest.
		/// </summary>
		void SetRarity(int rarityNum)
		{
			devil_rarity = rarityNum;
			for( int i=0; i<rarity.Length; ++i) {
				rarity[i].gameObject.SetActive((i < rarityNum));
			}
		}

		/// <summary>
		/// The first call plays the full intro from View3D, whose end triggers the UI "entry";
		/// every later call goes straight to PlayMainPart. The intro's rare flags use the first
		/// devil and any devil in the batch.
		/// </summary>
		void SetDevilModelAnim(Peltevex.Http.Gacha.SCGachaExecDevil devil)
		{
			isMainFinish = false;
			anim_rarity_root.SetRarity(devil_rarity);

			if (! isFirst) {
				StartCoroutine(PlayMainPart());
			} else {
				isIntroFinish = false;

				view3d_.gameObject.SetActive(true);
				view3d_.EntryIntroPart(devil, IsRareEffect(0), IsRareEffect(true));
				seAnm01_ = SE.Player.Play(SE_SYS_CMN.GCH_SUMMON_ANM01);
				PlayVibrator(VIBRATOR_TIME, VIBRATOR_DELAY_FIRST_TIME);

				view3d_.onIntroPartFinish = ()=>
				{
					anim_root.SetTrigger("entry");
					isIntroFinish = true;
				};
			}

			view3d_.onMainPartFinish = ()=>
			{
				isMainFinish = true;
			};
			isFirst = false;
		}

		/// <summary>
		/// An intro skip applies only to the first devil while its intro is still playing.
		/// </summary>
		bool IsIntroPartSkip()
		{
			if (devil_idx > 0) {
				return false;
			}
			return ! isIntroFinish;
		}

		void SkipIntroPart()
		{
			StartCoroutine(PlayMainPart());
		}

		/// <summary>
		/// Restarts the 3D view on the current devil's main part and resets the UI animators. The
		/// one-frame yield puts STOP_ANM_SE and the channel stops a frame ahead of the new summon
		/// sound.
		/// </summary>
		IEnumerator PlayMainPart()
		{
			var devil = model_.devils[devil_idx];
			view3d_.Reset();
			view3d_.EntryMainPart(devil, IsRareEffect(devil_idx));
			SetDevilModelAnimReset();
			anim_root.SetTrigger("entry");
			StopSeAll();
			yield return null;
			seAnm02_ = SE.Player.Play(SE_SYS_CMN.GCH_SUMMON_ANM02);
			PlayVibrator(VIBRATOR_TIME, VIBRATOR_DELAY_SECOND_TIME);
		}

		void SetDevilModelOut()
		{
			anim_anim_root.PlayAnimOut();
			anim_devil_balloon_root.PlayAnimOut();
			anim_msg_root.PlayAnimOut();
			anim_rarity_root.PlayAnimOut();
			isMainFinish = true;
		}

		/// <summary>
		/// Forces all UI animations to their final state: animators run at 1000x speed and the
		/// "all_active" trigger is set. View3D is only skipped if its main part has not finished;
		/// ANM03 is queued to play on the second Update.
		/// </summary>
		void SetDevilModelAnimSkip()
		{
			StopSeAll();
			DelayPlay(SE_SYS_CMN.GCH_SUMMON_ANM03, 1);
			skipMainAnim = true;
			anim_root.speed = 1000f;
			animArche.speed = 1000f;
			if (itemViewAwaken!=null) {
				itemViewAwaken.SkipOn();
			}
			if (itemViewLearn!=null) {
				itemViewLearn.SkipOn();
			}
			anim_anim_root.PlayAnimSkip();
			anim_devil_balloon_root.PlayAnimSkip();
			anim_msg_root.PlayAnimSkip();
			anim_rarity_root.PlayAnimSkip();
			anim_root.SetTrigger("all_active");

			if (! isMainFinish) {
				view3d_.Skip();
			}
			isMainFinish = true;
		}

		/// <summary>
		/// Undoes the speed-up and skip flags from SetDevilModelAnimSkip.
		/// </summary>
		void SetDevilModelAnimSkipReset()
		{
			skipMainAnim = false;
			anim_root.speed = 1f;
			animArche.speed = 1f;
			if (itemViewAwaken!=null) {
				itemViewAwaken.SkipOff();
			}
			if (itemViewLearn!=null) {
				itemViewLearn.SkipOff();
			}
		}

		void SetDevilModelAnimReset()
		{
			SetDevilModelAnimSkipReset();
			anim_anim_root.ResetAnim();
			anim_devil_balloon_root.ResetAnim();
			anim_msg_root.ResetAnim();
			anim_rarity_root.ResetAnim();
			anim_root.SetTrigger("control_entry");
		}

		/// <summary>
		/// Sends STOP_ANM_SE, stops each held channel, resets it to seDefault_, and stops
		/// vibration.
		/// </summary>
		void StopSeAll()
		{
			SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
			StopSE(ref seAddBall1_);
			StopSE(ref seAddBall2_);
			StopSE(ref seAddSkl1_);
			StopSE(ref seAddSkl2_);
			StopSE(ref seAddSkl_archtype_);
			StopSE(ref seAnm01_);
			StopSE(ref seAnm02_);
			StopVibrator();
		}

		/// <summary>
		/// True when any devil in the batch is rare; with isRandom the result is then true about
		/// 90% of the time.
		/// </summary>
		bool IsRareEffect(bool isRandom)
		{
			for (int i=0; i<model_.devils.Length; ++i) {
				if (IsRareEffect(i)) {
					return isRandom ? IsRareEffectRandom() : true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the database rarity, with a per-category threshold: 5 for category 4, 3 for
		/// category 2, 4 otherwise. An out-of-range index or missing entry gives false.
		/// </summary>
		bool IsRareEffect(int idx)
		{
			if (idx < 0 || idx >= model_.devils.Length) {
				return false;
			}
			var one = model_.devils[idx];
			Peltevex.Http.Devil.SCBD db = Context.FindDevil(one.id);
			if (db == null) {
				return false;
			}
			if (model_.gacha_category == 4) {
				if (db.rarity >= 5) {
					return true;
				}
			}
			else if (model_.gacha_category == 2) {
				if (db.rarity >= 3) {
					return true;
				}
			}
			else {
				if (db.rarity >= 4) {
					return true;
				}
			}

			return false;
		}

		bool IsRareEffectRandom()
		{
			// Random.value includes both 0 and 1, so values up to 0.1 give false.
			if (UnityEngine.Random.value <= 0.1f) {
				return false;
			}
			return true;
		}

		void StopSE(ref int seChannel)
		{
			if(seChannel!=seDefault_){
				SE.Player.Stop(seChannel);
				seChannel=seDefault_;
			}
		}

		/// <summary>
		/// Needs curDbd from SetDevilModel. Builds the clip name with a two-digit category, e.g.
		/// vo_type 3 gives "dv03_" followed by the voice name and variant.
		/// </summary>
		void PlayVoice()
		{
			int voiceCategory = curDbd.vo_type;
			string devilVoice = Context.GetDevilVoice(voiceCategory);

			devilVoice = string.Format("dv{0:D2}_{1}_{2}", voiceCategory, devilVoice, Peltevex.Game.Devil.Voice.Get(0));

			SE.Player.Play("se_devil_cmn", devilVoice);

		}

		/// <summary>
		/// Cancels any pending vibration first, so only one delayed vibration is waiting at a time.
		/// </summary>
		void PlayVibrator(float time, float delayTime)
		{
			StopVibrator();
			if (!Peltevex.Sys.Vibrator.Player.Enable) {
				return;
			}
			bool isRare = IsRareEffect(devil_idx);
			playVibratorCoroutine = PlayVibrator(time, delayTime, isRare);
			StartCoroutine(playVibratorCoroutine);
		}

		/// <summary>
		/// Waits delayTime seconds of fixedTime, then vibrates at full strength for a rare devil
		/// and 0.3 otherwise.
		/// </summary>
		IEnumerator PlayVibrator(float time, float delayTime, bool isRare)
		{
			float startTime = Time.fixedTime;
			while (startTime + delayTime > Time.fixedTime) {
				yield return null;
			}
			Peltevex.Sys.Vibrator.Player.Play(time, isRare ? 1.0f : 0.3f);
		}

		void StopVibrator()
		{
			Peltevex.Sys.Vibrator.Player.Stop();
			if (playVibratorCoroutine != null) {
				StopCoroutine(playVibratorCoroutine);
				playVibratorCoroutine = null;
			}
		}

		/// <summary>
		/// Free intro with no single devil; when the 3D main part ends, the state jumps to the
		/// result list.
		/// </summary>
		void IntroPartFree_Init()
		{
			view3d_.gameObject.SetActive(true);
			view3d_.EntryIntroPart(null, IsRareEffect(0), IsRareEffect(true));
			seAnm01_ = SE.Player.Play(SE_SYS_CMN.GCH_SUMMON_NRM_ANM01);
			PlayVibrator(VIBRATOR_TIME, VIBRATOR_DELAY_FIRST_TIME);
			btn_skip_wall.gameObject.SetActive(true);
			view3d_.onMainPartFinish = ()=>
			{
				mode_.set(State.ResultList);
			};
		}

		/// <summary>
		/// Passes devils.Length as the index, one past the last devil, with skip=true.
		/// </summary>
		void IntroPartFree_Term()
		{
			btn_skip_wall.gameObject.SetActive(false);
			view3d_.onIntroPartFinish = null;
			StopSeAll();

			if (onNext!=null) {
				onNext(model_.devils.Length, true);
			}
			if (onDevilModelNext!=null) {
				onDevilModelNext();
			}
		}

		/// <summary>
		/// Any event from anim_event moves on to waiting for the next tap.
		/// </summary>
		void ResultPart_Init()
		{
			SetDevilModel(next_devil_idx);
			btn_skip_wall.gameObject.SetActive(true);
			anim_event.onEvent = (d)=>{
				mode_.set(State.ResultPartWait);
			};

		}

		/// <summary>
		/// Clears the 3D callbacks so a finished devil cannot change state later.
		/// </summary>
		void ResultPart_Term()
		{
			btn_skip_wall.gameObject.SetActive(false);
			anim_event.onEvent = null;
			view3d_.onIntroPartFinish = null;
			view3d_.onMainPartFinish = null;
			if (onResultPartFinish!=null) {
				onResultPartFinish();
			}
		}

		/// <summary>
		/// The next button is visible only while waiting between devils.
		/// </summary>
		void ResultPartWait_Init()
		{
			btn_next_wall.gameObject.SetActive(true);
		}

		void ResultPartWait_Term()
		{
			btn_next_wall.gameObject.SetActive(false);
		}

		void Awake() 
		{
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.set(State.None);
		}

		void Start ()
		{
		}

		/// <summary>
		/// Runs the current state, then counts down any queued sound.
		/// </summary>
		void Update ()
		{
			mode_.proc();

			if (delayPlaySe != SE_SYS_CMN.SYS_DEC_NRM) {
				--delayPlaySeCount;
				if (delayPlaySeCount < 0) {
					SE.Player.Play(delayPlaySe);
					delayPlaySe = SE_SYS_CMN.SYS_DEC_NRM;
				}
			}
		}

		void OnDestroy()
		{
		}
	}
}
