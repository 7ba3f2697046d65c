/*
 * Battle menu panel that localizes its button labels in Awake and routes taps to delegates
 * assigned through the OnClick setters. A wall object is opened and closed by animation events,
 * and each change is mirrored to WallShowAction. A button that is active but not interactable
 * shows an explanatory fly text when pressed; the item button picks its message from the flags
 * last passed to SetItemEnable. Setup receives a second situation button, which OnClickSituation
 * wires alongside the menu's own. Tutorial helpers set target tags on objects and simulate taps.
 */
using System;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Battle;
using Peltevex.Scenes.Battle.UI.AnimEvent;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI
{
    public class MenuView : Base<MenuView, Button>
    {
        [SerializeField]
        private Animator animator_;

        [SerializeField]
        private AnimEvent.Menu animEvent_;

        [SerializeField]
        private Button btn_;

        [SerializeField]
        private Button btnPark_;

        [SerializeField]
        private Button btnChange_;

        [SerializeField]
        private Button btnItem_;

        [SerializeField]
        private Button btnSituation_;

        [SerializeField]
        private Button btnWithDraw_;
        
		[SerializeField]
        private Button btnTalkAuto_;

        [SerializeField]
        private Text txtPark_;

        [SerializeField]
        private Text txtChange_;

        [SerializeField]
        private Text txtItem_;

        [SerializeField]
        private Text txtSituation_;

        [SerializeField]
        private Text txtWithDraw_;

        [SerializeField]
        private Text txtTalkAuto_;

        [SerializeField]
        private Text txtTalkAutoBtn_;

        [SerializeField]
        private GameObject objWall_;

        /// <summary>
        /// These flags are cached so the item button's press handler can tell why it is disabled;
        /// both start true.
        /// </summary>
        private bool isMenuModeValid_ = true;
        private bool isMenuQuestValid_ = true;
        
        // システム的に初めから表示しておくメニューボタンアイコン
		[SerializeField]
        private GameObject gobBtnIcon_;

		[SerializeField] 
		private GameObject[] dungeonTutorialObjSet_;

		[SerializeField]
		private TutorialItem tutorialItemTarget_;

		[Serializable]
		private class TutorialItem{
			public GameObject menuIcon;
			public GameObject menuItemIcon;
		}

		public Animator Anim
		{
			get { return animator_; }
		}

        public Button Btn
        {
            get { return btn_; }
        }
        /// <summary>
        /// This is assigned in Setup, so OnClickSituation should be set only after Setup has run.
        /// </summary>
        public Button BtnAutoSituation {private set; get;}
        public GameObject BtnIcon
        {
            get { return gobBtnIcon_; }
        }

        public AnimEvent.Menu AnimEvent
        {
            get { return animEvent_; }
        }

        public bool IsWallShow
        {
            // Reports the wall's own active flag, regardless of its parents.
            get { return objWall_.gameObject.activeSelf; }
        }

        /// <summary>
        /// Receives true when the wall opens, and false on wall close, any_normal, Wait, Out and
        /// the initial reset in Awake.
        /// </summary>
        public Action<bool> WallShowAction { get; set; }


        public System.Action OnClickChange { set { SetClickListener(btnChange_, value); } }

        public System.Action OnClickItem { set { SetClickListener(btnItem_, value); } }

        public System.Action OnClickSituation
        {
            set
            {
                SetClickListener(btnSituation_, value);
                // Both situation buttons share the same handler.
                SetClickListener(BtnAutoSituation, value);
            }
        }

        public System.Action OnClickWithdraw { set { SetClickListener(btnWithDraw_, value); } }

        public System.Action OnClickPark { set { SetClickListener(btnPark_, value); } }

		public System.Action OnClickTalkAuto { set { SetClickListener(btnTalkAuto_, value); } }

		public void SetParkEnable(bool isEnable) {
			btnPark_.interactable = isEnable;
		}

		public void SetChangeEnable(bool isEnable) {
			btnChange_.interactable = isEnable;
		}

		public void HideChange() {
			btnChange_.gameObject.SetActive(false);
		}
		
		public void HidePark() {
			btnPark_.gameObject.SetActive(false);
		}
		
        public void SetItemEnable(bool isModeValid, bool isQuestValid)
        {
			isMenuModeValid_ = isModeValid;
			isMenuQuestValid_ = isQuestValid;
            // Items are enabled only when both flags allow them; with mode valid and quest
            // invalid, the button is disabled and a press shows the quest message.
            btnItem_.interactable = isModeValid && isQuestValid;
        }

        public void SetDrawEnable(bool isEnableChange)
        {
            btnWithDraw_.interactable = isEnableChange;
        }


        
        public void SetAutoTalkTgl(bool isOn) {
        }

		public void DungeonTutorialSet(){
			for (var i = 0; i < dungeonTutorialObjSet_.Length; i++) {
				// Tags follow array position: element 0 gets tutorial_tgt_node_0, element 1 gets
				// tutorial_tgt_node_1, and so on.
				dungeonTutorialObjSet_[i].tag = "tutorial_tgt_node_" + i;
			}
		}
		
		public void MenuButtonSetTap(){
			// Element 0 must hold the menu button and element 1 the change button. Invoking
			// onClick directly runs the listeners even when the button is not interactable.
			var button = dungeonTutorialObjSet_[0].GetComponent<Button>();
			button.onClick.Invoke();
		}

		public void ChangeButtonSetTap(){
			var button = dungeonTutorialObjSet_[1].GetComponent<Button>();
			button.onClick.Invoke();
			// Also fires the button animator's Pressed trigger, so the button plays its pressed
			// animation along with the invoked click.
			button.animator.SetTrigger("Pressed");
		}
        
        public static string PrefabName()
        {
            return "battle_menu";
        }
        
        /// <summary>初期化.</summary>
        protected override void Setup(Button btnAutoSituation)
        {
            // Stores the external situation button and activates the menu.
            this.BtnAutoSituation = btnAutoSituation;
            
            SetActive(true);
        }
        

		public void OnAnimEntry()
        {
            animator_.SetTrigger("entry");
        }
        public void OnAnimAnyNormal()
        {
            // Mirrors WallClose by hiding the wall and notifying false, then returns the animator
            // to its normal state.
            objWall_.SetActive(false);
            
            if (this.WallShowAction != null)
            {
                this.WallShowAction(false);
            }

            animator_.SetTrigger("any_normal");
        }
		public void SetTutorialItemTag(bool isClear = false, string suffix = ""){

			// Both tags are cleared first, so at most one target stays tagged; isClear or any
			// suffix other than 001 and 002 leaves both untagged.
			tutorialItemTarget_.menuIcon.tag = "Untagged";
			tutorialItemTarget_.menuItemIcon.tag = "Untagged";

			if(isClear){
				return;
			}
			switch(suffix){
			case "001":
				tutorialItemTarget_.menuIcon.tag = "tutorial_tgt_node_0";
				break;
			case "002":
				tutorialItemTarget_.menuItemIcon.tag = "tutorial_tgt_node_0";
				break;
			}
		}

        public void Open()
        {
        }

        public void Close()
        {
        }

        void Awake()
        {
            txtPark_.text = TALVORA.Text.Manager.GetText("battle_menu_gimmick_btn");
            txtChange_.text = TALVORA.Text.Manager.GetText("battle_change");
            txtItem_.text = TALVORA.Text.Manager.GetText("battle_item");
            txtSituation_.text = TALVORA.Text.Manager.GetText("battle_situation");
            txtWithDraw_.text = TALVORA.Text.Manager.GetText("battle_withdraw");
            txtTalkAuto_.text = TALVORA.Text.Manager.GetText("battle_talk_auto_menu_txt");
            txtTalkAutoBtn_.text = TALVORA.Text.Manager.GetText("battle_menu_auto_talk_btn");
            
            
			// Animation events drive the wall: WallOpen and WallClose toggle it, while Wait and
			// Out only notify false without touching the wall object.
			AnimEvent.WallOpen = () =>
			{
				objWall_.SetActive(true);
				
				if (this.WallShowAction != null)
				{
					this.WallShowAction(true);
				}
			};

			AnimEvent.WallClose = () =>
			{
				objWall_.SetActive(false);
				
				if (this.WallShowAction != null)
				{
					this.WallShowAction(false);
				}
			};

			AnimEvent.Wait = () =>
            {
            	if (this.WallShowAction != null)
				{
					this.WallShowAction(false);
				}
            };
            
            AnimEvent.Out = () =>
            {
				if (this.WallShowAction != null)
				{
					this.WallShowAction(false);
				}
            };
            
            // Text appears only for a button that is active yet not interactable; enabled or
            // inactive buttons show nothing.
            Action<Button, string> tapFlyText = (btn, text) =>
            {
	            if (!btn.IsActive())
	            {
		            return;
	            }
	            
	            if (btn.IsInteractable())
	            {
		            return;
	            }
	            
	            Peltevex.Common.UI.FlyText.View.Add(text);
            };

            TouchEvent itemEvent = btnItem_.GetComponent<TouchEvent>();
            
            // TouchEvent is optional; without it, pressing the disabled button shows no text.
            if (itemEvent != null)
			{
				itemEvent.OnBeginPress = () =>
				{
					var gm = BattleCommon.Singleton<GameManager>.Instance;
					GameData.GameDataBase gameData = gm.Data.Game;
                    var noticeText = string.Empty;

                    // The mode restriction takes precedence, and its message embeds the localized
                    // game-data name; with no game data, the quest check decides.
                    if (gameData != null && !isMenuModeValid_)
                    {
                        noticeText = TALVORA.Text.Manager.GetText(
                            "battle_invalid_item_btn_tap",
                            new object[]
                            {
                                TALVORA.Text.Manager.GetText(gameData.Name)
                            });

                    }

					if (string.IsNullOrEmpty(noticeText))
                    {
                        if (!isMenuQuestValid_)
                        {
                            noticeText = TALVORA.Text.Manager.GetText("battle_invalid_item_btn_tap_quest");
                        }
                        else
                        {
                            // When both flags allow items, a press shows no text.
                            return;
                        }
                    }

					tapFlyText(btnItem_, noticeText);
				};
			}
			
            TouchEvent changeEvent = btnChange_.GetComponent<TouchEvent>();
            
            if (changeEvent != null)
			{
				changeEvent.OnBeginPress = () =>
				{
					tapFlyText(btnChange_, TALVORA.Text.Manager.GetText("battle_invalid_change_btn_tap"));
				};
			}

            TouchEvent drawEvent = btnWithDraw_.GetComponent<TouchEvent>();
            
            if (drawEvent != null)
			{
				drawEvent.OnBeginPress = () =>
				{
					tapFlyText(btnWithDraw_, TALVORA.Text.Manager.GetText("battle_invalid_escape_btn_tap"));
				};
			}
			
            // 初期化
            objWall_.SetActive(false);
            // The menu starts with the wall hidden and notifies false only if a handler is already
            // attached.
            if (this.WallShowAction != null)
            {
                this.WallShowAction(false);
            }
		}

 	   void Start () {
 	   }
  
  	  void Update () {
  	  }

  	  void OnDestroy() {
  	  }
    }
}
