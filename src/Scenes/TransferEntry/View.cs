/*
 * View for the TransferEntry scene that shows the account's transfer ID, a password field and a
 * Facebook link button. Create loads the prefab into the "transfer_entry" group. Setup fills in
 * the ID and password, filters password input, wires the buttons to the public Actions and plays
 * the entry animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;
using Peltevex.Sys.UI;
using Peltevex.Common;
using TALVORA.uGUI;

namespace Peltevex.Scenes.TransferEntry
{
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField]
		private Button btnCopy;
		[SerializeField]
		private Button btnEntry;
		[SerializeField]
		private Button btnFacebook;

		[SerializeField]
		private Text txtID;
		[SerializeField]
		private InputField inpPassword;
		[SerializeField]
		private Text txtFacebookLink;

		[SerializeField]
		private Animator anim;

		public Action onClosed;
		public Action<string> onCopy;
		public Action<string, string> onEntry;
		public Action onFacebook;

		public static View Create(string id, string pw)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/TransferEntry/data_transfer_ui", null, "transfer_entry");
			view.Setup(id, pw);
			return view;
		}

		private void Setup(string id, string pw)
		{
			// The password field uses the same CheckChar filter as the Transfer scene's ID field;
			// returning '\0' drops a rejected character.
			inpPassword.onValidateInput = (string text, int charIndex, char addedChar) => {
				if (!Static.CheckChar(addedChar)){
					return '\0';
				}
				return addedChar;
			};

			txtID.text = id;
			inpPassword.text = pw;

			// Copy and entry both read txtID.text when clicked, so they send whatever Setup placed
			// there.
			btnCopy.onClick.AddListener(() => { if(onCopy != null) { onCopy(txtID.text); } });
			btnEntry.onClick.AddListener(() => { if(onEntry != null) { onEntry(txtID.text, inpPassword.text); } });
			btnFacebook.onClick.AddListener(() => { if(onFacebook != null) { onFacebook(); } });


			string key = "transfer_facebook_title";

			txtFacebookLink.text = TALVORA.Text.Manager.GetText(key);

			anim.SetTrigger("entry");
		}
	}
}
