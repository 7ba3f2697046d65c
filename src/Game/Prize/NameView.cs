/*
 * Instantiates the prize-name prefab and writes the given raw string into its text-with-image
 * field; Setup can replace the string later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Prize {
	public class NameView : MonoBehaviour {
    [SerializeField] TALVORA.uGUI.TextWithRawImage txt = null;

    public static NameView Create(string name, Transform root){
      var retval = Sys.UI.Manager.Create<NameView>("Prefabs/Prize/prize_name", root);
      retval.Setup(name);

      return retval;
    }

    public void Setup(string name){
      TALVORA.uGUI.TextManager.SetTextRaw(txt,name);
    }


  }
}
