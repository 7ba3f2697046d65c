/*
 * Web-view screen with refuse and agree buttons. Create builds it in the gdpr group on the overlay
 * layer. Setup creates both buttons disabled before starting the page, so SetEnableButtons alone
 * decides when they can be pressed. Presses report false or true through onClicked.
 */
namespace Peltevex.Scenes.Gdpr
{
	//----
	public class View : Peltevex.Common.WebView.View
	{
		public			System.Action<bool>				onClicked;

		[UnityEngine.SerializeField]
		private			UnityEngine.Transform			trsBtnRootNg;
		[UnityEngine.SerializeField]
		private			UnityEngine.Transform			trsBtnRootOk;
		private			Common.UI.ButtonCommon			btnNg;
		private			Common.UI.ButtonCommon			btnOk;


		//========
		public View()
		{
		}

		//----
		public static View Create(string url)
		{
			var obj = Sys.UI.Manager.Create<View>("Prefabs/Gdpr/gdpr", null, "gdpr", null, TALVORA.uGUI.Layer.Overlay);
			obj.Setup(url);
			return obj;
		}

		//----
		public void SetEnableButtons(bool value)
		{
			btnNg.Btn.interactable = value;
			btnOk.Btn.interactable = value;
		}

		//----
		private void Setup(string url)
		{
			Setup();

			// The refuse button plays no sound and the agree button plays the decide cue.
			btnNg = Common.UI.ButtonCommon.Create(
				Peltevex.Common.UI.ButtonCommon.Size.Medium, 
				Peltevex.Common.UI.ButtonCommon.Color.Blue, 
				TALVORA.Text.Manager.GetText("common_agree_ng"), 
				() => {
					if(onClicked != null){
						onClicked(false);
					}
				},
				trsBtnRootNg,
				null,
				Peltevex.Common.SE.Cue.None
			);
			btnNg.Btn.interactable = false;

			btnOk = Common.UI.ButtonCommon.Create(
				Peltevex.Common.UI.ButtonCommon.Size.Medium, 
				Peltevex.Common.UI.ButtonCommon.Color.Yellow, 
				TALVORA.Text.Manager.GetText("common_agree_ok"), 
				() => {
					if(onClicked != null){
						onClicked(true);
					}
				},
				trsBtnRootOk,
				null,
				Peltevex.Common.SE.Cue.DecideNormal
			);
			btnOk.Btn.interactable = false;

			PlayWebView(url);
		}
	}
}
