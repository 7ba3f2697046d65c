/*
 * Builds and drives the profile screen. Create instantiates the prefab in the "profile" UI group,
 * and Setup fills it. Setup loads gendered character art asynchronously through a LoadProxy, wires
 * the name and comment fields with input filters, and shows rank, level progress, the helper
 * devil, the leader summoner, record texts and the pvp tier. It also builds a two-tab control and
 * the alignment label, then fires the entry animation. User actions leave the view only through
 * the public Action fields, each null-checked at call time, so the owner can subscribe after
 * Create returns. SetProfile and SetMessage switch panels with animator triggers, and End detaches
 * the art callback.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Http.User;
using Peltevex.Game.Chara;
using Peltevex.Game.Devil;
using Peltevex.Game.PlayerInfo;
using ExpView = Peltevex.Game.PlayerInfo.ExpView;
using Peltevex.Game.SummonerList;
using Peltevex.Game.Pvp;
using Peltevex.Sys.UI;
using TALVORA.Ab;
using TALVORA.uGUI;
using Manager = TALVORA.Text.Manager;

namespace Peltevex.Scenes.Profile {
	public class View : Peltevex.Utility.MVC.View {

		/// <summary>
		/// Values equal the tab control indices, so they are cast directly to and from int in
		/// SetTab and onChangeTab.
		/// </summary>
		public enum Tab {
			Profile = 0,
			Message,
		}

		[SerializeField] private Transform		player_spine_root;

		[SerializeField] private InputField		inpName;
		[SerializeField] private Transform		trsRankItemRoot;
		[SerializeField] private Text			txtRankName;
		[SerializeField] private Transform		trsLvRoot;
		[SerializeField] private Transform 		trsHelperRoot;
		[SerializeField] private Transform 		trsLeader;
		[SerializeField] private Transform		trsTab;
		[SerializeField] private Transform		trsBack;


		[SerializeField] private GameObject		go_profile;
		[SerializeField] private MessageView	msgView;


		/// <summary>
		/// Label and value pair used for each record line in Setup.
		/// </summary>
		[System.Serializable]
		public class Progress_Txt {
			public Text title;
			public Text value;
		}
		[SerializeField] Progress_Txt		progress_story;
		[SerializeField] Progress_Txt		progress_dungeon;
		[SerializeField] Progress_Txt		progress_pictures;
		[SerializeField] Progress_Txt		progress_ddd;
		[SerializeField] Progress_Txt		progress_park;

		[SerializeField] InputField			inpComment;

		[SerializeField] Animator			anim;

		// プレイヤーの属性
		[SerializeField] Text				player_attr;
		[SerializeField] Color				color_nutral;
		[SerializeField] Color				color_chaos;
		[SerializeField] Color				color_law;
		[SerializeField] private GameObject pvp_rank_root;
		[SerializeField] private GameObject pvp_rank_value;


		/// <summary>
		/// Created only once, and only when the record has a non-zero pvp value.
		/// </summary>
		private IconTierView	iconTierView;
		
		private Peltevex.Common.UI.Tab	tab 	= null;

		/// <summary>
		/// Kept so SetProfile can rebuild the leader item without being passed it again.
		/// </summary>
		private SCSummoner		leader	= null;

		private ItemSummonerView	smn		= null;
		private IconSBtnView		dvl		= null;

		/// <summary>
		/// Receives the loaded character art; it is kept so End can detach its callback.
		/// </summary>
		private LoadProxy				proxy	= null;


		// Tabを変更した時の処理
		public System.Action<Tab>				onChangeTab;

		public System.Action<string>			onChangeName;
		public System.Action<string>			onChangeComment;
		public System.Action<int, string>		onChangeMsg;

		public System.Action<SCDevil>			onClickDevil;
		public System.Action<SCDevil>			onLongPressDevil;
		public System.Action<SCSummoner>		onClickSummoner;
		public System.Action<SCSummoner>		onLongPressSummoner;


		//-------------------------------------------------------------

		public Transform TrsBack {
			get { return trsBack; }
		}

		//-------------------------------------------------------------

		public static View Create(int userSummonerId, SCUser user, SCRecord record, SCDevil helper, SCSummoner leader, string comment, Tab defaultTab) {
			// The "profile" group is the one the scene clears when it is destroyed.
			View v = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Profile/profile_ui", null, "profile" );

			v.Setup(userSummonerId, user, record, helper, leader, comment, defaultTab );

			return v;
		}

		public void End() {
			if (proxy != null) {
				// Art that finishes loading after the screen ends will then not be attached by
				// LoadEndPlayer.
				proxy.onLoaded = null;
			}
		}

		public void ResetTrigger() {
			// Clears both switch triggers so a pending one does not play a panel animation later.
			anim.ResetTrigger("profile_switch");
			anim.ResetTrigger("msg_switch");
		}

		public void SetProfile(string comment) {

			msgView.gameObject.SetActive( false );
			go_profile.SetActive( true );

			// Rebuilds the leader item from the stored leader, replacing the previous one.
			RefleshPlayerItem(leader);

			if (dvl != null) {
				// Only present when a helper devil was shown in Setup.
				dvl.Restart();
			}

			anim.SetTrigger("profile_switch");
			if (iconTierView != null) {
				iconTierView.Entry();
			}
		}

		/// <summary>
		/// Hides the profile panel and loads the messages into the message view.
		/// </summary>
		public void SetMessage(SCMessage[] msgs) {
			go_profile.SetActive( false );

			msgView.Setup(msgs);

			// MessageEntry Call
			anim.SetTrigger("msg_switch");
		}

		public void ChangeName(string name) {
			inpName.text = name;
		}
		public void ChangeMsg(SCMessage msg) {
			msgView.Setup(msg);
		}

		public void TutorialSet(bool isSet) {
			// Index 1 is the message tab; tagging it makes it a tutorial target, and "Untagged"
			// removes that again.
			tab.SetTag( 1, isSet ? "tutorial_tgt_node_0" : "Untagged" );
		}

		public void SetTab(Tab _tab) {
			tab.SetOn( (int)_tab );
		}

		public void SetComment(string comment) {
			inpComment.text = comment;
		}

		public void RefleshPlayerItem(SCSummoner leader) {
			if (smn != null) {
				// The old item is destroyed first so only one leader item sits under trsLeader.
				Object.Destroy( smn.gameObject );
				smn = null;
			}
			this.leader	= leader;

			smn = ItemSummonerView.Create(leader, trsLeader );
			smn.onClick 	= summoner => {
				if (onClickSummoner != null) { onClickSummoner( summoner ); }
			};
			smn.onLongPress 	= summoner => {
				if (onLongPressSummoner != null) { onLongPressSummoner( summoner ); }
			};
		}

		//-------------------------------------------------------------

		private void Setup(int userSummonerId, SCUser user, SCRecord record, SCDevil helper, SCSummoner leader, string comment, Tab defaultTab ) {

			// プレイヤーの設定
			proxy = player_spine_root.GetComponent<LoadProxy>();
			// Reuses a LoadProxy already on the root so repeated setups do not stack components.
			if( proxy == null ) {
				proxy = player_spine_root.gameObject.AddComponent<LoadProxy>();
			}
			proxy.onLoaded = LoadEndPlayer;

			string assetName = string.Empty;
			// A gnd of 0 selects the male art; any other value selects the female art.
			if( user.gnd == 0 ) {
				assetName = "male";
			} else {
				assetName = "female";
			}

			// 立ち絵読み込みニクエ
			ProxyManager.Load( Peltevex.Game.Chara.View.GetPath(assetName), proxy );

			inpName.text = user.name;
			inpName.onValidateInput = delegate(string text, int charIndex, char addedChar) { 
				// Returning '\0' makes the InputField drop the typed character, so characters
				// failing CheckSurrogate never enter the name.
				if (!Common.Static.CheckSurrogate(addedChar)) { return '\0'; }
				
				return addedChar;
			};
			inpName.onEndEdit.AddListener( _name => {
				if (onChangeName != null) {
					onChangeName( _name );
				}
			});

			RankSymbolView.Create( user.rnk, trsRankItemRoot );		// 称号

			txtRankName.text = user.rnknm;

			// The bar shows progress inside the current level. For example, exp 150, clv_exp 100
			// and nlv_exp 300 give 50 of 200.
			ExpView.Create(user.lv, trsLvRoot, user.exp-user.clv_exp, user.nlv_exp-user.clv_exp);

			// The helper icon is clickable only for a non-null helper with a non-zero id.
			// Otherwise an empty icon without handlers is created and dvl stays null.
			if (helper != null && helper.id != 0) {
				dvl = IconSBtnView.Create(helper, trsHelperRoot);

				dvl.onClick 		= s => {
					if (onClickDevil != null) { onClickDevil( s ); }
				};
				dvl.onLongPress 	= s => {
					if (onLongPressDevil != null) { onLongPressDevil( s ); }
				};

			} else {
				IconSBtnView.Create((SCDevil)null, trsHelperRoot);			// 悪魔情報
			}
			this.leader	= leader;

			smn = ItemSummonerView.Create(leader, trsLeader );
			smn.onClick 	= s => {
				if (onClickSummoner != null) { onClickSummoner( s ); }
			};
			smn.onLongPress 	= s => {
				if (onLongPressSummoner != null) { onLongPressSummoner( s ); }
			};


			// 功績
			progress_story.title.text 	= Manager.GetText("profile_record_story_label");
			progress_story.value.text 	= Manager.GetText("profile_record_story_value", record.story);

			progress_dungeon.title.text = Manager.GetText("profile_record_gd_label");

			// A completed count (non-zero and equal to gd_max) is shown as raw text with the
			// traverse icon in front. For example, gd 5 with gd_max 5 gets the icon, and gd 3 with
			// gd_max 5 shows the plain value. A gd of 0 shows the "none" text.
			if (record.gd != 0 && record.gd == record.gd_max) {
				TextManager.SetTextRaw( progress_dungeon.value as TextWithRawImage, Manager.GetText("game_icon_num", "icon_traverse", " "+Manager.GetText("profile_record_gd_value", record.gd)) );
			} else if (record.gd == 0) {
				progress_dungeon.value.text = Manager.GetText("profile_record_gd_none");
			} else {
				progress_dungeon.value.text = Manager.GetText("profile_record_gd_value", record.gd);
			}

			progress_pictures.title.text 	= Manager.GetText("profile_record_devil_label");
			progress_pictures.value.text 	= Manager.GetText("game_num_slash_max", record.devil_cur, record.devil_max);

			progress_ddd.title.text 		= Manager.GetText("profile_record_summoner_label");
			progress_ddd.value.text 		= Manager.GetText("profile_record_summoner_value", record.summoner);
		
			progress_park.title.text 		= Manager.GetText("profile_record_park_label");
			// A park value of 0 shows the "none" text instead of a number.
			if (record.park == 0) {
				progress_park.value.text 		= Manager.GetText("profile_record_park_none");
			} else {
				progress_park.value.text 		= Manager.GetText("profile_record_park_value", record.park);
			}

			if (iconTierView == null && record.pvp != 0) {
				// FindLast returns the last tier whose need_point is at most pvp. If pvpTier is
				// ordered by ascending need_point, that is the highest tier reached; for example,
				// need points 0, 100 and 300 with pvp 250 give the 100 tier.
				var tier = System.Array.FindLast(Common.Context.pvpTier, T => T.need_point <= record.pvp);
				iconTierView = IconTierView.Create(tier.id, record.pvp, pvp_rank_root.transform);

				// The plain value object is hidden when the tier icon is created, and shown in
				// every other case, including when an icon already exists.
				pvp_rank_value.SetActive(false);
			} else {
				pvp_rank_value.SetActive(true);
			}


			msgView.onChangeMsg	= (_type, _msg) => {
				if (onChangeMsg != null) {
					onChangeMsg( _type, _msg );
				}
			};
			inpComment.text = comment;
			inpComment.onValidateInput = delegate(string text, int charIndex, char addedChar) { 
				if (!Common.Static.CheckSurrogate(addedChar)) { return '\0'; }
				
				// Counts the line breaks already in the text as the length lost by removing them.
				// For example, "a\nb\n" has length 4 and "ab" has length 2, giving 2.
				int	lf	= (text.Length - text.Replace("\n", string.Empty).Length);
					
				if( addedChar == '\n' ) {
					lf	+= 1;
				}

				// Checks the current length before the character is added, so typing stops at 32
				// characters. Also rejects a third line break; for example, with two breaks
				// present, typing '\n' makes lf 3 and is refused.
				if( text.Length >= 32 ||  lf > 2 ) {
					return '\0';
				}
				return addedChar;
			};
			// Ensures the comment field has only this one end-edit listener.
			inpComment.onEndEdit.RemoveAllListeners();
			inpComment.onEndEdit.AddListener( _msg => {
				if (onChangeComment != null) {
					onChangeComment( _msg );
				}
			});
					
			// タブ
			tab = Common.UI.Tab.Create( Common.UI.Tab.Num.Two, trsTab );

			tab.SetText( 0, Manager.GetText("profile_tab_profile") );
			tab.SetText( 1, Manager.GetText("profile_tab_msg") );

			// The tab control reports an int index, which is cast to Tab before being forwarded.
			tab.onChangeTab = ( _tab ) => {
				if (onChangeTab != null) {
					onChangeTab( (Tab)_tab );
				}
			};


			tab.SetOn( (int)defaultTab );

			// A lnc of 1 is chaos and 2 is law; 0 and any unknown value fall through to neutral.
			switch( user.lnc ) {
				default:
				case 0:		player_attr.text = Manager.GetText("profile_neutral");		player_attr.color = color_nutral;	break;
				case 1:		player_attr.text = Manager.GetText("profile_chaos");		player_attr.color = color_chaos;	break;
				case 2:		player_attr.text = Manager.GetText("profile_law");			player_attr.color = color_law;		break;
			}

			// InEntry Call
			anim.SetTrigger("entry");
		}

		/**
		 *	@brief	立ち絵が読み込まれたのでアタッチするニクエ
		 */
		private void LoadEndPlayer(Object obj, LoadProxy proxy ){
			// Attaches the loaded art under the spine root and plays its "idle" animation.
			Peltevex.Game.Chara.View.Create( obj, player_spine_root, "profile", "idle" );
		}

	}
}
