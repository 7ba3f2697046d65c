/*
 * Forwards two public entry points to matching assignable delegates. GkCoopTurnView sets both: the
 * entry-start one plays a sound, and the begin one is exposed to its callers.
 */
using UnityEngine;
using System;

namespace Peltevex.Scenes.Battle.UI {
	public class GkCoopTrunEvent : MonoBehaviour{
		public System.Action onUserAnimationEntryStartAction;
		public System.Action onUserAnimationBeginAction;

		public void onUserAnimationStart(){
			if(onUserAnimationEntryStartAction != null){
					onUserAnimationEntryStartAction();
			}
		}
		public void onUserAnimationBegin(){
			if(onUserAnimationBeginAction != null){
					onUserAnimationBeginAction();
			}
		}
	}
}
