/*
 * Supplies DramaLog rows to the table controller and sizes each cell by measuring its text,
 * caching each height on the row itself.
 */
using UnityEngine;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Http.Drama;

namespace Peltevex.Game.Drama
{

	public class DramaTextLogTable : TableViewController<DramaLog>
	{
		[SerializeField]
		private TextHyphenation txt;

		[SerializeField]
		private float minSize;

		[SerializeField]
		private float margin;

		[SerializeField]
		private float player_height;

		public void Setup(List<DramaLog> logs)
		{
			tableData.Clear();
			tableData.AddRange(logs);
			UpdateContents();
			// The scroll position is reset after every refill.
			SetScrollPos(0f);
		}

		protected override float CellSizeAtIndex(int index)
		{
			// An index outside the data returns a height of 0.
			if (index >= 0 && index <= tableData.Count - 1)
			{
				var table_value = tableData[index];

				// 一度計測したものはそれを流用
				if (table_value.height != 0)
					return table_value.height;

				// プレイヤーは高さが固定なので、計測しない.
				if (table_value.player_select_)
					return player_height;

				// 長さを計測する
				txt.Text = table_value.text_;

				// Measures by putting the text into the txt component and reading its preferred
				// height. For example, preferredHeight 40 plus margin 20 gives 60, which a minSize
				// of 80 raises to 80.
				float height = txt.TxtComp.preferredHeight;

				height = margin + height;

				// 最低サイズ調整
				if (height < minSize)
				{
					height = minSize;
				}

				// 保持する. 後で使うかも
				table_value.height = height;

				return table_value.height;
			}
			else
			{
				return 0;
			}
		}
	}
}
