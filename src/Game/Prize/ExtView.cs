/*
 * Instantiates the extra-text prefab and writes the given raw string into its text-with-image
 * field; Setup can replace the string later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Prize {
  public class ExtView : MonoBehaviour {
    [SerializeField] TALVORA.uGUI.TextWithRawImage txt = null;

    public static ExtView Create(string str, Transform root){
      var retval = Sys.UI.Manager.Create<ExtView>("Prefabs/Prize/prize_ext", root);
      retval.Setup(str);

      return retval;
    }

    public void Setup(string str){
      TALVORA.uGUI.TextManager.SetTextRaw(txt,str);
    }
  }
}
