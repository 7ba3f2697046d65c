/*
 * Drives the battle talk screen's UI: typed-out dialogue lines, a set of question buttons,
 * contract and trade item panels, heal and damage effects, and the title banner. Create loads the
 * prefab and runs Setup, which builds one button per buttonRoot entry, so Setup has to finish
 * before Question, EndQuestion or OnClick are used. The caller sets onClick, shows choices with
 * Question, gets the chosen id through OnClick and then calls EndQuestion. Most panels appear by
 * setting an animator "entry" trigger and leave by an "out" trigger, followed by a timed or
 * event-driven deactivation.
 */
using System;
using System.Collections;
using TALVORA.uGUI;
using TALVORA.Text;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Game.Chat;
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Sys.Scene;
using static Peltevex.Scenes.Battle.Talk.Control;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Sys.UI;
using Peltevex.Scenes;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Sound;

namespace Peltevex.Scenes.Battle.Talk.UI
{
	public class View : MonoBehaviour
	{
		[SerializeField] private GameObject question;
		[SerializeField] private Transform[] buttonRoot;
		[SerializeField] private GameObject skit;
		[SerializeField] private Text txtOnly_;
		[SerializeField] private Text textSkit;
		[SerializeField] private Text textDevilName;
		[SerializeField] private GameObject cont;
		[SerializeField] private Text textDescription;

		[SerializeField] private Animator titleAnimator;
		[SerializeField] private Animator heal;
		[SerializeField] private Animator damage;

		[SerializeField] private Text targetName_;
		[SerializeField] private Text txtDevilTalk_;

		[SerializeField] private Animator tradeAnimator;
		[SerializeField] private RawImage tradeItemImage;
		[SerializeField] private Text tradeTxtRequest_;
		[SerializeField] private Text tradeTxtRequestNum_;
		[SerializeField] private Text txtTradeTitle_;
		[SerializeField] private Text tradeTxtPossession_;
		[SerializeField] private Text tradeTxtPossessionNum_;
		[SerializeField] private Color tradeShortColor_ = Color.white;
		[SerializeField] private LongPressEventWithSE tradeLongTap_;
		[SerializeField] private GameObject tradeRootObj_;

		[SerializeField] private Animator contractAnimator;
		[SerializeField] private Button contractButton;
		[SerializeField] private Text contractTextButton_;
		[SerializeField] private Text contractTitle;
		[SerializeField] private Text contractPossession_;
		[SerializeField] private Text contractNum;
		[SerializeField] private RawImage contractImage;
		[SerializeField] private LongPressEventWithSE contractLongTap_;
		[SerializeField] private GameObject contractRootObj_;

		/// <summary>
		/// Filled by Setup, with one element per buttonRoot entry. Question, EndQuestion and
		/// OnClick all index into this array.
		/// </summary>
		private BattleTalkButton[] btn;
		private bool isVisibleContract;
		private bool isInitializedContractImage;
		private bool isVisibleTrade;
		public Action<int> onClick;

		private bool isQuestioning;

		public Animator descrAnimator_;
		public Animator skitAnimator_;

		private Color tradeColorTxtOrg_ = Color.white;

		public UnityEngine.Events.UnityAction onClickContract {
			set { setOnClickListener(contractButton, value); }
		}
		private bool is_tutorial;

		private bool skitComplete_;

		/// <summary>
		/// Setup runs before the view is returned, so the buttons, texts and hidden panels are
		/// ready when the caller gets it.
		/// </summary>
		public static View Create(Transform root, bool is_tutorial = false)
		{
			var view = Peltevex.Sys.UI.Manager.Create<View>(ResourcePath.createUI("battle_talk"), root, "battle");
			view.Setup(is_tutorial);
			return view;
		}

		public void Description(string str)
		{
			textDescription.text = str;
			// The entry animation restarts only if the panel is not already in its stay state.
			// Turning the object off and on resets the animator to its default state, so "entry"
			// plays from the start instead of stacking on an animation already running.
			if(descrAnimator_.GetCurrentAnimatorStateInfo(0).IsName("battle_get_info_stay") == false) {
				descrAnimator_.gameObject.SetActive(false);
				descrAnimator_.gameObject.SetActive(true);
				descrAnimator_.SetTrigger( "entry" );
			}
		}

		public void EndDescription()
		{
			descrAnimator_.SetTrigger( "out" );
		}

		/// <summary>
		/// Resets skitComplete_ before starting the typing coroutine, so an earlier SetSkitComplete
		/// call does not skip this line. For an empty string the coroutine shows the arrow at once.
		/// </summary>
		public void PlaySkit(string str)
		{
			skit.SetActive(true);
			skitAnimator_.SetTrigger( "entry" );
			skitComplete_ = false;
			StartCoroutine( SkitStr( str ) );
			if(str.Length > 0) {
				SetSkitArrow(false);
			}
		}

		public void EndSkit()
		{
			if(skit.activeSelf == false) {
				return;
			}
			skitAnimator_.SetTrigger( "out" );
			StartCoroutine(delayedDeactivate(0.2f, skit));
		}

		public bool IsSkitComplete()
		{
			return skitComplete_;
		}

		public void SetSkitComplete()
		{
			skitComplete_ = true;
		}

		/// <summary>
		/// Types str into the label one character every 0.05 seconds, so "abc" takes about 0.15
		/// seconds. If the devil name label is missing or empty, the plain-text label is used
		/// instead of the skit label.
		/// </summary>
		private IEnumerator SkitStr(string str)
		{
			var temp = string.Empty;
			textSkit.text = string.Empty;
			txtOnly_.text = string.Empty;

			// ただのセリフかデビルのセリフか
			var txt = textSkit;
			if (textDevilName == null || string.IsNullOrEmpty(textDevilName.text)) {
				txt = txtOnly_;
			}

			while (0 < str.Length)
			{
				// Checked before each character, so SetSkitComplete appends the rest of the string
				// in one step and ends the typing.
				if(skitComplete_) {
					temp += str;
					txt.text = temp;
					break;
				}
				
				temp += str.Substring(0, 1);
				str = str.Remove(0, 1);
				txt.text = temp;

				yield return new WaitForSeconds(0.05f);
			}

			// Set on both the normal and the skipped path, so IsSkitComplete reports true and the
			// continue arrow appears only after the full text is visible.
			skitComplete_ = true;

			SetSkitArrow(true);

			yield break;
		}

		/// <summary>
		/// Maps each question index to a button slot. With up to 3 questions, pattern 0 uses slots
		/// 0, 1 and 2. With 4 or more, pattern 1 uses slots 0, 1, 3 and 4, so for 4 questions slot
		/// 2 stays hidden.
		/// </summary>
		public void Question(Control.Question[] questions)
		{
			question.SetActive(true);

			var start = new[,]
			{
				{0, 1, 2, -1},
				{0, 1, 3, 4}
			};

			var pattern = 0;
			if(questions.Length > 3) {
				pattern = 1;
			}

			// Every button is hidden first, so slots left over from the previous question set do
			// not stay visible.
			for (var i = 0; i < btn.Length; i++)
			{
				btn[i].gameObject.SetActive(false);
			}

			for (var i = 0; i < btn.Length; i++)
			{
				string text = null;

				if (i < questions.Length)
				{
					text = questions[i].text;
				}

				// Questions with null or empty text are skipped, and their slot stays hidden.
				if (string.IsNullOrEmpty(text)) {
					continue;
				}

				btn[start[pattern, i]].gameObject.SetActive(true);
				btn[start[pattern, i]].button.enabled = true;
				btn[start[pattern, i]].animator.SetTrigger("entry");
				btn[start[pattern, i]].text.text = text;
				btn[start[pattern, i]].Damage = questions[i].damage;
			}

			isQuestioning = true;
		}

		/// <summary>
		/// Buttons that are visible, not at index select and have an active animator play "out".
		/// Every other button has its component disabled. The question root is deactivated 0.4
		/// seconds later. Clearing isQuestioning makes repeat calls do nothing and makes OnClick
		/// ignore further taps.
		/// </summary>
		public void EndQuestion(int select)
		{
			if (isQuestioning == false) {
				return;
			}

			for (var i = 0; i < btn.Length; ++i) {
				var one = btn[i];
				if (one.gameObject.activeSelf && i != select && one.animator.isActiveAndEnabled) {
					one.animator.SetTrigger( "out" );
				}
				else {
					one.enabled = false;
				}
			}

			StartCoroutine(delayedDeactivate(0.4f, question));

			isQuestioning = false;
		}

		/// <summary>
		/// Adds up scaled frame time, so a time scale of zero delays the deactivation. At least one
		/// frame always passes before obj is turned off.
		/// </summary>
		IEnumerator delayedDeactivate(float duration, GameObject obj)
		{
			float time = 0f;
			while(time < duration) {
				yield return null;
				time += Time.deltaTime;
			}
			obj.SetActive(false);
		}

		/// <summary>
		/// Returns early when no items are held and none were used, and in the tutorial. The item
		/// icon is requested only on the first call for this view. The number turns to the shortage
		/// colour when num &lt; need. Resetting "out" cancels a pending hide trigger before "entry"
		/// is set.
		/// </summary>
		public void ShowContract(int id, int need, int num, bool isUsed)
		{
			if((num <= 0 && !isUsed) || is_tutorial) {
				return;
			}
			contractRootObj_.SetActive( true );
			isVisibleContract = true;

			if(!isInitializedContractImage) {
				isInitializedContractImage = true;
				var item = Context.FindItem(id);
				if(item != null) {
					ImageLoader.Request(contractImage, Static.GetImageFilePath(Static.Icon.Item, item.img));
				}
			}

			contractAnimator.gameObject.SetActive(true);
			contractNum.text = num.ToString();
			contractTextButton_.text = TALVORA.Text.Manager.GetText("battle_contract_btn", need);

			if(num < need) {
				contractNum.color = tradeShortColor_;
			} else {
				contractNum.color = tradeColorTxtOrg_;
			}
			if(!contractAnimator.GetCurrentAnimatorStateInfo(0).IsName("battle_talk_contract_stay")) {
				contractAnimator.ResetTrigger("out");
				contractAnimator.SetTrigger("entry");
			}
			// Listeners are cleared before one is added, so repeated calls keep a single
			// long-press action. That action opens the ItemSimple scene with this call's id and
			// num.
			contractLongTap_.onLongPress.RemoveAllListeners();
			contractLongTap_.onLongPress.AddListener(() => {
				var prize = new SCPrize
				{
					id = id,
					num = num,
					type = (int)Peltevex.Http.Prize.Type.Item,
				};
				Peltevex.Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
			});
		}

		/// <summary>
		/// The panels are turned off only when the animator's EventReceiver fires. The handler is
		/// assigned rather than added, so each call replaces the previous one.
		/// </summary>
		public void HideContract()
		{
			if(!isVisibleContract) {
				return;
			}
			isVisibleContract = false;
			contractAnimator.SetTrigger( "out" );

			contractAnimator.gameObject.GetComponent<EventReceiver>().onEvent = _ =>
			{
				contractAnimator.gameObject.SetActive(false);
				contractRootObj_.SetActive( false );
			};
		}

		/// <summary>
		/// A need of 0 means there is nothing to trade, so no panel appears. Unlike the contract
		/// panel, this one colours the requested count and not the held count.
		/// </summary>
		public void ShowTrade(int id, int need, int num)
		{
			if(need == 0) {
				return;
			}
			tradeRootObj_.SetActive( true );
			isVisibleTrade = true;
			var item = Context.FindItem(id);
			if(item != null) {
				tradeItemImage.gameObject.SetActive(true);
				ImageLoader.Request(tradeItemImage, Static.GetImageFilePath(Static.Icon.Item, item.img));
			}
			tradeAnimator.gameObject.SetActive(true);
			tradeAnimator.ResetTrigger("out");
			tradeAnimator.SetTrigger("entry");
			tradeTxtRequestNum_.text = need.ToString();
			tradeTxtPossessionNum_.text = num.ToString();
			if(num < need) {
				tradeTxtRequestNum_.color = tradeShortColor_;
			} else {
				tradeTxtRequestNum_.color = tradeColorTxtOrg_;
			}
			tradeLongTap_.onLongPress.RemoveAllListeners();
			tradeLongTap_.onLongPress.AddListener(() => {
				var prize = new SCPrize
				{
					id = id,
					num = num,
					type = (int)Peltevex.Http.Prize.Type.Item,
				};
				Peltevex.Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
			});
		}

		public void HideTrade()
		{
			if(!isVisibleTrade) {
				return;
			}
			isVisibleTrade = false;
			tradeAnimator.SetTrigger( "out" );
			tradeAnimator.gameObject.GetComponent<EventReceiver>().onEvent = _ =>
			{
				tradeAnimator.gameObject.SetActive(false);
				tradeRootObj_.SetActive( false );
			};
		}

		public void SetDevilName(string name)
		{
			textDevilName.text = name;
		}

		public void SetSkitArrow(bool flag)
		{
			cont.SetActive(flag);
		}

		/// <summary>
		/// Besides playing the banner, it switches the chat root to the Talk scene.
		/// </summary>
		public void InitTitle(string title, string name)
		{
			targetName_.text = title + " " + name;

			titleAnimator.SetTrigger( "entry" );
			Game.Chat.Control.ChangeRoot(Game.Chat.Scene.Talk);
		}

		public void TermTitle()
		{
			titleAnimator.SetTrigger( "out" );
		}

		public void EnableContract() {
			if(contractButton != null) {
				contractButton.enabled = true;
			}
		}

		public void DisableContract() {
			if(contractButton != null) {
				contractButton.enabled = false;
			}
		}

		/// <summary>
		/// Sets interactable to false, which shows the button as unusable. DisableContract only
		/// turns off the Button component.
		/// </summary>
		public void InteractableContact() {
			if(contractButton != null) {
				contractButton.interactable = false;
			}
		}

		/// <summary>
		/// Toggling the object resets the animator, so every call replays the heal effect from its
		/// start, together with its sound effect.
		/// </summary>
		public void ShowHeal() {
			heal.gameObject.SetActive( false );
			heal.gameObject.SetActive( true );
			heal.SetTrigger( "entry" );
			var gameManager = GameManager.Instance;
			gameManager.Sound.PlaySE(SE_SYS_CMN.BTL_TALK_CURE);
		}

		public void HideHeal() {
			heal.gameObject.SetActive( false );
		}

		/// <summary>
		/// Returns true once the animator has reached the out state, even while that clip is still
		/// playing.
		/// </summary>
		public bool IsHealEnd() {
			if(heal.gameObject.activeSelf == false) {	// 非アクティブならばtrueを返す
				return true;
			}
			if(heal.GetCurrentAnimatorStateInfo(0).IsName("talk_screen_heal_out")) {
				return true;
			}
			return false;
		}

		public void ShowDamage() {
			damage.gameObject.SetActive( false );
			damage.gameObject.SetActive( true );
			damage.SetTrigger( "entry" );
			var gameManager = GameManager.Instance;
			gameManager.Sound.PlaySE(SE_SYS_CMN.BTL_TALK_DAMAGE);
		}

		public void HideDamage() {
			damage.gameObject.SetActive( false );
		}

		public bool IsDamageEnd() {
			if(damage.gameObject.activeSelf == false) {	// 非アクティブならばtrueを返す
				return true;
			}
			if(damage.GetCurrentAnimatorStateInfo(0).IsName("talk_screen_damage_out")) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// A non-null action is added next to any existing listeners, including useContract from
		/// Setup. Null removes all of them.
		/// </summary>
		private static void setOnClickListener(Button button, UnityEngine.Events.UnityAction action)
		{
			if (action != null) {
				button.onClick.AddListener(action);
			} else {
				button.onClick.RemoveAllListeners();
			}
		}

		private void useContract()
		{
		}

		private void Setup(bool is_tutorial)
		{
			this.is_tutorial = is_tutorial;
			isInitializedContractImage = false;

			// Maps a button index to the id sent to onClick. Buttons 2 and 3 both report 2, and
			// button 4 reports 3. With more than five buttonRoot entries, this table is too short.
			var order = new[]
			{
				0,
				1,
				2,
				2,
				3
			};

			btn = new BattleTalkButton[buttonRoot.Length];
			for(var i = 0; i < btn.Length; ++i) {
				btn[i] = Peltevex.Sys.UI.Manager.Create(ResourcePath.createUI("battle_talk_button"), buttonRoot[i], "battle").GetComponent<BattleTalkButton>();
				btn[i].transform.localScale = Vector3.one;
			}

			for (var i = 0; i < btn.Length; ++i)
			{
				// Copied into a local inside the loop, so each lambda captures its own id.
				var id = order[i];
				btn[i].button.onClick.AddListener(() => OnClick(id));
			}
			skit.SetActive(false);
			question.SetActive(false);

			txtDevilTalk_.text = TALVORA.Text.Manager.GetText( "battle_devil_talk" );

			txtTradeTitle_.text = TALVORA.Text.Manager.GetText( "battle_trade" );
			tradeTxtRequest_.text = TALVORA.Text.Manager.GetText( "battle_trade_request" );
			tradeTxtPossession_.text = TALVORA.Text.Manager.GetText( "battle_trade_possession" );
			// The inspector colour of the request number is saved as the normal colour. ShowTrade
			// and ShowContract switch back to it when enough items are held.
			tradeColorTxtOrg_ = tradeTxtRequestNum_.color;
			tradeRootObj_.SetActive( false );

			contractTitle.text = TALVORA.Text.Manager.GetText( "battle_contract" );
			contractPossession_.text = TALVORA.Text.Manager.GetText( "battle_trade_possession" );
			contractRootObj_.SetActive( false );

			contractButton.onClick.AddListener(useContract);
			contractAnimator.gameObject.SetActive(false);
		}

		/// <summary>
		/// Taps that arrive outside a question, or after EndQuestion, are ignored.
		/// </summary>
		private void OnClick(int id)
		{
			if (isQuestioning == false) {
				return;
			}

			if (onClick != null) {
				onClick(id);
			}
		}
	}
}
