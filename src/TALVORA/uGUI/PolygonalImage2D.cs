/*
 * Draws a filled polygon as a fan of triangles from the rect's centre, on a circle of half the
 * shorter side. Each corner is pulled inward by its rates entry, or 1 past the array's end. Its UV
 * gets the same offset, so the texture maps like a disc.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// 多角形の画像( 中心と頂点を結んだ扇形を並べて描く )
	/// </summary>
	public class PolygonalImage2D : MaskableGraphic
	{
		// public
		[Range(3, 64)]
		public int vertexNum = 6;
		[Range(0f, 1f)]
		public float[] rates = new float[0];

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			Rect r = rectTransform.rect;
			Vector2 center = r.center;
			float radius = Mathf.Min(r.width, r.height) * 0.5f;

			vh.AddVert(center, color, new Vector2(0.5f, 0.5f));
			for (int i = 0; i < vertexNum; i++)
			{
				float rate = i < rates.Length ? rates[i] : 1f;
				// Corner 0 points straight up and later corners step clockwise; with 6 corners
				// they sit at 90, 30, -30 degrees and so on.
				float angle = Mathf.Deg2Rad * (90f - 360f * i / vertexNum);
				Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
				vh.AddVert(center + dir * radius * rate, color, dir * 0.5f * rate + new Vector2(0.5f, 0.5f));
			}
			for (int i = 0; i < vertexNum; i++)
			{
				// Vertex 0 is the centre; the modulo closes the fan by joining the last corner
				// back to corner 1.
				vh.AddTriangle(0, i + 1, (i + 1) % vertexNum + 1);
			}
		}
	}
}
