/*
 * Collects the devils changed on this screen, keeping one entry per uniq, with the newest entry
 * last.
 */
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.List
{
	// 魔石一覧画面の結果通知
	public class Result
	{
		private List<SCDevil> devils_ = new List<SCDevil>();     // 編成前／後の悪魔
		public List<SCDevil> devils { get { return devils_; } }

		public void AddDevil(SCDevil devil)
		{
			if (devil == null) return;
			var same_devil =
				devils_.Find(t => t.uniq == devil.uniq);
			if (same_devil != null)
			{
				devils_.Remove(same_devil);
			}

			devils_.Add(devil);
		}
	}
}
