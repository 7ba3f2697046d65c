/*
 * Fills one prize line in the dialog. A prize with non-empty text shows only that text as its
 * description. Otherwise the line shows the localized icon tag followed by the prize name, plus
 * the count for every type except stamina.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.uGUI;

namespace Peltevex.Game.Prize {
	public class DialogItem : MonoBehaviour {

    [SerializeField] TALVORA.uGUI.TextWithRawImage txt_desc = null;
    [SerializeField] TALVORA.uGUI.TextWithRawImage txt_name = null;
    [SerializeField] Text txt_num = null;

    public static DialogItem Create(Http.Prize.SCPrizeText prize, Transform trs, string group){
      var retval = Sys.UI.Manager.Create<DialogItem>("Prefabs/Prize/prize_dialog_item", trs, group);
      retval.Setup(prize);

      return retval;
    }

    private void Setup(Http.Prize.SCPrize prize){
      Http.Prize.SCPrizeText txtPrize=null;
      // Setup takes the base type, so a plain prize with no text falls through to the
      // name-and-count branch.
      if(prize is Http.Prize.SCPrizeText) {
        txtPrize = (Http.Prize.SCPrizeText)prize;
      }

      if(txtPrize!=null && string.IsNullOrEmpty(txtPrize.txt)==false){
        TextManager.SetTextRaw(txt_desc,txtPrize.txt);
      }else{
        string icon;
        Common.Context.PrizeToLocalizeIconTag(prize,out icon);
        string name_txt;
        Common.Context.PrizeToName(prize, out name_txt);
        TextManager.SetTextRaw(txt_name,icon+name_txt);
        if (prize.type != (int)Http.Prize.Type.Stamina) {
          txt_num.text = TALVORA.Text.Manager.GetText("game_prize_num",prize.num);
        }
      }
    }
  }
}
