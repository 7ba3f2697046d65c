/*
 * Drives a wipe animation for scene transitions. Play sets the animator's entry or out trigger. An
 * animation event received through receiver marks the wipe done, hides goRoot when its value is 0
 * and calls the registered done callbacks.
 */
using System;
using UnityEngine;
using Peltevex.Common.Animation;
using TALVORA.Scene;
using Peltevex.Sys.Scene;
using UnityEngine.EventSystems;

namespace Peltevex.Common
{
	public class SceneWipe : MonoBehaviour, TALVORA.Scene.ITransition, Peltevex.Sys.Scene.ITransition
	{
		[SerializeField]
		Peltevex.Common.Animation.EventReceiver receiver;
		[SerializeField]
		Animator anim;
		[SerializeField]
		GameObject goRoot;

		bool isDone = true;
		Action onDone;

		public bool IsDone { get { return isDone; } }
		public bool IsStable { get; set; }
		public int Mode { get { return anim.GetInteger("mode"); } set { anim.SetInteger("mode", value); } }

		public void AddDoneEvent(Action callback) { onDone += callback; }
		public void RemoveDoneEvent(Action callback) { onDone -= callback; }
		public void RemoveAllDoneEvent() { onDone = null; }
		GameObject TALVORA.Scene.ITransition.gameObject { get { return gameObject; } }

		public void PreActive()
		{
			// Clearing both triggers keeps a stale one from firing once the animator is enabled
			// again.
			anim.ResetTrigger("entry");
			anim.ResetTrigger("out");

			anim.enabled = false;
			goRoot.SetActive(true);
		}

		public void Play(bool forward)
		{
			isDone = false;
			goRoot.SetActive(true);
			anim.enabled = true;

			if(forward) {
				anim.ResetTrigger("out");
				anim.SetTrigger("entry");
			}
			else {
				anim.ResetTrigger("entry");
				anim.SetTrigger("out");
			}
		}

		void Awake() {
			// Awake wires this handler, so it must run before Play for IsDone to ever return to
			// true.
			receiver.onEvent = (value) => {
				isDone = true;
				if(value == 0) goRoot.SetActive(false);
				if(onDone != null) onDone();
			};

			goRoot.SetActive(false);
		}
	}
}
