/*
 * Shows one player's current remark in a small item with a reaction button, created under a given
 * parent in the player_simple overlay group. Create instantiates the prefab and then runs Setup.
 * Setup plays the entry animation, fills both texts, picks the button material from the
 * interactable flag and routes clicks to onReactionClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.PlayerSimple
{
	public class CurrentView : MonoBehaviour
	{
		[SerializeField]
		private Animator     anim = null;
		[SerializeField]
		private Text         message = null;
		[SerializeField]
		private Button       btnReaction = null;
		[SerializeField]
		private Text         txtReaction = null;

		[SerializeField]
		private Material normalMaterial = null;
		[SerializeField]
		private Material disabledMaterial = null;

		public Action onReactionClick;

		#region static

		public static CurrentView Create(string current_text, string reaction_text, bool interactableReactionButton, Transform trs)
		{
			var ins = Peltevex.Sys.UI.Manager.Create<CurrentView>("Prefabs/PlayerSimple/current_status_item", trs, "player_simple", null, TALVORA.uGUI.Layer.Overlay);
			ins.Setup(current_text, reaction_text, interactableReactionButton);

			return ins;
		}

		private void Setup(string current_text, string reaction_text, bool interactableReactionButton)
		{
			anim.SetTrigger("entry");
			message.text = current_text;
			txtReaction.text = reaction_text;

			// Only the look changes with the flag. The Button's own interactable state is not
			// touched here.
			btnReaction.GetComponent<Image>().material = interactableReactionButton ? normalMaterial : disabledMaterial;
			// Clearing listeners first keeps a repeated Setup from stacking duplicate handlers.
			btnReaction.onClick.RemoveAllListeners();
			btnReaction.onClick.AddListener(
				() =>
				{
					// onReactionClick is read at click time, so a handler assigned after Create
					// still fires. With no handler set, the click does nothing.
					onReactionClick?.Invoke();
				});
		}

		#endregion
	}
}
