/*
 * Drives the summoner detail screen, which shows one summoner from a list: it loads the character
 * model, fills in the name, level and experience gauge, and builds three tab panels for skills,
 * awakening and profile text. Create or a Change to a new index calls Setup. Setup loads the model
 * asynchronously and raises onSetupFinish from the load callback, or right away when no master
 * data exists; a Change to the same index only swaps the tab. Every tab panel follows one pattern:
 * entering plays an entry animation and clears the panel's event receiver, and leaving plays an
 * out animation and hides the root when its event fires. User actions reach the owner through the
 * public action fields, each checked for null before it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;
using TALVORA.Ab;

using Http = Peltevex.Http;

namespace Peltevex.Scenes.Summoner
{
	public class View : Utility.MVC.View
	{

		public System.Action<int> onShiftBack;
		public System.Action<int> onShiftNext;
		public System.Action<Tab> onChangeTab;
		public System.Action<Http.Summoner.SCSummoner> onClickCV;
		public Game.Chara.View CharaView { get; private set; }
		public System.Action<Http.Summoner.SCSummoner> onCharaLoaded;
		public System.Action onSetupFinish;
		public System.Action<Http.SummonerSkill.SCSummonerSkillLineup, long, ItemSpView> onLearnSp;
		public System.Action<Http.SummonerSkill.SCSummonerSkillLineup> onSkillClick;
		public System.Action<Http.Summoner.SCSummonerAwakenInfo, int> onGoQuest;
		public System.Action<Http.Summoner.SCSummonerAwakenInfo, int> onGoSociety;
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Common.UI.ButtonShift btnShift;
		[SerializeField]
		private Transform trsTab;
		[SerializeField]
		private Transform trsSummonerRoot;
		[SerializeField]
		private UnityEngine.UI.Text summonerName;
		[SerializeField]
		private UnityEngine.UI.Text summonerHN;
		[SerializeField]
		private UnityEngine.UI.Text levelNum;
		[SerializeField]
		private UnityEngine.UI.Text levelNumMax;
		[SerializeField]
		private UnityEngine.UI.Text expNextNum;
		[SerializeField]
		private UnityEngine.UI.Image expGauge;
		[SerializeField]
		private Transform iconAwakenRoot;

		[SerializeField]
		private GameObject skill_root;
		[SerializeField]
		private GameObject awaken_root;
		[SerializeField]
		private GameObject desc_root;
		[SerializeField]
		private Animator skill_anim_root;
		[SerializeField]
		private Animator awaken_anim_root;
		[SerializeField]
		private Animator desc_anim_root;
		[SerializeField]
		private Common.Animation.EventReceiver skill_anim_Receiver;
		[SerializeField]
		private Common.Animation.EventReceiver awaken_anim_Receiver;
		[SerializeField]
		private Common.Animation.EventReceiver desc_anim_Receiver;

		[SerializeField]
		private Text txtDesc;
		[SerializeField]
		private Button btnCv;
		[SerializeField]
		private Text txtSpNum;
		[SerializeField]
		private Transform trsSkillListRoot;
		[SerializeField]
		private Transform trsAwakenListRoot;
		[SerializeField]
		private Transform trsLearnSkillEffect;
		[SerializeField]
		private Animator learnSkillEffectAnim;
		[SerializeField]
		private Common.Animation.EventReceiver learnSkillEffectAnimEvent;
		[SerializeField]
		private Transform trsLearnSkillEffectSkillRoot;
		[SerializeField]
		private Button learnSkillNextButton;
		[SerializeField]
		private Animator awaken_anim_desc_root;
		[SerializeField]
		private Text txtAwaken;
		[SerializeField]
		private Text txtAwakenDesc;

		/// <summary>
		/// Unique id of the summoner on screen; it stays -1 until the first Setup.
		/// </summary>
		public long summonerUniq = -1;

		private Mode mode_;
		private LoadProxy proxy;
		private Common.UI.Tab tab;
		/// <summary>
		/// Maps a tab position to a Tab value; it is empty until SetupTab runs, so before then
		/// GetTabIdx returns -1.
		/// </summary>
		private Tab[] tabTable = new Tab[0];
		/// <summary>
		/// Skill rows in lineup order, rebuilt on each Skill tab visit; TutorialSet and
		/// SetVisibleButton act on these rows.
		/// </summary>
		private List<ItemSpView> itemSpViewList = new List<ItemSpView>();
		/// <summary>
		/// Starting at -1 means the first Change runs a full Setup for any real index.
		/// </summary>
		private int currentSummnerIdx = -1;
		private GaugeProc smnGaugeProc;

		/// <summary>
		/// Moves an experience value Curr toward To across a threshold table, where next[idx] and
		/// next[idx + 1] bound the current level; each Proc call advances by one twentieth of that
		/// level's span.
		/// </summary>
		public struct GaugeProc
		{
			public int Level;
			public float Curr;
			public float To;

			private int[] next;
			private float min;
			private float max;
			private int idx;
			private float diff;

			private int initVal;

			private int maxLevel;

			public bool IsLevelUp;
			public bool IsEnd;

			public int DiffValue;

			public int GetLevelMax()
			{
				return maxLevel;
			}

			/// <summary>
			/// A null table only sets IsEnd and leaves every other field unchanged. Otherwise the
			/// first two entries bound the level and diff is a twentieth of their gap: with next =
			/// {1000, 1500}, diff is 25. A level already at or above _maxLevel starts ended.
			/// </summary>
			public void Setup(int _level, int _curr, int _to, int[] _next, int _maxLevel)
			{
				if (_next == null)
				{
					IsEnd = true;
					return;
				}

				Level = _level;
				Curr = _curr;
				To = _to;

				next = _next;
				DiffValue = _to - _curr;
				initVal = _curr;
				maxLevel = _maxLevel;

				idx = 0;
				min = next[idx];
				max = next[idx + 1];

				diff = (max - min) / 20;

				IsLevelUp = false;
				IsEnd = false;

				if(maxLevel <= Level) {
					IsEnd = true;
				}
			}

			/// <summary>
			/// Adds diff to Curr. Reaching To clamps Curr there and ends; crossing max shifts to
			/// the next threshold pair, resets Curr to the new lower bound and raises Level and
			/// IsLevelUp. With min 1000, max 1500, diff 25 and To 1510, the step from 1475 reaches
			/// 1500, below To, so the gauge moves to the level starting at next[1].
			/// </summary>
			public void Proc()
			{
				if (IsEnd)
				{
					return;
				}

				Curr += diff;

				if(To <= Curr)
				{
					Curr = To;
					IsEnd = true;
					if(max <= Curr)
					{
						idx += 1;
						min = next[idx];
						max = next[idx + 1];
						Curr = min;
						IsLevelUp = true;
						Level += 1;
					}
				}
				else if(max <= Curr)
				{
					idx += 1;
					min = next[idx];
					max = next[idx + 1];
					Curr = min;
					IsLevelUp = true;
					Level += 1;
					if(maxLevel <= Level) {
						IsEnd = true;
					}
				}
			}

			/// <summary>
			/// Experience gained since Setup, truncated to int: Curr minus the starting value.
			/// </summary>
			public int Plus
			{
				get
				{
					return (int)(Curr - initVal);
				}
			}

			/// <summary>
			/// Experience still needed for the next level, truncated toward zero; with max 1500 and
			/// Curr 1200 it is 300.
			/// </summary>
			public int Next
			{
				get
				{
					return (int)(max - Curr);
				}
			}

			/// <summary>
			/// Fill ratio within the current level, (Curr - min) / (max - min) clamped to 0..1, so
			/// 1200 between 1000 and 1500 gives 0.4. When Next truncates to 0 it returns 1
			/// directly, which also covers a level whose two bounds are equal.
			/// </summary>
			public float CurrAmount()
			{
				if(0 == Next)
				{
					return 1;
				}
				return Mathf.Clamp01((Curr - min) / (max - min));
			}

			/// <summary>
			/// The same ratio as CurrAmount, measured at the target To instead of Curr.
			/// </summary>
			public float UpAmount()
			{
				if (0 == Next)
				{
					return 1;
				}
				return Mathf.Clamp01((To - min) / (max - min));
			}
		}

		#region Mode

		/// <summary>
		/// States given to the Mode instance; the Tab values record which panel was last opened.
		/// </summary>
		private enum State
		{
			None,
			Init,
			TabSkill,
			TabAwaken,
			TabDesc,
			Term,
		}

		#endregion

		#region Const

		/// <summary>
		/// Tab values exchanged with the owner; None has no position in tabTable.
		/// </summary>
		public enum Tab
		{
			Skill,
			Awaken,
			Desc,
			None,
		}

		/// <summary>
		/// Event ids sent by the learn-skill effect animation: the first enables tapping to finish,
		/// the second finishes on its own.
		/// </summary>
		const int LEARN_SKILL_EFFECT_ANIM_TAP_ENABLE = 0;
		const int LEARN_SKILL_EFFECT_ANIM_END = 1;

		#endregion

		/// <summary>
		/// onCharaLoaded is assigned before Setup so the load callback that Setup registers can
		/// read it.
		/// </summary>
		public static View Create(Http.Summoner.SCSummoner[] summoners, int idx, Tab tabIdx, Model model, System.Action<Http.Summoner.SCSummoner> onCharaLoaded)
		{
			var v = Sys.UI.Manager.Create<View>("Prefabs/Summoner/summoner_ui", null, "summoner", null, Layer.UI);
			v.onCharaLoaded = onCharaLoaded;
			v.Setup(summoners, idx, tabIdx, model);

			return v;
		}

		public void FadeIn()
		{

		}

		public void Change(Http.Summoner.SCSummoner[] summoners, int idx, Tab tabIdx, Model model)
		{
			// A new index rebuilds the whole screen. The same index only swaps the tab, and
			// because no model load happens in that case, onSetupFinish is raised directly here.
			if (currentSummnerIdx != idx) {
				// 画面切り替え
				Setup(summoners, idx, tabIdx, model);
			} else {
				// タブ切り替え
				ChangeTab(tabIdx, summoners[idx], model);
				if (onSetupFinish != null) {
					onSetupFinish();
				}
			}
		}

		// idxの召喚士
		private void Setup(Http.Summoner.SCSummoner[] summoners, int idx, Tab tabIdx, Model model)
		{
			// Records whether onSetupFinish will come from the model load callback; when false, it
			// is raised at the end of this method instead.
			bool isLoadChara = false;
			currentSummnerIdx = idx;
			// A fresh Mode instance drops whatever tab state the previous summoner left.
			Init();

			var summoner = summoners[idx];
			summonerUniq = summoner.uniq;

			gameObject.SetActive(true);
			// Without master data no model is loaded, and the name and HN texts keep their earlier
			// values.
			var master = Common.Context.FindSummoner(summoner.id);
			if (master != null)
			{
				// キャラ表示
				if(CharaView != null) {
					// The previous summoner's model is destroyed before the new load so it does
					// not remain beside the new one.
					Destroy(CharaView.gameObject);
					CharaView = null;
				}
				// The LoadProxy component on the root is reused across Setup calls, and its
				// onLoaded is replaced each time.
				proxy = trsSummonerRoot.GetComponent<LoadProxy>();
				if (proxy == null) {
					proxy = trsSummonerRoot.gameObject.AddComponent<LoadProxy>();
				}
				proxy.onLoaded = (UnityEngine.Object obj, LoadProxy _proxy) => {
					CharaView = Game.Chara.View.Create(obj, trsSummonerRoot, "summoner", "idle", null, null, null);
					if (onCharaLoaded != null) {
						onCharaLoaded.Invoke(summoner);
					}
					if (onSetupFinish != null) {
						onSetupFinish.Invoke();
					}
					// Clearing proxy after the load marks that nothing is pending, so OnDestroy
					// only detaches a callback whose load is still running.
					proxy = null;
				};
				var imgId = master.img;
				// img_sp takes precedence over img when it is non-empty.
				if (!string.IsNullOrEmpty(master.img_sp))
				{
					imgId = master.img_sp;
				}
				ProxyManager.Load(Game.Chara.View.GetPath(imgId), proxy);
				isLoadChara = true;

				// 表示名
				summonerName.text = master.name;

				// 表示HN
				summonerHN.text = master.HN;
			}

			// 経験値
			var exp = summoner.exp;
			// expPlus equals exp, so To equals Curr and the gauge has nothing to advance toward.
			var expPlus = exp;
			var maxLevel = Common.Context.GetSummonerMaxLevel(summoner.id, summoner.is_awaken);
			// The two entries bound the current level. With now_lv_exp 1000, next_lv_exp 500 and
			// exp 1200, the gauge spans 1000 to 1500, Next reads 300 and the fill is 0.4.
			smnGaugeProc.Setup(summoner.level, exp, expPlus, new[] { summoner.now_lv_exp, summoner.now_lv_exp + summoner.next_lv_exp }, maxLevel);
			levelNum.text = smnGaugeProc.Level.ToString();
			levelNumMax.text = TALVORA.Text.Manager.GetText("summoner_level_max", smnGaugeProc.GetLevelMax().ToString());
			expNextNum.text = smnGaugeProc.Next.ToString();
			expGauge.fillAmount = smnGaugeProc.CurrAmount();

			//アイコン生成
			if (iconAwakenRoot != null && summoner.is_awaken)
            {
				Sys.UI.Manager.Create(
							"Prefabs/Summoner/icon_awaken",
							iconAwakenRoot,
							null,
							null,
							TALVORA.uGUI.Layer.UI
						);

			}
			else if (iconAwakenRoot != null)
            {
				foreach (Transform child in iconAwakenRoot)
				{
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}

			// タブ
			SetupTab();
			// Selects the tab position for tabIdx; GetTabIdx gives -1 for Tab.None.
			tab.SetOn(GetTabIdx(tabIdx));
			ChangeTab(tabIdx, summoner, model);

			// These handlers capture this call's idx, so each Setup rebinds the shift buttons to
			// the neighbours of the summoner now shown, passing idx + 1 and idx - 1 as they are.
			btnShift.onNext = () =>
			{
				if (onShiftNext != null)
				{
					onShiftNext(idx + 1);
				}
			};
			btnShift.onBack = () =>
			{
				if (onShiftBack != null)
				{
					onShiftBack(idx - 1);
				}
			};
			// Existing listeners are removed first so repeated Setup calls do not stack CV
			// handlers.
			btnCv.onClick.RemoveAllListeners();
			btnCv.onClick.AddListener(() =>
			{
				if (onClickCV != null)
				{
					onClickCV(summoner);
				}
			});

			anim.SetTrigger("entry");

			if (!isLoadChara) {
				if (onSetupFinish != null) {
					onSetupFinish.Invoke();
				}
			}
		}

		private void SetupTab()
		{
			// The tab strip and its table are built once per view, and later Setup calls reuse
			// them.
			if (tab != null)
			{
				return;
			}

			tab = Common.UI.Tab.Create(Common.UI.Tab.Num.Three, trsTab);
			tab.SetText(0, TALVORA.Text.Manager.GetText("summoner_info_tab_skill"));
			tab.SetText(1, TALVORA.Text.Manager.GetText("summoner_info_tab_awaken"));
			tab.SetText(2, TALVORA.Text.Manager.GetText("summoner_info_tab_desc"));

			tabTable = new Tab[3];
			tabTable[0] = Tab.Skill;
			tabTable[1] = Tab.Awaken;
			tabTable[2] = Tab.Desc;

			tab.onChangeTab = (tabIndex) =>
			{
				if (onChangeTab != null)
				{
					onChangeTab(GetTab(tabIndex));
				}
			};

			// Until a panel's enter method clears its receiver, any animation event on that panel
			// hides the panel's root.
			skill_anim_Receiver.onEvent = (int d) =>
			{
				skill_root.SetActive(false);
				return;
			};
			awaken_anim_Receiver.onEvent = (int d) =>
			{
				awaken_root.SetActive(false);
				return;
			};
			desc_anim_Receiver.onEvent = (int d) =>
			{
				desc_root.SetActive(false);
				return;
			};
		}

		private Tab GetTab(int tabIdx)
		{
			return tabTable[tabIdx];
		}

		private int GetTabIdx(Tab tab)
		{
			// Linear search over the table; it returns -1 when tab is not present.
			return Array.FindIndex(tabTable, (t) =>
			{
				return t == tab;
			});
		}

		private void ChangeTab(Tab tab, Http.Summoner.SCSummoner summoner, Model model)
		{
			// Each branch opens its panel first and then refills the panel's content from summoner
			// or from the model's caches.
			if (tab == Tab.Skill)
			{
				OnChangeTabSkill();

				txtSpNum.text = summoner.skl_p.ToString();
				ClearSkillList();
				SetupSkillList(summoner);
			}
			else if (tab == Tab.Awaken)
			{
				OnChangeTabAwaken(summoner);

				ClearAwakenList();
				Http.Party.SummonerAwakenInfoResponse resRes;
				// Awaken data is looked up by uniq. On a miss the list stays empty after the clear
				// above, and the title texts keep their earlier values.
				if (model.AwakenInfoCache.TryGetValue(summoner.uniq, out resRes))
				{
					// The title and effect texts are optional references and are skipped when
					// unassigned.
					if (null != txtAwaken)
                    {
						string stringIndex = summoner.is_awaken ? "summoner_info_awaken_title_clear" : "summoner_info_awaken_title_normal";
						txtAwaken.text = TALVORA.Text.Manager.GetText(stringIndex);
					}
					if (null != txtAwakenDesc)
                    {
						txtAwakenDesc.text = resRes.effect;
                    }

					SetupAwakenList(resRes);
				}
			}
			else if (tab == Tab.Desc)
			{
				OnChangeTabDesc();

				Http.Party.SummonerDetailInfoResponse res;
				// Profile text is cached by master id, not uniq. A miss blanks the text so the
				// previous summoner's profile does not remain.
				if (model.DetailInfoCache.TryGetValue(summoner.id, out res))
				{
					txtDesc.text = res.profile;
				} else {
					txtDesc.text = string.Empty;
				}
			}
		}

		private void SetupSkillList(Http.Summoner.SCSummoner summoner)
		{
			// Rows are rebuilt in lineup order, so index 0 of the list is the first lineup skill.
			itemSpViewList.Clear();
			//先行スキルに影響があるので非同期生成は不可
			foreach (var smnSkl in summoner.lineup)
			{
				var itemSp = ItemSpView.Create(smnSkl, trsSkillListRoot, smnSkl.exist_up_skill, false);
				itemSp.onLearnSp = (Http.SummonerSkill.SCSummonerSkillLineup smnSkill, ItemSpView itemSpView) =>
				{
					if (onLearnSp != null)
					{
						// Passes the uniq of the summoner this Setup showed, so the owner knows
						// which summoner the skill belongs to.
						onLearnSp(smnSkill, summoner.uniq, itemSpView);
					}
				};

				itemSp.onSkillClick = (Http.SummonerSkill.SCSummonerSkillLineup smnSkill) =>
				{
					if (onSkillClick != null)
					{
						onSkillClick(smnSkill);
					}
				};

				itemSpViewList.Add(itemSp);
			}
		}

		private void ClearSkillList()
		{
			// Unity's Destroy takes effect at the end of the frame, so old rows are still children
			// while the new rows are created.
			foreach (Transform child in trsSkillListRoot)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		private void SetupAwakenList(Http.Party.SummonerAwakenInfoResponse awakenInfo)
		{
			var awakenInfoList = awakenInfo.awaken_list;

			for (var idx = 0; idx < awakenInfoList.Length; ++idx)
			{
				// Each row receives the whole awaken list together with its own position in it.
				var itemAwaken = ItemAwakenView.Create(awakenInfoList, idx, trsAwakenListRoot);
				itemAwaken.onGoQuest = (Http.Summoner.SCSummonerAwakenInfo awakenParam) =>
				{
					if(onGoQuest != null)
                    {
						// currentSummnerIdx is read at tap time, giving the index of the summoner
						// shown at that moment.
						onGoQuest(awakenParam, currentSummnerIdx);
					}
				};
				itemAwaken.onGoSociety = (Http.Summoner.SCSummonerAwakenInfo awakenParam) =>
				{
					if (onGoSociety != null)
					{
						onGoSociety(awakenParam, currentSummnerIdx);
					}
				};
			}
		}

		private void ClearAwakenList()
		{
			foreach (Transform child in trsAwakenListRoot)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		private void Init()
		{
			mode_ = Mode.create<State>(this);
		}

		private void Init_Init()
		{
		}

		#region TabSkill

		/// <summary>
		/// Clearing a pending out trigger and the receiver's handler stops an out animation started
		/// earlier from hiding the panel that was just opened.
		/// </summary>
		private void OnChangeTabSkill()
		{
			skill_root.gameObject.SetActive(true);
			skill_anim_root.ResetTrigger("out");
			skill_anim_root.SetTrigger("entry");
			skill_anim_Receiver.onEvent = null;
			mode_.set(State.TabSkill);
		}

		private void TabSkill_Init()
		{
		}

		private void TabSkill_Term()
		{
			// Only a visible panel plays its out animation; the next event from that animation
			// then deactivates the root.
			if (skill_root.activeInHierarchy)
			{
				skill_anim_root.ResetTrigger("entry");
				skill_anim_root.SetTrigger("out");
				skill_anim_Receiver.onEvent = (int d) =>
				{
					skill_root.SetActive(false);
					return;
				};
			}
		}
		#endregion

		#region TabAwaken

		private void OnChangeTabAwaken(Http.Summoner.SCSummoner summoner)
		{
			awaken_root.gameObject.SetActive(true);
			awaken_anim_root.ResetTrigger("out");
			awaken_anim_root.SetTrigger("entry");
			awaken_anim_Receiver.onEvent = null;

			if(null != awaken_anim_desc_root)
            {
				awaken_anim_desc_root.ResetTrigger("out");
				// The awaken description animator plays entry for awakened summoners and disable
				// otherwise.
				awaken_anim_desc_root.SetTrigger(summoner.is_awaken ? "entry" : "disable");
			}
			mode_.set(State.TabAwaken);
		}

		private void TabAwaken_Init()
		{
		}

		private void TabAwaken_Term()
		{
			if (awaken_root.activeInHierarchy)
			{
				awaken_anim_root.ResetTrigger("entry");
				awaken_anim_root.SetTrigger("out");
				awaken_anim_Receiver.onEvent = (int d) =>
				{
					awaken_root.SetActive(false);
					return;
				};
			}
		}

		#endregion

		#region TabDesc
		private void OnChangeTabDesc()
		{
			desc_root.gameObject.SetActive(true);
			desc_anim_root.ResetTrigger("out");
			desc_anim_root.SetTrigger("entry");
			desc_anim_Receiver.onEvent = null;
			mode_.set(State.TabDesc);
		}

		private void TabDesc_Init()
		{

		}

		private void TabDesc_Term()
		{
			// Uses the same exit sequence as the skill panel.
			if (desc_root.activeInHierarchy)
			{
				desc_anim_root.ResetTrigger("entry");
				desc_anim_root.SetTrigger("out");
				desc_anim_Receiver.onEvent = (int d) =>
				{
					desc_root.SetActive(false);
					return;
				};
			}
		}
		#endregion

		/// <summary>
		/// Shows the learn-skill overlay with a row for the learned skill and lets the animation
		/// decide when it finishes: event 0 activates the next button so a tap ends the effect
		/// early, and event 1 ends it when the animation completes.
		/// </summary>
		public void LearnSkillEffect(Http.SummonerSkill.SCSummonerSkillLineup skill, System.Action onFinish)
		{
			trsLearnSkillEffect.gameObject.SetActive(true);
			foreach (Transform child in trsLearnSkillEffectSkillRoot)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
			// The created skill item is not removed by LearnSkillEffectEnd; the next call clears it.
			ItemSpView.Create(skill, trsLearnSkillEffectSkillRoot, false, true);
			learnSkillEffectAnimEvent.onEvent = (int id) =>
			{
				if (id == LEARN_SKILL_EFFECT_ANIM_TAP_ENABLE)
				{
					learnSkillNextButton.gameObject.SetActive(true);
					// Listeners are replaced so that an onFinish from an earlier effect is not
					// called.
					learnSkillNextButton.onClick.RemoveAllListeners();
					learnSkillNextButton.onClick.AddListener(() =>
					{
						LearnSkillEffectEnd(onFinish);
					});
				}
				else if (id == LEARN_SKILL_EFFECT_ANIM_END)
				{
					LearnSkillEffectEnd(onFinish);
				}
			};
			learnSkillEffectAnim.SetTrigger("entry");
		}

		/// <summary>
		/// Both finish paths arrive here. Nulling the event handler means that once a tap has ended
		/// the effect, the later end event no longer calls onFinish a second time.
		/// </summary>
		public void LearnSkillEffectEnd(System.Action onFinish)
		{
			trsLearnSkillEffect.gameObject.SetActive(false);
			learnSkillNextButton.gameObject.SetActive(false);
			learnSkillNextButton.onClick.RemoveAllListeners();
			learnSkillEffectAnimEvent.onEvent = null;
			if (onFinish != null)
			{
				onFinish();
			}
		}

		/// <summary>
		/// Works on the first skill row, so the Skill tab must already be built from a non-empty
		/// lineup.
		/// </summary>
		public ItemSpView TutorialSet(bool isSet)
		{
			itemSpViewList[0].TutorialSet(isSet);
			return itemSpViewList[0];
		}

		public void EnableButtonShift()
        {
			btnShift.Enable();
		}

		public void DisableButtonShift()
		{
			btnShift.Disable();
		}

		/// <summary>
		/// Does nothing until SetupTab has created the tab strip.
		/// </summary>
		public void EnableTab(bool enable)
		{
			if (tab != null)
			{
				if (enable)
				{
					tab.EnableAll();
				}
				else
				{
					tab.DisableAll();
				}
			}
		}

		public void SetVisibleButton(bool visible)
		{
			foreach(var item in itemSpViewList)
			{
				item.SetVisibleButton(visible);
			}
		}

		/// <summary>
		/// Advances the tab Mode every frame; mode_ is created in Setup, which Create runs
		/// immediately.
		/// </summary>
		private void Update()
		{
			mode_.proc();
		}

		private void OnDestroy()
		{
			// A non-null proxy means a model load is still pending; detaching onLoaded keeps that
			// load from touching this destroyed view.
			if (proxy != null) {
				proxy.onLoaded = null;
				proxy = null;
			}
		}
	}
}
