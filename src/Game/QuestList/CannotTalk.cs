/*
 * Create instantiates the cannot-talk marker prefab under the given transform, and Close calls
 * Destroy on this component.
 */
using UnityEngine;

namespace Peltevex.Game.QuestList {

	/// <summary> 会話不可</summary>
	public class CannotTalk : MonoBehaviour {
		public static CannotTalk Create(Transform trs) {
			var view = Sys.UI.Manager.Create<CannotTalk>("Prefabs/Map/QuestList/ic_cannot_talk", trs);
			return view;
		}

		public void Close() {
			UnityEngine.Object.Destroy(this);
		}
	}
}
