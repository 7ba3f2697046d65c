/*
 * Fills the text fields of a dungeon result summary from plain numbers passed by the result
 * screen. It formats the cleared floor range, the elapsed time and the counts, and puts an icon
 * tag before the magnetite and macca amounts.
 */
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Common.Time;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;

namespace Peltevex.Game.Dungeon {
	public class ReportBasicView : MonoBehaviour {
		[SerializeField]TextWithRawImage txtMagnetite;
		[SerializeField]TextWithRawImage txtClearHierarchy;
		[SerializeField]TextWithRawImage txtDuraration;
		[SerializeField]TextWithRawImage txtBattleCount;
		[SerializeField]TextWithRawImage txtTotalStep;
		[SerializeField]TextWithRawImage txtExpPlayer;
		[SerializeField]TextWithRawImage txtExp;
		[SerializeField]TextWithRawImage txtMacca;

		public void Setup(int magnetite, int clearStart, int clearEnd, int duraration, int battleCount, int totalStep, int expPlayer, int exp, int macca) {
			TextManager.SetTextRaw(txtMagnetite, "[cus icon=item_ic_magnetite]" + magnetite);
			// A clearStart of 0 shows a dash. Equal start and end floors use the single-floor
			// text, and anything else uses the range text.
			if (clearStart == 0) {
				txtClearHierarchy.text = "-";
			} else if (clearStart == clearEnd) {
				txtClearHierarchy.text = TALVORA.Text.Manager.GetText("dungeon_result_clear_hierarchy_single", clearStart, clearEnd);
			} else {
				txtClearHierarchy.text = TALVORA.Text.Manager.GetText("dungeon_result_clear_hierarchy", clearStart, clearEnd);
			}
			// The duration is split into minutes and seconds; for example 125 becomes 2 and 5.
			txtDuraration.text = TALVORA.Text.Manager.GetText("dungeon_result_duraration", duraration / 60, duraration % 60);
			txtBattleCount.text = TALVORA.Text.Manager.GetText("dungeon_result_battle_count", battleCount);
			txtTotalStep.text = totalStep.ToString();
			txtExpPlayer.text = expPlayer.ToString();
			txtExp.text = exp.ToString();
			TextManager.SetTextRaw(txtMacca, "[cus icon=item_ic_gold]" + macca);
		}
	}
}
