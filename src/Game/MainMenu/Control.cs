/*
 * Runs the game's main menu as one shared component on a GameObject parented under
 * Context.Instance, created or reused by the static Open and OpenWithoutOpenButton entry points.
 * Setup or SetupWithOpenButton builds a View, plays its start and scene-entry animations, and
 * wires the view's click callbacks. Each wired click first runs an IsCheck method, which refuses a
 * tap on the scene already showing, records clickScene and fires onBeginChangeScene. After that,
 * an OnClick method checks feature locks, moves the highlight animation and asks the scene manager
 * or Transition to change scene. Callbacks are nulled while the menu closes, while the extra-menu
 * swap animates and while a party request is pending. The scene manager's onChange event closes
 * the menu when a change sets currentEndAnim.
 */
using System;
using TALVORA.Common;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Game.Party;
using Peltevex.Http.Game;
using Peltevex.Http.Party;
using Peltevex.Scenes.SummonerList;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.Map;
using Peltevex.Scenes.DevilList;


namespace Peltevex.Game.MainMenu {

	public class Control : MonoBehaviour {
		/// <summary>
		/// The one live menu, used by every static method; Awake destroys any second Control, and
		/// Remove or End(true) set this back to null.
		/// </summary>
		static Control instance;
		/// <summary>
		/// Fired by each IsCheck method once a tap passes its check, before any lock test or scene
		/// change; cleared in OnDestroy.
		/// </summary>
		public Action onBeginChangeScene;
		View view;
		/// <summary>
		/// Scene whose entry animation is showing; ChangeAnimation compares against it to skip
		/// repeats and to pick which Out animation to play.
		/// </summary>
		Scene scene;
		/// <summary>
		/// Target of the last tap that passed its IsCheck method; ExecClickScene dispatches on it.
		/// </summary>
		Scene clickScene;
		MenuType menuType;
		/// <summary>
		/// Whether the open-button menu is expanded; written by OnClickOpen and read by End to pick
		/// the closing triggers.
		/// </summary>
		bool isOpen;
		/// <summary>
		/// One connection shared by the Devil and Summoner handlers; its error flag is read inside
		/// their response callbacks.
		/// </summary>
		Party.Connect connect_ = new Party.Connect ();

		public View View {
			get {
				return view;
			}
		}

		/// <summary>
		/// Stored through Static's pref helpers with a default of false, so the extra-menu choice
		/// outlives the instance and is read again whenever a view is created or triggers are
		/// chosen.
		/// </summary>
		bool IsOpenExtraMenu {
			get {
				return Static.getPrefBool (Static.PrefKey.MainMenuExtraMenu, false);
			}
			set {
				Static.setPrefBool (Static.PrefKey.MainMenuExtraMenu, value);
			}
		}

		/// <summary>
		/// With a live instance, Setup runs again on it and builds a fresh view instead of adding a
		/// second component.
		/// </summary>
		public static Control OpenWithoutOpenButton (Scene scene = Scene.None, SCMainMenu[] menus = null) {
			if (instance != null) {
				instance.Setup (scene, menus);
				return instance;
			}
			// The parent is set before AddComponent, so when Awake runs inside AddComponent it
			// sees a parent and skips DontDestroyOnLoad, and instance is still null so the
			// duplicate guard passes.
			var obj = new GameObject ("main_menu");
			obj.transform.SetParent (Context.Instance.transform);
			instance = obj.AddComponent<Control> ();
			instance.Setup (scene, menus);
			return instance;
		}

		/// <summary>
		/// Plays the closing animation; with remove true the object is destroyed only when the view
		/// reports the end of that animation.
		/// </summary>
		public static void Close (bool remove = false) {
			if (instance == null) {
				return;
			}
			instance.End (remove);
		}

		/// <summary>
		/// Destroys the menu at once, with no closing animation.
		/// </summary>
		public static void Remove () {
			if (instance == null) {
				return;
			}
			Destroy (instance.gameObject);
			instance = null;
		}

		public static void Start () {
			if (instance == null) {
				return;
			}
			instance.EnableEvents();
		}

		public static void Stop () {
			if (instance == null) {
				return;
			}
			instance.DisableEvents();
		}

		/// <summary>
		/// Also does nothing when the instance exists but has no view yet.
		/// </summary>
		public static void SetLockState () {
			if (instance == null || instance.view == null) {
				return;
			}
			instance.view.SetLockState();
		}

		/// <summary>
		/// NORMAL mode builds a view with no open button and no extra menu; the view must exist
		/// before ChangeAnimation, which calls into it.
		/// </summary>
		public void Setup (Scene scene, SCMainMenu[] menus) {
			menuType = MenuType.NORMAL;

			view = View.Create (false, false);
			view.SetStartAnim ();

			if (scene != Scene.None) {
				ChangeAnimation (scene);
			}

			EnableEvents ();
			view.SetState (menus);
		}


		/// <summary>
		/// Callbacks are removed first, so taps during the closing animation do nothing.
		/// </summary>
		public void End(bool remove = false) {
			DisableEvents ();
			view.onEndAnim = () => {
				if (remove) {
					Destroy (instance.gameObject);
					instance = null;
				}
			};
			// Each entry trigger is reset before its out trigger is set, so a pending entry cannot
			// replay after the close. Example: OPEN_BUTTON, expanded, extra menu on gives
			// open_ex_out; collapsed gives out and also lifts the touch block.
			switch (menuType) {
			case MenuType.NORMAL:
				view.animator.ResetTrigger ("open_entry");
				view.animator.SetTrigger ("open_out");
				break;

			case MenuType.OPEN_BUTTON:
				if (isOpen) {
					if(IsOpenExtraMenu) {
						view.animator.ResetTrigger("open_ex_entry");
						view.animator.SetTrigger("open_ex_out");
					}else{
						view.animator.ResetTrigger ("open_entry");
						view.animator.SetTrigger ("open_out");
					}
				} else {
					view.animator.ResetTrigger ("entry");
					view.animator.SetTrigger ("out");
					view.SetTouchBlock (false);
				}
				break;
			}
		}

		public void SetButtonTag (View.Type type, string tag) {
			view.SetButtonTag (type, tag);
		}

		public void ResetButtonTag (View.Type type) {
			view.ResetButtonTag (type);
		}

		/// <summary>
		/// Same as OpenWithoutOpenButton, except the menu is set up in open-button mode.
		/// </summary>
		public static Control Open (Scene scene = Scene.None, SCMainMenu[] menus = null) {
			if (instance != null) {
				instance.SetupWithOpenButton (scene, menus);
				return instance;
			}
			var obj = new GameObject ("main_menu");
			obj.transform.SetParent (Context.Instance.transform);
			instance = obj.AddComponent<Control> ();
			instance.SetupWithOpenButton (scene, menus);
			return instance;
		}

		/// <summary>
		/// Starts collapsed (isOpen false), and the view is built with the extra menu only when the
		/// saved preference says so.
		/// </summary>
		public void SetupWithOpenButton (Scene scene, SCMainMenu[] menus) {
			menuType = MenuType.OPEN_BUTTON;

			isOpen = false;
			view = View.Create (true,IsOpenExtraMenu);
			view.SetStartAnim ();
			if (scene != Scene.None) {
				ChangeAnimation (scene);
			}

			EnableEvents ();
			view.SetState (menus);
		}

		/// <summary>
		/// Example: scene Home, called with Party, plays OutHome, then EntryParty. Values with no
		/// case, such as None or Menu, play nothing on that side, and a call with the current scene
		/// returns before any animation.
		/// </summary>
		public void ChangeAnimation (Scene scene) {
			if (this.scene == scene) {
				return;
			}

			switch (this.scene) {
			case Scene.Home:		view.OutHome ();			break;
			case Scene.Facility:	view.OutFacility ();		break;
			case Scene.Party:		view.OutParty ();			break;
			case Scene.Gacha:		view.OutGacha ();			break;
			case Scene.Map:			view.OutMap ();				break;
			case Scene.Story:		view.OutStory ();			break;
			case Scene.Shop:		view.OutShop ();			break;
			case Scene.Guild:		view.OutGuild ();			break;
			}

			this.scene = scene;

			switch (this.scene) {
			case Scene.Home:		view.EntryHome ();			break;
			case Scene.Facility:	view.EntryFacility ();		break;
			case Scene.Party:		view.EntryParty ();			break;
			case Scene.Gacha:		view.EntryGacha ();			break;
			case Scene.Map:			view.EntryMap ();			break;
			case Scene.Story:		view.EntryStory ();			break;
			case Scene.Shop:		view.EntryShop ();			break;
			case Scene.Guild:		view.EntryGuild ();			break;
			}
		}

		/// <summary>
		/// Wires taps to run only the checks, which record clickScene and fire onBeginChangeScene;
		/// no scene changes until ExecClickScene is called.
		/// </summary>
		public void EnableEventsCheck () {

			view.onClickHome = () => {
				IsCheckHome ();
			};
			view.onClickFacility = () => {
				IsCheckFacility ();
			};
			view.onClickParty = () => {
				IsCheckParty ();
			};
			view.onClickGacha = () => {
				IsCheckGacha ();
			};
			view.onClickMap = () => {
				IsCheckMap ();
			};
			view.onClickMenu = () => {
				IsCheckMenu ();
			};
			view.onClickStory = () => {
				IsCheckStory ();
			};
			view.onClickShop = () => {
				IsCheckShop ();
			};
			view.onClickGuild = () => {
				IsCheckGuild ();
			};
			view.onClickItem = () => {
				IsCheckItem ();
			};
			view.onClickBuildup = () => {
				IsCheckBuildup ();
			};
			view.onClickFusion = () => {
				IsCheckFusion ();
			};
			view.onClickDevil = () => {
				IsCheckDevil ();
			};
			view.onClickSummoner = () => {
				IsCheckSummoner ();
			};
			
			view.onClickOpen = OnClickOpen;
			view.onClickExtraOpen = OnClickExtraOpen;
		}
		
		/// <summary>
		/// Values with no case here, such as None, do nothing.
		/// </summary>
		public void ExecClickScene(){
			switch(clickScene){
			case Scene.Home:		OnClickHome ();			break;
			case Scene.Facility:	OnClickFacility ();		break;
			case Scene.Party:		OnClickParty ();		break;
			case Scene.Gacha:		OnClickGacha ();		break;
			case Scene.Map:			OnClickMap ();			break;
			case Scene.Menu:		OnClickMenu ();			break;
			case Scene.Story:		OnClickStory ();		break;
			case Scene.Shop:		OnClickShop ();			break;
			case Scene.Guild:		OnClickGuild ();		break;
			case Scene.Item:		OnClickItem ();			break;
			case Scene.Buildup:		OnClickBuildup ();		break;
			case Scene.Fusion:		OnClickFusion ();		break;
			case Scene.Devil:		OnClickDevil ();		break;
			case Scene.Summoner:	OnClickSummoner ();		break;
			}
		}

		/// <summary>
		/// Each tap changes scene only when its IsCheck method returns true; the open and
		/// extra-open buttons are wired straight to their handlers.
		/// </summary>
		void EnableEvents () {
			view.onClickHome = () => {
				if (IsCheckHome()) {
					OnClickHome ();
				}
			};
			view.onClickFacility = () => {
				if (IsCheckFacility()) {
					OnClickFacility ();
				}
			};
			view.onClickParty = () => {
				if (IsCheckParty()) {
					OnClickParty();
				}
			};
			view.onClickGacha = () => {
				if (IsCheckGacha()) {
					OnClickGacha ();
				}
			};
			view.onClickMap = () => {
				if (IsCheckMap()) {
					OnClickMap ();
				}
			};
			view.onClickMenu = () => {
				if (IsCheckMenu()) {
					OnClickMenu ();
				}
			};
			view.onClickStory = () => {
				if (IsCheckStory ()) {
					OnClickStory ();
				}
			};
			view.onClickShop = () => {
				if (IsCheckShop ()) {
					OnClickShop ();
				}
			};
			view.onClickGuild = () => {
				if (IsCheckGuild ()) {
					OnClickGuild ();
				}
			};
			view.onClickItem = () => {
				if (IsCheckItem ()) {
					OnClickItem ();
				}
			};
			view.onClickBuildup = () => {
				if (IsCheckBuildup ()) {
					OnClickBuildup ();
				}
			};
			view.onClickFusion = () => {
				if (IsCheckFusion ()) {
					OnClickFusion ();
				}
			};
			view.onClickDevil = () => {
				if (IsCheckDevil ()) {
					OnClickDevil ();
				}
			};
			view.onClickSummoner = () => {
				if (IsCheckSummoner ()) {
					OnClickSummoner ();
				}
			};
			
			view.onClickOpen = OnClickOpen;
			view.onClickExtraOpen = OnClickExtraOpen;
		}

		/// <summary>
		/// Nulls every callback, including the open and extra-open buttons, so the view has nothing
		/// to call.
		/// </summary>
		void DisableEvents () {
			view.onClickHome = null;
			view.onClickFacility = null;
			view.onClickParty = null;
			view.onClickGacha = null;
			view.onClickMap = null;
			view.onClickMenu = null;
			view.onClickStory = null;
			view.onClickShop = null;
			view.onClickGuild = null;
			view.onClickItem = null;
			view.onClickBuildup = null;
			view.onClickFusion = null;
			view.onClickDevil = null;
			view.onClickSummoner = null;
			view.onClickOpen = null;
			view.onClickExtraOpen = null;
		}

		/// <summary>
		/// Compares the TALVORA scene manager's current scene name; returns false on Home with no
		/// side effects, so a repeat tap neither reloads nor fires onBeginChangeScene.
		/// </summary>
		bool IsCheckHome () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Home") {
				return false;
			}
			clickScene = Scene.Home;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickHome () {
			ChangeAnimation (Scene.Home);
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			// NoReturn with clearStack set is used for Home, Facility, Party, Map and Story;
			// Gacha, Menu, Shop and Guild use Backable instead.
			Peltevex.Sys.Scene.Manager.Change ("Home", attr, null);
		}

		bool IsCheckFacility () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Facility") {
				return false;
			}
			clickScene = Scene.Facility;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickFacility () {
			ChangeAnimation (Scene.Facility);
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			Peltevex.Sys.Scene.Manager.Change ("Facility", attr, null);
		}

		bool IsCheckParty () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Party") {
				return false;
			}
			clickScene = Scene.Party;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickParty () {
			// The lock test comes before ChangeAnimation, so a locked tap shows Context's lock
			// message and leaves the highlighted scene unchanged.
			if (Context.IsLock (2)) {
				Context.DispLockMsg ();
				return;
			}
			ChangeAnimation (Scene.Party);
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			Peltevex.Sys.Scene.Manager.Change ("Party", attr, null);
		}

		bool IsCheckGacha () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Gacha") {
				return false;
			}
			clickScene = Scene.Gacha;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickGacha () {
			if (Context.IsLock (6)) {
				Context.DispLockMsg ();
				return;
			}
			ChangeAnimation (Scene.Gacha);
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
			Peltevex.Sys.Scene.Manager.Change ("Gacha", attr, null);
		}

		bool IsCheckMap () {
			// Map is blocked only on the scene named Map.Panel, while Story is blocked on the
			// scene named Map.
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Map.Panel") {
				return false;
			}
			clickScene = Scene.Map;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickMap () {
			if (Context.IsLock (1)) {
				Context.DispLockMsg ();
				return;
			}
			ChangeAnimation (Scene.Map);
			var attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			// Differs from the Story argument only in the fifth value, false here and true there.
			attr.arg = new Peltevex.Scenes.Map.Argument(null,null,0,0,false,null,null,false,false,false,-1,0);
			Peltevex.Sys.Scene.Manager.Change ("Map", attr, null);
		}

		bool IsCheckMenu () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Menu") {
				return false;
			}
			clickScene = Scene.Menu;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		/// <summary>
		/// Passing None plays the current scene's Out animation and no Entry, leaving this.scene at
		/// None.
		/// </summary>
		void OnClickMenu () {
			ChangeAnimation (Scene.None);
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
			Peltevex.Sys.Scene.Manager.Change ("Menu", attr, null);
		}

		bool IsCheckStory () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Map") {
				return false;
			}
			clickScene = Scene.Story;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickStory () {
			ChangeAnimation (Scene.Map);
			var attr = Sys.Scene.Attribute.NoReturn;
			attr.clearStack = true;
			attr.arg = new Peltevex.Scenes.Map.Argument(null,null,0,0,true,null,null,false,false,false,-1,0);
			Peltevex.Sys.Scene.Manager.Change ("Map", attr, null);
		}

		bool IsCheckShop () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Shop") {
				return false;
			}
			clickScene = Scene.Shop;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		/// <summary>
		/// Shop and Guild check the lock but do not call ChangeAnimation.
		/// </summary>
		void OnClickShop () {
			if (Context.IsLock (8)) {
				Context.DispLockMsg ();
				return;
			}
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
			Peltevex.Sys.Scene.Manager.Change ("Shop", attr, null);
		}

		bool IsCheckGuild () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Guild") {
				return false;
			}
			clickScene = Scene.Guild;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickGuild () {
			if (Context.IsLock (49)) {
				Context.DispLockMsg ();
				return;
			}
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
			Peltevex.Sys.Scene.Manager.Change ("Guild", attr, null);

			// Runs right after the change request, destroying the menu without animation;
			// OnDestroy then clears the main_menu group and unsubscribes from scene changes.
			Remove ();
		}

		bool IsCheckItem () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "ItemList") {
				return false;
			}
			clickScene = Scene.Item;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickItem () {
			// Item, Buildup and Fusion go through Transition.Change with fixed ids; they neither
			// check a lock nor call ChangeAnimation.
			Transition.Change (new Peltevex.Http.Game.SCTransition () { id = 12 }, null);
		}

		bool IsCheckBuildup () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Buildup") {
				return false;
			}
			clickScene = Scene.Buildup;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickBuildup () {
			Transition.Change (new Peltevex.Http.Game.SCTransition () { id = 33 }, null);
		}

		bool IsCheckFusion () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Fusion") {
				return false;
			}
			clickScene = Scene.Fusion;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		void OnClickFusion () {
			Transition.Change (new Peltevex.Http.Game.SCTransition () { id = 32 }, null);
		}

		bool IsCheckDevil () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "DevilList") {
				return false;
			}
			clickScene = Scene.Devil;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		/// <summary>
		/// When the devil model already holds devils, the list opens at once; otherwise the party
		/// is fetched first and stored in the model before the change.
		/// </summary>
		void OnClickDevil () {
			if (Context.IsLock (2)) {
				Context.DispLockMsg ();
				return;
			}

			Action ChangeDevilList = () => {
				var attr = Sys.Scene.Attribute.BackableNoAnim;
				attr.arg = new Peltevex.Scenes.DevilList.Argument (TALVORA.Text.Manager.GetText("devil_list_msg"), null, 0);
				Peltevex.Sys.Scene.Manager.Change ("DevilList", attr, null);
			};
			if (Game.DevilList.Model.OrgDevils.Length > 0) {
				ChangeDevilList ();
				return;
			}

			// Taps are disabled while the request is in flight; a null response or a connection
			// error sends the game back to the title.
			DisableEvents ();
			connect_.RequestParty (0, 70, 0, (PartyResponse res) => {
				if (res == null || connect_.error) {
					Static.ReturnTitle ();
					return;
				}
				Game.DevilList.Model.SetOwnDevils (res.devils, res.devil_max);
				ChangeDevilList ();
			});
		}

		bool IsCheckSummoner () {
			if (TALVORA.Scene.Manager.CurrentScene.sceneId.name == "SummonerList") {
				return false;
			}
			clickScene = Scene.Summoner;
			if (onBeginChangeScene != null) {
				onBeginChangeScene () ;
			}
			return true;
		}
		/// <summary>
		/// Unlike Devil, this always requests the party, because the summoners from the response
		/// are passed into the SummonerList argument.
		/// </summary>
		void OnClickSummoner () {
			if (Context.IsLock (2)) {
				Context.DispLockMsg ();
				return;
			}

			DisableEvents ();
			connect_.RequestParty (0, 70, 0, (PartyResponse res) => {
				if (res == null || connect_.error) {
					Static.ReturnTitle ();
					return;
				}
				Game.DevilList.Model.SetOwnDevils (res.devils, res.devil_max);
				var attr = Sys.Scene.Attribute.BackableNoAnim;
				attr.arg = new Peltevex.Scenes.SummonerList.Argument (res.summoners);
				Peltevex.Sys.Scene.Manager.Change ("SummonerList", attr, null);
			});
		}

		/// <summary>
		/// Out triggers are reset first, so a pending close-out cannot override the toggle. Opening
		/// also turns on the touch block, and the ex_ or plain trigger pair is chosen from the
		/// saved extra-menu preference.
		/// </summary>
		void OnClickOpen (bool isState) {
			view.animator.ResetTrigger ("out");
			view.animator.ResetTrigger ("open_out");
			if (isState) {
				view.SetTouchBlock (true);
				if(IsOpenExtraMenu) {
					view.animator.ResetTrigger ("entry");
					view.animator.ResetTrigger ("ex_close");
					view.animator.SetTrigger ("ex_open");
				}else{
					view.animator.ResetTrigger ("entry");
					view.animator.ResetTrigger ("close");
					view.animator.SetTrigger ("open");
				}
			} else {
				if(IsOpenExtraMenu) {
					view.animator.ResetTrigger ("ex_open");
					view.animator.SetTrigger ("ex_close");
				}else{
					view.animator.ResetTrigger ("open");
					view.animator.SetTrigger ("close");
				}
			}
			isOpen = isState;
			view.SetMenuOpenButton (isOpen);
		}
		
		/// <summary>
		/// All callbacks stay off while the view swaps menus; its end callback saves the state it
		/// reports and re-enables them. The lambda's isOpen is its own parameter, so the isOpen
		/// field is left unchanged.
		/// </summary>
		void OnClickExtraOpen () {
			DisableEvents ();
			view.onEndExtraAnim = (isOpen) => {
				IsOpenExtraMenu = isOpen;
				
				EnableEvents ();
			};
			
			view.AnimExChange();
		}

		/// <summary>
		/// Closes without removing, and only when the change's attribute sets currentEndAnim.
		/// </summary>
		void OnSceneChange (string scene, Sys.Scene.Attribute attr) {
			if (attr.currentEndAnim) {
				Close (false);
			}
		}

		/// <summary>
		/// A second Control destroys itself, so the static instance stays the only menu;
		/// DontDestroyOnLoad applies only to an unparented object.
		/// </summary>
		void Awake () {
			if (instance != null) {
				Destroy (gameObject);
				return;
			}

			if (transform.parent == null) {
				DontDestroyOnLoad (gameObject);
			}

			Peltevex.Sys.Scene.Manager.onChange += OnSceneChange;
		}

		/// <summary>
		/// Clears the scene-change hook, the uGUI group named main_menu and the onChange
		/// subscription made in Awake.
		/// </summary>
		void OnDestroy () {
			onBeginChangeScene = null;
			TALVORA.uGUI.Manager.ClearGroup ("main_menu");
			Peltevex.Sys.Scene.Manager.onChange -= OnSceneChange;
		}

		/// <summary>
		/// NORMAL comes from Setup, OPEN_BUTTON from SetupWithOpenButton; End picks its animation
		/// triggers by this value.
		/// </summary>
		enum MenuType {
			NORMAL,
			OPEN_BUTTON,
		}

	}
}
