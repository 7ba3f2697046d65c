/*
 * Drives the AR detection screen: root animations, a processing state that disables the capture
 * and stamp-card buttons, a center dialog, a description text view, a capture preview and tutorial
 * tags. Create loads the prefab and runs Setup, which attaches the button listeners and builds the
 * back button, dialog and description view. The owner reacts through the three public callbacks.
 */
using TALVORA.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.ARTalkTGS
{
	public class View : Peltevex.Utility.MVC.View
	{
		public System.Action<Canvas> onClickCaptureBtn;
		public System.Action onClickStampCardBtn;

		public System.Action onClickBackBtn;

		[SerializeField]
		Animator m_root_anim;
		[SerializeField]
		Animator m_capture_btn_anim;
		[SerializeField]
		Animator m_stampcard_btn_anim;

		[SerializeField]
		Button m_capture_btn;
		[SerializeField]
		Button m_stampcard_btn;
		[SerializeField]
		RawImage m_capture_image;
		[SerializeField]
		Transform m_center_dialog_root;
		[SerializeField]
		Transform m_btn_back_root;

		[SerializeField]
		Canvas		root_canvas;


		CenterDialogView m_center_dialog;
		ButtonBack m_back_btn;
		TalkDescView			m_talk_desc_view;

		[SerializeField]
		Text				m_stampcard_btn_text;

		[SerializeField]
		Transform 			m_stampcard_btn_base;

		public static View Create(Model model)
		{
			var view = TALVORA.uGUI.Manager.Create<View>("Prefabs/ARTalkTGS/ar_detection_ui", null, "artalk", null, TALVORA.uGUI.Layer.UI);
			view.Setup(model);

			return view;
		}

		public void UIEntry()
		{
			m_root_anim.SetTrigger("entry");
		}

		/// <summary>
		/// Closing also clears the preview and closes the dialog if Setup created it.
		/// </summary>
		public void UIOut()
		{
			m_root_anim.SetTrigger("out");
			ConfirmOut();
			if (m_center_dialog != null)
			{
				m_center_dialog.UIOut();
			}
		}

		/// <summary>
		/// Besides the root trigger, this drives both button animators into their disabled state;
		/// ProcessingOut only fires the root trigger.
		/// </summary>
		public void ProcessingEntry()
		{
			m_root_anim.SetTrigger("processing_entry");
			m_capture_btn_anim.SetTrigger("disabled");
			m_stampcard_btn_anim.SetTrigger("Disabled");
		}

		public void ProcessingOut()
		{
			m_root_anim.SetTrigger("processing_out");
		}

		public void CenterDialogEntry()
		{
			m_center_dialog.UIEntry();
		}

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

		public void TextEntry(string text)
		{
			m_talk_desc_view.UIEntry(text);
		}

		public void TextOut()
		{
			m_talk_desc_view.UIOut();
		}

		public void OnClickBackButton()
		{
			if (this.onClickBackBtn != null)
			{
				this.onClickBackBtn();
			}
		}

		public void ConfirmEntry(Texture2D tex)
		{
			RectTransform rect = this.m_capture_image.rectTransform;
			Rect safeAreaRect = this.GetSafeAreaRect();
			rect.sizeDelta = ((RectTransform)this.transform).sizeDelta;
			// Same placement as TalkView.ConfirmEntry: the preview takes the view's size and is
			// lowered by the safe-area bottom inset in canvas units. For example, 100 px on a 2400
			// px screen with a 1920-unit canvas gives 80 units.
			rect.localPosition = new Vector3(0f, rect.sizeDelta.y / 2f - (safeAreaRect.position.y * ((RectTransform)this.transform).sizeDelta.y / (float)Screen.height), 0f);

			m_capture_image.texture = tex;
		}

		public void ConfirmOut()
		{
			// Drops the texture reference and hides the preview object.
			m_capture_image.texture = null;
			m_capture_image.gameObject.SetActive(false);
		}

		/// <summary>
		/// Marks the node the tutorial points at. First tags the stamp card base, Third untags it
		/// and tags the capture button, and any other state untags both; First leaves the capture
		/// button's tag as it was.
		/// </summary>
		public void SetTutorialTags(Control.ARTutorialState arTutorialState) {
			switch (arTutorialState) {
				case Control.ARTutorialState.First:
					m_stampcard_btn_base.tag = "tutorial_tgt_node_0";
					break;
				case Control.ARTutorialState.Third:
					m_stampcard_btn_base.tag = "Untagged";
					m_capture_btn.tag = "tutorial_tgt_node_2";
					break;
				default:
					m_stampcard_btn_base.tag = "Untagged";
					m_capture_btn.tag = "Untagged";
					break;
			}
		}





		private void Setup(Model model)
		{
			this.m_capture_btn.onClick.AddListener(() =>
				{
					if (this.onClickCaptureBtn != null)
					{
						// Passes the serialized root_canvas rather than looking one up.
						this.onClickCaptureBtn(this.root_canvas);
					}
				});
			this.m_center_dialog = CenterDialogView.Create(this.m_center_dialog_root);
			this.m_stampcard_btn.onClick.AddListener(() =>
				{
					if (this.onClickStampCardBtn != null)
					{
						this.onClickStampCardBtn();
					}
				});
			this.m_back_btn = ButtonBack.Create(this.m_btn_back_root);
			this.m_back_btn.onClick = this.OnClickBackButton;
			m_stampcard_btn_text.text = TALVORA.Text.Manager.GetText("ar_talk_stampcard_title");

			m_talk_desc_view = TalkDescView.Create(this.m_root_anim.transform);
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

		void Update()
		{
		}

		private void OnDestroy()
		{
		}
	}
}
