/*
 * Instantiates one of two prefabs into trs under the "MagatamaBox" UI group and returns it with no
 * further setup.
 */
namespace Peltevex.Scenes.MagatamaBox
{
    using UnityEngine;
    using UnityEngine.UI;            

    public class BothEndsItemView : MonoBehaviour
    {
        public static BothEndsItemView Create(bool is_end, Transform trs)
        {
            var sheet = "select_set_eff_first_item";
            // true selects select_set_eff_last_item; otherwise select_set_eff_first_item is used.
            if (is_end)
            {
                sheet = "select_set_eff_last_item";
            }
            BothEndsItemView view =
                Sys.UI.Manager.Create<BothEndsItemView>(
                    "Prefabs/MagatamaBox/" + sheet, 
                    trs, 
                    "MagatamaBox",
                    null,
                    TALVORA.uGUI.Layer.UI,
                    false
                );
            
            return view;
        }
    }
}
