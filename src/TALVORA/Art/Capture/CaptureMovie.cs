/*
 * Declares an empty component that requires a Camera on its object.
 */
using UnityEngine;

namespace TALVORA.Art.Capture {
	[RequireComponent(typeof(UnityEngine.Camera))]
	public class CaptureMovie : MonoBehaviour {

	}

}
