/*
 * Shows a long list over a ScrollRect with a few reused item objects. Setup sizes the content to
 * count times size, scrolls to a focus item and creates only as many objects as ItemNum says.
 * After that, LateUpdate calls Reassign, which works out the first index in view from the scroll
 * offset. Objects that left the view move to the far end and are refilled through onUpdateItem.
 * itemList and indexList run in parallel: entry i is an object and the data index it currently
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// 項目を使い回すスクロール
	///   見えている分( + 余分 )だけ項目を作り、スクロールで見える位置が変わったら
	///   はみ出した項目を反対側へ回して onUpdateItem で中身を入れ直す。
	///   作った時は onStartItem、入れ直す時と Refresh は onUpdateItem を呼ぶ。
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ReuseScroll : MonoBehaviour
	{
		// public
		public Action<int, GameObject> onStartItem = null;
		public Action<int, GameObject> onUpdateItem = null;

		// local
		[SerializeField]
		protected GameObject itemPrefab;
		[SerializeField]
		protected float size = 100f;
		[SerializeField]
		protected bool vertical = true;
		[SerializeField]
		protected int extraNum = 2;

		private ScrollRect scrollRect;
		private List<RectTransform> itemList = new List<RectTransform>();
		private List<int> indexList = new List<int>();
		private int count = 0;
		/// <summary>
		/// This is the data index of the first slot. SetFocus and Reassign keep it between 0 and
		/// count minus the number of objects.
		/// </summary>
		private int first = 0;

		public List<RectTransform> ItemList { get { return itemList; } }
		public RectTransform ContentRoot { get { return ScrollRect.content; } }
		public float Size { get { return size; } }

		/// <summary>
		/// The component is looked up on first use and cached.
		/// </summary>
		private ScrollRect ScrollRect
		{
			get
			{
				if (scrollRect == null)
				{
					scrollRect = GetComponent<ScrollRect>();
				}
				return scrollRect;
			}
		}

		/// <summary>
		/// 項目数を決めて作り直す
		/// </summary>
		/// <param name="focusIndex">先頭に見せる項目</param>
		public void Setup(int count, int focusIndex = 0)
		{
			Setup(count, itemPrefab, focusIndex);
		}

		public void Setup(int count, GameObject prefab, int focusIndex)
		{
			Clear();
			if (prefab != null)
			{
				itemPrefab = prefab;
			}
			// A negative count is treated as 0.
			this.count = Mathf.Max(0, count);
			ResizeContent();
			SetFocus(focusIndex);

			// Without a prefab, no objects are made and the list stays empty.
			int num = itemPrefab != null ? ItemNum() : 0;
			for (int i = 0; i < num; i++)
			{
				GameObject go = Instantiate(itemPrefab);
				go.transform.SetParent(ContentRoot, false);
				go.SetActive(true);
				RectTransform rt = go.GetComponent<RectTransform>();
				itemList.Add(rt);
				// New objects take consecutive indices starting at first.
				indexList.Add(first + i);
				Place(rt, first + i);
				if (onStartItem != null)
				{
					onStartItem(first + i, go);
				}
			}
		}

		/// <summary>
		/// 項目数だけ変える( 作った項目は使い回す )
		/// </summary>
		public void Resize(int count, int focusIndex = -1)
		{
			// With no objects yet, Resize falls back to a full Setup. A focusIndex of -1 then
			// means index 0.
			if (itemList.Count == 0)
			{
				Setup(count, focusIndex < 0 ? 0 : focusIndex);
				return;
			}
			this.count = Mathf.Max(0, count);
			ResizeContent();
			if (focusIndex >= 0)
			{
				SetFocus(focusIndex);
			}

			int num = itemPrefab != null ? ItemNum() : 0;
			// Objects are only ever added. When count shrinks, the extra ones stay and Reassign
			// hides them.
			while (itemList.Count < num)
			{
				GameObject go = Instantiate(itemPrefab);
				go.transform.SetParent(ContentRoot, false);
				// The index is read before Add, so the new object takes the next slot after the
				// existing ones.
				int index = first + itemList.Count;
				itemList.Add(go.GetComponent<RectTransform>());
				indexList.Add(index);
				if (onStartItem != null)
				{
					onStartItem(index, go);
				}
			}
			// Force makes every object in range call onUpdateItem, even where its index is
			// unchanged, because the data behind it may have changed.
			Reassign(true);
		}

		/// <summary>
		/// 見えている項目の中身を入れ直す
		/// </summary>
		public void Refresh()
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				// Objects whose index is past count are hidden, so they are skipped.
				if (itemList[i] != null && indexList[i] < count && onUpdateItem != null)
				{
					onUpdateItem(indexList[i], itemList[i].gameObject);
				}
			}
		}

		/// <summary>
		/// 項目をすべて破棄
		/// </summary>
		public void Clear()
		{
			foreach (var rt in itemList)
			{
				if (rt != null)
				{
					Destroy(rt.gameObject);
				}
			}
			itemList.Clear();
			indexList.Clear();
			count = 0;
			first = 0;
		}

		private void LateUpdate()
		{
			// Nothing runs until Setup has created objects.
			if (itemList.Count > 0)
			{
				Reassign(false);
			}
		}

		/// <summary>
		/// 見える位置に合わせて項目を回す
		/// </summary>
		private void Reassign(bool force)
		{
			// Example: size 100 and a scroll offset of 250 give 2. With count 20 and 7 objects,
			// top is capped at 13. Max(size, 1) keeps the division away from zero.
			int top = Mathf.Clamp(Mathf.FloorToInt(ScrollPosition / Mathf.Max(size, 1f)), 0, Mathf.Max(0, count - itemList.Count));
			if (!force && top == first)
			{
				return;
			}
			first = top;
			// Each object keeps its distance from first modulo the object count. With 5 objects
			// and first moving from 0 to 2, indices 0 and 1 wrap to 5 and 6, while indices 2 to 4
			// stay where they are.
			for (int i = 0; i < itemList.Count; i++)
			{
				// 先頭からの位置が同じ項目は同じ場所に置く( 一周分ずらして使い回す )
				int index = first + ((indexList[i] - first) % itemList.Count + itemList.Count) % itemList.Count;
				// Without force, only objects whose index actually moved are refilled.
				bool changed = force || index != indexList[i];
				indexList[i] = index;
				RectTransform rt = itemList[i];
				if (rt == null)
				{
					continue;
				}
				rt.gameObject.SetActive(index < count);
				Place(rt, index);
				if (changed && index < count && onUpdateItem != null)
				{
					onUpdateItem(index, rt.gameObject);
				}
			}
		}

		private float ScrollPosition
		{
			get
			{
				Vector2 pos = ContentRoot.anchoredPosition;
				// Scrolling down raises the content's y, while scrolling right lowers its x. Both
				// cases come out as a positive distance here.
				return vertical ? pos.y : -pos.x;
			}
		}

		private int ItemNum()
		{
			// Example: a 450 viewport with size 100 gives ceil(4.5) + 2 = 7 objects, capped at
			// count.
			Rect view = ScrollRect.viewport.rect;
			float length = vertical ? view.height : view.width;
			if (length <= 0f || size <= 0f)
			{
				// Before the viewport has a size, one object is made per item.
				return count;
			}
			return Mathf.Min(count, Mathf.CeilToInt(length / size) + extraNum);
		}

		private void ResizeContent()
		{
			RectTransform content = ContentRoot;
			Vector2 delta = content.sizeDelta;
			if (vertical)
			{
				// The content is exactly count times size long; there is no spacing between items.
				delta.y = size * count;
			}
			else
			{
				delta.x = size * count;
			}
			content.sizeDelta = delta;
		}

		private void SetFocus(int focusIndex)
		{
			// With count 0 the clamp range is 0..0, so the focus becomes index 0.
			int index = Mathf.Clamp(focusIndex, 0, Mathf.Max(0, count - 1));
			RectTransform content = ContentRoot;
			Vector2 pos = content.anchoredPosition;
			if (vertical)
			{
				pos.y = size * index;
			}
			else
			{
				pos.x = -size * index;
			}
			content.anchoredPosition = pos;
			// first is clamped so that the objects created from it do not run past count.
			first = Mathf.Clamp(index, 0, Mathf.Max(0, count - ItemNum()));
		}

		private void Place(RectTransform rt, int index)
		{
			if (rt == null)
			{
				return;
			}
			// Only the scrolling axis is set; the other coordinate of each item is kept. Vertical
			// items go down from 0 and horizontal items go right.
			rt.anchoredPosition = vertical ? new Vector2(rt.anchoredPosition.x, -size * index) : new Vector2(size * index, rt.anchoredPosition.y);
		}
	}
}
