/*
 * Holds the devil and the advice data the advice screen shows.
 */
using UnityEngine;

namespace Peltevex.Scenes.Devil.Advice
{
	public class Model
	{
		public Http.Devil.SCDevil devil;
		public Http.Devil.SCDevilAdvice advice;
	}
}
