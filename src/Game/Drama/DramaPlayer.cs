/*
 * Runs a scripted drama scene in Unity on top of a DramaContext, which holds the loaded commands,
 * the flags and the per-step completion booleans, while this component owns the scene objects
 * those commands drive: actors, background, images, 2D effects, tutorial wipes and the menu.
 * Initialize must come first to reset state and load a response; Play then builds the menu, binds
 * the matching CPK and enters State.Init. Update advances mode_ every frame, and mode_ works
 * through the State-named handlers Init, Play and FadeOut until Status reaches Status_End. Many
 * command helpers clear a context boolean and set it again from a view callback, so the script
 * polls the matching Is/Get method. Terminate releases sound, the binder and resources, then
 * destroys the object.
 */
namespace Peltevex.Game.Drama
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using System;
	using System.Collections.Generic;
	using TALVORA;
	using TALVORA.uGUI;
	using Peltevex;
	using Peltevex.Http.Drama;
	using Peltevex.Sys.Sound;
	using Peltevex.Game.Faq;
	using Peltevex.Game.Tutorial;
	using Peltevex.Sys.UI;
	using Peltevex.Utility;
	using Peltevex.Common.UI;
	using Peltevex.Common.UI.Dialog;

	/// <summary>
	/// Implements IBackKey so the device back key reaches OnBackKey; Awake mounts this object for
	/// that and OnDestroy unmounts it.
	/// </summary>
	public class DramaPlayer : MonoBehaviour, TALVORA.Scene.IBackKey
	{
		/// <summary>
		/// Status values that callers poll. Initialize writes Status_Init or Status_Error, Play
		/// writes 1 (Status_Proc) directly, and FadeOut_Term writes Status_End.
		/// </summary>
		public const int Status_Error = -1;
		public const int Status_Init = 0;
		public const int Status_Proc = 1;
		public const int Status_End = 2;

		// DramaContextのflag_に立てるビット.
		public const int COMMAND_SKIP_RESET = DramaContext.Flag_Decode;	// 同じフレームで次のコマンドを読む
		public const int BACKLOG_MODE = DramaContext.Flag_Skip;			// スキップ中. コマンドを溜めておく
		public const int TALK_OUT_HISTORY = 256;		// 会話を履歴に残さない

		// Prefetchの結果: 次のコマンドもナレーションで、テキストボックスを引き継ぐ
		public const int PREFETCH_LOADED = Http.Drama.SCCommand.Command_NARRATION;

		public static class PROC_FLAG
		{
			public const int END = DramaContext.Flag_End;	// 終了
			public const int BG = 512;						// 背景切り替え済み
		}

		public int Language
		{
			get
			{
				return context_.Language;
			}
			set
			{
				context_.Language = value;
			}
		}

		/// <summary>
		/// The one context for this player; Initialize resets and reloads it rather than replacing
		/// it.
		/// </summary>
		private DramaContext context_ = new DramaContext();
		/// <summary>
		/// Talk lines in the order they were pushed; the text log shows this list, and Initialize
		/// raises its capacity to the command count.
		/// </summary>
		private List<DramaContext.TextHistory> textHistory_ = new List<DramaContext.TextHistory>();
		/// <summary>
		/// Pairs each 2D effect id with its instance so ClearEffect2D can destroy by id; the same
		/// id may appear several times.
		/// </summary>
		private List<DramaContext.EffectEntry> effect2D_ = new List<DramaContext.EffectEntry>();
		/// <summary>
		/// Holds one entry per selection id, because SaveSelect replaces an existing id in place;
		/// Initialize appends the selects loaded from the response.
		/// </summary>
		private List<SCSelect> select_data_list = new List<SCSelect>();
		/// <summary>
		/// Gets one value for every SaveSelect call, even when the id already existed, so it can
		/// hold more entries than select_data_list.
		/// </summary>
		private List<int> lnc_pts = new List<int>();
		private const string NameLog = "drama_text_log";
		private const string NameNarration = "drama_narration";
		private const string eff_set_se = "eff_drama_encount";
		/// <summary>
		/// Called by ClearTutorialTap with the tap type and the tag of the tapped target, and only
		/// when a tap pointer was shown.
		/// </summary>
		public System.Action<TapType, string> onTap;
		public System.Action<string[]> onEvent;
		public System.Action<string> onLongPress;
		public System.Action<bool> onActorChange;
		/// <summary>
		/// SetAnim leaves at most one of these three true, recording which side's text box is
		/// shown; GetActor uses them to pick a free side, and ClearActor clears them.
		/// </summary>
		public bool is_text_active_right = false;
		public bool is_text_active_left = false;
		public bool is_text_active_center = false;
		public bool is_use_igt_skip = false;
		[SerializeField]
		private GameObject root_;
		[SerializeField]
		private GameObject blackBG;
		[SerializeField]
		private RawImage background_;
		[SerializeField]
		private Image fill_;
		[SerializeField]
		private Animator anim = null;
		[SerializeField]
		private DramaActor[] actor_;
		[SerializeField]
		private Transform effect2dRoot_forward = null;
		[SerializeField]
		private Transform effect2dRoot_back = null;
		[SerializeField]
		private Transform dialogRoot_ = null;
		[SerializeField]
		private Transform narrationRoot_ = null;
		[SerializeField]
		private Transform imageRoot_ = null;
		[SerializeField]
		private Transform selectionRoot_ = null;
		[SerializeField]
		private Transform wipeRoot_ = null;
		[SerializeField]
		private Transform[] TutorialSYSMSGRoot_ = null;
		[SerializeField]
		private Transform dramaRoot_ = null;
		[SerializeField]
		private RectTransform safety_range = null;
		[SerializeField]
		private Transform animationRootForward_ = null;
		[SerializeField]
		private Transform animationRootBehind_ = null;
		[SerializeField]
		private EventTrigger touchArea_ = null;
		[SerializeField]
		private Transform trs_btn_menu = null;
		public EventTrigger TouchArea
		{
			get
			{
				return touchArea_;
			}
		}
		/// <summary>
		/// State machine over State, created in Awake; it stays null until then.
		/// </summary>
		private TALVORA.Common.Mode mode_ = null;
		public int Status
		{
			get;
			set;
		}
		public bool IsEnableTouchArea
		{
			get
			{
				// Reads false when no touch area is assigned, and the setter then does nothing.
				return (null == touchArea_) ? false : touchArea_.gameObject.activeSelf;
			}
			set
			{
				if (null == touchArea_) { return; }
				touchArea_.gameObject.SetActive(value);
			}
		}
		public bool Active
		{
			get
			{
				return root_.activeSelf;
			}
			set
			{
				// Root and fill overlay are shown and hidden together.
				root_.SetActive(value);
				fill_.gameObject.SetActive(value);
			}
		}
		public Image Fill_
		{
			get
			{
				return fill_;
			}
		}
		public DramaActor[] Actor_
		{
			get
			{
				return actor_;
			}
		}
		public Transform Dialog_root_
		{
			get
			{
				return dialogRoot_;
			}
		}
		public Transform Selection_root_
		{
			get
			{
				return selectionRoot_;
			}
		}
		/// <summary>
		/// Enumerator for the current shake, stepped once per frame by Play_Proc and FadeOut_Proc
		/// and dropped when it ends; assigning a new one abandons the old shake.
		/// </summary>
		System.Collections.IEnumerator screenShake_ = null;
		public Transform Root_
		{
			get { return root_.transform; }
		}
		/// <summary>
		/// Pointer flip flags shared by the three tutorial setups, computed each time from the
		/// target position against safety_range.
		/// </summary>
		bool is_turn_ver = false;
		bool is_turn_hor = false;
		PointView point_view = null;
		GameObject focusObject = null;
		Wipe wipe = null;
		TouchView touch_view = null;
		GameObject touch_target = null;
		DramaTutorialSYSMSG drama_sys_msg = null;
		IllustratedView illustrated_view = null;
		LongPressView long_press_view = null;
		GameObject long_press_target = null;
		DramaGetSummoner get_summoner = null;
		DramaAwakeSummoner awake_summoner_view = null;
		DramaTextLog text_log = null;
		private UnityEngine.Camera wipeCamera = null;
		public Camera WipeCamera
		{
			set { wipeCamera = value; }
		}
		/// <summary>
		/// Fetched from the context again on each Initialize.
		/// </summary>
		private DramaContext.SelectionState selectionState = null;
		/// <summary>
		/// Set by SetIsAutoTalkSection; 1 unless a speed string was given.
		/// </summary>
		public float talk_speed = 1f;

		private string last_talk_name = String.Empty;
		public string Last_talk_name
		{
			get
			{
				return last_talk_name;
			}
			set
			{
				last_talk_name = value;
			}
		}
		private string last_talk_text = String.Empty;
		public string Last_talk_text
		{
			get
			{
				return last_talk_text;
			}
			set
			{
				last_talk_text = value;
			}
		}
		private SCChara last_talk_chara;
		public SCChara Last_talk_chara
		{
			get
			{
				return last_talk_chara;
			}
			set
			{
				last_talk_chara = value;
			}
		}
		public List<SCSelect> Select_data_list
		{
			get
			{
				return select_data_list;
			}
		}
		public List<int> Lnc_pts
		{
			get
			{
				return lnc_pts;
			}
		}
		/// <summary>
		/// Set by Initialize; Play builds the CPK name from it, so Play must not run before
		/// Initialize.
		/// </summary>
		private string path = null;
		private CriFsBinder binder = null;
		/// <summary>
		/// Zero means nothing is bound; Init_Proc and Terminate both check it.
		/// </summary>
		private uint bindId = 0;
		public CriFsBinder Binder
		{
			get
			{
				return binder;
			}
		}

		/// <summary>
		/// Shared narration box, created lazily by CreateNarration and destroyed by Skip, after
		/// which the next CreateNarration builds a new one.
		/// </summary>
		DramaTextBox narration = null;
		Faq.MegakinVideoView megakin_view_ = null;
		MegakinMiniLogo megakin_logo_ = null;
		DramaAnimConnect anim_view = null;
		/// <summary>
		/// Each SetAnimation branch sets this true, at once or from a completion callback; callers
		/// clear it through Is_anim_end before starting an animation.
		/// </summary>
		private bool is_anim_end = false;
		DramaMenu btn_menu = null;
		GameObject effect = null;
		/// <summary>
		/// Current back-key action. It moves between opening the menu, closing the menu and closing
		/// the text log, and Terminate sets it to null.
		/// </summary>
		System.Action onBack = null;
		/// <summary>
		/// Saved auto preference, read in Play when the menu is built; Init_Init turns auto mode on
		/// when it is true.
		/// </summary>
		bool is_init_auto = false;
		bool is_igt_skip = false;
		private string skip_title = String.Empty;
		private string skip_desc = String.Empty;

		public bool Is_anim_end
		{
			get
			{
				return is_anim_end;
			}
			set
			{
				is_anim_end = value;
			}
		}
		public Layer Layer { get; set; }

		/// <summary>
		/// Starts playback after Initialize. With is_menu, the menu is created with the saved auto
		/// state and its buttons are wired. The drama's CPK is then looked up and bound; if no
		/// entry exists or binding fails, binder stays null and Init_Proc moves to Play without
		/// waiting. Last, the back key is set to open the menu and mode_ enters State.Init.
		/// </summary>
		public void Play(bool is_menu = true, bool is_igt_skip = false)
		{
			Status = 1;
			if (is_menu)
			{
				is_init_auto = Peltevex.Common.Static.getPrefBool(Peltevex.Common.Static.PrefKey.DramaAuto, false);
				btn_menu = DramaMenu.Create(trs_btn_menu, is_init_auto);
				btn_menu.onClickMenu = onClickMenu;
				btn_menu.onClickAuto = onClickButtonAuto;
				btn_menu.onClickLog = onClickButtonLog;
				btn_menu.onClickSkip = onClickButtonSkip;
				btn_menu.onClickStopAuto = onClickButtonStopAuto;
			}
			this.is_igt_skip = is_igt_skip;
			Peltevex.Sys.Sound.SE.Player.AddCueSheet("se_drama_cmn", false, false);
			// The asset name comes from the path with slashes turned into underscores, e.g. path
			// "drama/ep01" looks up "drama_ep01.cpk".
			var abData = TALVORA.Ab.Manager.GetData(path.Replace('/', '_') + ".cpk");
			if (abData != null)
			{
				var fullPath = TALVORA.Ab.Manager.AssetPath + abData.FullPath;
				binder = new CriFsBinder();
				bindId = binder.BindCpk(null, fullPath);
				// A bind id of zero means the bind did not start, so the binder is disposed and
				// bindId stays 0.
				if (bindId == 0)
				{
					binder.Dispose();
					binder = null;
				}
			}
			onBack = delegate ()
			{
				onClickMenu();
			};
			this.mode_.set(State.Init);
		}

		/// <summary>
		/// Returns false without changing any state when the response is null. Otherwise it copies
		/// four feature bits from flags into the context, pushes the editor setting to every actor,
		/// resets the items and the context, then loads the response. A failed load sets
		/// Status_Error and returns false; success pulls in the response's selects and sets
		/// Status_Init.
		/// </summary>
		public bool Initialize(string path, Http.Drama.DramaResponse dramaResponse, int flags)
		{
			if (null == dramaResponse) { return false; }
			// BGM is set to VolumeBGM / 20 here and to VolumeBGM / 10 in Terminate, so while the
			// drama runs it sits at half the level Terminate restores.
			Peltevex.Sys.Sound.BGM.Player.SetVolume(Peltevex.Common.Static.VolumeBGM / 20f);
			this.path = path;
			context_.path_ = path;
			context_.features_[DramaContext.Feature_FadeIn] = DramaContext.Check(flags, DramaContext.Feature_FadeIn);
			context_.features_[DramaContext.Feature_FadeOut] = DramaContext.Check(flags, DramaContext.Feature_FadeOut);
			context_.features_[DramaContext.Feature_ContinueBGMAfter] = DramaContext.Check(flags, DramaContext.Feature_ContinueBGMAfter);
			context_.features_[DramaContext.Feature_Editor] = DramaContext.Check(flags, DramaContext.Feature_Editor);

			// context_.isEditor is read only after the Feature_Editor bit has been written above.
			foreach (var actor in actor_)
			{
				actor.isEditor_ = context_.isEditor;
			}

			ResetItem();
			context_.Reset();
			context_.Initialize();

			// Read after Reset and Initialize, so the state comes from the freshly initialised
			// context.
			selectionState = context_.selectionState_.GetState();

			mode_.set(State.None);

			if (!context_.Load(dramaResponse))
			{
				Status = DramaPlayer.Status_Error;
				return false;
			}

			textHistory_.Clear();

			context_.Drama_player = this;
			// Capacity only grows, up to the number of loaded commands.
			if (context_.Commands_ != null && textHistory_.Capacity < context_.Commands_.Length)
			{
				textHistory_.Capacity = context_.Commands_.Length;
			}
			if (context_.Selects_ != null)
			{
				select_data_list.AddRange(context_.Selects_);
			}
			Status = DramaPlayer.Status_Init;
			return true;
		}

		/// <summary>
		/// Tears down in a fixed order: voices stop and the volume is restored, the CPK is unbound
		/// by id before the binder is disposed, resources are unloaded outside editor mode, the
		/// menu callbacks are detached, the cue sheet is removed, then items and context are reset.
		/// Destroying the game object last lets OnDestroy unmount the back key.
		/// </summary>
		public void Terminate()
		{
			onBack = null;
			for (int i = 0; i < actor_.Length; i++)
			{
				if (actor_[i] != null && actor_[i].IsVoice)
				{
					actor_[i].StopVoice();
				}
			}
			Peltevex.Sys.Sound.BGM.Player.SetVolume(Peltevex.Common.Static.VolumeBGM / 10f);
			if (bindId != 0)
			{
				CriFsBinder.Unbind(bindId);
				bindId = 0;
			}
			if (binder != null)
			{
				binder.Dispose();
				binder = null;
			}
			// Editor mode keeps the loaded resources.
			if (!context_.isEditor)
			{
				context_.UnloadResources();
			}
			if (btn_menu != null)
			{
				btn_menu.onClickAuto = null;
				btn_menu.onClickLog = null;
				btn_menu.onClickSkip = null;
				btn_menu.onClickStopAuto = null;
			}
			Peltevex.Sys.Sound.SE.Player.RemoveCueSheet("se_drama_cmn");
			ResetItem();
			context_.Terminate();
			GameObject.Destroy(this.gameObject);
		}

		public int RequestResources(int index)
		{
			return context_.RequestResources(index);
		}

		public void RequestResources()
		{
			context_.RequestResource();
		}

		/// <summary>
		/// Leaves mode_ alone when the requested state is already current, so mode_.set is never
		/// called for the same state twice in a row.
		/// </summary>
		public void SetState(State state)
		{
			if (state == (State)mode_.get())
			{
				return;
			}
			mode_.set(state);
		}

		/// <summary>
		/// Title and description shown in the confirmation dialog of the in-game skip.
		/// </summary>
		public void SetSkipText(string title, string desc)
		{
			skip_title = title;
			skip_desc = desc;
		}

		public void BlackBG(bool setbool)
		{
			if (blackBG != null)
			{
				blackBG.SetActive(setbool);
			}
		}

		///<summary>端末のバックキーを押したときに呼ばれ</summary>
		public void OnBackKey()
		{
			if (onBack != null)
			{
				onBack();
			}
		}
		/// <summary>
		/// Chooses the auto or the default per-character time by Flag_Auto and applies it to the
		/// narration box under narrationRoot_, if one exists.
		/// </summary>
		public void ResetDisplaySpeed()
		{
			var speed = CheckFlag(DramaContext.Flag_Auto) ? DramaStatic.AutoDisplayCharTimeInSec : DramaStatic.DefaultDisplayCharTimeInSec;
			var narrateTrs = narrationRoot_.Find(NameNarration);
			var narrateBox = narrateTrs == null ? null : narrateTrs.GetComponentInChildren<DramaTextBox>();
			if (null != narrateBox)
			{
				narrateBox.DisplayCharTimeInSec = speed;
			}
		}
		public void EnableButtonSkip(bool enable)
		{
			if (btn_menu != null)
			{
				btn_menu.EnableButtonSkip(enable);
			}
		}

		public SCName FindName(int id)
		{
			return context_.FindName(id);
		}

		public SCChara FindCharacter(int id)
		{
			return context_.FindCharacter(id);
		}

		public SCText FindText(int id)
		{
			return context_.FindText(id);
		}

		public void SetFlag(int flag)
		{
			context_.SetFlag(flag);
		}

		public void UnsetFlag(int flag)
		{
			context_.UnsetFlag(flag);
		}

		public bool CheckFlag(int flag)
		{
			return context_.CheckFlag(flag);
		}

		public int Prefetch()
		{
			return context_.Prefetch();
		}

		public bool IsAuto()
		{
			return context_.IsAuto();
		}

		public void PushTextHistory(SCChara character, SCName name, SCText text, bool player_select = false)
		{
			textHistory_.Add(new DramaContext.TextHistory(character, name, text, player_select));
		}

		public DramaContext.TextHistory GetLastTextHistory()
		{
			// Returns null when no history has been pushed.
			return textHistory_.Count <= 0 ? null : textHistory_[textHistory_.Count - 1];
		}

		public void PushPendingCommand(SCCommand command)
		{
			context_.PushPendingCommand(command);
		}

		public SCCommand PopPendingCommand()
		{
			return context_.PopPendingCommand();
		}

		public void Is_touch(bool value = false)
		{
			context_.Is_touch = value;
		}

		/// <summary>
		/// Tells the context whether any actor is playing voice, so touch handling can take it into
		/// account.
		/// </summary>
		public bool Get_is_touch(bool value = false)
		{
			return context_.IsTouch(value, System.Array.Exists<DramaActor>(actor_, T => T.IsVoice));
		}

		public void SetSkipCommand()
		{
			context_.SetSkipCommand();
		}

		/// <summary>
		/// With the default -1, all three sides fade out and every actor's talk is deleted.
		/// Otherwise only that index's side trigger fires and its talk is deleted; an index that
		/// matches no Place case still deletes talk but fires no trigger.
		/// </summary>
		public void ClearActor(int del_idx = -1)
		{
			if (del_idx != -1 && actor_[del_idx] != null)
			{
				switch (del_idx)
				{
					case (int)DramaActor.Place.RIGHT:
						is_text_active_right = false;
						anim.SetTrigger("fade_right_out");
						break;

					case (int)DramaActor.Place.LEFT:
						is_text_active_left = false;
						anim.SetTrigger("fade_left_out");
						break;

					case (int)DramaActor.Place.CENTER:
						is_text_active_center = false;
						anim.SetTrigger("fade_center_out");
						break;
				}
				actor_[del_idx].DeleteTalk();
			}
			else
			{
				is_text_active_left = false;
				anim.SetTrigger("fade_left_out");
				is_text_active_right = false;
				anim.SetTrigger("fade_right_out");
				is_text_active_center = false;
				anim.SetTrigger("fade_center_out");
				for (int i = 0; i < actor_.Length; i++)
				{
					actor_[i].DeleteTalk();
				}
			}
		}

		public bool IsEditor()
		{
			return context_.isEditor;
		}

		/// <summary>
		/// Marks the auto talk section in the context; a speed string such as "0.5" sets talk_speed
		/// to 0.5.
		/// </summary>
		public void SetIsAutoTalkSection(bool check_value, string speed_value = "")
		{
			context_.Is_auto_talk_section = check_value;
			if (!string.IsNullOrEmpty(speed_value))
			{
				// speed_value is parsed with the invariant culture and throws on text that is not a
				// number; empty text resets speed to 1.
				talk_speed = Single.Parse(speed_value, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				talk_speed = 1f;
			}
		}

		public void AddCharList(string value)
		{
			context_.Char_list.Add(value);
		}

		public void RemoveCharList(string value)
		{
			context_.Char_list.Remove(value);
		}

		public bool IsContainsCharList(string value)
		{
			return context_.Char_list.Contains(value);
		}

		public void Ret()
		{
			context_.Ret();
		}

		public void ClearStack()
		{
			context_.ClearStack();
		}

		/// <summary>
		/// The black background is always hidden first. An empty id clears the background; while
		/// Flag_Skip is set, any other id leaves the current background as it is; a texture that
		/// fails to load also clears it.
		/// </summary>
		public void SetBackground(string imgId)
		{
			BlackBG(false);
			if (string.IsNullOrEmpty(imgId))
			{
				ClearBackground();
				return;
			}
			if (CheckFlag(DramaContext.Flag_Skip))
			{
				return;
			}
			var texture = DramaResource.loadBGImage(imgId, context_.isEditor);
			if (null != texture)
			{
				background_.texture = texture;
				background_.gameObject.SetActive(true);
			}
			else
			{
				ClearBackground();
			}
		}

		public void ClearBackground()
		{
			if (background_ != null)
			{
				background_.texture = null;
				background_.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Reads the place and the actor id (param1, default 0) from the command and returns the
		/// actor slot, writing its index to pos_idx. For RIGHT or LEFT, an actor that already has
		/// that id is reused wherever it stands; otherwise the requested side is swapped when its
		/// text box is active. The place value is used directly as the actor_ index. Unknown places
		/// return null and leave pos_idx unchanged.
		/// </summary>
		public DramaActor GetActor(ref SCCommand command, ref int pos_idx)
		{
			int place = command.getPlaceAsInt();
			int actor_id = command.getParam1AsInt(0);
			switch (place)
			{
				case (int)DramaActor.Place.RIGHT:
				case (int)DramaActor.Place.LEFT:
					for (int i = 0; i < actor_.Length; i++)
					{
						if (actor_[i].Actor_id == actor_id)
						{
							pos_idx = i;
							return actor_[i];
						}
					}
					// Example: a RIGHT command while the right text is active, with no matching
					// actor, lands in the LEFT slot, so the new speaker does not take over the
					// active side.
					if (place == (int)DramaActor.Place.RIGHT && is_text_active_right)
					{
						place = (int)DramaActor.Place.LEFT;
					}
					else if (place == (int)DramaActor.Place.LEFT && is_text_active_left)
					{
						place = (int)DramaActor.Place.RIGHT;
					}
					pos_idx = place;
					return actor_[place];
				case (int)DramaActor.Place.CENTER:
					pos_idx = (int)DramaActor.Place.CENTER;
					return actor_[(int)DramaActor.Place.CENTER];
			}
			return null;
		}

		public void AnimStart(int pos_idx)
		{
			SetAnim(pos_idx);
		}

		/// <summary>
		/// The box is created once and reused, but its per-character time is reapplied from
		/// Flag_Auto on every call.
		/// </summary>
		public DramaTextBox CreateNarration()
		{
			if (null == narration)
			{
				narration = DramaTextBox.Create(string.Empty, context_.IsAuto(), narrationRoot_, -1, string.Empty, true, 1f, "drama");
			}
			narration.DisplayCharTimeInSec = CheckFlag(DramaContext.Flag_Auto) ? DramaStatic.AutoDisplayCharTimeInSec : DramaStatic.DefaultDisplayCharTimeInSec;
			return narration;
		}

		public DramaContext.SelectionState GetSelectionState()
		{
			return selectionState;
		}

		/// <summary>
		/// Hides every actor while a selection is shown; EndSelect shows them again.
		/// </summary>
		public void SettingSelect()
		{
			for (int i = 0; i < actor_.Length; i++)
			{
				actor_[i].SetActiveActor(false);
			}
		}

		public void SetCommandMask( int mask=0 )
		{
			context_.SetCommandMask( mask );
		}

		/// <summary>
		/// Saving id 3 twice leaves one entry for id 3 with the latest select, but adds two values
		/// to lnc_pts.
		/// </summary>
		public void SaveSelect(int id, int select, int lnc_pt)
		{
			var data = new SCSelect();
			data.id = id;
			data.select = select;
			var index = select_data_list.FindIndex((SCSelect item) => item.id == id);

			if (index >= 0)
			{
				select_data_list[index] = data;
			}
			else
			{
				select_data_list.Add(data);
			}
			lnc_pts.Add(lnc_pt);
		}

		public SCSelect GetSelect(int id)
		{
			// Gives the default value of SCSelect when no entry has that id.
			return select_data_list.Find((SCSelect data) => data.id == id);
		}

		public void EndSelect()
		{
			for (int i = 0; i < actor_.Length; i++)
			{
				actor_[i].SetActiveActor(true);
			}
		}

		/// <summary>
		/// An empty id or "0" clears the images and marks the image animation as ended at once, so
		/// a waiting command moves on. Otherwise the flag turns true only when the new DramaImage
		/// reports its end, so callers reset it first with Init_is_img_animEnd. New images are
		/// added next to any already under imageRoot_.
		/// </summary>
		public void SetImage(string imgId)
		{
			if (string.IsNullOrEmpty(imgId) || imgId == "0")
			{
				ClearImage();
				context_.Is_ImgAnimEnd = true;
				return;
			}
			var imageObj = DramaImage.Create(imgId, imageRoot_);
			imageObj.onAnimEnd = () => context_.Is_ImgAnimEnd = true;
		}

		public void Init_is_img_animEnd()
		{
			context_.Is_ImgAnimEnd = false;
		}

		public bool Get_is_img_animEnd()
		{
			return context_.Is_ImgAnimEnd;
		}

		/// <summary>
		/// An empty id or "0" clears every 2D effect. Otherwise the prefab id + ".prefab" is
		/// instantiated under the forward or the back root and recorded; the effect field is
		/// overwritten each time, so it refers to the latest instance only. The eff_set_se id also
		/// plays a sound.
		/// </summary>
		public void AddEffect2D(string id, bool is_forward)
		{
			if (string.IsNullOrEmpty(id) || id == "0")
			{
				ClearEffect2D(string.Empty);
				return;
			}
			effect = DramaResource.loadEffect2D(id + ".prefab", context_.isEditor);
			Transform parent;
			if (is_forward)
			{
				parent = effect2dRoot_forward;
			}
			else
			{
				parent = effect2dRoot_back;
			}
			effect = Peltevex.Sys.UI.Manager.Create(effect, parent, null, null, Layer.UI, false);
			effect2D_.Add(new DramaContext.EffectEntry(id, effect));
			if (id == eff_set_se)
			{
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_DRAMA_CMN.PREBTL_VFX);
			}
		}

		public void StartScreenShake(int strength)
		{
			// Replaces any running shake. The enumerator is stepped from Play_Proc and
			// FadeOut_Proc, not run as a coroutine.
			screenShake_ = CommandSHAKESCREEN.Shake(root_, strength);
		}

		public void StopScreenShake(int strength)
		{
			// A running shake is replaced by the terminating one.
			screenShake_ = CommandSHAKESCREEN.TermShake(root_, strength);
		}

		/// <summary>
		/// Drops the shake at once and puts the root back at the origin, since a dropped enumerator
		/// does not restore the position.
		/// </summary>
		public void ForceStopScreenShake()
		{
			screenShake_ = null;
			root_.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// An empty or null id stops the BGM; Play_Proc and FadeOut_Init use this to stop it at the
		/// end.
		/// </summary>
		public void PlayBGM(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				Peltevex.Sys.Sound.BGM.Player.Stop(false, 1f);
			}
			else
			{
				Peltevex.Sys.Sound.BGM.Player.Play(id, false);
			}
		}

		/// <summary>
		/// Plays from the drama cue sheet that Play adds; invalid ids are ignored.
		/// </summary>
		public void PlaySE(string id)
		{
			if (DramaStatic.IsInvalidID(id))
			{
				return;
			}
			Peltevex.Sys.Sound.SE.Player.Play("se_drama_cmn", id);
		}

		public void SetModel3D(int target, string cameraID)
		{
			context_.SetModel3D(target, cameraID);
		}

		public void SetModel3DMotion(string animation)
		{
			context_.SetModel3DMotion(animation);
		}

		public void PlayEffect3D(string effect)
		{
			context_.PlayEffect3D(effect);
		}

		public void StopEffect3D()
		{
			context_.StopEffect3D();
		}

		/// <summary>
		/// Clears Is_focus, then picks the wipe size: 0 to 2 give S, M and L, any other value gives
		/// S, and 3 gives SP, looking up "tutorial_" + wipe_size_tag for the wipe rect and
		/// "tutorial_focus_" + wipe_size_tag for the pointer anchor. When the focus object is
		/// found, a wipe is shown that ignores raycasts, and its animation end sets Is_focus again.
		/// An empty tag or a missing object sets Is_focus at once, so the script does not wait.
		/// </summary>
		public void SetTutorialFocus(string focus_tag, string wipe_size_tag,int wipeSizeId)
		{
			context_.Is_focus = false;
			RectTransform rt = null;
			Wipe.Size size = Wipe.Size.S;
			GameObject target = null;
			GameObject forcusTarget = null;
			switch (wipeSizeId)
			{
				default:
				case 0:
					size = Wipe.Size.S;
					break;

				case 1:
					size = Wipe.Size.M;
					break;

				case 2:
					size = Wipe.Size.L;
					break;

				case 3:
					size = Wipe.Size.SP;
					target = GameObject.FindGameObjectWithTag("tutorial_" + wipe_size_tag);
					if (target != null)
					{
						rt = target.GetComponent<RectTransform>();
					}
					forcusTarget = GameObject.FindGameObjectWithTag("tutorial_focus_" + wipe_size_tag);
					break;
			}
			if (!string.IsNullOrEmpty(focus_tag))
			{
				// FindGameObjectWithTag throws UnityException for a tag that is not defined; that
				// case counts as not found.
				try
				{
					focusObject = GameObject.FindGameObjectWithTag("tutorial_" + focus_tag);

				}
				catch (UnityException)
				{
					focusObject = null;
				}

				if (focusObject != null)
				{
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_NOTICE01);
					wipe = Wipe.Create(wipeRoot_, focusObject.transform, Vector2.zero, wipeCamera, null, size, null, Layer.Overlay, rt);
					if (wipe != null)
					{
						wipe.RaycastOff();
						wipe.onAnimEnd = delegate ()
						{
							EndFocus();
						};
						// Positions are scaled by 10 before comparing with the safety rect.
						// Example: x = -40 gives -400, which is below an xMin of -360, so the
						// pointer flips horizontally.
						if (focusObject.transform.position.x * 10 < safety_range.rect.xMin)
						{
							is_turn_hor = true;
						}
						else
						{
							is_turn_hor = false;
						}
						if (focusObject.transform.position.y * 10 < safety_range.rect.yMin)
						{
							is_turn_ver = true;
						}
						else
						{
							is_turn_ver = false;
						}
						// The pointer anchors on the wipe's button unless the SP lookup found a
						// separate focus target.
						Transform trs = wipe.ReturnBtnTrs();
						if (forcusTarget != null)
						{
							trs = forcusTarget.transform;
						}
						point_view = PointView.Create(trs, is_turn_ver, is_turn_hor);
					}
				}
				else
				{
					context_.Is_focus = true;
				}
			}
			else
			{
				context_.Is_focus = true;
			}
		}

		public void EndFocus()
		{
			context_.Is_focus = true;
		}

		public bool IsEndFocus()
		{
			return context_.Is_focus;
		}

		/// <summary>
		/// Removes the pointer and the wipe only when a focus pointer exists, so calling it again
		/// does nothing.
		/// </summary>
		public void ClearTutorialFocus(SCCommand command_)
		{
			if (point_view != null)
			{
				point_view.Clear();
				point_view = null;
				Wipe.Remove();
			}
		}

		/// <summary>
		/// Chooses the wipe size the same way SetTutorialFocus does. With an empty tag,
		/// touch_target keeps its previous value, which ClearTutorialTap sets back to null. When no
		/// target is found, SetTap runs at once so GetTap does not block; otherwise GetTap turns
		/// true only when the wipe is clicked.
		/// </summary>
		public void SetTutorialTap(string tap_tag, string wipe_size_tag,int wipeSizeId)
		{
			context_.Is_tap = false;
			Wipe.Size size = Wipe.Size.S;
			RectTransform rt = null;
			GameObject target = null;
			switch (wipeSizeId)
			{
				default:
				case 0:
					size = Wipe.Size.S;
					break;

				case 1:
					size = Wipe.Size.M;
					break;

				case 2:
					size = Wipe.Size.L;
					break;

				case 3:
					size = Wipe.Size.SP;
					target = GameObject.FindGameObjectWithTag("tutorial_" + wipe_size_tag);
					if (target != null)
					{
						rt = target.GetComponent<RectTransform>();
					}
					break;
			}
			if (!string.IsNullOrEmpty(tap_tag))
			{
				try
				{
					touch_target = GameObject.FindGameObjectWithTag("tutorial_" + tap_tag);
				}
				catch (UnityException)
				{
					touch_target = null;
				}
			}

			if (touch_target != null)
			{
				RectTransform trs = touch_target.GetComponent<RectTransform>();
				Vector2 v = Vector2.zero;
				if (trs != null)
				{
					Vector2 p = trs.sizeDelta;
					// Offset from the pivot to the rect centre. Example: sizeDelta (200,100) with
					// pivot (0,0) gives (100,50); with pivot (0.5,0.5) it gives (0,0).
					v = (trs.sizeDelta / 2) - new Vector2(p.x * trs.pivot.x, p.y * trs.pivot.y);
				}
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_NOTICE02);
				wipe = Wipe.Create(wipeRoot_, touch_target.transform, v, wipeCamera, null, size, null, Layer.Overlay, rt);
				if (wipe != null)
				{
					wipe.onClick = delegate ()
					{
						SetTap();
					};
					// Unlike focus, the pointer flips when the scaled position goes past the
					// maximum edge of the safety rect.
					if (touch_target.transform.position.x * 10 > safety_range.rect.xMax)
					{
						is_turn_hor = true;
					}
					else
					{
						is_turn_hor = false;
					}
					if (touch_target.transform.position.y * 10 > safety_range.rect.yMax)
					{
						is_turn_ver = true;
					}
					else
					{
						is_turn_ver = false;
					}
					touch_view = TouchView.Create(wipe.ReturnBtnTrs(), is_turn_ver, is_turn_hor);
				}
			}
			else
			{
				SetTap();
			}
		}

		/// <summary>
		/// Reads the tag before dropping the target, because onTap still needs it. The callback
		/// runs only when a touch pointer existed and typeNum is not -1; typeNum 0 gives Attack and
		/// 1 gives Skill.
		/// </summary>
		public void ClearTutorialTap(int typeNum = -1)
		{
			string tag = touch_target != null ? touch_target.tag : string.Empty;
			touch_target = null;
			if (touch_view != null)
			{
				touch_view.Clear();
				touch_view = null;
				Wipe.Remove();
				if (typeNum != -1)
				{
					var type = (TapType)typeNum;
					if (onTap != null)
					{
						onTap(type, tag);
					}
				}
			}
		}

		public void SetTap()
		{
			context_.Is_tap = true;
		}

		public bool GetTap()
		{
			return context_.Is_tap;
		}

		/// <summary>
		/// Clears Is_sys_anim until the message animation ends. One message view is created and
		/// then reused for later text; pos picks its root and applies only when the view is
		/// created. The skip handler is wired at creation, while onAnimEnd is set again on every
		/// call.
		/// </summary>
		public void SetTutorialSYSMSG(SCText text, int pos = 0)
		{
			context_.Is_sys_anim = false;

			if (drama_sys_msg == null)
			{
				drama_sys_msg = DramaTutorialSYSMSG.Create(TutorialSYSMSGRoot_[pos],text.text, is_igt_skip);
				drama_sys_msg.onClickSkip = onClickIgtSkip;
			}
			else
			{
				drama_sys_msg.SetText(text.text);
			}

			drama_sys_msg.onAnimEnd = delegate ()
			{
				EndSystemAnim();
			};
		}

		public void ClearTutorialSYSMSG()
		{
			if (drama_sys_msg != null)
			{
				drama_sys_msg.End();
				drama_sys_msg = null;
			}
		}

		public bool IsEndSystemAnim()
		{
			return context_.Is_sys_anim;
		}

		public void EndSystemAnim()
		{
			context_.Is_sys_anim = true;
		}

		/// <summary>
		/// Turns the title, subtitle and message text ids in the context into strings through
		/// FindText and passes them with the image list to a new view. Is_illustrated stays false
		/// until that view is closed, which destroys it.
		/// </summary>
		public void SetTutorialILLUSTRATED()
		{
			context_.Is_illustrated = false;

			var list_title = new string[context_.illustrated_list_title.Count];
			for (int i = 0; i < list_title.Length; i++)
			{
				list_title[i] = FindText(context_.illustrated_list_title[i]).text;
			}

			var list_sub_title = new string[context_.illustrated_list_sub_title.Count];
			for (int i = 0; i < list_sub_title.Length; i++)
			{
				list_sub_title[i] = FindText(context_.illustrated_list_sub_title[i]).text;
			}

			var list_msg = new string[context_.illustrated_list_msg.Count];
			for (int i = 0; i < list_msg.Length; i++)
			{
				list_msg[i] = FindText(context_.illustrated_list_msg[i]).text;
			}

			illustrated_view = IllustratedView.Create
				(	context_.illustrated_list_img.ToArray(),
					list_title,
					list_sub_title,
					list_msg);

			illustrated_view.onClose =
				delegate ()
				{
					GameObject.Destroy(illustrated_view.gameObject);
					ClearTutorialILLUSTRATED();
				};

			illustrated_view.transform.SetParent(dialogRoot_);
			illustrated_view.transform.localPosition = Vector3.zero;
			illustrated_view.transform.localScale = Vector3.one;
		}

		private void ClearTutorialILLUSTRATED()
		{
			context_.Is_illustrated = true;
		}

		public bool Get_is_illustrated()
		{
			return context_.Is_illustrated;
		}

		public void ExecEvent(string[] parameters)
		{
			if (onEvent != null)
			{
				onEvent(parameters);
			}
		}

		/// <summary>
		/// Works like SetTutorialTap, but the wipe is created with its extra flag set and reports a
		/// long press; a missing target sets the long-press flag at once.
		/// </summary>
		public void SetTutorialLongPress(string long_press_tag, string wipe_size_tag,int wipeSizeId)
		{
			context_.Is_long_press = false;
			RectTransform rt = null;
			Wipe.Size size = Wipe.Size.S;
			GameObject target = null;
			switch (wipeSizeId)
			{
				default:
				case 0:
					size = Wipe.Size.S;
					break;

				case 1:
					size = Wipe.Size.M;
					break;

				case 2:
					size = Wipe.Size.L;
					break;

				case 3:
					size = Wipe.Size.SP;
					target = GameObject.FindGameObjectWithTag("tutorial_" + wipe_size_tag);
					if (target != null)
					{
						rt = target.GetComponent<RectTransform>();
					}
					break;
			}
			if (!string.IsNullOrEmpty(long_press_tag))
			{
				try
				{
					long_press_target = GameObject.FindGameObjectWithTag("tutorial_" + long_press_tag);
				}
				catch (UnityException)
				{
					long_press_target = null;
				}
			}

			if (long_press_target != null)
			{
				RectTransform trs = long_press_target.GetComponent<RectTransform>();
				Vector2 v = Vector2.zero;
				if (trs != null)
				{
					Vector2 p = trs.sizeDelta;
					v = (trs.sizeDelta / 2) - new Vector2(p.x * trs.pivot.x, p.y * trs.pivot.y);
				}
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_NOTICE02);

				wipe = Wipe.Create(wipeRoot_, long_press_target.transform, v, wipeCamera, null, size, null, Layer.Overlay, rt, true);
				if (wipe != null)
				{
					wipe.onLongPress = delegate ()
					{
						SetLongPress();
					};
					if (long_press_target.transform.position.x * 10 > safety_range.rect.xMax)
					{
						is_turn_hor = true;
					}
					else
					{
						is_turn_hor = false;
					}
					if (long_press_target.transform.position.y * 10 > safety_range.rect.yMax)
					{
						is_turn_ver = true;
					}
					else
					{
						is_turn_ver = false;
					}
					long_press_view = LongPressView.Create(wipe.ReturnBtnTrs(), is_turn_ver, is_turn_hor);
				}
			}
			else
			{
				SetLongPress();
			}
		}

		/// <summary>
		/// typeNum only decides whether onLongPress is called; its value is not passed on.
		/// </summary>
		public void ClearTutorialLongPress(int typeNum = -1)
		{
			string tag = long_press_target != null ? long_press_target.tag : string.Empty;
			long_press_target = null;
			if (long_press_view != null)
			{
				long_press_view.Clear();
				long_press_view = null;
				Wipe.Remove();
				if (typeNum != -1)
				{
					if (onLongPress != null)
					{
						onLongPress(tag);
					}
				}
			}
		}

		public void SetLongPress()
		{
			context_.Is_long_press = true;
		}

		public bool GetLongPress()
		{
			return context_.Is_long_press;
		}

		/// <summary>
		/// Is_get_summoner stays false until the summoner view is closed.
		/// </summary>
		public void SetSummonerGet(int summoner_id, string face_id)
		{
			context_.Is_get_summoner = false;
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_DRAMA_CMN.PARTY_JOIN);
			this.get_summoner = DramaGetSummoner.Create(dialogRoot_, summoner_id, face_id, context_.isEditor);
			get_summoner.onClose = () => EndSummonerGet();
		}

		/// <summary>
		/// Expects the view from SetSummonerGet to still exist.
		/// </summary>
		public void ClearSummonerGet()
		{
			GameObject.Destroy(get_summoner.gameObject);
			get_summoner = null;
		}

		public bool IsEndSummonerGet()
		{
			return context_.Is_get_summoner;
		}

		public void EndSummonerGet()
		{
			context_.Is_get_summoner = true;
		}

		public void SetSummonerAwake(string face_id, int id)
		{
			context_.Is_awake_summoner = false;
			this.awake_summoner_view = DramaAwakeSummoner.Create(dialogRoot_, id, face_id, context_.isEditor);
			awake_summoner_view.onClose = () => EndSummonerAwake();
		}

		public void ClearSummonerAwake()
		{
			if (awake_summoner_view != null)
			{
				GameObject.Destroy(awake_summoner_view.gameObject);
			}
		}

		public bool IsEndSummonerAwake()
		{
			return context_.Is_awake_summoner;
		}

		public void EndSummonerAwake()
		{
			context_.Is_awake_summoner = true;
		}

		/// <summary>
		/// Numbering that ClearTutorialTap uses to cast typeNum.
		/// </summary>
		public enum TapType : int
		{
			Attack,
			Skill
		}

		/// <summary>
		/// SetAnimation casts anim_id to this enum; values outside it go to its default branch.
		/// </summary>
		public enum AnimType : int
		{
			MEGAKIN,
			MEGAKIN_END,
			TYPE_CONNECT,
			TYPE_CONNECT_END,
			DRAMA_END,
		}

		/// <summary>
		/// Each branch sets is_anim_end true, either at once or from a completion callback; the
		/// DRAMA_END view is not stored here. Any other anim_id clears both animation roots.
		/// </summary>
		public void SetAnimation(int anim_id, int chara_id, string face_id)
		{
			switch ((AnimType)anim_id)
			{
				case AnimType.MEGAKIN:
					megakin_view_ = Faq.MegakinVideoView.Create("drama",true,animationRootForward_);
					StartCoroutine(megakin_view_.EntryMegakinVideo(() =>
					{
						if (string.IsNullOrEmpty(face_id))
						{
							face_id = "idle";
						}
						// Once the video entry completes, the character fills slot 2, which
						// SetAnim treats as the centre, with the face defaulting to "idle".
						actor_[2].Create(FindCharacter(chara_id), face_id);
						SetAnim(2);
						megakin_logo_ = MegakinMiniLogo.Create(animationRootBehind_);
						is_anim_end = true;
					}));
					break;

				// The logo is destroyed at once, while the video is destroyed only after its end
				// animation finishes.
				case AnimType.MEGAKIN_END:
					ClearActor();
					if(megakin_view_ != null)
					{
						if( megakin_logo_ != null)
						{
							megakin_logo_.AnimEnd();
							GameObject.Destroy(megakin_logo_.gameObject);
							megakin_logo_ = null;
						}
						megakin_view_.AnimEnd(() =>
					{
						GameObject.Destroy(megakin_view_.gameObject);
						megakin_view_ = null;
						is_anim_end = true;
					});
					}
					else
					{
						is_anim_end = true;
					}
					break;

				case AnimType.TYPE_CONNECT:
					anim_view = DramaAnimConnect.Create(animationRootForward_);
					anim_view.onAnimEnd = () => is_anim_end = true;
					break;

				case AnimType.TYPE_CONNECT_END:
					if(anim_view != null)
					{
						anim_view.Out();
					}
					is_anim_end = true;
					break;
				case AnimType.DRAMA_END:
					var end = DramaAnimEnd.Create(animationRootForward_);
					end.onAnimEnd = () => is_anim_end = true;
					break;

				default:
					ObjectUtil.clearChildren(animationRootBehind_);
					ObjectUtil.clearChildren(animationRootForward_);
					is_anim_end = true;
					break;
			}
		}

		public enum State : int
		{
			None,
			Init,
			Play,
			Pause,
			FadeOut
		}

		/// <summary>
		/// Run from Awake: removes every actor, hides the fill and routes touch-area clicks to the
		/// context.
		/// </summary>
		private void Setup()
		{
			foreach (var actor in actor_)
			{
				actor.DeleteActor();
			}
			fill_.gameObject.SetActive(false);
			if (touchArea_ != null)
			{
				touchArea_.onClick = new UnityAction(context_.onClick);
			}
		}

		/// <summary>
		/// Shared by Initialize, Terminate and Init_Init. It disables touch, clears history,
		/// background, images, effects and the tutorial tap and focus, removes the actors,
		/// recentres the root, enables the skip button again and drops any shake.
		/// </summary>
		private void ResetItem()
		{
			IsEnableTouchArea = false;
			textHistory_.Clear();
			ClearBackground();
			ClearImage();
			ClearEffect2D(string.Empty);
			ClearTutorialTap();
			ClearTutorialFocus(null);
			for (int i = 0; i < actor_.Length; i++)
			{
				// Unity's bool conversion is false for a null or destroyed actor.
				if (actor_[i])
				{
					actor_[i].DeleteActor();
				}
			}
			if (root_ != null)
			{
				root_.transform.localPosition = Vector3.zero;
			}
			EnableButtonSkip(true);
			screenShake_ = null;
		}

		/// <summary>
		/// Opens at most one log at a time, pauses playback and points the back key at closing it;
		/// closing points the back key at the menu again and resumes State.Play.
		/// </summary>
		private void onClickButtonLog()
		{
			if (text_log != null) { return; }
			text_log = DramaTextLog.Create(textHistory_, Layer);
			text_log.onBack = onClickButtonLogClose;
			onBack = onClickButtonLogClose;
			SetState(State.Pause);
		}

		/// <summary>
		/// Opening and closing the menu swap onBack between each other, so the back key toggles the
		/// menu.
		/// </summary>
		private void onClickButtonMenuClose()
		{
			if (btn_menu != null)
			{
				btn_menu.Close();
				onBack = delegate ()
				{
					onClickMenu();
				};
			}
		}

		private void onClickMenu()
		{
			if (btn_menu != null)
			{
				btn_menu.Open();
				onBack = onClickButtonMenuClose;
			}
		}

		private void onClickButtonLogClose()
		{
			if (text_log != null)
			{
				GameObject.Destroy(text_log.gameObject);
			}
			text_log = null;
			onBack = delegate ()
			{
				onClickMenu();
			};
			SetState(State.Play);
		}

		private void onClickButtonAuto()
		{
			if (CheckFlag(DramaContext.Flag_Auto))
			{
				UnsetAuto();
			}
			else
			{
				SetAuto();
			}
		}

		private void onClickButtonSkip()
		{
			Skip();
		}

		/// <summary>
		/// Shows a two-button dialog in which index 1 is the skip button. Only the first
		/// confirmation has an effect: it removes the actors and starts a transition whose
		/// completion calls Skip.
		/// </summary>
		private void onClickIgtSkip()
		{
			var btns = new Peltevex.Common.UI.Dialog.Button[2];
			btns[0] = Peltevex.Common.UI.Dialog.Button.Close;
			btns[1] = new Peltevex.Common.UI.Dialog.Button();
			btns[1].size = ButtonCommon.Size.Medium;
			btns[1].color = ButtonCommon.Color.Yellow;
			btns[1].text = TALVORA.Text.Manager.GetText("drama_skip", new object[0]);

			new Peltevex.Common.UI.Dialog.Control(skip_title, skip_desc, null,
				(int _idx) =>
				{
					if (_idx == 1)
					{
						if (!is_use_igt_skip)
						{
							is_use_igt_skip = true;
							for (int i = 0; i < actor_.Length; i++)
							{
								if (actor_[i] != null)
								{
									actor_[i].DeleteActor();
								}
							}
							context_.Call(new CommandTRANSITION("bout", "10", Skip));
						}
					}
				}, Peltevex.Common.UI.Dialog.Size.Auto, btns);
		}

		/// <summary>
		/// Clears images and effects, ends any running video, and destroys the narration box so the
		/// next CreateNarration builds a new one. Actors are removed here only when is_igt_skip is
		/// false; onClickIgtSkip removes them itself before Skip runs.
		/// </summary>
		void Skip()
		{
			// Flag_Skip makes Skip idempotent and makes SetBackground ignore new images
			// while skipping.
			if (!CheckFlag(DramaContext.Flag_Skip))
			{
				SetFlag(DramaContext.Flag_Skip);
				EnableButtonSkip(false);
				ClearImage();
				ClearEffect2D(string.Empty);
				if (megakin_view_ != null)
				{
					if (megakin_logo_ != null)
					{
						megakin_logo_.AnimEnd();
						GameObject.Destroy(megakin_logo_.gameObject);
						megakin_logo_ = null;
					}
					megakin_view_.AnimEnd(() =>
					{
						GameObject.Destroy(megakin_view_.gameObject);
						megakin_view_ = null;
						is_anim_end = true;
					});
				}
				if (!is_igt_skip)
				{
					new CommandTRANSITION("bout", "20");
					for (int i = 0; i < actor_.Length; i++)
					{
						if (actor_[i] != null)
						{
							actor_[i].DeleteActor();
						}
					}
				}
				if (narration != null)
				{
					narration.Clear();
					GameObject.Destroy(narration.gameObject);
					narration = null;
				}
			}
		}

		private void onClickButtonStopAuto()
		{
			UnsetAuto();
		}

		/// <summary>
		/// Does nothing if auto is already on. The preference is saved, so the next Play starts in
		/// auto, and the narration speed is refreshed.
		/// </summary>
		private void SetAuto()
		{
			if (CheckFlag(DramaContext.Flag_Auto))
			{
				return;
			}
			Peltevex.Common.Static.setPrefBool(Peltevex.Common.Static.PrefKey.DramaAuto, true);
			SetFlag(DramaContext.Flag_Auto);
			ResetDisplaySpeed();
		}

		private void UnsetAuto()
		{
			if (!CheckFlag(DramaContext.Flag_Auto))
			{
				return;
			}
			Peltevex.Common.Static.setPrefBool(Peltevex.Common.Static.PrefKey.DramaAuto, false);
			UnsetFlag(DramaContext.Flag_Auto);
			ResetDisplaySpeed();
		}

		private void ClearImage()
		{
			if (imageRoot_ == null) { return; }
			ObjectUtil.clearChildren(imageRoot_);
		}

		/// <summary>
		/// A non-empty id destroys every entry with that id; the index moves forward only when
		/// nothing is removed, because RemoveAt shifts the list. Example: [a,b,a] with id a leaves
		/// [b]. An empty id destroys all entries. Both paths also destroy the latest effect
		/// instance, even when its id is a different one.
		/// </summary>
		private void ClearEffect2D(string id)
		{
			if (id != string.Empty)
			{
				int i = 0;
				while (i < effect2D_.Count)
				{
					if (effect2D_[i].id_ == id)
					{
						GameObject.Destroy(effect2D_[i].effect_);
						effect2D_.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}
			}
			else
			{
				for (int i = 0; i < effect2D_.Count; i++)
				{
					GameObject.Destroy(effect2D_[i].effect_);
				}
				effect2D_.Clear();
			}
			if (effect != null)
			{
				GameObject.Destroy(effect);
				effect = null;
			}
		}
		/// <summary>
		/// Indexes 0, 1 and 2 bring the right, left or centre text side in. When another side is
		/// active, both prefabs move and out and entry triggers play; otherwise the "_now" entry
		/// plays. The chosen side is then the only active one. Other indexes change nothing.
		/// </summary>
		private void SetAnim(int placeId)
		{
			switch (placeId)
			{
				case 0:
					if (is_text_active_left)
					{
                        actor_[(int)DramaActor.Place.RIGHT].MovePrefab();
                        actor_[(int)DramaActor.Place.LEFT].MovePrefab();
						anim.SetTrigger( "left_out");
						anim.SetTrigger( "right_entry");
                    }
					else if (is_text_active_center)
					{
                        actor_[(int)DramaActor.Place.RIGHT].MovePrefab();
                        actor_[(int)DramaActor.Place.CENTER].MovePrefab();
						anim.SetTrigger( "fade_center_out");
						anim.SetTrigger( "center_out");
						anim.SetTrigger( "right_entry");
                    }
					else
					{
						anim.SetTrigger( "right_entry_now");
					}
					anim.SetTrigger("fade_right_entry");
					is_text_active_right = true;
					is_text_active_left = false;
					is_text_active_center = false;
					break;
				case 1:
					if (is_text_active_right)
					{
                        actor_[(int)DramaActor.Place.RIGHT].MovePrefab();
                        actor_[(int)DramaActor.Place.LEFT].MovePrefab();
						anim.SetTrigger( "right_out");
						anim.SetTrigger( "left_entry");
                    }
					else if (is_text_active_center)
					{
                        actor_[(int)DramaActor.Place.LEFT].MovePrefab();
                        actor_[(int)DramaActor.Place.CENTER].MovePrefab();
						anim.SetTrigger( "fade_center_out");
						anim.SetTrigger( "center_out");
						anim.SetTrigger( "left_entry");
                    }
					else
					{
						anim.SetTrigger( "left_entry_now");
					}
					anim.SetTrigger("fade_left_entry");
					is_text_active_right = false;
					is_text_active_left = true;
					is_text_active_center = false;
					break;
				case 2:
					if (is_text_active_right)
					{
                        actor_[(int)DramaActor.Place.RIGHT].MovePrefab();
                        actor_[(int)DramaActor.Place.CENTER].MovePrefab();
						anim.SetTrigger( "right_out");
						anim.SetTrigger( "fade_right_out");
						anim.SetTrigger( "center_entry");
                    }
					else if (is_text_active_left)
					{
                        actor_[(int)DramaActor.Place.LEFT].MovePrefab();
                        actor_[(int)DramaActor.Place.CENTER].MovePrefab();
						anim.SetTrigger( "left_out");
						anim.SetTrigger( "fade_left_out");
						anim.SetTrigger( "center_entry");
                    }
					else
					{
						anim.SetTrigger( "center_entry_now");
					}
					anim.SetTrigger("fade_center_entry");
					is_text_active_right = false;
					is_text_active_left = false;
					is_text_active_center = true;
					break;
			}


		}

		private void OnEnd()
		{
			GameObject.Destroy(this.gameObject);
		}

		/// <summary>
		/// Entered through State.Init after Play. It turns auto on through the button's toggle, so
		/// if Flag_Auto were already set here, this would turn it off instead.
		/// </summary>
		private void Init_Init()
		{
			ResetItem();
			context_.Reset();
			IsEnableTouchArea = true;
			
			if(is_init_auto)
			{
				onClickButtonAuto();
			}
			if (context_.features_[DramaContext.Feature_FadeIn])
			{
				context_.Call(new CommandTRANSITION("bin", "20"));
			}
		}

		/// <summary>
		/// Init_Proc runs once per frame while in State.Init.
		/// </summary>
		private void Init_Proc()
		{
			// Without a bound CPK there is nothing to wait for; otherwise playback starts only
			// once the binder reports Complete or Error.
			if (binder == null || bindId == 0) { mode_.set(State.Play); }
			else if (CriFsBinder.GetStatus(bindId) == CriFsBinder.Status.Complete || CriFsBinder.GetStatus(bindId) == CriFsBinder.Status.Error) { mode_.set(State.Play); }
		}

		/// <summary>
		/// When Proc reports false the script has finished. With the fade-out feature, a transition
		/// is issued and FadeOut takes over; without it, BGM stops unless ContinueBGMAfter is set,
		/// Status_End is written directly and mode_ goes to None.
		/// </summary>
		private void Play_Proc()
		{
			if (!context_.Proc())
			{
				if (context_.features_[DramaContext.Feature_FadeOut])
				{
					context_.Call( new CommandTRANSITION( "bout", "20" ) );
					mode_.set( State.FadeOut );
				}
				else
				{
					if (!context_.features_[DramaContext.Feature_ContinueBGMAfter])
					{
						PlayBGM(null);
					}
					FadeOut_Term();
					mode_.set(State.None);
				}
			}
			// Any pending screen shake is stepped every play frame.
			if (screenShake_ != null)
			{
				if (!screenShake_.MoveNext()) { screenShake_ = null; }
            }
		}

		/// <summary>
		/// Entered through State.FadeOut; the BGM stops here unless ContinueBGMAfter is set.
		/// </summary>
		private void FadeOut_Init()
		{
			context_.Call(new CommandTRANSITION("bout", "20"));
			if (!context_.features_[DramaContext.Feature_ContinueBGMAfter])
			{
				PlayBGM(null);
			}
		}

		private void FadeOut_Proc()
		{
			// The context keeps running the transition until Proc returns false, and then mode_
			// goes to None.
			if (!context_.Proc())
			{
				mode_.set(State.None);
			}
			if (screenShake_ != null)
			{
				if (!screenShake_.MoveNext()) { screenShake_ = null; }
			}
		}

		/// <summary>
		/// Writing Status_End is what tells outside callers that playback has finished.
		/// </summary>
		private void FadeOut_Term()
		{
			Status = Status_End;
		}

		/// <summary>
		/// Mounts the back key, creates mode_ in State.None and sets up the scene objects;
		/// Initialize and Play depend on mode_ existing.
		/// </summary>
		private void Awake()
		{
			TALVORA.Scene.BackKey.Mount(this);
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.init(State.None);
            Setup();
        }

		/// <summary>
		/// When timeScale is not 1, every enabled Animator under this object is also advanced by
		/// the unscaled frame time, so the drama keeps animating while the game is paused or
		/// slowed. Then mode_ runs the current state.
		/// </summary>
		private void Update()
		{
			if (Time.timeScale != 1f)
			{
				var animators = GetComponentsInChildren<Animator>();
				foreach (var anim in animators)
				{
					if (anim.enabled)
					{
						anim.Update(Time.unscaledDeltaTime);
					}
				}
			}
			mode_.proc();
		}

		void OnDestroy()
		{
			TALVORA.Scene.BackKey.Unmount(this);
		}

	

        static System.Predicate<DramaActor> dff;
	}
}
