/*
 * Collects the devils produced by evolutions, keeping one entry per uniq with the newest version
 * moved to the end.
 */
using System.Collections.Generic;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Evolve
{
    public class Result
	{
		public List<SCDevil> devils = new List<SCDevil>();

		public void AddDevil(SCDevil devil)
		{
			if (devil == null)
			{
				return;
			}
			int index = devils.FindIndex(T => T.uniq == devil.uniq);
			if (index >= 0)
			{
				devils.RemoveAt(index);
			}
			devils.Add(devil);
		}
	}
}
