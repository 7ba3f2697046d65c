// Stand-in for UiEffect's BlendColor mesh effect. Nothing is drawn, but the effect does its part of the
// mesh work: each vertex colour is blended with color by the chosen mode (multiply, add, subtract or
// replace). Turning the component on or off marks the graphic's vertices dirty (BaseMeshEffect).
using UnityEngine;
using UnityEngine.UI;

namespace UiEffect
{
	public class BlendColor : BaseMeshEffect
	{
		public enum BlendMode { Multiply, Additive, Subtractive, Override }

		public BlendMode blendMode = BlendMode.Multiply;
		public Color color = Color.gray;

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			var v = new UIVertex();
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref v, i);
				Color c = v.color;
				switch (blendMode)
				{
					case BlendMode.Multiply: c *= color; break;
					case BlendMode.Additive: c += color; break;
					case BlendMode.Subtractive: c -= color; break;
					case BlendMode.Override: c = color; break;
				}
				v.color = c;
				vh.SetUIVertex(v, i);
			}
		}
	}
}
