/*
 * Spawns the secret dialog prefab on the overlay layer in the "secret_dialog" group and triggers
 * its entry animation. It relays close-button clicks to onClosed.
 */
using System;

using Peltevex.Common.Scene;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SpecialDungeon.SecretDialog
{
	public class View : MonoBehaviour
	{
		[SerializeField]
		private Button btnClose = null;

		[SerializeField]
		private Animator anim = null;

		public Action onClosed = null;

		public static View Create()
		{
			var view = Manager.Create<View>("Prefabs/SpecialDungeon/SecretDialog/secret_dialog_ui",
				null, "secret_dialog", null, TALVORA.uGUI.Layer.Overlay, true);

			view.Setup();
			return view;
		}

		private void Setup()
		{
			this.btnClose.onClick.AddListener(()=>{
					// onClosed is read at click time, so setting it to null makes clicks do
					// nothing without removing the listener.
					if(this.onClosed != null) this.onClosed();
			});
			this.anim.SetTrigger("entry");
		}

	}
}
