/*
 * Holds the attribute that Scene hands back to the manager whenever it returns.
 */
using System;

using Peltevex.Sys.Scene;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilUseRanking
		{
			public class Result
			{
				public Sys.Scene.Attribute attr;
			}
		}
	}
}
