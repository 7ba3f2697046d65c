/*
 * At Awake, remaps the mesh's UVs from the 0–1 range into the sprite's rectangle within its
 * texture and puts that texture on the renderer's material, so a packed sprite shows on an
 * ordinary mesh. The sprite must be set, because its texture is read without a check.
 */
using UnityEngine;
using UnityEngine.Sprites;

namespace TALVORA.Art.GUI {
	[AddComponentMenu("Mesh/Use Sprite To Mesh UV")]
	[RequireComponent(typeof(MeshFilter), typeof(Renderer))]
	public class UseSpriteToMeshUV : MonoBehaviour {

		public Sprite sprite;

		void Awake() {
			var meshFilter = gameObject.GetComponent<MeshFilter>();
			var renderer = gameObject.GetComponent<Renderer>();

			meshFilter.mesh = CreateMesh(meshFilter.mesh, sprite);
			renderer.material.mainTexture = sprite.texture;
		}

		private Mesh CreateMesh(Mesh srcMesh, Sprite sprite) {
			var r = new Mesh();

			var outerUV = DataUtility.GetOuterUV(sprite);
			var outerWidth = outerUV.z - outerUV.x;
			var outerHeight = outerUV.w - outerUV.y;

			// Builds a new mesh that takes the source geometry as it is; only the first UV set is
			// carried over and remapped.
			r.vertices = srcMesh.vertices;
			r.triangles = srcMesh.triangles;
			r.colors = srcMesh.colors;
			r.tangents = srcMesh.tangents;

			var uv = (Vector2[])srcMesh.uv.Clone();
			for (int i=0, iMax = uv.Length; i < iMax; i++) {
				var tmp = uv[i];
				// With an outer UV of (0.5, 0.25, 0.75, 0.5), u = 0 maps to 0.5 and u = 1 maps to
				// 0.75.
				tmp.x = (tmp.x * outerWidth) + outerUV.x;
				tmp.y = (tmp.y * outerHeight) + outerUV.y;
				uv[i] = tmp;
			}

			r.uv = uv;

			return r;
		}
	}
}
