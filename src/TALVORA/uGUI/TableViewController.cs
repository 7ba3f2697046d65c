/*
 * Lists rows of differing heights. UpdateContents builds tops, the start offset of each row, from
 * CellSizeAtIndex plus spacingHeight and sizes the content to the total. UpdateCells then finds
 * the rows that overlap the viewport and gives row from+i to cell i. It runs from UpdateContents,
 * SetScrollPos and LateUpdate. Since UpdateCells indexes tops by row, UpdateContents must run
 * after tableData changes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	///  UITableViewController 相当( 高さの違う行を縦に並べ、見えている行だけセルを置く )
	///  行の高さは CellSizeAtIndex で決める。セルは cellBase を複製して使い回す。
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class TableViewController<T> : MonoBehaviour
	{
		protected List<T> tableData = new List<T>();

		/// <summary>
		/// セルを作った時( 最初に置く行番号と一緒に )
		/// </summary>
		public System.Action<TableViewCell<T>, int> onCreate = null;

		// local
		[SerializeField]
		private GameObject cellBase;
		[SerializeField]
		private float spacingHeight = 0f;

		private ScrollRect cachedScrollRect;
		private List<TableViewCell<T>> cells = new List<TableViewCell<T>>();
		private List<float> tops = new List<float>();
		/// <summary>
		/// A value of -1 never matches a real range, so the next UpdateCells always redraws.
		/// </summary>
		private int first = -1;
		private int last = -1;

		public ScrollRect CachedScrollRect
		{
			get
			{
				if (cachedScrollRect == null)
				{
					cachedScrollRect = GetComponent<ScrollRect>();
				}
				return cachedScrollRect;
			}
		}

		/// <summary>
		/// 行の高さ( 既定はセルの高さ )
		/// </summary>
		protected virtual float CellSizeAtIndex(int index)
		{
			if (cellBase == null)
			{
				return 0f;
			}
			// The default height is the cellBase prefab's own height.
			return cellBase.GetComponent<RectTransform>().sizeDelta.y;
		}

		/// <summary>
		/// 行の位置と全体の高さを計算し直し、見えているセルを作り直す
		/// </summary>
		protected void UpdateContents()
		{
			tops.Clear();
			float y = 0f;
			for (int i = 0; i < tableData.Count; i++)
			{
				tops.Add(y);
				// Example: heights 100 and 80 with spacing 10 give tops 0 and 110 and a content
				// height of 200. The spacing after the last row is included.
				y += CellSizeAtIndex(i) + spacingHeight;
			}
			RectTransform content = CachedScrollRect.content;
			Vector2 delta = content.sizeDelta;
			delta.y = y;
			content.sizeDelta = delta;

			first = -1;
			last = -1;
			UpdateCells();
		}

		/// <summary>
		/// 行とセルをすべて破棄
		/// </summary>
		public void Clear()
		{
			foreach (var cell in cells)
			{
				if (cell != null)
				{
					Destroy(cell.gameObject);
				}
			}
			cells.Clear();
			// The table data is emptied too, and with tops empty LateUpdate stops updating.
			tableData.Clear();
			tops.Clear();
			first = -1;
			last = -1;
		}

		/// <summary>
		/// スクロール位置( 上端からの距離 )
		/// </summary>
		protected void SetScrollPos(float pos)
		{
			RectTransform content = CachedScrollRect.content;
			Vector2 anchored = content.anchoredPosition;
			anchored.y = pos;
			content.anchoredPosition = anchored;
			UpdateCells();
		}

		private void LateUpdate()
		{
			if (tops.Count > 0)
			{
				UpdateCells();
			}
		}

		private void UpdateCells()
		{
			float top = CachedScrollRect.content.anchoredPosition.y;
			float height = CachedScrollRect.viewport.rect.height;
			int from = 0;
			int to = tableData.Count - 1;
			// With an unsized viewport, every row counts as visible. Example otherwise: tops 0,
			// 110, 190 with top 120 and height 100. from moves to 1 because 110 ≤ 120, and to
			// reaches 2 because 190 < 220.
			if (height > 0f)
			{
				while (from < to && tops[from + 1] <= top) from++;
				to = from;
				while (to + 1 < tableData.Count && tops[to + 1] < top + height) to++;
			}
			// An unchanged range does no work, so changed row data only shows after UpdateContents
			// resets first and last.
			if (from == first && to == last)
			{
				return;
			}
			first = from;
			last = to;

			// When the table is empty, num is 0 and every cell is hidden.
			int num = tableData.Count > 0 ? to - from + 1 : 0;
			// Cells only accumulate; the extra ones are hidden in the loop below.
			while (cells.Count < num && cellBase != null)
			{
				GameObject go = Instantiate(cellBase);
				go.transform.SetParent(CachedScrollRect.content, false);
				TableViewCell<T> created = go.GetComponent<TableViewCell<T>>();
				cells.Add(created);
				if (onCreate != null && created != null)
				{
					// The row passed is the one this new cell takes in the loop just below.
					onCreate(created, from + cells.Count - 1);
				}
			}
			for (int i = 0; i < cells.Count; i++)
			{
				TableViewCell<T> cell = cells[i];
				if (cell == null)
				{
					continue;
				}
				int index = from + i;
				bool visible = i < num;
				cell.gameObject.SetActive(visible);
				if (!visible)
				{
					continue;
				}
				cell.DataIndex = index;
				cell.Height = CellSizeAtIndex(index);
				// Rows run downward, so each row's offset is negated.
				cell.Top = -tops[index];
				cell.UpdateContent(tableData[index], index);
			}
		}
	}
}
