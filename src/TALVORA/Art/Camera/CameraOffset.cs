/*
 * Before culling in each frame, writes offset into the projection matrix's off-centre terms, so
 * the image shifts without the camera moving.
 */
using UnityEngine;

namespace TALVORA.Art.Camera {
	[RequireComponent(typeof(UnityEngine.Camera))]
	[ExecuteInEditMode]
	public class CameraOffset : MonoBehaviour {

		public Vector2 offset = new Vector2(0f, 0f);

		private UnityEngine.Camera cam;

		void OnPreCull() {
			if (cam == null) {
				cam = GetComponent<UnityEngine.Camera>();
			}
			// Resetting first rebuilds both matrices from the camera's current settings, so a
			// change to field of view or aspect still takes effect.
			cam.ResetWorldToCameraMatrix();
			cam.ResetProjectionMatrix();
			var m = cam.projectionMatrix;
			m[0, 2] = offset.x;
			m[1, 2] = offset.y;
			cam.projectionMatrix = m;
		}

	}

}
