/*
 * Drives the post-battle result screen as a sequence of pages: summoner and player experience
 * gauges, then devil experience, then dropped items. Create, or Start when the scene runs alone,
 * builds the view, and Setup fills every widget from an InitParam, which FromServerData assembles
 * from the server reward, the battle model and the user record. Next picks a page, fires its
 * animator trigger and sets a State; Update then steps the mode object each frame, and the
 * result_* methods named after the states advance GaugeProc structs, play sounds and raise the
 * public callbacks. CanCancel and GetNextMode report whether the current page may be left and
 * which page follows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Http.Result;
using Peltevex.Http.Summoner;
using Peltevex.Http.User;
using Peltevex.Http.Item;
using Peltevex.Http.Battle;
using SCDevil = Peltevex.Http.Devil.SCDevil;
using Peltevex.Http.Prize;
using Peltevex.Game.UserInfo;


namespace Peltevex.Scenes.Result
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Page indices double as Triggers ordinals in Next: 1, 2 and 3 map to a_entry, b_entry and
		/// c_entry, so these values must stay aligned with that enum. PAGE_END marks that no page
		/// follows.
		/// </summary>
		public const int PAGE_NONE				= 0;
		public const int PAGE_SUMMONER_EXP		= 1;
		public const int PAGE_DEVIL_EXP			= 2;
		public const int PAGE_GET_ITEM			= 3;
		public const int PAGE_END				= -1;

		/// <summary>
		/// Every one of these Actions is raised only when non-null, and this class never assigns
		/// them, so the subscriber decides how buttons, level-ups and item taps are handled.
		/// </summary>
		public System.Action onClickNext;
		public System.Action onBtnNextPressEvent;
		public System.Action onClickAgain;
		public System.Action<int> onClickFriendOffer;
		public System.Action<SCResultUser> onAssistDevil;
		public System.Action<int> onPlayerLevelup;
		public System.Action<SCPrize> onClickDropItem;
		public System.Action<SCPrize> onLongPressDropItem;
		public System.Action onSummonerExpActiveCallback;

		/// <summary>
		/// Layer 0 state names, prefixed by GetAnimePrefix, are polled to tell when an entry
		/// animation has reached its stay state.
		/// </summary>
		[SerializeField] protected Animator									anim;
		[SerializeField] private Button 									btnNext;
		[SerializeField] private BtnNextEvent								btnNextEvent;
		[SerializeField] private GameObject									goIgtForcus;
		[SerializeField] private Button										btnAgain;

		/// <summary>
		/// Per-summoner widgets indexed by summoner slot; SetupSummoner and result_a_stay_Proc
		/// write entry i of each, so each array needs an entry for every summoner shown.
		/// </summary>
		[SerializeField] private RawImage[]									summonerImg		= null;
		[SerializeField] private Text[]										summonerName	= null;
		[SerializeField] private GameObject[]								summonerAwaken	= null;
		[SerializeField] private Text[]										levelNum		= null;
		[SerializeField] private Text[]										expPlusNum		= null;
		[SerializeField] private Text[]										expNextNum		= null;
		[SerializeField] private Image[]									expGauge		= null;
		[SerializeField] private Image[]									plusGauge		= null;

		[SerializeField] private TextWithRawImage							moneyNum		= null;

		[SerializeField] private Text										devilExpNum		= null;

		[SerializeField] private Text										userExpNum		= null;
		[SerializeField] private Text										userExpNextNum	= null;
		[SerializeField] private Transform									userPlayerExp	= null;

		[SerializeField] private Text										areaName		= null;
		[SerializeField] private Text										areaNum			= null;

		/// <summary>
		/// Devil slot anchors: the 4_ arrays serve the four-slot layout and the 5_ arrays the
		/// five-slot layout, with _1 for the first summoner and _2 for any other; GetDevilRoot
		/// chooses among them.
		/// </summary>
		[SerializeField] private Transform[]								summonerRoot	= null;
		[SerializeField] private Transform[]								devilRoot4_1	= null;
		[SerializeField] private Transform[]								devilRoot4_2	= null;
		[SerializeField] private Transform[]								devilRoot5_1	= null;
		[SerializeField] private Transform[]								devilRoot5_2	= null;
		[SerializeField] private Transform									itemPageRoot	= null;

		[SerializeField] private GameObject[]								smn_2nd			= null;
		/// <summary>
		/// Indexed [summoner, slot] like InitParam.devil; holds null for empty slots and for slots
		/// whose layout has no anchor.
		/// </summary>
		private DevilView[,]												devilView		= null;
		private	Page.PageViewBase									itemPageView	= null;
		private LevelUpView[]												levelUpView		= null;

		[SerializeField] private TextWithRawImage							txtAgainAp		= null;

		[SerializeField] private Transform									secretDungeonRoot	= null;

		[SerializeField] private Transform									trsBonusExpRoot		= null;
		[SerializeField] private Transform									trsBonusGoldRoot	= null;
		[SerializeField] private Transform									trsBonusPlayerExpRoot	= null;
		/// <summary>
		/// Kept so Next can reverse the exp bonus balloon on the devil page; the gold and
		/// player-exp balloons are not kept, and their roots are hidden instead.
		/// </summary>
		private BonusBalloonView											bonusBalloonViewExp	= null;

		/// <summary>
		/// Sound handles from Sys.Sound.SE.Player.Play; -1 means no gauge loop is playing, which
		/// the Term methods check before stopping. gaugeDevilStart keeps the devil loop from
		/// starting twice in one entry.
		/// </summary>
		private int															gaugePlayerIndex	= -1;
		private int															gaugeDevilIndex		= -1;
		private bool														gaugeDevilStart		= false;
		/// <summary>
		/// GaugeProc is a struct, so these are advanced through the array element or the field
		/// itself; a copy in a local would advance only the copy.
		/// </summary>
		private GaugeProc[]													smnGaugeProc;
		private GaugeProc													userExpGaugeProc;

		private Game.PlayerInfo.ExpView										playerExpView;

		private InitParam													param_;
		protected Model														model_;
		/// <summary>
		/// Set once onPlayerLevelup has fired; it keeps that callback from repeating, and until it
		/// is set CanCancel blocks leaving the summoner page after a player level-up.
		/// </summary>
		private bool														isCallDialogPlayerLevelup = false;

		/// <summary>
		/// Most values have matching result_&lt;name&gt;_Init and _Proc methods below, and a_stay
		/// and b_entry also have _Term; mode.set switches between them.
		/// </summary>
		protected enum State
		{
			//操作受付待ち
		  	result_wait		   =  0

			//キャラクター経験値反映
			, result_a_entry

			//キャラクター経験値反映中
			, result_a_stay

			//召喚数反映
			, result_b_entry

			//召喚数反映中
			, result_b_stay

			//アイテム受け取り前
			, result_c_entry

			//アイテム受け取り受付
			, result_c_stay

			//アイテム受け取り受付中
			, result_d_entry

			//アイテム受け取り中
			, result_d_stay

			//結果終了
			, result_out
		}

		/// <summary>
		/// Member names are sent to the animator as trigger names through ToString in Next, so
		/// renaming one changes the trigger fired.
		/// </summary>
		private enum Triggers
		{
			result_wait = 0
			, a_entry
			, b_entry
			, c_entry
			, d_entry
			, result_out
		}

		/// <summary>
		/// Current page, one of the PAGE_ constants; Next, CanCancel and GetNextMode branch on it.
		/// </summary>
		protected int											 				index;
		protected TALVORA.Common.Mode												mode;

		/// <summary>
		/// Devil slots per summoner: four by default, five when InitParam.IsPark is true.
		/// </summary>
		const int DEVIL_NUM_MAX_DEFAULT = 4;
		const int DEVIL_NUM_MAX_PARK = 5;

		public View ()
		{

		}

		// Use this for initialization
		protected void Awake()
		{
			// Listeners are added here; OnDestroy removes only the OnClickNext one.
			btnNext.onClick.AddListener(OnClickNext);
			// Long press with repeat goes through OnBtnNextPressEvent, which filters by animator
			// state.
			if(btnNextEvent)
				btnNextEvent.on_long_press_and_repeat = OnBtnNextPressEvent;

			if(btnAgain)
			{
				btnAgain.onClick.AddListener(OnClickAgain);
			}
		}

		// Use this for initialization
		protected void Start ()
		{
			// When the active scene is _result_ui, the view sets itself up from an InitParam with
			// no server data, which means one summoner and four slots.
			if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_result_ui" )
			{
				InitParam param = new InitParam(null, null, null, 0);

				Setup(param, model_);
				// This listener runs alongside OnClickNext and opens the summoner page, since
				// Next(0) means page 1.
				btnNext.onClick.AddListener(() =>
					{
						Next(0);
					});
			}
		}

		// Update is called once per frame
		protected void Update ()
		{
			// Steps the state machine created in Init; mode stays null until Setup has run.
			mode.proc();
		}

		protected void OnDestroy()
		{
			btnNext.onClick.RemoveListener(OnClickNext);
		}
		void OnClickNext()
		{
			if(onClickNext != null)
				onClickNext();
		}

		void OnClickNextWall()
		{
			OnClickNext();
		}

		void OnClickAgain()
		{
			if(onClickAgain != null)
				onClickAgain();
		}

		protected virtual string GetAnimePrefix()
		{
			return "result_";
		}

		/// <summary>
		/// Repeating presses are forwarded only while layer 0 sits in one of the four stay states,
		/// so none are forwarded during entry animations.
		/// </summary>
		void OnBtnNextPressEvent()
		{
			var current = anim.GetCurrentAnimatorStateInfo(0);
			bool is_ok = false;
			if(current.shortNameHash.Equals( Animator.StringToHash(GetAnimePrefix() + "a_stay")))
			{
				is_ok = true;
			}
			if(current.shortNameHash.Equals( Animator.StringToHash(GetAnimePrefix() + "b_stay")))
			{
				is_ok = true;
			}
			if(current.shortNameHash.Equals( Animator.StringToHash(GetAnimePrefix() + "c_stay")))
			{
				is_ok = true;
			}
			if(current.shortNameHash.Equals( Animator.StringToHash(GetAnimePrefix() + "d_stay")))
			{
				is_ok = true;
			}
			if(is_ok && onBtnNextPressEvent != null)
			{
				onBtnNextPressEvent();
			}
		}

		/// <summary>
		/// Builds the background prefab first and then the result prefab, both on the UI layer, and
		/// returns the view already filled by Setup.
		/// </summary>
		public static View Create( InitParam param, Model model )
		{
			//背景生成
			Sys.UI.Manager.Create("Prefabs/BG/Result/bg_result"
				, null
				, "result"
				, null
				, TALVORA.uGUI.Layer.UI
				, false
				);

			View view = Sys.UI.Manager.Create<View>
				( "Prefabs/Result/result"
				, null
				, "result"
				, null
				, TALVORA.uGUI.Layer.UI
				, false
				);
			view.Setup(param, model);

			return view;
		}

		protected void Setup( InitParam param, Model model )
		{
			param_ = param;
			model_ = model;

			// Init must come first: it creates mode, which Update steps, and puts it in
			// result_wait.
			Init();

			gameObject.SetActive(true);

			// Summoner gauges are built first; the user gauge follows the same GaugeProc rules,
			// with the account's max level as the cap.
			SetupSummoner( param );

			int user_exp_old	= param.userExpNow;
			int user_exp_new	= param.userExpNew;
			int user_exp_max	= Common.Context.GetUserMaxLevel();
			int user_level		= param.userLevelNum;

			// Example: old 300, new 700 and next {0, 1000} give DiffValue 400 and Next 700 at the
			// start.
			userExpGaugeProc.Setup(user_level, user_exp_old, user_exp_new, param.userExpNext, user_exp_max);
			userExpNum.text		= GetNumText(userExpGaugeProc.DiffValue);
			userExpNextNum.text	= userExpGaugeProc.Next.ToString();
			playerExpView = Game.PlayerInfo.ExpView.Create(userExpGaugeProc.Level, userPlayerExp, userExpGaugeProc.CurrAmount());

			//---ボーナス吹き出し
			if(param.bonus_exp != 0)
			{
				// A zero bonus creates no balloon; only the exp balloon is kept, for Next to
				// reverse later.
				string[] messages = new string[2] { TALVORA.Text.Manager.GetText("battle_result_exp_bonus_title01")
													, TALVORA.Text.Manager.GetText("battle_result_exp_bonus_title02") };
				bonusBalloonViewExp = BonusBalloonView.Create(param.bonus_exp, messages, false, trsBonusExpRoot);
			}

			if(param.bonus_gold != 0)
			{
				BonusBalloonView.Create(param.bonus_gold, false, trsBonusGoldRoot);
			}
			if(param.bonus_player_exp != 0)
			{
				string[] messages = new string[2] { TALVORA.Text.Manager.GetText("battle_result_exp_bonus_title11")
													, TALVORA.Text.Manager.GetText("battle_result_exp_bonus_title12") };
				BonusBalloonView.Create(param.bonus_player_exp, messages, false, trsBonusPlayerExpRoot);
			}
			//---

			devilView = new DevilView[param.summonerNum,param.devilNumMax];

			// Slots with ID 0 are empty and stay null in devilView; a slot with no anchor in the
			// current layout is skipped the same way, so later loops must null-check every entry.
			for( int i = 0; i < param.summonerNum; i++ )
			{
				for( int j = 0; j < param.devilNumMax; j++ )
				{
					if( 0 != param.devil[i,j].ID )
					{
						Transform parent = GetDevilRoot(i,j);
						if(parent == null)
							continue;

						devilView[i,j] = DevilView.Create(param.devil[i,j], parent);
					}
				}
			}
			// param.reward must be non-null here.
			devilExpNum.text = param.reward.dbl_exp_plus.ToString();

			// The item page kind is chosen in this order: secret dungeon, gate keeper, PvP with
			// PvP data, then the normal page. Only the PvP page can toggle the next button, and
			// only the normal page forwards friend offers and assist devils.
			if(param.IsSecretDungeon())
			{
				//秘密ダンジョンはおみくじ特殊処理
				itemPageView = ItemPageSecretDungeonView.Create
						( param.item
						, param.reward != null? param.reward.item_tag : null
						, model_
						, new ItemPageSecretDungeonView.InitParam(){ defeated_num = param.sdDefeatedNum, devil_id = param.sdDevilID }
						, itemPageRoot
						);
			}
			else if(param.IsGateKeeper())
			{
				//門番専用の特殊演出処理
				itemPageView = ItemPageGateKeeperView.Create
						( param.item
						, param.reward != null? param.reward.item_tag : null
						, model_
						, new ItemPageGateKeeperView.InitParam(){ battleModel = param.battleModel, devil_id = param.sdDevilID }
						, itemPageRoot
						);
			}
			else if(param.IsPvp() && param.pvp != null)
			{
				itemPageView = Page.PagePvpView.Create
					( param.battleModel
					, param.reward
					, param.pvp
					, itemPageRoot
					, String.Empty
					);
				(itemPageView as Page.PagePvpView).onEnableNextButton = (eneble) =>
				{
					btnNext.gameObject.SetActive(eneble);
				};
			}
			else
			{
				//通常演出処理
				itemPageView = Page.PageNormalView.Create
					( param.reward
					, model_
					, itemPageRoot
					, String.Empty
					);
				(itemPageView as Page.PageNormalView).onClickFriendOffer = (int user_id) =>
				{
					if(onClickFriendOffer != null)
					{
						onClickFriendOffer(user_id);
					}
				};
				(itemPageView as Page.PageNormalView).onClickDevil =
				(itemPageView as Page.PageNormalView).onLongPressDevil = (SCResultUser _assist) =>
				{
					if(onAssistDevil != null)
					{
						onAssistDevil(_assist);
					}
				};
			}
			// Drop item taps and long presses are forwarded the same way for every page kind.
			if(itemPageView != null)
			{
				itemPageView.onLongPressDropItem = (prize) =>
				{
					if(onLongPressDropItem != null)
					{
						onLongPressDropItem(prize);
					}
				};
				itemPageView.onClickDropItem = (prize) =>
				{
					if(onClickDropItem != null)
					{
						onClickDropItem(prize);
					}
				};
			}

			// Gold uses the icon-number text format, with the gold icon key and the amount as
			// arguments.
			TextManager.SetTextRaw(moneyNum, TALVORA.Text.Manager.GetText("game_icon_num", new object[] { "item_ic_gold", param.getMoney.ToString() } ));

			areaName.text = param.areaName;
			areaNum.text = string.Empty;
			// A floor label appears only for floor numbers above zero; otherwise the text stays
			// empty.
			if(param.areaNum > 0)
			{
				areaNum.text = TALVORA.Text.Manager.GetText("battle_result_floor", new string[] { param.areaNum.ToString() });
			}

			// The AP text on the again button is skipped in tutorial runs; it reads UseAp from the
			// battle model.
			if(txtAgainAp != null && !param.is_tutorial)
			{
				TextManager.SetText(txtAgainAp, "game_icon_num", new string[] { "item_ic_ap", param.battleModel.UseAp.ToString() } );
			}

			// Everything after the first page starts hidden; Next reveals the devils and the item
			// page when their page opens.
			VisibleAgainButton(false);

			SetActiveDevil(false);
			SetActiveItemPage(false);
		}

		/// <summary>
		/// Any devilNumMax other than four uses the five-slot anchors. Summoner 0 uses the _1 array
		/// and every other summoner the _2 array. Returns null when the array is unset or
		/// devilIndex is past its end, such as slot 4 in a four-entry array.
		/// </summary>
		protected Transform GetDevilRoot( int summonIndex, int devilIndex )
		{
			Transform[] roots;
			if(param_.devilNumMax == DEVIL_NUM_MAX_DEFAULT)
			{
				roots = (summonIndex == 0) ? devilRoot4_1 : devilRoot4_2;
			}
			else
			{
				roots = (summonIndex == 0) ? devilRoot5_1 : devilRoot5_2;
			}

			if(roots == null || devilIndex >= roots.Length)
			{
				return null;
			}
			return roots[devilIndex];
		}

		/// <summary>
		/// Hides what the current page showed, moves to nextIndex (0 means the summoner page), then
		/// fires the page's animator trigger and State. For PAGE_END, or any value outside 1 to 3,
		/// no case matches, so only the hide step and the index change take effect.
		/// </summary>
		public virtual void Next(int nextIndex=0)
		{
			switch(index)
			{
			case PAGE_SUMMONER_EXP:
				//なにもしない
				break;

			case PAGE_DEVIL_EXP:
				SetActiveDevil(false);
				break;

			case PAGE_GET_ITEM:
				SetActiveItemPage(false);
				break;
			}

			this.index = (nextIndex==0)? 1 : nextIndex;

			// The trigger is the Triggers member for the new index; for example, 2 gives
			// "b_entry".
			string trigger = ((Triggers)index).ToString();
			switch( index )
			{
			case PAGE_SUMMONER_EXP:
				anim.SetTrigger( trigger );
				this.mode.set( State.result_a_entry );
				break;

			case PAGE_DEVIL_EXP:
				SetActiveDevil(true);
				anim.SetTrigger( trigger );
				this.mode.set( State.result_b_entry );

				// Each devil view starts its own entry; result_b_entry then polls the views for
				// gauge start, level-up and end.
				for( int i = 0; i < param_.summonerNum; i++ )
				{
					for( int j = 0; j < param_.devilNumMax; j++ )
					{
						if(devilView[i,j] != null)
							devilView[i,j].Entry();
					}
				}

				// Moving to the devil page reverses the exp bonus balloon and hides the gold and
				// player-exp balloon roots.
				if(param_.bonus_exp != 0 && bonusBalloonViewExp != null)
				{
					bonusBalloonViewExp.SetAnimReversal();
				}
				if(trsBonusGoldRoot != null)
				{
					trsBonusGoldRoot.gameObject.SetActive(false);
				}
				if(trsBonusPlayerExpRoot != null)
				{
					trsBonusPlayerExpRoot.gameObject.SetActive(false);
				}
				break;

			case PAGE_GET_ITEM:
				SetActiveItemPage(true);
				// Secret dungeon, gate keeper and PvP battles use the separate c1_entry trigger
				// instead of c_entry.
				if(param_.IsGateKeeper() || param_.IsSecretDungeon() || param_.IsPvp())
				{
					anim.SetTrigger( "c1_entry" );
				}
				else
				{
					anim.SetTrigger( trigger );
				}
				this.mode.set( State.result_c_entry );

				itemPageView.TransEntry();
				break;
			}
		}

		/// <summary>
		/// On the summoner page, leaving is blocked while a player level-up has not yet raised
		/// onPlayerLevelup and while any summoner or user gauge still runs. On the devil page it is
		/// blocked while any devil gauge runs. Other pages always allow it.
		/// </summary>
		public virtual bool CanCancel()
		{
			bool cancel = true;
			if (index == PAGE_SUMMONER_EXP)
			{
				if (!isCallDialogPlayerLevelup && userExpGaugeProc.IsLevelUp)
				{
					cancel = false;
				}
				else if (!IsUserExpGaugeEnd())
				{
					cancel = false;
				}
			}
			else if (index == PAGE_DEVIL_EXP)
			{
				if (!IsDevilExpGaugeEnd())
				{
					cancel = false;
				}
			}

			return cancel;
		}

		/// <summary>
		/// Pages 1 and 2 always follow. Page 3 follows only when the item page has items or the
		/// battle is a gate keeper or secret dungeon; otherwise the count moves on to 4. Any value
		/// that is not a valid page becomes PAGE_END. Example: index 2 in a normal battle with no
		/// items gives 3, then 4, then PAGE_END.
		/// </summary>
		public virtual int GetNextMode()
		{
			int nextMode = index + 1;
			bool hit = false;
			if(!hit && nextMode == PAGE_SUMMONER_EXP)
			{
				hit = true;
			}
			if(!hit && nextMode == PAGE_DEVIL_EXP)
			{
				hit = true;
			}
			if(!hit && nextMode == PAGE_GET_ITEM)
			{
				if(itemPageView.IsItem() || param_.IsGateKeeper() || param_.IsSecretDungeon())
				{
					hit = true;
				}
				else
				{
					nextMode += 1;
				}
			}
			if(!hit)
			{
				nextMode = PAGE_END;
			}
			return nextMode;
		}


		protected void Init()
		{
			// Creates the state machine with this view as owner; calling Init again replaces the
			// previous machine.
			mode = TALVORA.Common.Mode.create<State>(this);
			mode.set(State.result_wait);
		}

		/// <summary>
		/// Both fall back to an empty string when the text lookup yields null, so labels never
		/// receive null.
		/// </summary>
		private string GetPlusText( int value )
		{
			return TALVORA.Text.Manager.GetText("battle_result_plus_txt", new object[] { value }) ?? String.Empty;
		}
		private string GetNumText( int value )
		{
			return TALVORA.Text.Manager.GetText("battle_result_num_txt", new object[] { value }) ?? String.Empty;
		}

		protected void SetupSummoner( InitParam param )
		{
			smnGaugeProc = new GaugeProc[ param.summonerNum ];
			for( int i = 0; i < param.summonerNum; i++ )
			{
				// Slots past the summonerImg array are skipped entirely and keep a default
				// GaugeProc.
				if( summonerImg.Length <= i )
				{
					continue;
				}

				// Portrait and name are set only when the summoner is found in the context data.
				var smn = Common.Context.FindSummoner( param.summoner[ i ].ID );
				if( smn != null )
				{
					string	filename = Common.Static.GetImageFilePath( Common.Static.Icon.SummonerTall, smn.img );
					Common.UI.ImageLoader.Request( summonerImg[ i ], filename, null );
					summonerName[ i ].text = param.summoner[ i ].name;
				}

				if(summonerAwaken != null && i < summonerAwaken.Length && summonerAwaken[i] != null)
				{
					summonerAwaken[i].gameObject.SetActive(param.summoner[i].is_awaken);
				}

				int smn_exp_old		= param.summoner[ i ].expNow;
				// The target is old exp plus expPlus, not expNew. Without level-up data, MakeData
				// has capped expPlus at the level threshold, so the bar stops at the boundary.
				int smn_exp_new		= smn_exp_old + param.summoner[ i ].expPlus;
				// The level cap depends on whether the summoner is awakened.
				int smn_exp_max		= Common.Context.GetSummonerMaxLevel(param.summoner[i].ID, param.summoner[i].is_awaken);

				smnGaugeProc[ i ].Setup(param.summoner[ i ].level, smn_exp_old, smn_exp_new, param.summoner[ i ].expNext, smn_exp_max);
				levelNum[ i ].text		= smnGaugeProc[i].Level.ToString();
				expPlusNum[ i ].text	= GetPlusText(smnGaugeProc[i].DiffValue);
				expNextNum[ i ].text	= smnGaugeProc[i].Next.ToString();

				expGauge[ i ].fillAmount	= smnGaugeProc[ i ].CurrAmount();
				plusGauge[ i ].fillAmount	= smnGaugeProc[ i ].UpAmount();
			}

			// Sized for two summoners regardless of summonerNum.
			levelUpView = new LevelUpView[ 2 ];

			// A single summoner hides every second-summoner object.
			if( param.summonerNum == 1 )
			{
				for( int i = 0; i < smn_2nd.Length; i++ )
				{
					if( smn_2nd[ i ] != null )
					{
						smn_2nd[ i ].SetActive( false );
					}
				}
			}
		}

		/// <summary>
		/// Toggles anchors rather than views, so anchors of empty slots change state as well.
		/// </summary>
		private void SetActiveDevil(bool isActive)
		{
			for( int i = 0; i < param_.summonerNum; i++ )
			{
				for( int j = 0; j < param_.devilNumMax; j++ )
				{
					Transform parent = GetDevilRoot(i,j);

					if( parent != null )
					{
						parent.gameObject.SetActive(isActive);
					}
				}
			}
		}

		private void SetActiveItemPage(bool isActive)
		{
			if(itemPageView != null)
			{
				itemPageView.SetActive(isActive);
			}
		}

		public void SetFriendOfferDone( int userID )
		{
			// The as-cast result is tested as a condition, so only the normal page kind is told
			// the offer was sent.
			if(itemPageView as Page.PageNormalView)
			{
				(itemPageView as Page.PageNormalView).SetFriendOfferDone(userID);
			}
		}

		public void VisibleAgainButton(bool visible)
		{
			if(btnAgain != null)
			{
				btnAgain.gameObject.SetActive(visible);
			}
		}

		public Transform GetSecretDungeonRoot()
		{
			return this.secretDungeonRoot;
		}

		public void TutorialMode()
		{
			// btnAgain must be assigned before this call.
			btnAgain.gameObject.SetActive(false);
		}
		/// <summary>
		/// Tags the first Magatama prize with the first target tag and returns whether one was
		/// found; it never clears the tag.
		/// </summary>
		public bool TutorialMagatamaSet()
		{
			if(param_.item != null)
			{
				for(int i = 0; i < param_.item.Length; i++)
				{
					//勾玉
					if(param_.item[i].type == (int)Peltevex.Http.Prize.Type.Magatama)
					{
						itemPageView.SetTag(i, "tutorial_tgt_node_0");
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Finds the first devil, in summoner then slot order, that is at its rarity's max level
		/// and has a view. It tags that devil, or resets it to Untagged, and returns true; returns
		/// false when none qualifies.
		/// </summary>
		public bool TutorialDevilSet(bool isSet)
		{
			if(param_.devil != null)
			{
				for( int i = 0; i < param_.summonerNum; i++ )
				{
					for( int j = 0; j < param_.devilNumMax; j++ )
					{
						var data = param_.devil[i,j];
						if(data.ID != 0)
						{
							int maxLevel = Peltevex.Common.Context.GetDevilMaxLevel(data.rarity);
							var view = devilView[i,j];
							if(data.level == maxLevel && view != null)
							{
								view.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Each listed drama code tags a fixed set of widgets with numbered target tags, or resets
		/// them to Untagged when isSet is false; other codes change nothing.
		/// </summary>
		public void TutorialFirstPrizeSet(string drama, bool isSet)
		{
			switch(drama)
			{
			case "001":
				moneyNum.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
				goIgtForcus.tag = (isSet) ? "tutorial_tgt_node_1" : "Untagged";
				break;
			case "002":
				goIgtForcus.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
				break;
			case "004":
				itemPageView.SetTag(0, (isSet) ? "tutorial_tgt_node_0" : "Untagged");
				goIgtForcus.tag = (isSet) ? "tutorial_tgt_node_2" : "Untagged";
				break;
			}
		}
		/// <summary>
		/// Tags the first Item-type prize whose id is 200; unlike the other setters it has no way
		/// to clear the tag.
		/// </summary>
		public void TutorialMagneSet()
		{
			if(param_.item != null)
			{
				for(int i = 0; i < param_.item.Length; i++)
				{
					if(param_.item[i].type == (int)Peltevex.Http.Prize.Type.Item
						&& param_.item[i].id == 200)
					{
						itemPageView.SetTag(i, "tutorial_tgt_node_0");
						return;
					}
				}
			}
		}
		public void TutorialFriendOfferSet(bool isSet)
		{
			// Delegated only when the item page is the normal kind.
			var npv = itemPageView as Page.PageNormalView;
			if(npv != null)
			{
				npv.TutorialFriendOfferSet(isSet);
			}
		}
		/// <summary>
		/// Tags the first Item-type prize whose master item has the Awake_Item effect. Each Item
		/// prize is looked up in the context, so each such id must exist there.
		/// </summary>
		public void TutorialAwakenItemSet(bool isSet)
		{
			if(param_.item != null)
			{
				for(int i = 0; i < param_.item.Length; i++)
				{
					if(param_.item[i].type == (int)Peltevex.Http.Prize.Type.Item)
					{
						var item = Peltevex.Common.Context.FindItem(param_.item[i].id);
						if((int)Peltevex.Http.Item.ItemEffectType.Awake_Item == item.effect_type)
						{
							itemPageView.SetTag(i, (isSet) ? "tutorial_tgt_node_0" : "Untagged");
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds everything the result screen shows, gathered once before Setup.
		/// </summary>
		public class InitParam
		{
			public bool								is_tutorial;

			public SCReward							reward;

			public int 								bonus_exp;
			public int 								bonus_gold;
			public int 								bonus_player_exp;

			public SCPvp							pvp;

			/// <summary>
			/// summonerNum can be smaller than summoner.Length: FromServerData sizes summoner by
			/// model groups but fills only the first summonerNum entries.
			/// </summary>
			public int 								summonerNum;
			public SummonerInfo[]					summoner;

			public int 								devilNumMax;
			/// <summary>
			/// Sized [summonerNum, devilNumMax]; entries left at default have ID 0 and mark empty
			/// slots.
			/// </summary>
			public DevilInfo[,]						devil;

			public SCPrize[]						item;

			public int								getMoney;
			public int								currMoney;

			public int								userExpPlus;
			public int								userExpNow;
			public int								userExpNew;
			public int[]							userExpNext;
			public int								userLevelNum;

			public int								areaID;
			public string							areaName;
			public int								areaNum;

			public Game.UserInfo.View.InitParam[] 	assist;

			private bool							isSecretDungeon;
			/// <summary>
			/// Set from the first enemy group entry, only when the battle has enemies.
			/// </summary>
			public int								sdDevilID;
			public int								sdDefeatedNum;
			public Peltevex.Scenes.Battle.Model		battleModel;

			/// <summary>
			/// A null resultInfo leaves only the defaults of one summoner and four slots; every
			/// other field keeps its zero or null value, including reward.
			/// </summary>
			public InitParam( SCReward resultInfo, Battle.Model battleModel, SCUser user, int defeatedCount)
			{
				this.summonerNum	= 1;
				this.devilNumMax	= DEVIL_NUM_MAX_DEFAULT;
				if(resultInfo == null)
				{
					return;
				}
				FromServerData( resultInfo, battleModel, user, defeatedCount );
				this.reward			= resultInfo;
			}

			public void SetBonus(int bonus_exp, int bonus_gold, int bonus_player_exp)
			{
				this.bonus_exp = bonus_exp;
				this.bonus_gold = bonus_gold;
				this.bonus_player_exp = bonus_player_exp;
			}

			public void SetPvp(SCPvp pvp)
			{
				this.pvp = pvp;
			}

			public struct SummonerInfo
			{
				public int		ID;

				public int		level;

				public int		expNow;
				public int		expNew;
				public int		expPlus;
				public int[]	expNext;

				public bool		is_awaken;

				public string	name;
			}

			/// <summary>
			/// Builds one summoner's gauge data, with server level-up data taking priority. Without
			/// it, the gain is capped at the end of the current level. Example: exp 120, now_lv_exp
			/// 100 and next_lv_exp 50 give expNext {100, 150}; a gain of 40 would reach 160, so
			/// expPlus becomes 30 while expNew stays 160.
			/// </summary>
			private SummonerInfo MakeData( SCSummoner pre, SCLevelUp lvup, SCSummoner next, int exp_plus )
			{
				SummonerInfo dat	= new SummonerInfo();
				dat.ID				= pre.id;
				dat.is_awaken		= pre.is_awaken;
				dat.level			= pre.level;
				dat.expPlus			= exp_plus;

				if(lvup != null)
				{
					dat.expNow	= lvup.exp_pre;
					dat.expNew	= lvup.exp_new;
					dat.expNext	= lvup.exp_next;
				}
				else
				{
					dat.expNow	= pre.exp;
					dat.expNew	= pre.exp + exp_plus;
					dat.expNext = new int[2]{pre.now_lv_exp, pre.now_lv_exp + pre.next_lv_exp};
					
					// A zero next_lv_exp is treated as max level: no gain and a zero-width table.
					if(pre.next_lv_exp == 0)
					{
						//すでに最大レベル
						dat.expNow = pre.exp;
						dat.expNew = pre.exp;
						dat.expNext[0] = pre.exp;
						dat.expNext[1] = pre.exp;
						dat.expPlus = 0;
					}
					else
					{
						if(dat.expNext[1] <= pre.exp + exp_plus)
						{
							dat.expPlus = dat.expNext[1] - pre.exp;
						}
					}
				}

				// name stays null when the summoner is not in the context.
				var summoner = Common.Context.FindSummoner(dat.ID);
				if(summoner != null)
				{
					string name = TALVORA.Text.Manager.Process(summoner.HN);
					dat.name = name;
				}

				return dat;
			}

			public struct DevilInfo
			{
				public int		ID;
				public long		uniq;

				public int		level;
				public int		rarity;
				public bool		is_awaken;

				public int		expNow;
				public int		expNew;
				public int		expPlus;
				public int[]	expNext;

				public int[]	param_pre;
				public int[]	param_new;
				public int[]	param_plus;

				public int 	hp_pre;
				public int 	hp_new;
				public int 	hp_plus;

				public int 	mp_pre;
				public int 	mp_new;
				public int 	mp_plus;
			}

			/// <summary>
			/// Same shape as the summoner version, but the exp table comes from MakeDevilExpTable
			/// and the level cap from rarity. Below max level without level-up data, expPlus is
			/// capped at the next level's floor. Example: exp 900, floor 1000 and a gain of 300
			/// give expPlus 100.
			/// </summary>
			private DevilInfo MakeData( SCDevil pre, SCLevelUp lvup, SCDevil post, int exp_plus )
			{
				DevilInfo dat	= new DevilInfo();
				dat.ID			= pre.id;
				dat.uniq		= pre.uniq;
				dat.level		= pre.lv;
				dat.rarity		= pre.rarity;
				dat.is_awaken	= pre.is_awk;
				dat.expPlus		= exp_plus;
				int max_lv		= Common.Context.GetDevilMaxLevel(pre.rarity);

				if(lvup != null)
				{
					dat.expNow	= lvup.exp_pre;
					dat.expNew	= lvup.exp_new;
					dat.expNext	= Game.Result.Utility.MakeDevilExpTable(dat.expNow, dat.expNew, max_lv, true);
				}
				else
				{
					if(pre.lv < max_lv)
					{
						dat.expNow	= pre.exp;
						dat.expNew	= pre.exp + exp_plus;
						dat.expNext	= Game.Result.Utility.MakeDevilExpTable(dat.expNow, dat.expNew, max_lv, true);
						//次のレベルまでEXPが足りる場合、+expがオーバーしないように値を書きかえる
						int nextLevelExp = Common.Context.GetExpFloor(pre.lv+1);
						if(nextLevelExp <= pre.exp + exp_plus)
						{
							dat.expPlus = nextLevelExp - pre.exp;
						}
					}
					else
					{
						//最大レベル
						dat.expNow	= pre.exp;
						dat.expNew	= pre.exp;
						dat.expNext	= Game.Result.Utility.MakeDevilExpTable(pre.exp, pre.exp, max_lv, true);
						dat.expPlus = 0;
					}
				}

				// Stats run in the order str, mag, vit, agi, luk. With post data, each plus value
				// is post minus pre. Without it nothing changed, and param_new is the same array
				// as param_pre, not a copy.
				dat.param_pre	= new int[5];
				dat.param_plus	= new int[5];

				if(post != null)
				{
					dat.param_new	= new int[5];

					dat.param_pre[0] = pre.str;
					dat.param_pre[1] = pre.mag;
					dat.param_pre[2] = pre.vit;
					dat.param_pre[3] = pre.agi;
					dat.param_pre[4] = pre.luk;

					dat.param_new[0] = post.str;
					dat.param_new[1] = post.mag;
					dat.param_new[2] = post.vit;
					dat.param_new[3] = post.agi;
					dat.param_new[4] = post.luk;

					dat.param_plus[0] = post.str - pre.str;
					dat.param_plus[1] = post.mag - pre.mag;
					dat.param_plus[2] = post.vit - pre.vit;
					dat.param_plus[3] = post.agi - pre.agi;
					dat.param_plus[4] = post.luk - pre.luk;

					dat.hp_pre		= pre.hpmx;
					dat.hp_new		= post.hpmx;
					dat.hp_plus		= post.hpmx - pre.hpmx;

					dat.mp_pre		= pre.mpmx;
					dat.mp_new		= post.mpmx;
					dat.mp_plus		= post.mpmx - pre.mpmx;
				}
				else
				{
					dat.param_pre[0] = pre.str;
					dat.param_pre[1] = pre.mag;
					dat.param_pre[2] = pre.vit;
					dat.param_pre[3] = pre.agi;
					dat.param_pre[4] = pre.luk;
					dat.param_new = dat.param_pre;

					dat.param_plus[0] = 0;
					dat.param_plus[1] = 0;
					dat.param_plus[2] = 0;
					dat.param_plus[3] = 0;
					dat.param_plus[4] = 0;

					dat.hp_pre = dat.hp_new	= pre.hpmx;
					dat.mp_pre = dat.mp_new	= pre.mpmx;

					dat.hp_plus	= 0;
					dat.mp_plus	= 0;
				}

				return dat;
			}

			/// <summary>
			/// Reads summoners and devils from the battle model's groups and matches server records
			/// by summoner id or devil uniq. Social, gate keeper and secret dungeon battles show
			/// one summoner; other battles show one per model group. Park battles widen each
			/// summoner to five devil slots.
			/// </summary>
			public void FromServerData( SCReward info, Battle.Model battleModel, SCUser usr, int defeatedCount )
			{
				this.battleModel	= battleModel;
				var modelGroupLen = battleModel.getModelGroupNum();
				this.devilNumMax		= DEVIL_NUM_MAX_DEFAULT;
				// battleModel and isSecretDungeon must be assigned before the Is* checks below,
				// which read them.
				this.isSecretDungeon	= (bool)battleModel.IsSecretDungeon;
				this.sdDefeatedNum		= defeatedCount;
				if(battleModel.EnemyGroup.Length > 0)
				{
					this.sdDevilID = battleModel.EnemyGroup[0].ID;
				}
				//召喚人数
				Battle.ModelGroup[] model_group	= new Battle.ModelGroup[modelGroupLen];
				for (int groupIndex = 0; groupIndex < model_group.Length; groupIndex++) 
				{
					model_group[groupIndex] = battleModel.getModelGroup(groupIndex);
				}
				//ソーシャルダンジョンか門番(秘密ダンジョン)の場合、召喚者人数は1人
				if(IsDungeonSocial() || IsGateKeeper() || IsSecretDungeon())
				{
					this.summonerNum = 1;
				}
				else
				{
					this.summonerNum = modelGroupLen;
				}

				if(IsPark())
				{
					this.devilNumMax = DEVIL_NUM_MAX_PARK;
				}

				//召喚者一人ひとりの情報生成
				this.summoner		= new SummonerInfo[modelGroupLen];
				// Level-up and after-battle records are matched by summoner id.
				for( int i = 0; i < summonerNum; i++ )
				{
					int smnID = model_group[i].Summoner.SCSummoner.id;
					this.summoner[i] = MakeData
						( model_group[i].Summoner.SCSummoner
						, Array.Find<SCLevelUp>(info.smn_lv, ( SCLevelUp T ) => { return T.id == smnID; } )
						, Array.Find<SCSummoner>(info.smn, ( SCSummoner T ) => { return T.id == smnID; } )
						, info.smn_exp_plus
						);
				}

				this.devil		= new DevilInfo[ this.summonerNum, this.devilNumMax ];
				for( int i = 0; i < this.summonerNum; i++ )
				{
					for( int j = 0; j < this.devilNumMax; j++ )
					{
						Battle.ModelDevil dvl = model_group[ i ].getUnitByIndex( j );
						// Helper units and empty slots get no entry. The before-state comes from
						// dvl_before by uniq, or else from a copy of the unit's InitData. Level-up
						// records are matched on id equal to the uniq.
						if( dvl != null && !dvl.IsHelper )
						{
							var	pre		= Array.Find<SCDevil>(info.dvl_before, ( SCDevil T ) => { return T.uniq == dvl.Data.uniq; } );
							var	post	= new SCDevil();
							dvl.InitData.copyTo(post);
							this.devil[ i, j ] = MakeData
								( pre ?? post
								, Array.Find<SCLevelUp>(info.dvl_lv, ( SCLevelUp T ) => { return T.id == dvl.Data.uniq; } )
								, Array.Find<SCDevil>(info.dvl, ( SCDevil T ) => { return T.uniq == dvl.Data.uniq; } )
								, info.dbl_exp_plus
								);
						}
					}
				}

				this.item		= info.item;
				this.getMoney	= info.get_money;

				// With no gain, the gauge is rebuilt from the user record relative to the current
				// level floor. Example: exp 5300, clv_exp 5000 and nlv_exp 6000 give now and new
				// 300 and next {0, 1000}.
				if(info.usr_exp_plus > 0)
				{
					this.userExpPlus	= info.usr_exp_plus;
					this.userExpNow		= info.usr_lv.exp_pre;
					this.userExpNew		= info.usr_lv.exp_new;
					this.userExpNext	= info.usr_lv.exp_next;
					this.userLevelNum	= info.usr_lv.level;
				}
				else
				{
					this.userExpPlus	= info.usr_exp_plus;
					this.userExpNow		= usr.exp - usr.clv_exp;
					this.userExpNew		= usr.exp - usr.clv_exp;
					this.userExpNext	= new int[2]{0, usr.nlv_exp - usr.clv_exp};
					this.userLevelNum	= usr.lv;
				}

				this.areaID		= 0;
				this.areaName	= battleModel.AreaName;
				this.areaNum    = (int)battleModel.DungeonFloor;

				this.assist = new Game.UserInfo.View.InitParam[ info.assist.Length ];
				for( int i = 0; i < this.assist.Length; i++ )
				{
					this.assist[ i ].set( info.assist[i].user, info.assist[i].devils, info.assist[i].helper, info.assist[i].is_friend );
				}
			}

			public void SetAreaName( string areaName )
			{
				this.areaName = areaName;
			}

			public bool IsDungeon()
			{
				return battleModel.BattleType == Peltevex.Game.Battle.Type.Dungeon;
			}

			/// <summary>
			/// Social and gate keeper battles are both dungeon battles, told apart by
			/// DungeonBattleType values 3 and 2.
			/// </summary>
			public bool IsDungeonSocial()
			{
				return battleModel.BattleType == Peltevex.Game.Battle.Type.Dungeon
					&& (int)battleModel.DungeonBattleType == 3;
			}

			public bool IsGateKeeper()
			{
				return battleModel.BattleType == Peltevex.Game.Battle.Type.Dungeon
					&& (int)battleModel.DungeonBattleType == 2;
			}
			/// <summary>
			/// This is the flag copied in FromServerData, so it stays false for an InitParam built
			/// with a null resultInfo.
			/// </summary>
			public bool IsSecretDungeon()
			{
				return isSecretDungeon;
			}
			public bool IsPark()
			{
				return (bool)battleModel.IsPark;
			}
			public bool IsPvp()
			{
				return battleModel.BattleType == Peltevex.Game.Battle.Type.Pvp;
			}
		}

		/// <summary>
		/// Animates an experience bar across level thresholds. next lists the threshold values in
		/// ascending order; the bar fills between next[idx] and next[idx+1]. Each Proc call moves
		/// it by a fixed step of one twentieth of the first span.
		/// </summary>
		public struct GaugeProc
		{
			public int Level;

			public float Curr;
			public float To;

			private int[] next;

			private int levelOld;
			private float min;
			private float max;
			private int idx;
			private float diff;
			private int initVal;

			private int maxLevel;
			public bool IsLevelUp;
			public bool IsEnd;
			public int DiffValue;

			public void Setup(int _level, int _curr, int _to, int[] _next, int _maxLevel)
			{
				// With no table the gauge ends at once, and every other field keeps its previous
				// value.
				if(_next == null)
				{
					IsEnd = true;
					return;
				}

				Level = levelOld = _level;
				Curr = _curr;
				To = _to;
				next = _next;
				DiffValue = _to - _curr;
				initVal = _curr;

				maxLevel = _maxLevel;

				idx = 0;
				// The table needs at least two entries. Example: {100, 200, 300} starting from 150
				// gives min 100, max 200 and diff 5.
				min = next[ idx ];

				max = next[ idx + 1 ];
				diff = ( max - min ) / 20.0f;

				IsLevelUp	= false;
				IsEnd		= false;

				// At or above the level cap the gauge ends immediately and never advances.
				if(maxLevel <= Level)
				{
					IsEnd = true;
					return;
				}
			}

			public void Proc()
			{
				// levelOld is reset on every call, so IsLevelUpTrigger reports a change only on
				// the call that raised Level.
				levelOld = Level;

				if(IsEnd)
				{
					return;
				}

				Curr += diff;

				// Reaching the target ends the gauge. If the target also sits on or past the
				// threshold, the gauge moves once into the next span and Curr restarts at that
				// span's start. Continuing the example, the step landing on 250 ends the gauge
				// with no level-up, because 250 is below max 300.
				if(To <= Curr)
				{
					Curr = To;
					IsEnd = true;
					if(max <= Curr)
					{
						idx++;
						// Past the final threshold there is no further span, so max becomes min
						// plus 1 to keep the span width non-zero.
						if(idx + 1 >= next.Length)
						{
							min = next[ idx ];
							max = min + 1;

							Curr = min;
						}
						else
						{
							min = next[ idx ];
							max = next[ idx + 1 ];

							Curr = min;
						}

						IsLevelUp	= true;
						Level++;
					}
				}
				else if(max <= Curr)
				{
					// A threshold crossed short of the target: Curr reaching 200 with max 200
					// moves the gauge into span {200, 300}, sets Curr to 200 and raises Level. The
					// step size stays the same.
					idx++;
					if(idx + 1 >= next.Length)
					{
						min = next[ idx ];
						max = min + 1;

						Curr = min;
					}
					else
					{
						min = next[ idx ];
						max = next[ idx + 1 ];

						Curr = min;
					}

					IsLevelUp	= true;
					Level++;

					// Reaching the level cap part-way ends the gauge even when To was not reached.
					if(maxLevel <= Level)
					{
						IsEnd = true;
					}
				}
			}

			public int Plus
			{
				get
				{
					// Whole-number gain since Setup, truncated toward zero.
					return (int)( Curr - initVal );
				}
			}

			public int Next
			{
				get
				{
					// Amount left to the current threshold, truncated; 0 at the level cap.
					if( Level >= maxLevel ) return 0;

					return (int)( max - Curr );
				}
			}

			/// <summary>
			/// Share of the current span that Curr has filled, clamped to 0..1; whenever Next is 0
			/// the bar reads full. Example: Curr 150 in {100, 200} gives 0.5.
			/// </summary>
			public float CurrAmount()
			{
				if( Next == 0 ) return 1.0f;
				return Mathf.Clamp01( ( Curr - min ) / ( max - min ) );
			}

			/// <summary>
			/// Same ratio for the target To; it drives plusGauge.
			/// </summary>
			public float UpAmount()
			{
				if( Next == 0 ) return 1.0f;
				return Mathf.Clamp01( ( To - min ) / ( max - min ) );
			}

			public bool IsLevelUpTrigger()
			{
				return ( Level == levelOld ) ? false : true;
			}
		}

		/// <summary>
		/// No work in this state: the screen idles until Next sets another state.
		/// </summary>
		protected void result_wait_Init()
		{
		}

		protected void result_wait_Proc()
		{
		}

		protected void result_a_entry_Init()
		{
		}

		/// <summary>
		/// Waits until layer 0 reaches the prefixed a_stay state before moving on to the gauges.
		/// </summary>
		protected void result_a_entry_Proc()
		{
			if( anim.GetCurrentAnimatorStateInfo( 0 ).IsName( GetAnimePrefix() + "a_stay" ) )
			{
				this.mode.set( State.result_a_stay );
			}
		}

		protected void result_a_stay_Init()
		{
			// Starts the gauge-fill loop sound and keeps its handle so it can be stopped later.
			gaugePlayerIndex = Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_EXP_GAGE01);
		}

		protected void result_a_stay_Proc()
		{
			// Steps every summoner gauge and the user gauge once per call and refreshes their
			// labels.
			for( int i = 0; i < smnGaugeProc.Length; i++ )
			{
				smnGaugeProc[ i ].Proc();

				levelNum[ i ].text = smnGaugeProc[ i ].Level.ToString();

				expPlusNum[ i ].text = GetPlusText(smnGaugeProc[ i ].DiffValue);
				expNextNum[ i ].text = smnGaugeProc[ i ].Next.ToString();
				expGauge[ i ].fillAmount = smnGaugeProc[ i ].CurrAmount();
				plusGauge[ i ].fillAmount = smnGaugeProc[ i ].UpAmount();

				// A new level-up replaces that summoner's popup, and the flag is cleared so one
				// popup is made per level gained.
				if( smnGaugeProc[ i ].IsLevelUp )
				{
					if( levelUpView[ i ] != null )
					{
						Destroy( levelUpView[ i ].gameObject );
					}
					levelUpView[ i ] = LevelUpView.Create( smnGaugeProc[ i ].Level, summonerRoot[ i ] );
					smnGaugeProc[ i ].IsLevelUp = false;
				}
			}

			userExpGaugeProc.Proc();
			userExpNum.text			= GetNumText(userExpGaugeProc.DiffValue);
			userExpNextNum.text		= userExpGaugeProc.Next.ToString();
			playerExpView.OnUpdate(userExpGaugeProc.Level, userExpGaugeProc.CurrAmount());

			// The user gauge's IsLevelUp is not cleared in this class, so this guard limits
			// onPlayerLevelup to a single call.
			if (!isCallDialogPlayerLevelup && userExpGaugeProc.IsEnd && userExpGaugeProc.IsLevelUp)
			{
				isCallDialogPlayerLevelup = true;
				if(onPlayerLevelup != null)
				{
					onPlayerLevelup(userExpGaugeProc.Level);
				}
			}

			// After the user gauge ends without a level-up, this callback is raised on every later
			// call while this state is current.
			if(userExpGaugeProc.IsEnd && !userExpGaugeProc.IsLevelUp)
			{
				if(onSummonerExpActiveCallback != null)
				{
					onSummonerExpActiveCallback();
				}
			}

			bool isPlayerLevelup;
			// At most one level-up sound per call, plus a voice line when the first summoner found
			// to have levelled is index 0.
			if(IsSummonerLevelUp( out isPlayerLevelup ))
			{
				Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_LVUP01);
				if(isPlayerLevelup)
				{
					Game.Summoner.Voice.PlayLevelup(-1);
				}
			}

			// Once all gauges have ended, the loop sound is stopped and the handle reset to -1.
			if( IsUserExpGaugeEnd() )
			{
				Sys.Sound.SE.Player.Stop(gaugePlayerIndex);
				gaugePlayerIndex = -1;
			}
		}

		/// <summary>
		/// Stops the loop sound if it is still playing and destroys any remaining level-up popups.
		/// </summary>
		protected void result_a_stay_Term()
		{
			if(gaugePlayerIndex >= 0)
			{
				Sys.Sound.SE.Player.Stop(gaugePlayerIndex);
				gaugePlayerIndex = -1;
			}

			for( int i = 0; i < levelUpView.Length; i++ )
			{
				if( levelUpView[ i ] != null )
				{
					Destroy( levelUpView[ i ].gameObject );
				}
			}
		}

		/// <summary>
		/// Reports whether any summoner's level changed on the latest Proc; isFirstSummoner is true
		/// only when the first summoner found is index 0.
		/// </summary>
		bool IsSummonerLevelUp( out bool isFirstSummoner )
		{
			isFirstSummoner = false;
			for( int i = 0; i < smnGaugeProc.Length; i++ )
			{
				if( smnGaugeProc[ i ].IsLevelUpTrigger() )
				{
					if(i == 0)
						isFirstSummoner = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only when the user gauge and every summoner gauge have ended.
		/// </summary>
		bool IsUserExpGaugeEnd()
		{
			if(!userExpGaugeProc.IsEnd)
				return false;

			for(int i = 0; i < smnGaugeProc.Length; i++)
			{
				if(!smnGaugeProc[i].IsEnd)
				{
					return false;
				}
			}

			return true;
		}

		protected void result_b_entry_Init()
		{
			// Clears the devil loop handle and the start flag so each devil page entry begins
			// fresh.
			gaugeDevilIndex = -1;
			gaugeDevilStart = false;
		}

		/// <summary>
		/// Starts the devil gauge loop once when any devil view reports its gauge started. Plays a
		/// level-up sound on any call where a devil's level changed, and stops the loop once all
		/// devil gauges end.
		/// </summary>
		protected void result_b_entry_Proc()
		{
			if(IsDevilExpGaugeStart() && !gaugeDevilStart)
			{
				gaugeDevilStart = true;
				gaugeDevilIndex = Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_EXP_GAGE02);
			}

			if( IsDevilLevelUp() )
			{
				Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_LVUP02);
			}

			if(IsDevilExpGaugeEnd())
			{
				Sys.Sound.SE.Player.Stop(gaugeDevilIndex);
				gaugeDevilIndex = -1;
			}
		}

		protected void result_b_entry_Term()
		{
			if(gaugeDevilIndex >= 0)
			{
				Sys.Sound.SE.Player.Stop(gaugeDevilIndex);
				gaugeDevilIndex = -1;
			}
		}

		bool IsDevilExpGaugeStart()
		{
			for( int i = 0; i < param_.summonerNum; i++ )
			{
				for( int j = 0; j < param_.devilNumMax; j++ )
				{
					if(devilView[i,j] != null && devilView[i,j].IsGaugeStart())
					{
						return true;
					}
				}
			}
			return false;
		}

		bool IsDevilLevelUp()
		{
			for( int i = 0; i < param_.summonerNum; i++ )
			{
				for( int j = 0; j < param_.devilNumMax; j++ )
				{
					if(devilView[i,j] != null && devilView[i,j].IsLevelUpTrigger())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Empty slots count as finished, so with no devils this returns true at once.
		/// </summary>
		bool IsDevilExpGaugeEnd()
		{
			for( int i = 0; i < param_.summonerNum; i++ )
			{
				for( int j = 0; j < param_.devilNumMax; j++ )
				{
					if(devilView[i,j] != null && !devilView[i,j].IsGaugeEnd())
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The remaining states have no per-frame work in this class.
		/// </summary>
		protected void result_b_stay_Init()
		{
		}

		protected void result_b_stay_Proc()
		{
		}

		protected void result_c_entry_Init()
		{
		}

		protected void result_c_entry_Proc()
		{
		}

		protected void result_c_stay_Init()
		{
		}

		protected void result_c_stay_Proc()
		{
		}

		protected void result_d_stay_Init()
		{
		}

		protected void result_d_stay_Proc()
		{
		}

		protected void result_out_Init()
		{
		}

		protected void result_out_Proc()
		{
		}
	}
}
