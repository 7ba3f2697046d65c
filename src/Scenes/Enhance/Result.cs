/*
 * Collects the devils produced by enhancements made during this visit, keeping one entry per uniq.
 */
using Peltevex.Http;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Enhance
{
	public class Result
	{
		public List<Http.Devil.SCDevil> devils = new List<Http.Devil.SCDevil>();

		public void AddDevil(Http.Devil.SCDevil devil)
		{
			if(devil == null)
			{
				return;
			}

			// An existing entry with the same uniq is replaced, and the newest version moves to
			// the end.
			int index = devils.FindIndex(t => t.uniq == devil.uniq);

			if(index >= 0)
			{
				devils.RemoveAt(index);
			}

			devils.Add(devil);
		}
	}
}
