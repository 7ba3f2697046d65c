/*
 * Shows a tab with a devil's large image and description text. Setup turns on the tab and its
 * input, looks up the selected devil's data, hides the image until loading finishes and plays the
 * entry animation. Off blocks input and plays the out animation when the animator is active.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using TALVORA.uGUI;
using Peltevex.Common.Animation;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;

namespace Peltevex.Game.Devil {
	public class TabDescView : MonoBehaviour {
		[SerializeField] private RawImage rimg;
		[SerializeField] private TextHyphenation txtDesc;
		[SerializeField] private Animator anim;
		[SerializeField] private EventReceiver eventReceiver;
		[SerializeField] private CanvasGroup cvsg;

		public void Setup( SCDevil[] devils , int idx ){
			gameObject.SetActive( true );
			cvsg.blocksRaycasts = true;
			// If the chosen slot is null or has no data, Setup returns with the tab visible and
			// taking input, but with no image request or animation.
			var devil = devils[idx];
			if(devil == null) {
				return;
			}
			var msbd = Context.FindDevil(devil.id);
			if(msbd == null) {
				return;
			}
			rimg.enabled = false;
			var path = Static.GetImageFilePath(Static.Icon.DevilLarge, msbd.img);
			ImageLoader.Request(rimg, path, _ => rimg.enabled = true);

			// Replaces any earlier handler with one that does nothing.
			eventReceiver.onEvent = _value => { };

			// Clearing a pending out trigger keeps a quick Off followed by Setup from playing out
			// after entry.
			anim.ResetTrigger( "out" );
			anim.SetTrigger( "entry" );
		}
		public void SetDesc(Model.Desc desc) {
			if(desc == null) {
				txtDesc.Text = string.Empty;
			}else {
				txtDesc.Text = desc.msg;
			}
		}
		public void ClearDesc(){
			txtDesc.Text = string.Empty;
		}

		public void Off(){
			cvsg.blocksRaycasts = false;
			if( anim.gameObject.activeInHierarchy ){
				anim.ResetTrigger("entry");
				anim.SetTrigger("out");
			}
		}
	}
}
