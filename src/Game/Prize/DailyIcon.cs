/*
 * Instantiates the daily icon prefab and shows the given number in its text; calling Setup again
 * changes the number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Prize {
  public class DailyIcon : MonoBehaviour {
    [SerializeField] Text txt_num = null;

    public static DailyIcon Create (int num, Transform root) {
      var retval = Sys.UI.Manager.Create<DailyIcon> ("Prefabs/Prize/item_daily_icon", root);
      retval.Setup (num);

      return retval;
    }

    public void Setup (int num) {
      txt_num.text = num.ToString ();
    }
  }
}
