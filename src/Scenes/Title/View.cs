/*
 * Builds the title screen UI from a prefab and turns its button clicks into public Action fields
 * that the owning scene assigns. Create loads the prefab and runs Setup once. Setup wires every
 * button, shows or hides the account label, loads the logo for the current language, fills the
 * version text, asks whether AR is supported and then plays the entry animation. Each click
 * handler reads its Action only when clicked, so callers may assign the actions after Create
 * returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Common;
using Peltevex.Common.AR;
using TALVORA.Text;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Title
{
	public class View : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Button btnStart;
		[SerializeField]
		private Button btnAccountTransfer;
		[SerializeField]
		private Button btnCacheDelete;
		[SerializeField]
		private Button btnRule;
		[SerializeField]
		private GameObject goAccount;
		[SerializeField]
		private Text txtAccount;
		[SerializeField]
		private Button btnSetting;
		[SerializeField]
		private Button btnDownload;
		[SerializeField]
		private RawImage rimgTitle;
		[SerializeField]
		private Text txtVersion;
		[SerializeField]
		private Transform arBtnTrs;

		public Action onClickStart;
		public Action onClickAccountTransfer;
		public Action onCacheClear;
		public Action onClickRule;
		public Action onClickSetting;
		public Action onClickDownload;
		public Action onClickARBtn;

		/// <summary>
		/// Instantiates the prefab under the "title" group on the UI layer and runs Setup before
		/// returning the view.
		/// </summary>
		public static View Create(string account)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Title/title_ui", null, "title", null, TALVORA.uGUI.Layer.UI);
			view.Setup(account);
			return view;
		}

		private void Setup(string account)
		{
			// Every handler checks its Action for null, so clicking a button whose action is still
			// unassigned does nothing.
			btnStart.onClick.AddListener(() =>
			{
				if (onClickStart != null)
				{
					onClickStart();
				}
			});

			btnCacheDelete.onClick.AddListener(() =>
			{
				if (onCacheClear != null)
				{
					onCacheClear();
				}
			});

			btnAccountTransfer.onClick.AddListener(() =>
			{
				if (onClickAccountTransfer != null)
				{
					onClickAccountTransfer();
				}
			});

			btnRule.onClick.AddListener(() =>
			{
				if (onClickRule != null)
				{
					onClickRule();
				}
			});

			btnSetting.onClick.AddListener(() =>
			{
				if (onClickSetting != null)
				{
					onClickSetting();
				}
			});

			btnDownload.onClick.AddListener(() =>
			{
				if (onClickDownload != null)
				{
					onClickDownload();
				}
			});

			// A null or empty account hides the whole account block; any other value is shown as
			// given.
			if (string.IsNullOrEmpty(account))
			{
				goAccount.SetActive(false);
			}
			else
			{
				goAccount.SetActive(true);
				txtAccount.text = account;
			}

			// The logo path uses Static.LanguageString as a folder name, so each language needs
			// its own title_logo texture under Images/Title.
			rimgTitle.texture = Resources.Load<Texture>("Images/Title/" + Static.LanguageString + "/title_logo");

			txtVersion.text = TALVORA.Text.Manager.GetText("title_version", Application.version);

			// The AR button is added only when the device reports support, AR is not disabled and
			// Context.ar_event is set. This callback may run after Setup has returned.
			ARController.isSupported(isSupported =>
			{
				if (isSupported && !Peltevex.Common.Static.isDisableAR && Context.ar_event != null)
				{
					var arBtn = ARButton.Create(arBtnTrs);
					arBtn.onClickBtn = () =>
					{
						if(onClickARBtn != null)
						{
							onClickARBtn();
						}
					};
				}
			});

			anim.SetTrigger("entry");
		}
	}
}
