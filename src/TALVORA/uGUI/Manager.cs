/*
 * Instantiates UI prefabs, given as a Resources path or as a loaded object, and parents each under
 * a per-layer transform made on demand below root. A canvas created without a parent gets the UI
 * camera and a sorting order inside its layer's band. An object created with a group name gets a
 * Group component and is tracked in groups, so ClearGroup can destroy the whole group. Terminate
 * drops references but destroys nothing.
 */
using System.Collections.Generic;
#pragma warning disable 1591
using UnityEngine;

namespace TALVORA.uGUI
{
	/// <summary>
	/// UIの生成と管理
	///   プレハブ( Resources のパス、または読み込み済みのオブジェクト )を複製し、
	///   レイヤーごとの親の下に置く。グループ名を付けたものは ClearGroup でまとめて破棄できる。
	/// </summary>
	public static class Manager
	{
		// レイヤーごとの並び順の幅
		private const int LAYER_ORDER = 1000;

		private static Transform root = null;
		private static Camera cameraUI = null;
		private static Dictionary<Layer, Transform> layerRoots = new Dictionary<Layer, Transform>();
		private static List<Group> groups = new List<Group>();
		private static int order = 0;

		/// <summary>
		/// UIを映すカメラ
		/// </summary>
		public static Camera CameraUI { get { return cameraUI; } }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="rootTransform">UIを置く親</param>
		/// <param name="cam">UIを映すカメラ</param>
		public static void Initialize(Transform rootTransform, Camera cam)
		{
			root = rootTransform;
			cameraUI = cam;
			layerRoots.Clear();
		}

		/// <summary>
		/// 終了
		/// </summary>
		public static void Terminate()
		{
			root = null;
			cameraUI = null;
			layerRoots.Clear();
			groups.Clear();
		}

		#region create

		public static GameObject Create(string path, Transform parent = null, string group = null, string name = null, Layer layer = Layer.UI)
		{
			Object prefab = Resources.Load(path);
			if (prefab == null)
			{
				Debug.LogError("[uGUI.Manager] not found : " + path);
				return null;
			}
			return Create(prefab, parent, group, name, layer);
		}

		public static GameObject Create(Object obj, Transform parent = null, string group = null, string name = null, Layer layer = Layer.UI)
		{
			if (obj == null)
			{
				return null;
			}

			// A Component prefab yields its GameObject; any other clone gives null.
			Object clone = Object.Instantiate(obj);
			GameObject go = clone as GameObject;
			if (go == null && clone is Component)
			{
				go = ((Component)clone).gameObject;
			}
			if (go == null)
			{
				return null;
			}

			if (name != null)
			{
				go.name = name;
			}
			else
			{
				// Without a name the source's name is used, so the "(Clone)" suffix of Instantiate
				// is dropped.
				go.name = obj.name;
			}

			// With false the prefab's local position, rotation and scale are kept.
			go.transform.SetParent(parent != null ? parent : GetLayerRoot(layer), false);

			// 単独のキャンバスはレイヤーの順に並べる
			if (parent == null)
			{
				Canvas canvas = go.GetComponent<Canvas>();
				if (canvas != null)
				{
					if (canvas.worldCamera == null)
					{
						canvas.worldCamera = cameraUI;
					}
					// With a layer value of 2 and an order of 1234 this gives 2*1000 + 234 = 2234.
					// The counter is shared by all layers and starts again at the band base after
					// every 1000 canvases.
					canvas.sortingOrder = (int)layer * LAYER_ORDER + (order++ % LAYER_ORDER);
				}
			}

			if (group != null)
			{
				Group g = go.AddComponent<Group>();
				g.label = group;
				g.layer = layer;
				// A group records only the base of its layer's band.
				g.order = (int)layer * LAYER_ORDER;
				groups.Add(g);
			}

			return go;
		}

		public static T Create<T>(string path, Transform parent = null, string group = null, string name = null, Layer layer = Layer.UI) where T : Component
		{
			GameObject go = Create(path, parent, group, name, layer);
			return go != null ? go.GetComponent<T>() : null;
		}

		public static T Create<T>(Object obj, Transform parent = null, string group = null, string name = null, Layer layer = Layer.UI) where T : Component
		{
			GameObject go = Create(obj, parent, group, name, layer);
			return go != null ? go.GetComponent<T>() : null;
		}

		#endregion

		#region group

		/// <summary>
		/// グループのUIをすべて破棄
		/// </summary>
		public static void ClearGroup(string group)
		{
			// Walks backward so RemoveAt does not skip entries; Group entries that Unity has
			// already destroyed compare equal to null and are dropped.
			for (int i = groups.Count - 1; i >= 0; i--)
			{
				Group g = groups[i];
				if (g == null)
				{
					groups.RemoveAt(i);
					continue;
				}
				if (g.label == group)
				{
					groups.RemoveAt(i);
					// Removed from the list first; Unity's Destroy takes effect at the end of the
					// frame.
					Object.Destroy(g.gameObject);
				}
			}
		}

		/// <summary>
		/// グループからはずす( Group の破棄時 )
		/// </summary>
		public static void RemoveGroupUI(Group group)
		{
			groups.Remove(group);
		}

		#endregion

		/// <summary>
		/// レイヤーの親( 初期化されていない時はシーンをまたいで残る親を作る )
		/// </summary>
		private static Transform GetLayerRoot(Layer layer)
		{
			Transform t;
			// A cached parent that has since been destroyed is made again.
			if (layerRoots.TryGetValue(layer, out t) && t != null)
			{
				return t;
			}

			// Without Initialize, one persistent "uGUI" root is made and used from then on.
			if (root == null)
			{
				GameObject r = new GameObject("uGUI");
				Object.DontDestroyOnLoad(r);
				root = r.transform;
			}

			t = new GameObject(layer.ToString()).transform;
			t.SetParent(root, false);
			layerRoots[layer] = t;
			return t;
		}
	}
}
