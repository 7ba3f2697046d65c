// Stand-in for UiEffect's GradientColor mesh effect. Nothing is drawn, but the effect does its part of
// the mesh work: each vertex colour is multiplied by the top/bottom colour blended by the vertex's height
// and the left/right colour blended by its x, within the mesh's bounds. Refresh marks the graphic's
// vertices dirty.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UiEffect
{
	public class GradientColor : BaseMeshEffect
	{
		public Color colorTop = Color.white;
		public Color colorBottom = Color.white;
		public Color colorLeft = Color.white;
		public Color colorRight = Color.white;

		public void Refresh()
		{
			if (graphic != null)
				graphic.SetVerticesDirty();
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive() || vh.currentVertCount == 0)
				return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (var v in verts)
			{
				minX = Mathf.Min(minX, v.position.x);
				maxX = Mathf.Max(maxX, v.position.x);
				minY = Mathf.Min(minY, v.position.y);
				maxY = Mathf.Max(maxY, v.position.y);
			}
			for (int i = 0; i < verts.Count; i++)
			{
				var v = verts[i];
				float tx = maxX > minX ? (v.position.x - minX) / (maxX - minX) : 0.5f;
				float ty = maxY > minY ? (v.position.y - minY) / (maxY - minY) : 0.5f;
				Color tint = Color.Lerp(colorBottom, colorTop, ty) * Color.Lerp(colorLeft, colorRight, tx);
				v.color = (Color)v.color * tint;
				verts[i] = v;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
