using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Game.PlayerInfo;

namespace Peltevex.Scenes.Fusion.Double.Chart
{
	/// <summary>
	/// Cross table of race names: row 0 and column 0 are clickable headers and every other cell
	/// shows the race that the row and column races produce.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField] Animator			anim					= default(Animator);
		[SerializeField] RectTransform		contentGrid				= default(RectTransform);
		[SerializeField] RectTransform		contentV				= default(RectTransform);
		[SerializeField] RectTransform		contentH				= default(RectTransform);
		[SerializeField] ChartScroll		scrollGrid				= default(ChartScroll);
		[SerializeField] ChartScroll		scrollV					= default(ChartScroll);
		[SerializeField] ChartScroll		scrollH					= default(ChartScroll);
		[SerializeField] GridLayoutGroup	gridLayout				= default(GridLayoutGroup);

		private ItemView[][] tbl;
		
		public static View Create(Peltevex.Game.Fusion.Manager.FusionChart chart) {
			var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Fusion/Double/Chart/chart_ui", null, "fusion_double_chart");
			view.Setup(chart);
			return view;
		}

		public void End() {
		}

		public void Restart() {
		}

		/// <summary>
		/// Builds the table from the chart. Index 0 of dvTbl is a placeholder for the header row
		/// and column.
		/// </summary>
		void Setup(Peltevex.Game.Fusion.Manager.FusionChart chart) {
			var dvTbl = new List<int>();
			dvTbl.Add(0);
			// Sort ids 1 to 33 are probed, and a row is kept only if it has at least one nonzero
			// result. Kept rows store the race id of their own sort id, so with three empty
			// rows there are 31 entries including the placeholder.
			for(int idx=1; idx<34; ++idx) {
				int devilId = Peltevex.Common.Context.FindDevilRaceIdBySortId(idx);
				var empty = true;
				for(int jdx=1; jdx<34; ++jdx) {
					int min = chart.GetRaceType(devilId, jdx);
					if(min != 0) {
						empty = false;
						break;
					}
				}
				if(empty) continue;
				dvTbl.Add(devilId);
			}

			var cnt = dvTbl.Count;
			tbl = new ItemView[cnt][];
			for(int idx=0; idx<cnt; ++idx) {
				var dv_a = dvTbl[idx];
				tbl[idx] = new ItemView[cnt];
				for(int jdx=0; jdx<cnt; ++jdx) {
					var dv_b = dvTbl[jdx];
					if(idx == 0 && jdx == 0) continue;		// 左上の空白
					if(idx == 0) {			// 先頭行
						var item = ItemView.Create(Peltevex.Common.Context.FindDevilRaceName(dv_b), contentH, ItemView.Type.Horizontal);
						tbl[idx][jdx] = item;
						// Copies the loop index so that each closure highlights its own column
						// rather than the final value of jdx.
						var tmp = jdx;
						item.onClick = () => { HilightH(tmp); };
					} else if(jdx == 0) {       // 先頭列
						var item = ItemView.Create(Peltevex.Common.Context.FindDevilRaceName(dv_a), contentV, ItemView.Type.Vertical);
						tbl[idx][jdx] = item;
						var tmp = idx;
						item.onClick = () => { HilightV(tmp); };
					} else {	// 本体
						// Cells look up by race id (dv_a, dv_b), like the probe above.
						var min = chart.GetRaceType(dv_a, dv_b);
						var item = ItemView.Create(Peltevex.Common.Context.FindDevilRaceName(min), contentGrid, ItemView.Type.Normal);
						tbl[idx][jdx] = item;
					}
				}
			}
			
			// アクション
			anim.SetTrigger("entry");
			
			scrollGrid.Setup(ChartScroll.Type.Grid, contentV, contentH, contentGrid);
			scrollH.Setup(ChartScroll.Type.H, contentV, contentH, contentGrid);
			scrollV.Setup(ChartScroll.Type.V, contentV, contentH, contentGrid);

			// The grid holds only body cells, so one column is subtracted for the header column.
			// For cnt 31 that gives 30 columns.
			gridLayout.constraintCount = cnt-1;
		}

		/// <summary>
		/// Toggles a whole row: it highlights when the header is in its normal state, otherwise it
		/// clears. Cell [idx][0] is the header itself, so it is toggled too.
		/// </summary>
		void HilightV(int idx) {
			var hilight = (tbl[idx][0].Status == ItemView.State.CornerNormal) ? true : false;
			var len = tbl[0].Length;
			for(int idx2=0; idx2<len; ++idx2) {
				tbl[idx][idx2].Select(hilight);
			}
		}

		/// <summary>
		/// Same toggle for a column. Row 0 of that column is its header, and the loop length relies
		/// on the table being square.
		/// </summary>
		void HilightH(int idx) {
			var hilight = (tbl[0][idx].Status == ItemView.State.CornerNormal) ? true : false;
			var len = tbl[0].Length;
			for(int idx2=0; idx2<len; ++idx2) {
				tbl[idx2][idx].Select(hilight);
			}
		}

	}
}
