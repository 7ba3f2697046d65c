/*
 * Dialog-style view for the Transfer scene with two panels: a top panel offering ID or Facebook
 * transfer, and an ID panel with ID and password fields. Setup filters typed characters, hooks the
 * dialog close and the buttons to the public Actions, and starts with the ID panel hidden.
 * SetInputIdMode swaps the panels when the ID path is chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;
using Peltevex.Sys.UI;
using Peltevex.Common;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Transfer
{
	using Dialog = Peltevex.Common.UI.Dialog;
	public class View : Dialog.View
	{
		[SerializeField]
		private Button btnID;
		[SerializeField]
		private Button btnFacebook;

		[SerializeField]
		private InputField inpID;
		[SerializeField]
		private InputField inpPW;
		[SerializeField]
		private Button btnTransfer;

		[SerializeField]
		private GameObject goTop;
		[SerializeField]
		private GameObject goId;

		public Action onClosed;
		public Action onID;
		public Action onFacebook;
		public Action<string, string> onTransfer;

		public Animator animController;

		public static View Create()
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Transfer/transfer_title_ui", null, "transfer", null, TALVORA.uGUI.Layer.UI, true);
			view.Setup();
			return view;
		}

		public void SetInputIdMode(){
			goTop.SetActive(false);
			goId.SetActive(true);
		}

		private void Setup()
		{
			inpID.onValidateInput = (string text, int charIndex, char addedChar) => {
				//数値チェック
				if (!Static.CheckChar(addedChar)){
					// When onValidateInput returns '\0', Unity's InputField drops the typed
					// character.
					return '\0';
				}
				return addedChar;
			};
			inpPW.onValidateInput = (string text, int charIndex, char addedChar) => {
				//サロゲートペアチェック
				if (!Static.CheckSurrogate(addedChar)){
					return '\0';
				}
				return addedChar;
			};

			base.Setup(null, null, _ => { if(onClosed != null) { onClosed(); } }, Dialog.Size.None);

			btnID.onClick.AddListener(() => { if(onID != null) { onID(); } });
			btnFacebook.onClick.AddListener(() => { if(onFacebook != null) { onFacebook(); } });
			// The raw field texts are passed on, so the length checks and hashing happen in
			// Control.
			btnTransfer.onClick.AddListener(() => { if(onTransfer != null) { onTransfer(inpID.text, inpPW.text); } });

			goId.SetActive(false);
		}
	}
}
