/*
 * Fills the summary block shared by the report and result screens. It shows the battle count, AP
 * as consumed over current (for example 40/120), player and formula experience, and macca prefixed
 * by a gold icon tag that the text manager renders.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys;

namespace Peltevex.Game.AutoPlay
{
	public class ReportBasicView : MonoBehaviour
	{
		[SerializeField]
		private TextWithRawImage txtBattle;

		[SerializeField]
		private TextWithRawImage txtAp;

		[SerializeField]
		private TextWithRawImage txtExpPlayer;

		[SerializeField]
		private TextWithRawImage txtExp;

		[SerializeField]
		private TextWithRawImage txtMacca;

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup( int battle, int consumeAp, int ap, int expPlayer, int exp, int macca )
		{
			txtBattle.text = battle.ToString();
			txtAp.text = ( consumeAp.ToString() + "/" + ap.ToString() );
			txtExpPlayer.text = expPlayer.ToString();
			txtExp.text = exp.ToString();
			
			TextManager.SetTextRaw( txtMacca, "[cus icon=item_ic_gold]" + macca );
		}
	}
}
