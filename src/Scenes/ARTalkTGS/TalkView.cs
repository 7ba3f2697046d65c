/*
 * Builds and drives the AR talk screen: speech and request text panels, a title banner, a seed
 * effect chosen by grade, a noise overlay, a pointer hand, a center dialog and a capture preview
 * with save, cancel and Twitter buttons. Create loads the prefab and runs Setup, which makes the
 * back button, dialog and description view, so methods that use those rely on Setup having run.
 * Most methods set label text and then fire triggers on m_root_anim, m_request_talk_anim or
 * titleAnimator. isConfirmShow is set by a capture tap and cleared by the cancel path; while it is
 * set, back acts as cancel and the noise overlay is suppressed. The owner reacts through the
 * public callbacks.
 */
using TALVORA.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.ARTalkTGS
{
	public class TalkView : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Thresholds for SetUpDevilSeed: GRADE_0 is 39, GRADE_1 is 59 and GRADE_2 is 79, each 20
		/// above the last.
		/// </summary>
		private const int GRADE_0 = 0 + 39;
		private const int GRADE_1 = GRADE_0 + 20;
		private const int GRADE_2 = GRADE_1 + 20;

		public System.Action<Texture2D> onClickSaveBtn;
		public System.Action onClickCancelBtn;
		/// <summary>
		/// True from a capture tap until the cancel path runs; while it is true, the back button
		/// cancels the preview and NoiseEntry does nothing.
		/// </summary>
		public bool isConfirmShow = false;

		public System.Action onClickBackBtn;
		public System.Action onClickTwitterBtn;

		public System.Action<Canvas> onClickCaptureBtn;

		[SerializeField]
		Peltevex.Utility.EventTrigger backTouchHandler_;
		public Peltevex.Utility.EventTrigger BackTouchHandler {
			get { return this.backTouchHandler_; }
		}


		[SerializeField]
		Animator m_root_anim;
		[SerializeField]
		Animator m_request_talk_anim;
		[SerializeField]
		Animator titleAnimator;

		[SerializeField]
		Text m_talk_text;
		[SerializeField]
		Text m_talk_name_text;
		[SerializeField]
		Text m_talk_only_text;
		[SerializeField]
		Text m_request_text;
		[SerializeField]
		Text m_request_name_text;
		[SerializeField]
		Text m_request_only_text;
		[SerializeField]
		RawImage m_capture_image;
		[SerializeField]
		Text targetName_;
		[SerializeField]
		Text txtDevilTalk_;
		GameObject m_devil_seed;
		/// <summary>
		/// Stays null until SetUpDevilSeed finds an Animator on the spawned effect, so the seed
		/// trigger methods do nothing before that.
		/// </summary>
		Animator m_devil_seed_anim;

		[SerializeField]
		Button m_capture_btn;
		[SerializeField]
		Transform m_capture_save_btn_root;
		[SerializeField]
		Transform m_capture_cancel_btn_root;
		/// <summary>
		/// Created by CreateConfirmBtn on the first ConfirmEntry with shareflg set, and null until
		/// then, which is why the cancel path checks before touching them.
		/// </summary>
		ButtonCommon m_confirm_saveBtn;
		ButtonCommon m_confirm_cancelBtn;
		[SerializeField]
		Transform m_btn_back_root;
		ButtonBack m_back_btn;
		[SerializeField]
		Button m_twitter_btn;
		[SerializeField]
		Text m_twitter_btn_text;

		[SerializeField]
		Animator m_skitAnimator;
		[SerializeField]
		Text m_skitText;

		[SerializeField]
		Transform m_center_dialog_root;
		CenterDialogView m_center_dialog;

		[SerializeField]
		GameObject m_shareRoot;

		[SerializeField]
		Text m_noise_text;
		[SerializeField]
		private UnityEngine.UI.Image m_noiseBG;
		/// <summary>
		/// NoiseOut loads noise_time with this many seconds, and Update counts it down; the noise
		/// background keeps catching touches until the value drops below zero.
		/// </summary>
		private static float NOISE_MIN_TIME = 0.25f;
		private float noise_time = 0f;

		[SerializeField]
		RectTransform m_hand_trs;

		[SerializeField]
		Text m_title_desc;

		TalkDescView m_talk_desc_view;

		/// <summary>
		/// Loads the prefab into the UI layer under the artalk group and runs Setup before handing
		/// the view back.
		/// </summary>
		public static TalkView Create()
		{
			var view = TALVORA.uGUI.Manager.Create<TalkView>("Prefabs/ARTalkTGS/ar_talk_ui", null, "artalk", null, TALVORA.uGUI.Layer.UI);
			view.Setup();

			return view;
		}

		public void UIEntry()
		{
			m_root_anim.SetTrigger("entry");

			// The capture button starts disabled, and the caller enables it later with
			// CaptureButtonEntry.
			CaptureButtonOut ();
		}

		/// <summary>
		/// With no name, the text goes to the name-less label and the named pair is blanked. With a
		/// name, the named pair is filled and the name-less label is blanked, so only one layout
		/// has content.
		/// </summary>
		public void TextEntry(string text, string name = null)
		{
			if (name == null)
			{
				m_talk_text.text = string.Empty;
				m_talk_name_text.text = string.Empty;
				m_talk_only_text.text = text;
			}
			else
			{
				m_talk_text.text = text;
				m_talk_name_text.text = name;
				m_talk_only_text.text = string.Empty;
			}

			// Animator triggers stay set until consumed, so the pending out trigger is reset
			// first; otherwise a queued out could hide the panel right after it enters.
			m_request_talk_anim.ResetTrigger("out");
			m_request_talk_anim.SetTrigger("entry");
		}

		public void TextOut()
		{
			if (m_talk_text.text != string.Empty)
			{
				m_talk_text.text = string.Empty;
				m_talk_name_text.text = string.Empty;
				m_talk_only_text.text = string.Empty;
			}

			// Resetting entry first keeps an unconsumed entry trigger from reopening the panel
			// after out.
			m_request_talk_anim.ResetTrigger("entry");
			m_request_talk_anim.SetTrigger("out");
		}

		public void RequestTalkEntry(string text, string name = null)
		{
			// Unlike TextEntry, an empty name also counts as no name here. The same text and name
			// are written to both the talk panel and the request panel.
			if (name == null || name == string.Empty)
			{
				m_talk_text.text = string.Empty;
				m_talk_name_text.text = string.Empty;
				m_talk_only_text.text = text;

				m_request_text.text = string.Empty;
				m_request_name_text.text = string.Empty;
				m_request_only_text.text = text;
			}
			else
			{
				m_talk_text.text = text;
				m_talk_name_text.text = name;
				m_talk_only_text.text = string.Empty;

				m_request_text.text = text;
				m_request_name_text.text = name;
				m_request_only_text.text = string.Empty;
			}

			m_request_talk_anim.SetTrigger("request_txt_entry");
		}

		public void RequestTalkOut()
		{
			m_talk_text.text = string.Empty;
			m_talk_name_text.text = string.Empty;
			m_talk_only_text.text = string.Empty;

			m_request_text.text = string.Empty;
			m_request_name_text.text = string.Empty;
			m_request_only_text.text = string.Empty;

			m_request_talk_anim.SetTrigger("request_txt_out");
		}

		public void RequestEntry(string text, string name = null)
		{
			if (name == null)
			{
				m_request_text.text = string.Empty;
				m_request_name_text.text = string.Empty;
				m_request_only_text.text = text;
			}
			else
			{
				m_request_text.text = text;
				m_request_name_text.text = name;
				m_request_only_text.text = string.Empty;
			}

			m_request_talk_anim.SetTrigger("request_entry");
		}

		public void RequestOut()
		{
			m_talk_text.text = string.Empty;
			m_talk_name_text.text = string.Empty;
			m_talk_only_text.text = string.Empty;

			m_request_text.text = string.Empty;
			m_request_name_text.text = string.Empty;
			m_request_only_text.text = string.Empty;

			m_request_talk_anim.SetTrigger("request_out");
		}

		public void RequestTitleEntry(string sub, string desc)
		{
			targetName_.text = sub;
			txtDevilTalk_.text = TALVORA.Text.Manager.GetText("ar_talk_request_title_main");
			m_title_desc.text = desc;

			titleAnimator.SetTrigger ("request_entry");
		}

		public void RequestTitleOut(string title, string name, int race)
		{
			targetName_.text = name;
			txtDevilTalk_.text = title;

			titleAnimator.SetTrigger ("request_out");
		}
		/// <summary>
		/// Shows the captured texture over the view. When shareflg is true, it also clears the
		/// image material, shows the share area and enables save and cancel, creating those buttons
		/// on first use.
		/// </summary>
		public void ConfirmEntry(Texture2D tex, bool shareflg=false)
		{
			RectTransform rect = m_capture_image.rectTransform;
			Rect safeAreaRect = GetSafeAreaRect();
			m_capture_image.gameObject.SetActive(true);
			rect.sizeDelta = ((RectTransform)this.transform).sizeDelta;
			// Sizes the preview to the view. y is half its height minus the safe-area bottom
			// inset, converted from pixels to canvas units: with a canvas height of 1920,
			// Screen.height 2400 and safeArea.y 100, the inset is 100 * 1920 / 2400 = 80, so y =
			// 960 - 80 = 880.
			rect.localPosition = new Vector3(0f, rect.sizeDelta.y / 2f - (safeAreaRect.position.y * ((RectTransform)this.transform).sizeDelta.y / (float)Screen.height), 0f);

			m_capture_image.texture = tex;
			if (shareflg == true) {
				m_capture_image.material = null;
				m_shareRoot.SetActive (true);

				// Checking only the cancel button is enough because CreateConfirmBtn makes both
				// buttons together.
				if (null == m_confirm_cancelBtn) {
					CreateConfirmBtn ();
				}
				
				m_confirm_cancelBtn.Btn.interactable = true;
				m_confirm_saveBtn.Btn.interactable = true;


			} 

			// Clearing confirm_out first stops a leftover trigger from closing the preview as soon
			// as it opens.
			m_root_anim.ResetTrigger("confirm_out");
			m_root_anim.SetTrigger("confirm_entry");
		}

		/// <summary>
		/// Hides the share area, closes the preview and disables the capture button again.
		/// </summary>
		public void ConfirmOut()
		{
			m_shareRoot.SetActive (false);
			m_root_anim.SetTrigger("confirm_out");

			CaptureButtonOut ();
		}

		public void TitleEntry(string title, string name, int race)
		{
			targetName_.text = name;
			txtDevilTalk_.text = title;

			titleAnimator.SetTrigger ("entry");
		}

		public void TitleOut()
		{
			titleAnimator.SetTrigger ("out");
		}

		public void SetUpDevilSeed(int grade)
		{
			GameObject obj;
			// Picks one of four effect prefabs by grade: below 39 uses 00, 39 to 58 uses 01, 59 to
			// 78 uses 02, and 79 or more uses 03. A grade of 60, for example, fails the first two
			// tests and loads 02.
			if (grade < GRADE_0)
			{
				obj = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_ui_devil_seed_00.prefab");
			}
			else if (grade < GRADE_1)
			{
				obj = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_ui_devil_seed_01.prefab");
			}
			else if (grade < GRADE_2)
			{
				obj = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_ui_devil_seed_02.prefab");
			}
			else
			{
				obj = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_ui_devil_seed_03.prefab");
			}

			m_devil_seed = GameObject.Instantiate(obj, this.transform);
			// Shifts the spawned effect 10 units lower on local z than the prefab placed it,
			// keeping x and y.
			m_devil_seed.transform.localPosition = new Vector3(m_devil_seed.transform.localPosition.x, m_devil_seed.transform.localPosition.y,
																	m_devil_seed.transform.localPosition.z - 10f);

			if (m_devil_seed != null)
			{
				m_devil_seed_anim = m_devil_seed.GetComponent<Animator>();
			}
		}

		public void EntryDevilSeed()
		{
			if (m_devil_seed_anim != null)
			{
				m_devil_seed_anim.SetTrigger("entry");
			}
		}

		public void StayDevilSeed()
		{
			if (m_devil_seed_anim != null)
			{
				m_devil_seed_anim.SetTrigger("stay");
			}
		}

		public void FindDevilSeed()
		{
			if (m_devil_seed_anim != null)
			{
				m_devil_seed_anim.SetTrigger("find");
			}
		}

		public void OutDevilSeed()
		{
			if (m_devil_seed_anim != null)
			{
				m_devil_seed_anim.SetTrigger("out");
			}
		}

		public void CaptureButtonEntry()
		{
			m_capture_btn.interactable = true;
		}

		public void CaptureButtonOut()
		{
			m_capture_btn.interactable = false;
		}

		/// <summary>
		/// Undoes the confirm state. It stops the preview catching touches, closes it, shows the
		/// back button, disables the confirm buttons if they exist and hides the Twitter button,
		/// then notifies the owner through onClickCancelBtn.
		/// </summary>
		public void OnClickImageSaveCancelBtn()
		{
			m_capture_image.raycastTarget = false;

			m_root_anim.SetTrigger("confirm_out");
			isConfirmShow = false;
			m_back_btn.gameObject.SetActive (true);

			if (m_confirm_cancelBtn != null) {
				m_confirm_cancelBtn.Btn.interactable = false;
				m_confirm_saveBtn.Btn.interactable = false;
			}

			m_twitter_btn.gameObject.SetActive (false);
			m_twitter_btn.interactable = false;

			if (this.onClickCancelBtn != null)
			{
				this.onClickCancelBtn();
			}
		}

		/// <summary>
		/// While the preview is showing, back behaves exactly like the cancel button; otherwise it
		/// is passed on to onClickBackBtn.
		/// </summary>
		public void OnClickBackButton()
		{
			if (isConfirmShow == true) {
				OnClickImageSaveCancelBtn ();
			} 
			else 
			{
				if (this.onClickBackBtn != null) {
					this.onClickBackBtn ();
				}
			}
		}
		public void SkitEntry(string text)
		{
			m_skitText.text = text;
			m_skitAnimator.SetTrigger ("entry");
		}

		public void SkitOut()
		{
			m_skitText.text = string.Empty;
			m_skitAnimator.SetTrigger("out");
		}

		public void CenterDialogEntry()
		{
			m_center_dialog.UIEntry();
		}

		/// <summary>
		/// A null title shows desc alone and returns. Any other title, even an empty one, gets the
		/// success or failure style chosen by is_success.
		/// </summary>
		public void SetCenterMessage(string desc, string title = null, bool is_success = false)
		{
			if (title == null)
			{
				m_center_dialog.SetOnlyText(desc);
				return;
			}
			else
			{
				if (is_success)
				{
					m_center_dialog.SetSuccessText(title, desc);
				}
				else
				{
					m_center_dialog.SetFailedText(title, desc);
				}
			}
		}

		public void CenterDialogOut()
		{
			if (m_center_dialog != null)
			{
				m_center_dialog.UIOut();
			}
		}

		/// <summary>
		/// Ignored while the preview is up. Otherwise the noise background is made to catch touches
		/// so taps do not reach the controls below, and noise_out is reset before the entry and
		/// running triggers fire.
		/// </summary>
		public void NoiseEntry()
		{
			if (isConfirmShow == true) {
				return;
			}
			m_noiseBG.raycastTarget = true;
			m_root_anim.ResetTrigger("noise_out");
			m_root_anim.SetTrigger("noise_entry");
			m_root_anim.SetTrigger("running_noise");
		}

		public void NoiseOut()
		{
			// Touches are not released at once; this starts the countdown that Update uses to turn
			// raycastTarget off after 0.25 seconds.
			noise_time = NOISE_MIN_TIME;
			m_root_anim.SetTrigger("noise_out");
		}

		public void HandActive(bool isActive)
		{
			m_hand_trs.gameObject.SetActive(isActive);
		}

		public void HandPosUpdate(Vector2 touch_pos)
		{

			// Converts the screen-space touch into this view's local space through the UI camera,
			// so the hand follows the finger at any canvas scale.
			Vector2 result;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				this.transform as RectTransform,
				touch_pos,
				TALVORA.uGUI.Manager.CameraUI,
				out result
			);
			m_hand_trs.anchoredPosition = result;
		}
		public void DescTextEntry(string text)
		{
			m_talk_desc_view.UIEntry(text);
		}

		public void DescTextOut() {
			m_talk_desc_view.UIOut();
		}

		public void SearchEntry() {
			m_root_anim.SetTrigger("search");
			m_root_anim.SetTrigger("search_entry");
		}

		public void SearchOut() {
			m_root_anim.SetTrigger("search_out");
		}
		public void BackButtonHidden()
		{
			m_back_btn.gameObject.SetActive(false);
		}





		/// <summary>
		/// Wires the view once after the prefab loads: the back button routes to OnClickBackButton,
		/// and a capture tap marks the preview as shown before passing the view's own Canvas to
		/// onClickCaptureBtn.
		/// </summary>
		private void Setup()
		{
			this.m_back_btn = ButtonBack.Create(this.m_btn_back_root);
			this.m_back_btn.onClick = this.OnClickBackButton;
			this.m_center_dialog = CenterDialogView.Create(this.m_center_dialog_root);
			this.m_capture_btn.onClick.AddListener(() =>
			{
				// Set before the callback, so back and noise handling already see the preview
				// state while the owner captures.
				isConfirmShow = true;
				this.onClickCaptureBtn(this.GetComponent<Canvas>());
			});

			this.m_noise_text.text = TALVORA.Text.Manager.GetText("ar_camera_distance_error");

			m_talk_desc_view = TalkDescView.Create(m_root_anim.transform);
		}

		/// <summary>
		/// Creates the save and cancel buttons under their roots and hooks up the Twitter button.
		/// Save hands the preview's current texture to onClickSaveBtn, and cancel runs the shared
		/// cancel path. The null check in ConfirmEntry lets this run only once, so the Twitter
		/// listener is added once.
		/// </summary>
		private void CreateConfirmBtn( ) 
		{
			this.m_confirm_saveBtn = ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("ar_button_save"), () =>
				{
					if (this.onClickSaveBtn != null)
					{
						this.onClickSaveBtn((Texture2D)this.m_capture_image.texture);
					}
				}, this.m_capture_save_btn_root, null, Peltevex.Common.SE.Cue.DecideNormal);
			

			this.m_confirm_cancelBtn = ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("ar_button_cancel"), () =>
				{
					this.OnClickImageSaveCancelBtn();
				}, this.m_capture_cancel_btn_root, null, Peltevex.Common.SE.Cue.DecideNormal);

			m_twitter_btn_text.text = TALVORA.Text.Manager.GetText("ar_twitter_button_label");
			m_twitter_btn.onClick.AddListener(() =>
				{
					if (this.onClickTwitterBtn != null)
					{
						this.onClickTwitterBtn();
					}
				});
		}

		private Rect GetSafeAreaRect()
		{
			Rect safeArea = Screen.safeArea;
			return safeArea;
		}

		private void Awake()
		{
		}

		void Start()
		{
		}

		/// <summary>
		/// Counts noise_time down by frame time, and once it drops below zero the noise background
		/// stops blocking touches. At 60 frames per second the 0.25 second window lasts about 15
		/// frames.
		/// </summary>
		void Update()
		{
			if (noise_time > 0f)
			{
				noise_time -= Time.deltaTime;
				if (noise_time < 0f)
				{
					m_noiseBG.raycastTarget = false;
				}
			}
		}

		private void OnDestroy()
		{
		}
	}
}
