/*
 * Adds tutorial, unoperated and how-to flags, which Scene copies from Argument.
 */
using UnityEngine;

using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Devil {
	public class Model : Game.Devil.Model {
		public SCInGameTutorial igt;
		public bool isUnoperated;
		public bool isHowTo;
	}
}
