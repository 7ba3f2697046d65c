/*
 * Scroll rect for the fusion chart that keeps the row and column headers aligned with the grid.
 * Scrolling one content copies its offset onto the matching axis of the linked content, and
 * releasing a drag snaps the position to whole cells. The Grid type follows every value change,
 * while the header types follow during drags and after a snap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Fusion.Double.Chart
{
	public class ChartScroll : ScrollRect
	{
		public enum Type
		{
			V,
			H,
			Grid,
		}

		RectTransform contentV;
		RectTransform contentH;
		RectTransform contentGrid;
		Type type = Type.Grid;

		/// <summary>
		/// Cell pitch, cell size plus spacing, from the grid's GridLayoutGroup; it stays zero if
		/// the grid has none.
		/// </summary>
		float snapX, snapY;

		public void Setup(Type t, RectTransform v, RectTransform h, RectTransform grid)
		{
			type = t;
			contentV = v;
			contentH = h;
			contentGrid = grid;

			GridLayoutGroup gd = grid.GetComponent<GridLayoutGroup>();
			if (gd != null)
			{
				snapX = gd.cellSize.x + gd.spacing.x;
				snapY = gd.cellSize.y + gd.spacing.y;
			}

			// Only the grid listens to value changes, so inertia movement also moves both headers.
			if (type == Type.Grid)
			{
				onValueChanged.AddListener(
					(Vector2 pos)=>
					{
						OnTracking();
					});
			}
		}

		public override void OnDrag(PointerEventData eventData)
		{
			base.OnDrag(eventData);

			if (type != Type.Grid)
				OnTracking();
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);

			StopMovement();

			SnapGrid();
		}

		void OnTracking()
		{
			// Grid copies its y to the vertical header and its x to the horizontal header; H
			// copies x to the grid, and V copies y to the grid.
			switch (type)
			{
				case Type.Grid:
					Vector2 cpV = contentV.anchoredPosition;
					cpV.y = this.content.anchoredPosition.y;
					contentV.anchoredPosition = cpV;

					Vector2 cpH = contentH.anchoredPosition;
					cpH.x = this.content.anchoredPosition.x;
					contentH.anchoredPosition = cpH;
					break;

				case Type.H:
					Vector2 cpGH = contentGrid.anchoredPosition;
					cpGH.x = this.content.anchoredPosition.x;
					contentGrid.anchoredPosition = cpGH;
					break;

				case Type.V:
					Vector2 cpGV = contentGrid.anchoredPosition;
					cpGV.y = this.content.anchoredPosition.y;
					contentGrid.anchoredPosition = cpGV;
					break;
			}
		}

		void SnapGrid()
		{
			Vector2 cp = this.content.anchoredPosition;

			// The content is clamped to x ≤ 0 and y ≥ 0, then rounded to the nearest cell.
			// Example: pitch 100 and x = -260 give -2.6, which rounds to -3, so x becomes -300.
			if (cp.x > 0) cp.x = 0;
			if (cp.y < 0) cp.y = 0;

			cp.x = Mathf.RoundToInt(cp.x / snapX) * snapX;
			cp.y = Mathf.RoundToInt(cp.y / snapY) * snapY;

			this.content.anchoredPosition = cp;

			// Tracking runs now and again on the next frame, so the linked contents pick up the
			// snapped position.
			StartCoroutine(DelayTracking());
		}

		IEnumerator DelayTracking()
		{
			for (int i = 0; i < 2; ++i)
			{
				OnTracking();
				yield return null;
			}
		}
	}
}
