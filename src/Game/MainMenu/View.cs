/*
 * Drives the main menu overlay as a single shared instance. Its buttons forward clicks to public
 * Action callbacks set by the owner, and its animators play entry and exit transitions for each
 * tab. Create builds the prefab once; later calls only rerun Setup, so flags such as isOpenButton
 * reflect the latest call. SetState refreshes badges and the map overlay from menu data, installs
 * the handler for animation events, and applies lock visuals through SetLockState. Update polls
 * once per second to raise the home badge when a login bonus becomes available.
 */
using UnityEngine;
using TALVORA.Common;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using System;
using Peltevex.Common.Animation;
using Peltevex.Utility;
using Peltevex.Http.Game;
namespace Peltevex.Game.MainMenu
{
    public class View : MonoBehaviour
    {
        /// <summary>
        /// Selects which object SetButtonTag and ResetButtonTag retag; Map and Story point at
        /// objects that are not Buttons.
        /// </summary>
        public enum Type
        {
            Home,
            Facility,
            Party,
            Gacha,
            Map,
            Story,
            Menu,
            Open,
            ExtraOpen,
            Guild
        }

        /// <summary>
        /// Singleton reference, set at the end of Awake and checked both there and in Create, so a
        /// second copy of the prefab destroys itself.
        /// </summary>
        private static View instance = null;
        /// <summary>
        /// Integer values the animation EventReceiver passes to the handler installed in SetState.
        /// ENTRY makes locked icons idle, OPEN plays their entry, CLOSE_BEGIN plays their exit, and
        /// the EXTRA pair report that the extra menu finished opening or closing.
        /// </summary>
        private const int ANIM_RECEIVER_ENTRY = 0;
        private const int ANIM_RECEIVER_OPEN = 1;
        private const int ANIM_RECEIVER_CLOSE_BEGIN = -1;
        private const int ANIM_RECEIVER_EXTRA_OPEN = 2;
        private const int ANIM_RECEIVER_EXTRA_CLOSE = 3;
        /// <summary>
        /// Click callbacks assigned by the owner; each OnClick handler checks for null, so a button
        /// whose callback is unset does nothing.
        /// </summary>
        public Action onClickHome;
        public Action onClickFacility;
        public Action onClickParty;
        public Action onClickGacha;
        public Action onClickMap;
        public Action onClickMenu;
        public Action onClickShop;
        public Action onClickStory;
        public Action onClickGuild;
        public Action onClickItem;
        public Action onClickBuildup;
        public Action onClickFusion;
        public Action onClickDevil;
        public Action onClickSummoner;
        /// <summary>
        /// Receives true from the open button and false from the wall, and fires only while
        /// isOpenButton is set.
        /// </summary>
        public Action<bool> onClickOpen;
        public Action onClickExtraOpen;
        public Action onEndAnim;
        /// <summary>
        /// Called with the new isOpenExtra value once the extra menu animation reports that it has
        /// finished.
        /// </summary>
        public Action<bool> onEndExtraAnim;

        [SerializeField] private Button btnHome = null;
        [SerializeField] private Button btnFacility = null;
        [SerializeField] private Button btnParty = null;
        [SerializeField] private Button btnGacha = null;
        [SerializeField] private Button btnMenu = null;
        [SerializeField] private Button btnShop = null;
        [SerializeField] private Button btnGuild = null;
        [SerializeField] private Button btnItem = null;
        [SerializeField] private Button btnBuildup = null;
        [SerializeField] private Button btnFusion = null;
        [SerializeField] private Button btnDevil = null;
        [SerializeField] private Button btnSummoner = null;
        [SerializeField] private Button btnOpen = null;
        [SerializeField] private Button btnExtraOpen = null;
        [SerializeField] private ButtonSE btnseOpen = null;
        [SerializeField] private LongPressEvent ev_map = null;
        [SerializeField] private LongPressEvent ev_story = null;
        [SerializeField] private GameObject goTagMap = null;
        /// <summary>
        /// Catcher shown by SetMenuOpenButton; a tap on it sends onClickOpen(false).
        /// </summary>
        [SerializeField] private Wall btnWall = null;
        /// <summary>
        /// Input blocker toggled by SetTouchBlock; it is hidden again when the close animation
        /// begins.
        /// </summary>
        [SerializeField] private EventTrigger touchBlockArea = null;

        [SerializeField] private GameObject goBadgeHome = null;
        [SerializeField] private GameObject goBadgeFacility = null;
        [SerializeField] private GameObject goBadgeParty = null;
        [SerializeField] private GameObject goBadgeGacha = null;
        [SerializeField] private GameObject goBadgeMap = null;
        [SerializeField] private GameObject goBadgeGuild = null;
        [SerializeField] private GameObject goOverlayMap = null;
        [SerializeField] private Text txtOverlayMap = null;

        [SerializeField] private GameObject goLockParty = null;
        [SerializeField] private GameObject goLockGacha = null;
        [SerializeField] private GameObject goLockShop = null;
        [SerializeField] private GameObject goLockMap = null;
        [SerializeField] private GameObject goLockGuild = null;
        [SerializeField] private GameObject goLockItem = null;
        [SerializeField] private GameObject goLockBuildup = null;
        [SerializeField] private GameObject goLockFusion = null;
        [SerializeField] private GameObject goLockDevil = null;
        [SerializeField] private GameObject goLockSummoner = null;

        [SerializeField] private EventReceiver receiver = null;

        [SerializeField] private Animator animHome = null;
        [SerializeField] private Animator animFacility = null;
        [SerializeField] private Animator animParty = null;
        [SerializeField] private Animator animGacha = null;
        [SerializeField] private Animator animMap = null;
        [SerializeField] private Animator animStory = null;
        [SerializeField] private Animator animShop = null;
        [SerializeField] private Animator animGuild = null;
        [SerializeField] private Animator animLockParty = null;
        [SerializeField] private Animator animLockGacha = null;
        [SerializeField] private Animator animLockMap = null;
        [SerializeField] private Animator animLockShop = null;
        [SerializeField] private Animator animLockGuild = null;
        [SerializeField] private Animator animBtnMap = null;
        [SerializeField] private Animator animBtnClose = null;

        public Animator animator;
        /// <summary>
        /// Static, so it outlives any one menu instance and is created at most once while it stays
        /// non-null.
        /// </summary>
        public static Game.Equalizer.View equalizer;
        private bool isOpenButton;
        /// <summary>
        /// Changed only by Setup and by the extra open and close animation events, so it tracks the
        /// last finished transition rather than the last request.
        /// </summary>
        private bool isOpenExtra;
        /// <summary>
        /// Seconds accumulated since the last login bonus check in Update.
        /// </summary>
        private float updateTime = 0.0f;
        
        /// <summary>
        /// Returns the existing instance after rerunning Setup; otherwise loads the main_menu
        /// prefab onto the overlay layer.
        /// </summary>
        public static View Create(bool isOpenButton, bool isOpenExtraMenu)
        {
            if (instance != null)
            {
                instance.Setup(isOpenButton, isOpenExtraMenu);
                return instance;
            }
            instance = Sys.UI.Manager.Create<View>("Prefabs/MainMenu/main_menu", null, "main_menu", null, TALVORA.uGUI.Layer.Overlay, false);
            instance.Setup(isOpenButton, isOpenExtraMenu);
            // Considered only when a new menu instance is built; at the lowest graphics quality
            // the equalizer is never created.
            if (equalizer == null && Context.Instance.GraphicsQuality > Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Low) { 
                equalizer = Game.Equalizer.View.Create();
            }
            return instance;
        }

        /// <summary>
        /// With the open button enabled, plays the normal entry and also brings in the close
        /// button; otherwise plays the open_entry variant. Resetting the opposite trigger first
        /// stops a pending exit from firing right after the entry.
        /// </summary>
        public void SetStartAnim()
        {
            if (isOpenButton)
            {
                animator.ResetTrigger("out");
                animator.SetTrigger("entry");
                EntryOpen();
            }
            else
            {
                animator.ResetTrigger("open_out");
                animator.SetTrigger("open_entry");
            }
        }

        /// <summary>
        /// Every badge and the map overlay are cleared first, so any menu missing from the array,
        /// or a null array, leaves its badge hidden.
        /// </summary>
        public void SetState(SCMainMenu[] menus)
        {
            goBadgeHome.SetActive(false);
            goBadgeFacility.SetActive(false);
            goBadgeParty.SetActive(false);
            goBadgeGacha.SetActive(false);
            goBadgeMap.SetActive(false);
            goBadgeGuild.SetActive(false);
            goOverlayMap.SetActive(false);
            if (menus != null)
            {
                for (int i = 0; i < menus.Length; i++)
                {
                    SetBadge(menus[i].id, menus[i].badge);
                    SetOverlay(menus[i].id, menus[i].overlay);
                }
            }

            // The handler is assigned rather than added, so repeated SetState calls replace it
            // instead of stacking duplicates.
            receiver.onEvent = (value) =>
            {
                if (value == ANIM_RECEIVER_ENTRY)
                {
                    if (Context.IsLock(2))
                    {
                        animLockParty.SetTrigger("stay");
                    }
                    // The map lock animates only while its object is visible, because UnLockMap
                    // can hide it without Context.IsLock(1) changing.
                    if (Context.IsLock(1) && goLockMap.activeSelf)
                    {
                        animLockMap.SetTrigger("stay");
                    }
                    if (Context.IsLock(6))
                    {
                        animLockGacha.SetTrigger("stay");
                    }
                    if (Context.IsLock(8))
                    {
                        animLockShop.SetTrigger("stay");
                    }
                    if (Context.IsLock(49))
                    {
                        animLockGuild.SetTrigger("stay");
                    }
                }
                else if (value == ANIM_RECEIVER_CLOSE_BEGIN)
                {
                    if (Context.IsLock(2))
                    {
                        animLockParty.SetTrigger("out");
                    }
                    if (Context.IsLock(1) && goLockMap.activeSelf)
                    {
                        animLockMap.SetTrigger("out");
                    }
                    if (Context.IsLock(6))
                    {
                        animLockGacha.SetTrigger("out");
                    }
                    if (Context.IsLock(8))
                    {
                        animLockShop.SetTrigger("out");
                    }
                    if (Context.IsLock(49))
                    {
                        animLockGuild.SetTrigger("out");
                    }
                    // Touch blocking ends here, at the start of the close animation.
                    SetTouchBlock(false);
                }
                else if (value == ANIM_RECEIVER_OPEN)
                {
                    if (Context.IsLock(2))
                    {
                        animLockParty.SetTrigger("entry");
                    }
                    if (Context.IsLock(1) && goLockMap.activeSelf)
                    {
                        animLockMap.SetTrigger("entry");
                    }
                    if (Context.IsLock(6))
                    {
                        animLockGacha.SetTrigger("entry");
                    }
                    if (Context.IsLock(8))
                    {
                        animLockShop.SetTrigger("entry");
                    }
                    if (Context.IsLock(49))
                    {
                        animLockGuild.SetTrigger("entry");
                    }
                }
                else if (value == ANIM_RECEIVER_EXTRA_OPEN)
                {
                    // The flag is updated before the callback, so an AnimExChange call from inside
                    // the callback picks the opposite transition.
                    isOpenExtra = true;
                    if (onEndExtraAnim != null)
                    {
                        onEndExtraAnim(isOpenExtra);
                    }
                }
                else if (value == ANIM_RECEIVER_EXTRA_CLOSE)
                {
                    isOpenExtra = false;
                    if (onEndExtraAnim != null)
                    {
                        onEndExtraAnim(isOpenExtra);
                    }
                }
            };
            // Runs last, so lock objects match Context before any animation event reaches the
            // handler, which reads goLockMap.activeSelf.
            SetLockState();
        }

        /// <summary>
        /// Sets each lock icon from Context.IsLock on every call, so it can be called again after
        /// unlocks.
        /// </summary>
        public void SetLockState()
        {
            if (Context.IsLock(2))
            {
                goLockParty.SetActive(true);
            }
            else
            {
                goLockParty.SetActive(false);
            }
            if (Context.IsLock(1))
            {
                goLockMap.SetActive(true);
            }
            else
            {
                goLockMap.SetActive(false);
            }
            if (Context.IsLock(6))
            {
                goLockGacha.SetActive(true);
            }
            else
            {
                goLockGacha.SetActive(false);
            }
            if (Context.IsLock(8))
            {
                goLockShop.SetActive(true);
            }
            else
            {
                goLockShop.SetActive(false);
            }
            if (Context.IsLock(49))
            {
                goLockGuild.SetActive(true);
            }
            else
            {
                goLockGuild.SetActive(false);
            }
            // The item lock is always hidden.
            goLockItem.SetActive(false);
            // Buildup shows a lock only while all six ids are locked; if any one of them unlocks,
            // for example 42, the lock is hidden.
            bool isBuildLock = Context.IsLock(27) && Context.IsLock(42) && Context.IsLock(28) && Context.IsLock(25) && Context.IsLock(29) && Context.IsLock(26);
            goLockBuildup.SetActive(isBuildLock);
            // Same rule for fusion, with two ids.
            bool isFusionLock = Context.IsLock(23) && Context.IsLock(24);
            goLockFusion.SetActive(isFusionLock);
            // Devil and summoner share lock id 2 with the party button.
            goLockDevil.SetActive(Context.IsLock(2));
            goLockSummoner.SetActive(Context.IsLock(2));
        }

        public void EntryHome()
        {
            animHome.SetTrigger("entry");
        }

        public void EntryFacility()
        {
            animFacility.SetTrigger("entry");
        }

        public void EntryParty()
        {
            animParty.SetTrigger("entry");
        }

        public void EntryGacha()
        {
            animGacha.SetTrigger("entry");
        }

        /// <summary>
        /// Map and story reset the opposite trigger, so a quick entry after an exit does not leave
        /// a stale exit trigger queued to play afterwards.
        /// </summary>
        public void EntryMap()
        {
            animMap.ResetTrigger("out");
            animMap.SetTrigger("entry");
        }

        public void EntryStory()
        {
            animStory.ResetTrigger("out");
            animStory.SetTrigger("entry");
        }

        public void EntryShop()
        {
            animShop.SetTrigger("entry");
        }
        
        public void EntryGuild()
        {
            animGuild.SetTrigger("entry");
        }

        public void EntryOpen()
        {
            animBtnClose.SetTrigger("entry");
        }

        /// <summary>
        /// Chooses the direction from isOpenExtra, which changes only when the animation event
        /// arrives, so two calls made before then pick the same direction.
        /// </summary>
        public void AnimExChange()
        {
            animator.SetTrigger(isOpenExtra ? "ex_change_close" : "ex_change_open");
        }

        public void OutHome()
        {
            animHome.SetTrigger("out");
        }

        public void OutFacility()
        {
            animFacility.SetTrigger("out");
        }

        public void OutParty()
        {
            animParty.SetTrigger("out");
        }

        public void OutGacha()
        {
            animGacha.SetTrigger("out");
        }

        public void OutMap()
        {
            animMap.ResetTrigger("entry");
            animMap.SetTrigger("out");
        }

        public void OutStory()
        {
            animStory.ResetTrigger("entry");
            animStory.SetTrigger("out");
        }

        public void OutShop()
        {
            animShop.SetTrigger("out");
        }
        
        public void OutGuild()
        {
            animGuild.SetTrigger("out");
        }

        public void OutOpen()
        {
            animBtnClose.SetTrigger("out");
        }

        /// <summary>
        /// Hides only the map lock icon without consulting Context, so a later SetLockState shows
        /// it again if id 1 still reports locked.
        /// </summary>
        public void UnLockMap()
        {
            goLockMap.SetActive(false);
        }

        /// <summary>
        /// Shows the wall while the menu is open, so a tap on it sends onClickOpen(false).
        /// </summary>
        public void SetMenuOpenButton(bool isState)
        {
            SetWall(isState);
        }

        public void SetTouchBlock(bool isState)
        {
            touchBlockArea.gameObject.SetActive(isState);
        }

        /// <summary>
        /// Map tags goTagMap and Story tags the ev_story object rather than a Button. Unity accepts
        /// only tags defined in the project's tag list.
        /// </summary>
        public void SetButtonTag(Type type, string tag)
        {
            switch (type)
            {
                case Type.Home:
                    btnHome.tag = tag;
                    break;
                case Type.Facility:
                    btnFacility.tag = tag;
                    break;
                case Type.Party:
                    btnParty.tag = tag;
                    break;
                case Type.Gacha:
                    btnGacha.tag = tag;
                    break;
                case Type.Map:
                    goTagMap.tag = tag;
                    break;
                case Type.Story:
                    ev_story.tag = tag;
                    break;
                case Type.Menu:
                    btnMenu.tag = tag;
                    break;
                case Type.Open:
                    btnOpen.tag = tag;
                    break;
                case Type.ExtraOpen:
                    btnExtraOpen.tag = tag;
                    break;
                case Type.Guild:
                    btnGuild.tag = tag;
                    break;
            }
        }

        /// <summary>
        /// Restores Unity's default tag on the same object that SetButtonTag would change.
        /// </summary>
        public void ResetButtonTag(Type type) {
            switch (type)
            {
                case Type.Home:
                    btnHome.tag = "Untagged";
                    break;
                case Type.Facility:
                    btnFacility.tag = "Untagged";
                    break;
                case Type.Party:
                    btnParty.tag = "Untagged";
                    break;
                case Type.Gacha:
                    btnGacha.tag = "Untagged";
                    break;
                case Type.Map:
                    goTagMap.tag = "Untagged";
                    break;
                case Type.Story:
                    ev_story.tag = "Untagged";
                    break;
                case Type.Menu:
                    btnMenu.tag = "Untagged";
                    break;
                case Type.Open:
                    btnOpen.tag = "Untagged";
                    break;
                case Type.ExtraOpen:
                    btnExtraOpen.tag = "Untagged";
                    break;
                case Type.Guild:
                    btnGuild.tag = "Untagged";
                    break;
            }
        }

        /// <summary>
        /// Hides the wall and touch block on every call, so a reused instance starts with input
        /// unblocked. The open sound and the extra-open button follow isOpenButton.
        /// </summary>
        private void Setup(bool isOpenButton, bool isOpenExtraMenu)
        {
            this.isOpenButton = isOpenButton;
            this.isOpenExtra = isOpenExtraMenu;

            SetWall(false);
            SetTouchBlock(false);

            if (btnseOpen != null)
            {
                btnseOpen.enable = isOpenButton;
            }

            if (btnExtraOpen != null)
            {
                btnExtraOpen.gameObject.SetActive(isOpenButton);
            }
        }

        /// <summary>
        /// A state of 0 means no badge. Ids 1 to 5 map to home, facility, party, gacha and map;
        /// other ids, guild included, are ignored.
        /// </summary>
        private void SetBadge(int id, int state)
        {
            if (state == 0)
            {
                return;
            }
            switch (id)
            {
                case 1:
                    goBadgeHome.SetActive(true);
                    break;
                case 2:
                    goBadgeFacility.SetActive(true);
                    break;
                case 3:
                    goBadgeParty.SetActive(true);
                    break;
                case 4:
                    goBadgeGacha.SetActive(true);
                    break;
                case 5:
                    goBadgeMap.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Only id 5 has an overlay; a null or empty message leaves it hidden, as SetState left it.
        /// </summary>
        private void SetOverlay(int id, string msg)
        {
            if (String.IsNullOrEmpty(msg))
            {
                return;
            }
            switch (id)
            {
                case 5:
                    goOverlayMap.SetActive(true);
                    txtOverlayMap.text = msg;
                    break;
            }
        }

        void OnClickHome()
        {
            if (onClickHome != null)
            {
                onClickHome();
            }
        }

        void OnClickFacility()
        {
            if (onClickFacility != null)
            {
                onClickFacility();
            }
        }

        void OnClickParty()
        {
            if (onClickParty != null)
            {
                onClickParty();
            }
        }

        void OnClickGacha()
        {
            if (onClickGacha != null)
            {
                onClickGacha();
            }
        }

        /// <summary>
        /// The press animation plays only when a handler is set; story uses the same map button
        /// animator.
        /// </summary>
        void OnClickMap()
        {
            if (onClickMap != null)
            {
                //アニメーションの設定
                animBtnMap.SetTrigger("Pressed");

                onClickMap();
            }
        }

        void OnClickMenu()
        {
            if (onClickMenu != null)
            {
                onClickMenu();
            }
        }

        void OnClickStory()
        {
            if (onClickStory != null)
            {
                //アニメーションの設定
                animBtnMap.SetTrigger("Pressed");

                onClickStory();
            }
        }

        void OnClickShop()
        {
            if (onClickShop != null)
            {
                onClickShop();
            }
        }

        void OnClickGuild()
        {
            if (onClickGuild != null)
            {
                onClickGuild();
            }

        }

        void OnClickItem()
        {
            if (onClickItem != null)
            {
                onClickItem();
            }
        }
        void OnClickBuildup()
        {
            if (onClickBuildup != null)
            {
                onClickBuildup();
            }
        }

        void OnClickFusion()
        {
            if (onClickFusion != null)
            {
                onClickFusion();
            }
        }

        void OnClickDevil()
        {
            if (onClickDevil != null)
            {
                onClickDevil();
            }
        }

        void OnClickSummoner()
        {
            if (onClickSummoner != null)
            {
                onClickSummoner();
            }
        }

        /// <summary>
        /// Both the open button and the wall are ignored when the menu was set up without the open
        /// button.
        /// </summary>
        void OnClickOpen()
        {
            if (isOpenButton && onClickOpen != null)
            {
                onClickOpen(true);
            }
        }

        void OnClickWall()
        {
            if (isOpenButton && onClickOpen != null)
            {
                onClickOpen(false);
            }
        }

        private void SetWall(bool isTouch)
        {
            btnWall.gameObject.SetActive(isTouch);
        }

        void OnClickExtraOpen()
        {
            if (onClickExtraOpen != null)
            {
                onClickExtraOpen();
            }
        }

        /// <summary>
        /// A duplicate copy destroys itself before wiring listeners, so callbacks are attached only
        /// on the first instance.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            btnHome.onClick.AddListener(OnClickHome);
            btnFacility.onClick.AddListener(OnClickFacility);
            btnParty.onClick.AddListener(OnClickParty);
            btnGacha.onClick.AddListener(OnClickGacha);
            ev_map.onClick.AddListener(OnClickMap);
            btnMenu.onClick.AddListener(OnClickMenu);
            ev_story.onClick.AddListener(OnClickStory);
            btnShop.onClick.AddListener(OnClickShop);
            btnGuild.onClick.AddListener(OnClickGuild);
            btnItem.onClick.AddListener(OnClickItem);
            btnBuildup.onClick.AddListener(OnClickBuildup);
            btnFusion.onClick.AddListener(OnClickFusion);
            btnDevil.onClick.AddListener(OnClickDevil);
            btnSummoner.onClick.AddListener(OnClickSummoner);
            btnOpen.onClick.AddListener(OnClickOpen);
            // The wall exposes a plain delegate, so this assignment replaces any previous handler.
            btnWall.onClick = OnClickWall;
            btnExtraOpen.onClick.AddListener(OnClickExtraOpen);
            instance = this;
        }

        /// <summary>
        /// Subtracting one second keeps the remainder. Frames of 0.4 s give 0.4, 0.8 and 1.2, which
        /// triggers a check, then 0.2 carries over.
        /// </summary>
        private void Update()
        {
            updateTime += Time.deltaTime;
            if (updateTime >= 1f)
            {
                updateTime -= 1f;
                // This only turns the home badge on; SetState is what turns it off again.
                if (Context.CanGetLoginBonus())
                {
                    if (!goBadgeHome.activeSelf)
                    {
                        goBadgeHome.SetActive(true);
                    }
                }
            }
        }
    }
}
