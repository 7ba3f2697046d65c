/*
 * Builds an event background item under a parent and asks ImageLoader to fill its raw image from
 * the named resource.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Common;
using Peltevex.Utility;

using TALVORA.Common;

namespace Peltevex.Game.EventMission
{
    using Manager = Peltevex.Sys.UI.Manager;

    public class BGItemView : MonoBehaviour
    {
        [SerializeField]
        RawImage rimg;

        public static BGItemView Create(string name, Transform parent)
        {
            var view = Manager.Create<BGItemView>("Prefabs/EventMission/event_bg_item", parent);
            view.Setup(name);
            return view;
        }

        private void Setup(string name)
        {
            // The name is passed on unchanged; BGView gives every slot the same name.
            ImageLoader.Request(rimg, name);

        }
    }
}
