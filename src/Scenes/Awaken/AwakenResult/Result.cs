/*
 * Holds the devil status and scroll flag handed back to the previous scene.
 */
using UnityEngine;

namespace Peltevex.Scenes.Awaken.AwakenResult
{
	public class Result
	{
		public Peltevex.Http.Devil.SCDevil result_devil;
		public bool useScroll;
	}
}
