/*
 * Shows a trap effect from a prefab under a given parent with an entry animation; Close plays its
 * out animation and destroys the object three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.UI {
	public class TrapEffect : MonoBehaviour{

		[SerializeField] private Animator anim = null;

		public static TrapEffect Create( Transform root ) {
			var model = Peltevex.Sys.UI.Manager.Create<TrapEffect>(
				"Prefabs/Dungeon/trap_effect",
				root,
				"dungeon",
				null,
				TALVORA.uGUI.Layer.UI,
				false
			);
			model.Setup();
			return	model;
		}

		private void Setup() {
			anim.SetTrigger("entry");
		}

		public void Close() {
			anim.SetTrigger("out");
			StartCoroutine( DestroyProc() );
		}

		private IEnumerator DestroyProc() {
			yield return	new WaitForSeconds( 3f );
			GameObject.Destroy( this.gameObject );
		}
	}
}
