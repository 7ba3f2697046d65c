/*
 * Mesh effect that moves each vertex of its Graphic to the screen edge on its side of the
 * vertices' centre, so the graphic spans the whole screen. Refresh marks the vertices dirty so
 * ModifyMesh runs again.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TALVORA.uGUI;

namespace TALVORA.Art.GUI {
	[AddComponentMenu( "UI/Effects/Stretch" )]
	[RequireComponent( typeof( Graphic ) )]
	public class Stretch : BaseMeshEffect {

		public override void ModifyMesh( VertexHelper vh ) {
			if( !IsActive() ) { return; }

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream( verts );

			ModifyVertices( verts );

			vh.Clear();
			vh.AddUIVertexTriangleStream( verts );
		}

		public void ModifyVertices(List<UIVertex> vList) {
			if (!IsActive() ||
				vList == null ||
				vList.Count == 0) {
				return;
			}

			var pos = Vector3.zero;
			var _vert = vList[0];

			// 中心の計算
			var c = Vector3.zero;
			for (int i = 0; i < vList.Count; i++) {
				pos = vList[i].position;
				c += pos;
			}
			// The centre is the mean over the triangle stream, where shared corners repeat: a quad
			// yields six vertices, its diagonal corners counted twice.
			c /= vList.Count;
			var _offset = gameObject.transform.position;

			for (int i = 0; i < vList.Count; i++) {
				pos = vList[i].position;
				// Vertices left of the centre go to x = 0 and the rest to Screen.width; the y test
				// below does the same with 0 and Screen.height.
				if (pos.x < c.x) {
					pos = new Vector3(0, pos.y, pos.y);
				} else {
					pos = new Vector3(Screen.width, pos.y, pos.y);
				}

				if (pos.y < c.y) {
					pos = new Vector3(pos.x, 0, pos.y);
				} else {
					pos = new Vector3(pos.x, Screen.height, pos.y);
				}

				_vert = vList[i];
				// Screen coordinates are shifted by the object's world position before being
				// stored as vertex positions.
				_vert.position = pos - _offset;
				vList[i] = _vert;
			}
		}

		public void Refresh() {
			if (graphic != null) {
				graphic.SetVerticesDirty();
			}
		}
	}

}
