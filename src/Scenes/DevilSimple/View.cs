/*
 * Builds and refreshes a pop-up card that shows one creature's name, level, icon, rarity, grade,
 * resistances, skills, stats, accessories and arche data. Create and CreateEmpty load the card
 * prefab and play the open sound. Create fills the card through SetupDevil and then starts the
 * entry animation, while UpdateDevil refills it without animation. SetupDevil destroys and
 * rebuilds the child views, but Reflesh refreshes the existing ones in place, so it relies on
 * SetupDevil having run first. The owner sets the public callback fields, and the card reads them
 * only when a button fires, so handlers can be swapped or cleared at any time.
 */
using TALVORA.Common;
using TALVORA.Text;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Drama;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Magatama;
using Peltevex.Sys.Sound;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		/// <summary>
		/// Pop-up card for one creature. Pressing the info button switches between status with
		/// skills and power with accessories.
		/// </summary>
		public class View : Peltevex.Utility.MVC.View
		{
			[SerializeField]
			private Peltevex.Common.UI.Wall wall;

			[SerializeField]
			private RawImage rimgIcon;

			[SerializeField]
			private UnityEngine.UI.Text txtName;

			[SerializeField]
			private UnityEngine.UI.Text txtRace;

			[SerializeField]
			private UnityEngine.UI.Text txtLv;

			[SerializeField]
			private UnityEngine.UI.Text txtLv_msg;

			[SerializeField]
			private UnityEngine.UI.Text txtHp;

			[SerializeField]
			private Transform trsRarityRoot;

			[SerializeField]
			private Transform trsGradeRoot;

			[SerializeField]
			private Transform trsStatusRoot;

			[SerializeField]
			private Transform trsSkillRoot;

			[SerializeField]
			private Transform trsResistRoot;

			[SerializeField]
			private Transform trsPowerRoot;

			[SerializeField]
			private Transform trsMagatamaRoot;

			[SerializeField]
			private Transform trsArcheRoot;

			[SerializeField]
			private Animator animator;

			[SerializeField]
			private Button btnInfo;

			[SerializeField]
			private Button btnReview;

			[SerializeField]
			private Button btnHowTo;

			[SerializeField]
			private Toggle tglLock;

			[SerializeField]
			private Peltevex.Game.Devil.IllustView ilstView;

			[SerializeField]
			private RectTransform rtrs;

			private Peltevex.Game.Devil.RarityView rarityView;

			private Peltevex.Game.Devil.GradeView gradeView;

			private Peltevex.Game.Devil.ResistView resistView;

			/// <summary>
			/// False shows the status and skill panels, true shows the power and accessory panels;
			/// the info button flips it, and Change applies it.
			/// </summary>
			private bool showEx;

			private Peltevex.Game.Devil.StatusView statusView;

			private Peltevex.Game.Devil.SimpleSkillView skillView;

			private Peltevex.Game.Devil.PowerView powerView;

			private Peltevex.Game.Devil.MagatamaView magatamaView;

			private Peltevex.Game.Devil.ArcheView archeView;

			public Action onClosed;

			public Action<SCSkill, bool> onClickSkill;

			public Action<SCMagatama> onClickMagatama;

			public Action<SCDevil> onClickReview;

			public Action<SCDevil, bool> onLock;

			public Action<SCDevil> onClickHowTo;

			/// <summary>
			/// Set only through the write-only OnEntryFinish property, and called by the animation
			/// event receiver that SetupDevil hooks up, so a card from CreateEmpty never calls it.
			/// </summary>
			private Action entryFinishCallback;

			/// <summary>
			/// Copied in by SetLock and polled every frame by Update.
			/// </summary>
			private bool isSelfDisableOperation;

			public Action OnEntryFinish
			{
				set
				{
					entryFinishCallback = value;
				}
			}

			/// <summary>
			/// Read by OnClose, which refuses to close while this is true.
			/// </summary>
			public bool IsPlayingTutorial
			{
				get;
				set;
			}

			public View()
			{
			}

			/// <summary>
			/// The remaining parameters are passed unchanged to SetupDevil, apart from
			/// isAnalyzeUnknown, which is turned into the analyze value first.
			/// </summary>
			public static View Create(Peltevex.Http.Devil.SCDevil devil, bool isAnalyzeUnknown = false, bool isPvp = false, bool isPictures = false, Transform trs = null, int fakeAlz = 0, bool isSelf = false, bool isSelfDisableOperation = false, bool isReview = false, bool isHowTo = false)
			{
				// Without a parent transform the card is created as its own overlay; with one it
				// goes under that parent.
				View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/DevilSimple/devil_simple", trs, "devil_simple", null, TALVORA.uGUI.Layer.Overlay, trs == null);
				int analyzeAttr = 0;
				if (isAnalyzeUnknown)
				{
					// Setting the top bit marks the analyze value as unknown-mode while keeping
					// the low bits. Example: anlz 5 becomes int.MinValue + 5, a negative number. 0
					// means no analyze override.
					analyzeAttr = devil.anlz | int.MinValue;
				}
				view.Setup(devil, analyzeAttr, isPvp, isPictures, fakeAlz, isSelf, isSelfDisableOperation, isReview, isHowTo);
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_OPEN);
				return view;
			}

			/// <summary>
			/// No creature data is shown and no child views are built, so only a tap on the wall
			/// can close this card until a creature is set with UpdateDevil.
			/// </summary>
			public static View CreateEmpty()
			{
				View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/DevilSimple/devil_simple", null, "devil_simple", null, TALVORA.uGUI.Layer.Overlay, true);
				view.SetupEmpty();
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_OPEN);
				return view;
			}

			/// <summary>
			/// Uses the same analyze encoding as Create, but plays no sound and no entry animation,
			/// so the card changes in place.
			/// </summary>
			public void UpdateDevil(Peltevex.Http.Devil.SCDevil devil, bool isAnalyzeUnknown = false, bool isPvp = false, bool isPictures = false, Transform trs = null, int fakeAlz = 0, bool isSelf = false, bool isSelfDisableOperation = false, bool isReview = false, bool isHowTo = false)
			{
				int analyzeAttr = 0;
				if (isAnalyzeUnknown)
				{
					analyzeAttr = devil.anlz | int.MinValue;
				}
				SetupDevil(devil, analyzeAttr, isPvp, isPictures, fakeAlz, isSelf, isSelfDisableOperation, isReview, isHowTo);
			}

			public void Close()
			{
				OnClose();
			}

			/// <summary>
			/// Unlike UpdateDevil, this keeps the existing child views and calls their refresh
			/// methods, then reapplies the current showEx panel choice.
			/// </summary>
			public void Reflesh(Peltevex.Http.Devil.SCDevil devil, bool isAnalyzeUnknown = false)
			{
				int analyzeAttr = 0;
				if (isAnalyzeUnknown)
				{
					analyzeAttr = devil.anlz | int.MinValue;
				}
				Restart(devil, analyzeAttr);
			}

			/// <summary>
			/// Chooses one of three modes: operation-disabled, where the toggle is visible and
			/// locked off; the player's own creature, where the toggle is live; or someone else's
			/// creature, where the toggle is hidden.
			/// </summary>
			public void SetLock(Peltevex.Http.Devil.SCDevil devil, bool isSelf, bool isSelfDisableOperation)
			{
				this.isSelfDisableOperation = isSelfDisableOperation;
				// Operation-disabled mode shows the toggle with an opaque disabled color and no
				// listener; Update then forces it back off.
				if (isSelfDisableOperation)
				{
					tglLock.gameObject.SetActive(true);
					ColorBlock colors = tglLock.colors;
					Color disabledColor = colors.disabledColor;
					disabledColor.a = 1f;
					colors.disabledColor = disabledColor;
					tglLock.colors = colors;
					// With no listener, a user switch sends no lock request; Update undoes the
					// switch on the next frame.
					tglLock.onValueChanged.RemoveAllListeners();
				}
				else if (isSelf)
				{
					tglLock.gameObject.SetActive(true);
					// Listeners are removed before isOn is set, so loading the current lock state
					// does not fire onLock.
					tglLock.onValueChanged.RemoveAllListeners();
					tglLock.isOn = devil.is_lck;
					// The lambda captures this devil, so a later SetLock call for another creature
					// replaces it, because all listeners are removed first.
					tglLock.onValueChanged.AddListener((bool _value) => {
						if (onLock != null)
						{
							onLock(devil, _value);
						}
					});
				}
				else
				{
					tglLock.gameObject.SetActive(false);
				}
			}

			/// <summary>
			/// The entry trigger is set after the content is filled, so the animation plays over a
			/// complete card.
			/// </summary>
			private void Setup(Peltevex.Http.Devil.SCDevil devil, int analyzeAttr, bool isPvp, bool isPictures, int fakeAlz, bool isSelf, bool isSelfDisableOperation, bool isReview, bool isHowTo)
			{
				SetupDevil(devil, analyzeAttr, isPvp, isPictures, fakeAlz, isSelf, isSelfDisableOperation, isReview, isHowTo);
				animator.SetTrigger("entry");
			}

			private void SetupDevil(Peltevex.Http.Devil.SCDevil devil, int analyzeAttr, bool isPvp, bool isPictures, int fakeAlz, bool isSelf, bool isSelfDisableOperation, bool isReview, bool isHowTo)
			{
				// An unknown creature id leaves the whole card as it was.
				Peltevex.Http.Devil.SCBD devil_data = Peltevex.Common.Context.FindDevil(devil.id);
				if (devil_data == null)
				{
					return;
				}
				txtName.text = devil_data.name;
				txtRace.text = Peltevex.Common.Context.FindDevilRaceName(devil_data.race);
				txtLv.text = devil.lv.ToString();
				txtLv.color = Peltevex.Game.Devil.Model.GetLevelColor(devil.lv, devil.rarity);
				txtLv_msg.color = Peltevex.Game.Devil.Model.GetLevelColor(devil.lv, devil.rarity);
				Peltevex.Common.Static.Icon icon = Peltevex.Common.Static.Icon.DevilMedium;
				string filePath = Peltevex.Common.Static.GetImageFilePath(icon, devil_data.img);
				Peltevex.Common.UI.ImageLoader.Request(rimgIcon, filePath, null);
				ilstView.Setup(devil_data);
				// The old child views are destroyed before new ones are made, so repeated updates
				// leave one copy of each view; on the first setup every field is null and
				// DestroyView skips it.
				DestroyView(rarityView);
				DestroyView(gradeView);
				DestroyView(resistView);
				DestroyView(skillView);
				DestroyView(magatamaView);
				DestroyView(powerView);
				DestroyView(statusView);
				rarityView = Peltevex.Game.Devil.RarityView.Create(devil.rarity, devil.is_awk, trsRarityRoot);
				gradeView = Peltevex.Game.Devil.GradeView.Create(trsGradeRoot, devil_data.grade);
				// PvP cards show faked resistances driven by fakeAlz instead of the creature's
				// real analyze data.
				if (isPvp)
				{
					resistView = Peltevex.Game.Devil.ResistView.CreateFake(devil, trsResistRoot, analyzeAttr, fakeAlz);
				}
				else
				{
					resistView = Peltevex.Game.Devil.ResistView.Create(devil, trsResistRoot, analyzeAttr);
				}
				skillView = Peltevex.Game.Devil.SimpleSkillView.Create(trsSkillRoot);
				// Skill clicks go through OnClickSkill, which reads onClickSkill at click time, so
				// the owner can set or clear that field after the view exists.
				skillView.onClickSkill = new Action<SCSkill, bool>(OnClickSkill);
				if (wall != null)
				{
					wall.onClick = OnClose;
				}
				// Listeners are removed before one is added, so each SetupDevil call leaves
				// exactly one listener on the button and no stale lambdas for earlier creatures.
				btnInfo.onClick.RemoveAllListeners();
				btnInfo.onClick.AddListener(() => {
					showEx = !showEx;
					Change();
				});
				// Picture-book mode takes priority: when isPictures is set, isReview is ignored
				// and SetLock is skipped.
				if (isPictures)
				{
					btnReview.gameObject.SetActive(true);
					btnReview.onClick.RemoveAllListeners();
					btnReview.onClick.AddListener(() => {
						if (onClickReview != null)
						{
							onClickReview(devil);
						}
					});
					// In picture-book mode the card is centered at scale 1, and the lock is
					// hidden.
					rtrs.pivot = new Vector2(0.5f, 0.5f);
					rtrs.localScale = new Vector3(1f, 1f, 1f);
					rtrs.localPosition = new Vector3(0f, 0f, 0f);
					tglLock.gameObject.SetActive(false);
				}
				else if (!isReview)
				{
					btnReview.gameObject.SetActive(false);
					btnReview.onClick.RemoveAllListeners();
					SetLock(devil, isSelf, isSelfDisableOperation);
				}
				else
				{
					btnReview.gameObject.SetActive(true);
					btnReview.onClick.RemoveAllListeners();
					btnReview.onClick.AddListener(() => {
						if (onClickReview != null)
						{
							onClickReview(devil);
						}
					});
					SetLock(devil, isSelf, isSelfDisableOperation);
				}
				if (isPvp)
				{
					skillView.RefreshPVP(devil);
					// In PvP the accessories are not shown (null list) and cannot be clicked.
					magatamaView = Peltevex.Game.Devil.MagatamaView.Create(null, trsMagatamaRoot, null);
				}
				else
				{
					skillView.Setup(devil, false, false, false);
					// Accessory clicks read onClickMagatama when the click happens; Control also
					// returns early when it gets a null accessory.
					magatamaView = Peltevex.Game.Devil.MagatamaView.Create(devil.mgtms, trsMagatamaRoot, (SCMagatama value) => {
						if (onClickMagatama != null)
						{
							onClickMagatama(value);
						}
					});
				}
				if (isHowTo)
				{
					btnHowTo.gameObject.SetActive(true);
					btnHowTo.onClick.RemoveAllListeners();
					btnHowTo.onClick.AddListener(() => {
						if (onClickHowTo != null)
						{
							onClickHowTo(devil);
						}
					});
				}
				else
				{
					btnHowTo.gameObject.SetActive(false);
					btnHowTo.onClick.RemoveAllListeners();
				}
				// Shows hpmx, the maximum, while Restart shows the current hp.
				txtHp.text = devil.hpmx.ToString();
				powerView = Peltevex.Game.Devil.PowerView.Create(devil, trsPowerRoot, false);
				statusView = Peltevex.Game.Devil.StatusView.Create(devil, trsStatusRoot);
				// The extra panels start hidden to match showEx's starting value of false.
				powerView.gameObject.SetActive(false);
				magatamaView.gameObject.SetActive(false);
				// Any animation event from a child triggers the entry-finished callback, whatever
				// its tag.
				Peltevex.Common.Animation.EventReceiver componentInChildren = GetComponentInChildren<Peltevex.Common.Animation.EventReceiver>();
				if (componentInChildren != null)
				{
					componentInChildren.onEvent = new Action<int>((int tag) => {
						if (entryFinishCallback != null)
						{
							entryFinishCallback();
						}
					});
				}
				// The arche view is created only once and refreshed after that, so repeated
				// updates do not stack copies.
				if (archeView == null)
				{
					archeView = Peltevex.Game.Devil.ArcheView.Create(devil.arc, trsArcheRoot, Peltevex.Game.Devil.ArcheView.Size.L);
				}
				else
				{
					archeView.Setup(devil.arc);
				}
			}

			/// <summary>
			/// Destroys the child view's whole game object, not only the component, and does
			/// nothing for a view that was never created.
			/// </summary>
			private void DestroyView(Component view)
			{
				if (view != null)
				{
					Destroy(view.gameObject);
				}
			}

			/// <summary>
			/// Only the wall close path and the entry animation are set up; the buttons and the
			/// lock toggle keep their prefab defaults.
			/// </summary>
			private void SetupEmpty()
			{
				if (wall != null)
				{
					wall.onClick = OnClose;
				}
				animator.SetTrigger("entry");
			}

			/// <summary>
			/// Like SetupDevil, this returns early if the creature id is unknown. The rarity is
			/// always redrawn as not awakened here, while SetupDevil passes is_awk.
			/// </summary>
			private void Restart(Peltevex.Http.Devil.SCDevil devil, int analyzeAttr)
			{
				Peltevex.Http.Devil.SCBD devil_data = Peltevex.Common.Context.FindDevil(devil.id);
				if (devil_data == null)
				{
					return;
				}
				txtName.text = devil_data.name;
				txtRace.text = Peltevex.Common.Context.FindDevilRaceName(devil_data.race);
				txtLv.text = devil.lv.ToString();
				txtLv.color = Peltevex.Game.Devil.Model.GetLevelColor(devil.lv, devil.rarity);
				txtLv_msg.color = Peltevex.Game.Devil.Model.GetLevelColor(devil.lv, devil.rarity);
				// This shows hp, while SetupDevil shows hpmx.
				txtHp.text = devil.hp.ToString();
				rarityView.Setup(devil.rarity, false);
				gradeView.Setup(devil_data.grade);
				statusView.Refresh(devil);
				Peltevex.Common.Static.Icon icon = Peltevex.Common.Static.Icon.DevilMedium;
				string filePath = Peltevex.Common.Static.GetImageFilePath(icon, devil_data.img);
				Peltevex.Common.UI.ImageLoader.Request(rimgIcon, filePath, null);
				resistView.Refresh(devil, analyzeAttr);
				skillView.Setup(devil, false, false, false);
				powerView.Setup(devil, true);
				magatamaView.Setup(devil.mgtms, (SCMagatama value) => {
					if (onClickMagatama != null)
					{
						onClickMagatama(value);
					}
				});
				archeView.Setup(devil.arc);
				// Calling Change makes the visible panels match showEx after the refresh, because
				// the views' own refresh may not keep their active state.
				Change();
			}

			/// <summary>
			/// skillView.Restart runs each time the status side is shown again, so the skill panel
			/// restarts whenever it becomes visible.
			/// </summary>
			private void Change()
			{
				if (showEx)
				{
					statusView.gameObject.SetActive(false);
					skillView.gameObject.SetActive(false);
					powerView.gameObject.SetActive(true);
					magatamaView.gameObject.SetActive(true);
				}
				else
				{
					statusView.gameObject.SetActive(true);
					skillView.gameObject.SetActive(true);
					skillView.Restart();
					powerView.gameObject.SetActive(false);
					magatamaView.gameObject.SetActive(false);
				}
			}

			/// <summary>
			/// This is the skill view's click target; it forwards the click only if an owner
			/// handler is set, so a click after StopControl does nothing.
			/// </summary>
			private void OnClickSkill(SCSkill skill, bool is_awk)
			{
				if (onClickSkill != null)
				{
					onClickSkill(skill, is_awk);
				}
			}

			private void OnClose()
			{
				// Closing is blocked while the tutorial drama is playing, including taps on the
				// wall and the back key.
				if (IsPlayingTutorial)
				{
					return;
				}
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
				// The out animation starts before onClosed runs, so the owner's scene change
				// happens while the close animation is playing.
				animator.SetTrigger("out");
				if (onClosed != null)
				{
					onClosed();
				}
			}

			/// <summary>
			/// Update does nothing unless SetLock was last called in operation-disabled mode,
			/// because only then is isSelfDisableOperation true.
			/// </summary>
			private void Update()
			{
				// Resets the toggle every frame in case the user switches it on, and shows a
				// message explaining the lock is disabled.
				if (isSelfDisableOperation && tglLock.isOn)
				{
					// Setting isOn to false has no listener to fire in this mode, so turning the
					// toggle back off sends no unlock request.
					tglLock.isOn = false;
					string text = TALVORA.Text.Manager.GetText("devil_simple_lock_disable", new object[0]);
					Peltevex.Common.UI.FlyText.View.Add(text);
				}
			}
		}
	}
}
