/*
 * Creates the park resource root prefab in the park UI group and exposes its own transform as
 * ResourceRoot.
 */
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Park
{
	/// <summary>
	/// リソースパーク
	/// </summary>
	public class ResourceView : MonoBehaviour
	{

		public Transform ResourceRoot
		{
			get
			{
				return transform;
			}
		}

		public static ResourceView Create()
		{
			var view = Manager.Create<ResourceView>("Prefabs/Park/park_resource_root", null, "park");

			view.Setup();
			return view;
		}

		void Setup()
		{
		}


	}
}
