/*
 * Spawns every non-null entry of Prefab once at startup, either unparented or under customRoot or
 * this object. It then shifts each copy by offsetPosition plus one shared random offset.
 */
using UnityEngine;

namespace Peltevex.Common.Prefab {
	public class InstantiatePrefab : MonoBehaviour {
		public enum rootType { useRoot, ignoreRoot }
		public rootType root;
		public Transform customRoot;
		public Vector3 offsetPosition;
		public bool setActive = true;
		public bool resetLocalTransform = true;
		public bool randomizePosition;
		public Vector2 randomRange;
		public GameObject[] Prefab;
		GameObject prefabInstance;
		Transform prefabTransform;
		Vector3 rootPosition;
		Quaternion rootRotation;
		Vector3 randomPosition;

		void Start() {
			if (randomizePosition) {
				// One random vector is drawn and reused for all prefabs; each axis is picked on
				// its own between randomRange.x and randomRange.y, and the vector stays zero when
				// randomizePosition is off.
				randomPosition = new Vector3 (
					Random.Range(randomRange.x, randomRange.y),
					Random.Range(randomRange.x, randomRange.y),
					Random.Range(randomRange.x, randomRange.y
				));
			}

			if (root == rootType.useRoot) {
				rootPosition = transform.position;
				rootRotation = transform.rotation;
			}

			for (int i = 0; i < Prefab.Length; i++) {
				if (Prefab[i] == null) {
					continue;
				}
				if (root == rootType.ignoreRoot) {
					prefabInstance = Instantiate (Prefab [i]);
				} else {
					if (customRoot != null) {
						prefabInstance = Instantiate (Prefab [i], customRoot);
					} else {
						prefabInstance = Instantiate (Prefab [i], transform);
					}
				}
				prefabTransform = prefabInstance.transform;

				// Deactivation comes after Instantiate, so an active prefab's own Awake has
				// already run.
				if (!setActive) {
					prefabInstance.SetActive (false);
				}

				if (root == rootType.ignoreRoot) {
					prefabTransform.position += randomPosition + offsetPosition;
				} else {
					if (resetLocalTransform) {
						// Uses this object's pose captured in Start, even when customRoot is the
						// parent.
						prefabTransform.SetPositionAndRotation(rootPosition + randomPosition + offsetPosition, rootRotation);
					} else {
						prefabTransform.localPosition += randomPosition + offsetPosition;
					}
				}
			}
		}
	}
}
