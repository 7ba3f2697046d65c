/*
 * Shows one floating text message from a prefab and destroys itself when its alpha tween finishes.
 * Before that, it reports itself and its text to onDestroy so the owner can drop it from its list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Peltevex.Utility;
namespace Peltevex.Common.UI.FlyText {
	public class Item : MonoBehaviour {
		[SerializeField] Text txt;
		[SerializeField] uTools.uTweenAlpha twnAlpha;
		public Action<Item, string> onDestroy;
		public string MsgText { get { return txt.text; } }

		public static Item Create(string msg, Transform trs) {
			var obj = Peltevex.Sys.UI.Manager.Create("Prefabs/Common/UI/FlyText/flytext_item", trs, "flytext", null, TALVORA.uGUI.Layer.UI).GetComponent<Item>();
			obj.Setup(msg);
			return obj;
		}

		void Setup(string msg) {
			txt.text = msg;
			twnAlpha.onFinished.AddListener(()=>{
				if (onDestroy != null) {
					// onDestroy is read when the tween ends, so the owner can assign it after
					// Create returns.
					onDestroy(this, msg);
				}
				GameObject.Destroy(this.gameObject);
			});
		}
	}
}
