/*
 * Acts as a table cell that keeps a single DramaTextLogItem and reuses it while consecutive logs
 * need the same prefab variant.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Drama;

namespace Peltevex.Game.Drama
{
	public class DramaTextLogRoot : TableViewCell<DramaLog>
	{
		private DramaTextLogItem item;

		public override void UpdateContent(DramaLog log, int index)
		{
			// Itemがあるか調べる.
			if (item != null)
			{
				// 作られていた場合はPlayerかどうか調べる.
				if (log.player_select_ ^ item.is_mine)
				{
					// キャラ同士の発言状態が違うので、破棄して再度作り出す.
					GameObject.Destroy(item.gameObject);

					// 再作成
					item = DramaTextLogItem.Create(log, this.transform);
				}
				else
				{
					// プレイヤー同士なので、そのまま.
					item.Setup(log);
				}
			}
			else
			{
				// item作る.
				item = DramaTextLogItem.Create(log, this.transform);
			}
		}
	}
}
