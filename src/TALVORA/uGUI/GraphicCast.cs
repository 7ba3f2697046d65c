/*
 * A Graphic that clears its mesh, so it can receive raycasts while drawing nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	public class GraphicCast : Graphic
	{
		#region override

		protected override void OnPopulateMesh(VertexHelper v)
		{
			base.OnPopulateMesh(v);
			v.Clear();
		}

		#endregion
	}
}
