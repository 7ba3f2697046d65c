/*
 * Drives the summoner portrait and the battle menu button. Setup stores the menu animator, button
 * and callback from the base. Initialize loads the portrait and wires the button and the
 * EventOpenMenu event to OnClickMenu. isShow_ tracks the portrait's show and hide triggers.
 * isMenuShow_ tracks whether the menu is open, and back-key handling is registered while it is
 * open so that the back key force-closes it. Long press raises an event that shows the summoner's
 * summary for ModelPlayerGroup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http;
using Peltevex.Common;
using Peltevex.Common.UI;
using TALVORA.Scene;

namespace Peltevex.Scenes.Battle.UI
{
	public class SummonerView : Base<SummonerView, Animator, Button, Action<bool>>, IBackKey
	{
		[SerializeField]
		private Animator animator_ = null;

		[SerializeField]
		private RawImage rimgSummoner_ = null;
		[SerializeField]
		private Peltevex.Common.UI.LongPressEvent evtLongPress_ = null;

		[SerializeField]
		private LightMode.Data lightMode_;

		private bool isShow_ = false;
		private bool isMenuShow_ = false;
		private Animator menuAnimator_;
		private Button btnMenu_;
		private Action<bool> actionMenu_;

		/// <summary>
		/// While true, ShowMenu and HideMenu do nothing.
		/// </summary>
		public bool IsMenuShowLock { get; set; }

		public static string PrefabName()
		{
			return "battle_summoner";
		}

		public bool IsMenuBtnInteractable
		{
			get { return btnMenu_ != null ? btnMenu_.interactable: false; }
		}

		public ModelGroup ModelPlayerGroup { get; set; }

		/// <summary>
		/// The listener reads ModelPlayerGroup when the press happens, not when the listener is
		/// added, so the group can be set later.
		/// </summary>
		void Awake()
		{
			evtLongPress_.onLongPress.AddListener(() =>
			{
				EventManager.SafeTrigger<EventShowSummonerSimple>(new EventShowSummonerSimple() { group = this.ModelPlayerGroup });
			});
        }

		void OnDestroy()
		{
			BackKey.Unmount(this);
			EventManager.SafeAllRemove(this);
		}

		protected override void Setup(Animator menuAnimator, Button menuBtn, Action<bool> actionMenu)
		{
			menuAnimator_ = menuAnimator;
			btnMenu_ = menuBtn;
			actionMenu_ = actionMenu;
			
			lightMode_.Process();
			// Long press starts off until LongPressEnable is called.
			LongPressDisable();
		}

		public void Initialize(ModelSummoner summoner)
		{
			ChangeSummonerImg(summoner);

			// Old listeners are cleared first so that calling Initialize more than once does not
			// stack click handlers.
			btnMenu_.onClick.RemoveAllListeners();
			btnMenu_.onClick.AddListener(OnClickMenu);
			// The menu button starts non-interactable until MenuButtonEnable is called.
			btnMenu_.interactable = false;

			BattleCommon.Singleton<EventManager>.Instance.AddListener<EventOpenMenu>(this, instance => { OnClickMenu(); });
		}

		public void Refresh()
		{
		}

		public void Appear()
		{
			// The other triggers are reset so that a pending show or hide cannot fire after the
			// entry. Unlike Show, Appear does not check isShow_.
			animator_.ResetTrigger("show");
			animator_.ResetTrigger("hide");
			animator_.SetTrigger("entry");
			isShow_ = true;
		}

		/// <summary>
		/// Does nothing when already shown or when the object is inactive; in either case isShow_
		/// is left as it is.
		/// </summary>
		public void Show()
		{
			if (isShow_)
			{
				return;
			}

			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			animator_.ResetTrigger("entry");
			animator_.ResetTrigger("hide");
			animator_.SetTrigger("show");
			isShow_ = true;
		}

		public void Hide()
		{
			if (!isShow_)
			{
				return;
			}

			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			animator_.ResetTrigger("show");
			animator_.ResetTrigger("entry");
			animator_.SetTrigger("hide");
			isShow_ = false;
		}

		public void MenuButtonEnable()
		{
			btnMenu_.interactable = true;
		}

		public void MenuButtonDisable()
		{
			btnMenu_.interactable = false;
		}

		public void ShowMenu()
		{
			if (this.IsMenuShowLock) { return; }
			setAnimation("entry");
			if (actionMenu_ != null)
			{
				actionMenu_(true);
			}
		}

		public void HideMenu()
		{
			if (this.IsMenuShowLock) { return; }
			setAnimation("out");
			isMenuShow_ = false;
			BackKey.Unmount(this);
			if (actionMenu_ != null)
			{
				actionMenu_(false);
			}
		}

		/// <summary>
		/// Hides without checking isShow_, clearing every other portrait trigger first.
		/// </summary>
		public void OnAnyHide()
		{
			animator_.ResetTrigger("show");
			animator_.ResetTrigger("entry");
			animator_.ResetTrigger("hide");
			animator_.SetTrigger("any_hide");
			isShow_ = false;
		}

		public void CloseMenu()
		{
			if (isMenuShow_)
			{
				setAnimation("close_preseed");
				isMenuShow_ = false;
				BackKey.Unmount(this);
			}
		}

		public void ForceCloseMenu()
		{
			if (isMenuShow_)
			{
				setAnimation("any_close");
				isMenuShow_ = false;
				BackKey.Unmount(this);
			}
		}

		/// <summary>
		/// Toggles the menu. Closing needs the menu open and the menu animator in its stay state,
		/// so a click during an open or close animation does nothing. Opening is refused while auto
		/// mode is on.
		/// </summary>
		public void OnClickMenu()
		{
			if(menuAnimator_.GetCurrentAnimatorStateInfo(0).IsName("battle_menu_button_stay") && isMenuShow_)
			{
				isMenuShow_ = false;
				setAnimation("close_preseed");
				BackKey.Unmount(this);
			}
			else if (!isMenuShow_)
			{
				if (AutoMode.Enable) { return; }
				isMenuShow_ = true;
                setAnimation("preseed");
				BackKey.Mount(this);
			}
		}

		public void ChangeSummonerImg(ModelSummoner summoner)
		{
			var scSummoner = Peltevex.Common.Context.FindSummoner(summoner.SCSummoner.id);

			if (scSummoner != null)
			{
				var path = Static.GetImageFilePath(Static.Icon.SummonerBustup, scSummoner.img);
				ImageLoader.Request(rimgSummoner_, path);
			}
		}

		public void LongPressEnable()
		{
			evtLongPress_.enabled = true;
		}

		public void LongPressDisable()
		{
			evtLongPress_.enabled = false;
		}

		/// <summary>
		/// Clears the four menu triggers before setting the new one, so only the latest request
		/// drives the menu animator.
		/// </summary>
		private void setAnimation(string trigger)
		{			
			menuAnimator_.ResetTrigger("preseed");
			menuAnimator_.ResetTrigger("close_preseed");
			menuAnimator_.ResetTrigger("out");
			menuAnimator_.ResetTrigger("entry");
			menuAnimator_.SetTrigger(trigger);
		}

		public void OnBackKey()
		{
			ForceCloseMenu();
		}
	}
}
