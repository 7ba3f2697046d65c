/*
 * Creates the map resource prefab in the "map" UI group and exposes its resourceRoot transform so
 * other code can attach objects under it. Setup does nothing.
 */
using UnityEngine;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Map
{
    public class ResourceView : MonoBehaviour
    {
        public static ResourceView Create()
        {
            ResourceView resourceView = Manager.Create<ResourceView>("Prefabs/Map/map_resource_root", null, "map");
            resourceView.Setup();

            return resourceView;
        }

        public Transform ResourceRoot
        {
            get
            {
                return resourceRoot;
            }
        }

        [SerializeField]
        private Transform resourceRoot;

        void Setup()
        {
        }
    }
}
