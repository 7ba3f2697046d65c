/*
 * Slants UI geometry. ModifyMesh asks GetTransformItalic for the current settings once per mesh
 * rebuild and runs every vertex position through the resulting TransformItalic, changing the mesh
 * in place. Other positions passed through the same struct line up with the slanted mesh.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// 頂点を斜めに傾ける( 45度の斜体 )
	///   幅の向き(widthScale)を掛け、45度回し、targetAngle に合わせて横に伸ばし、
	///   adjust があればもう一度回す。同じ変換を TransformItalic で位置にも掛けられる。
	/// </summary>
	public class Italic : BaseMeshEffect
	{
		private const float ITALIC_ANGLE = 45.0f;

		public enum Adjust
		{
			None,
			Type1,
			Type2,
			Type3,
			Type4,
		}

		/// <summary>
		/// 変換の中身
		/// </summary>
		public struct TransformItalic
		{
			public float widthScale;
			public float angle;
			public float scale;
			public bool isAdjust;
			public float adjustAngle;

			public Vector3 transform(Vector3 src)
			{
				Vector3 buff = new Vector3(src.x * widthScale, src.y, src.z);
				buff = Quaternion.Euler(new Vector3(0, 0, angle)) * buff;
				buff = new Vector3(buff.x * scale, buff.y, buff.z);
				if (isAdjust)
				{
					buff = Quaternion.Euler(new Vector3(0, 0, adjustAngle)) * buff;
				}
				return buff;
			}
		}

		// public
		public Adjust adjust = Adjust.None;
		public bool italicRight = false;
		[Range(0f, 90f)]
		public float targetAngle = 90f;
		public float widthScale = 1f;

		public void GetTransformItalic(out TransformItalic info)
		{
			float absangle = Mathf.Abs(ITALIC_ANGLE);
			float sin_a = Mathf.Sin(Mathf.Deg2Rad * absangle);
			float cos_a = Mathf.Cos(Mathf.Deg2Rad * absangle);
			float per = targetAngle / 90.0f;
			float angle2 = 90.0f - (90.0f - absangle) * per;

			info = new TransformItalic();
			info.widthScale = widthScale;
			// A negative Z rotation turns the shape clockwise, so italicRight leans the other way.
			info.angle = italicRight ? -ITALIC_ANGLE : ITALIC_ANGLE;
			// Because sin 45 equals cos 45, this is just tan(angle2). For targetAngle 90, angle2
			// is 45 and the stretch is 1. For 45, angle2 is 67.5 and the stretch is about 2.41. As
			// targetAngle nears 0, angle2 nears 90 and the stretch grows without bound.
			info.scale = Mathf.Tan(Mathf.Deg2Rad * angle2) / sin_a * cos_a;
			info.isAdjust = adjust != Adjust.None;

			// This is half of targetAngle. For targetAngle 60 it is 30: Type1 keeps 30, Type2
			// gives -30, Type3 gives 60 and Type4 gives -60. With None the value is stored but
			// isAdjust keeps it unused.
			float adjustAngle = absangle / 90.0f * targetAngle;
			switch (adjust)
			{
			case Adjust.Type2:
				adjustAngle *= -1.0f;
				break;
			case Adjust.Type3:
				adjustAngle = 90.0f - adjustAngle;
				break;
			case Adjust.Type4:
				adjustAngle = (90.0f - adjustAngle) * -1.0f;
				break;
			}
			info.adjustAngle = adjustAngle;
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}

			TransformItalic info;
			GetTransformItalic(out info);
			UIVertex v = new UIVertex();
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref v, i);
				v.position = info.transform(v.position);
				vh.SetUIVertex(v, i);
			}
		}
	}
}
