/*
 * Wraps a cell's RectTransform so a table can size and place it by its edges. Width and height go
 * through sizeDelta. Top, bottom, left and right are the anchoredPosition plus the matching local
 * corner offset. Subclasses override UpdateContent to fill the cell from an item of type T and its
 * index.
 */
using UnityEngine;


namespace TALVORA.uGUI
{
	/// <summary>
	///  UITableViewCell だけど、継承が必要なのでサフィックスを付与した。
	/// </summary>
	public class TableViewCell<T> : MonoBehaviour
	{
		private RectTransform cachedRectTransform;

		/// <summary>
		/// Looks up the RectTransform on first use and reuses it afterwards. Every size and edge
		/// property goes through it.
		/// </summary>
		public RectTransform CachedRectTransform
		{
			get
			{
				if (cachedRectTransform == null)
				{
					cachedRectTransform = GetComponent<RectTransform>();
				}
				return cachedRectTransform;
			}
		}

		public int DataIndex { get; set; }

		public float Height
		{
			get { return CachedRectTransform.sizeDelta.y; }
			set
			{
				var size = CachedRectTransform.sizeDelta;
				size.y = value;
				CachedRectTransform.sizeDelta = size;
			}
		}

		public float Width
		{
			get { return CachedRectTransform.sizeDelta.x; }
			set
			{
				var size = CachedRectTransform.sizeDelta;
				size.x = value;
				CachedRectTransform.sizeDelta = size;
			}
		}

		public float Top
		{
			get
			{
				// GetLocalCorners fills the corners in the order bottom-left, top-left, top-right,
				// bottom-right, so index 1 gives the top edge's offset from the pivot. For
				// example, with height 100, pivot y 0.5 and anchored y 0, rect[1].y is 50 and Top
				// is 50.
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				return this.CachedRectTransform.anchoredPosition.y + rect[1].y;
			}
			set
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				var anchoredPos = this.CachedRectTransform.anchoredPosition;
				// Subtracting the same corner offset moves the whole cell without resizing it.
				// Setting Top to 50 on that cell puts the anchored y back at 0.
				anchoredPos.y = value - rect[1].y;
				this.CachedRectTransform.anchoredPosition = anchoredPos;
			}
		}

		public float Bottom
		{
			get
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				return CachedRectTransform.anchoredPosition.y + rect[3].y;
			}
			set
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				var anchoredPos = this.CachedRectTransform.anchoredPosition;
				anchoredPos.y = value - rect[3].y;
				this.CachedRectTransform.anchoredPosition = anchoredPos;
			}
		}

		public float Left
		{
			get
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				// Index 0 is the bottom-left corner; Right uses index 2, the top-right corner.
				return this.CachedRectTransform.anchoredPosition.x + rect[0].x;
			}
			set
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				var anchoredPos = this.CachedRectTransform.anchoredPosition;
				anchoredPos.x = value - rect[0].x;
				this.CachedRectTransform.anchoredPosition = anchoredPos;
			}
		}

		public float Right
		{
			get
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				return this.CachedRectTransform.anchoredPosition.x + rect[2].x;
			}
			set
			{
				var rect = new Vector3[4];
				this.CachedRectTransform.GetLocalCorners(rect);
				var anchoredPos = this.CachedRectTransform.anchoredPosition;
				anchoredPos.x = value - rect[2].x;
				this.CachedRectTransform.anchoredPosition = anchoredPos;
			}
		}
		
		/// <summary>
		/// Does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void UpdateContent(T itemData, int index)
		{

		}
	}
}
