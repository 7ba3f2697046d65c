/*
 * Carries an in-game tutorial record for the Buildup scene.
 */
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Buildup
{
	public class Argument 
	{
		public readonly Peltevex.Http.Tutorial.SCInGameTutorial igt;
		public Argument (SCInGameTutorial igt) {
			this.igt = igt;
		}
	}
}
