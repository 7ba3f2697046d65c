/*
 * Forwards OnStartMove calls to the assignable onStartMove delegate and does nothing when none is
 * set.
 */
using UnityEngine;
using System;

namespace Peltevex.Scenes.Battle.UI {
	public class GKPlayerInfoEvent : MonoBehaviour{
		public System.Action onStartMove;

		public void OnStartMove(){
			if(onStartMove != null){
				onStartMove();
			}
		}
	}
}
