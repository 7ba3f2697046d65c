/*
 * Shows one numbered battle-order badge. Create loads the prefab and calls Setup, which always
 * writes the order number and, when the devil has master data, requests its medium icon and sets
 * the illustration view.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Edit
{
    public class OrderView : MonoBehaviour
    {
        // ------------------------------------------------------------  
        // public.
        // ------------------------------------------------------------
        public static OrderView Create(int order, SCDevil devil, Transform root)
        {
            OrderView view = Manager.Create<OrderView>("Prefabs/Edit/edit_order", root, "edit");
            view.Setup(order, devil);
            return view;
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Setup(int order, SCDevil devil)
        {
            // The number is written even for a null devil; the icon then keeps its previous image,
            // and ItemView hides unused badges instead.
            txt.text = order.ToString();
            if (devil == null)
                return;
            // Without master data, the icon and illustration stay unchanged.
            var bd = Context.FindDevil(devil.id);
            if (bd != null)
            {
                string imgPath = Static.GetImageFilePath(Static.Icon.DevilMedium, bd.img);
                ImageLoader.Request(rimg, imgPath);
                ilstView.Setup(bd);
            }
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        [SerializeField] private Text txt;
        [SerializeField] private RawImage rimg;
        [SerializeField] private IllustView ilstView;   
    }
}
