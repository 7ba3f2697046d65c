/*
 * Input for the Learn scene: a uniq value and an optional tutorial entry, which is null by
 * default.
 */
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Learn {
	public class Argument {
		public long uniq;
		public SCInGameTutorial igt;

		public Argument(long uniq, SCInGameTutorial igt = null) {
			this.uniq = uniq;
			this.igt = igt;
		}
	}
}
