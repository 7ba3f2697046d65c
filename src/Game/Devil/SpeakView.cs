/*
 * Shows a speech bubble that plays an entry animation and then, after lifeTime seconds, an out
 * animation. Calling Setup on a bubble that is still showing stops the pending timer first, so the
 * new message gets a full lifeTime before it leaves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Art.GUI;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Devil {
	public class SpeakView : MonoBehaviour {
		[SerializeField] private Text txt;
		[SerializeField] private Animator anim;
		[SerializeField] private float lifeTime = 3.0f;

		private Coroutine coroutine;

		public static SpeakView Create( string msg, Transform root ) {
			var inst = Manager.Create<SpeakView>( "Prefabs/Devil/devil_speak", root );
			inst.Setup( msg );
			return inst;
		}

		public void Setup( string msg ) {
			if( coroutine != null ) {
				StopCoroutine( coroutine );
				coroutine = null;
			}
			txt.text = msg;
			anim.SetTrigger( "entry" );
			coroutine = StartCoroutine( "Out" );
		}
		private IEnumerator Out() {
			yield return new WaitForSeconds( lifeTime );
			anim.SetTrigger( "out" );
			coroutine = null;
		}
	}
}
