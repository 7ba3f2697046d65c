/*
 * Keeps a single on-screen stack of floating messages. Add starts one coroutine per new text; each
 * coroutine waits its turn, slides the items already shown down by 40 units and then creates the
 * new item at the root. The static instance is set in Awake. num counts messages queued or on
 * screen, so the view hides itself once the last item is destroyed.
 */
using UnityEngine;
using uTools;
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Utility;

namespace Peltevex.Common.UI.FlyText {
	public class View : MonoBehaviour {

		[SerializeField] Transform root;

		bool move = false;
		List<Peltevex.Common.UI.FlyText.Item> list = new List<Item>();
		int num = 0;

		static View instance = null;

		public static View Create() {
			if (instance != null) {
				// Returns null when a view already exists; otherwise the new view registers itself
				// as the instance in its Awake.
				return null;
			}
			var obj = Peltevex.Sys.UI.Manager.Create("Prefabs/Common/UI/FlyText/flytext_view", null, "flytext", null, TALVORA.uGUI.Layer.System).GetComponent<Peltevex.Common.UI.FlyText.View>();
			return obj;
		}

		public static void Add(string msg) {
			if (instance==null) {
				return;
			}
			// Text matching an item already on screen is dropped; messages still waiting in a
			// coroutine are not in the list yet.
			if (instance.ExistCheck(msg) == false) {
				instance.gameObject.SetActive(true);
				instance.StartCoroutine(instance.Move(msg));
			}
		}

		public static void Clear() {
			instance.ClearItems();
		}

		bool ExistCheck(string msg) {
			return list.Exists((T) => { return (T.MsgText == msg); });
		}

		IEnumerator Move(string msg) {
			num++;
			// This waits while another coroutine is shifting items, so only one addition runs at a
			// time.
			while (move) {
				yield return null;
			}

			List<uTweener> tweenList = new List<uTweener>();
			move = true;
			foreach (var v in list) {
				Vector2 sp = v.GetComponent<RectTransform>().localPosition;
				var ep = new Vector2(sp.x, sp.y - 40);
				tweenList.Add(uTweenAnchoredPosition.Begin(v.gameObject, sp, ep, 0.2f, 0f));
			}

			foreach (var t in tweenList) {
				// A tween that has finished or been removed ends its wait at once, so the loop
				// ends when every shift is done.
				while (t != null && t.enabled) {
					yield return null;
				}
			}
			tweenList.Clear();

			var item = Item.Create(msg, root);
			list.Add(item);
			item.onDestroy = OnDestroyItem;
			move = false;
		}

		void OnDestroyItem(Item item, string msg) {
			list.Remove(item);
			num--;
			// The view hides only when no message is queued or shown.
			if (num <= 0) {
				gameObject.SetActive(false);
			}
		}

		void ClearItems() {
			this.StopAllCoroutines();
			list.Clear();
			num = 0;
			move = false;
			ObjectUtil.destroyChildren(root);
		}

		void Awake() {
			// A second copy destroys itself and keeps the first instance; the kept instance starts
			// hidden until Add activates it.
			if (instance != null) {
				GameObject.Destroy(this.gameObject);
				return;
			}
			instance = this;
			gameObject.SetActive(false);
		}
		void OnDestroy() {
			TALVORA.uGUI.Manager.ClearGroup("flytext");
		}
	}
}
