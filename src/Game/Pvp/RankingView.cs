/*
 * Shows a PvP ranking badge: Setup displays a rank number and SetupChampion a championship count.
 * Both tint the badge from colorRank and switch which of the rank and champion labels is visible.
 */
using UnityEngine;

namespace Peltevex.Game.Pvp {

	/// <summary>Pvpのランキング</summary>
	public class RankingView : MonoBehaviour {

		[SerializeField] private UnityEngine.UI.Image imgRanking = null;
		[SerializeField] private UnityEngine.Color[] colorRank = null;
		[SerializeField] private UnityEngine.UI.Text txtNum = null;
		[SerializeField] private UnityEngine.UI.Text txtRank = null;
		[SerializeField] private UnityEngine.UI.Text txtChampion = null;

		/// <summary>ビューを設定する</summary>
		public void Setup(int rank) {
			txtNum.text = rank.ToString();
			imgRanking.color = GetRankColor(rank);

			if (txtRank != null) {
				txtRank.gameObject.SetActive(true);
			}
			if (txtChampion != null) {
				txtChampion.gameObject.SetActive(false);
			}
		}
		public void SetupChampion(int times) {
			txtNum.text = times.ToString();
			imgRanking.color = GetRankColor(1);

			if (txtRank != null) {
				txtRank.gameObject.SetActive(false);
			}
			if (txtChampion != null) {
				txtChampion.gameObject.SetActive(true);
			}
		}
		/// <summary>
		/// Clamps the rank into colorRank. Ranks up to 0 use index 0, ranks at or past the array
		/// length use the last entry, and other ranks use rank-1. With 3 colors, rank 2 gives index
		/// 1 and rank 9 gives index 2.
		/// </summary>
		private Color GetRankColor(int rank) {
			if (rank <= 0) {
				rank = 0;
			} else if (rank >= colorRank.Length) {
				rank = colorRank.Length - 1;
			} else {
				rank -= 1;	//indexのために1引く
			}

			return this.colorRank[rank];
		}
	}
}
