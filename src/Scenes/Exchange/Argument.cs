/*
 * Carries the tab to open, society by default, and an optional in-game tutorial to play on entry.
 */
using UnityEngine;

namespace Peltevex.Scenes.Exchange
{
	public class Argument
	{
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public Scene.SceneType type;
        public Argument(Scene.SceneType type = Scene.SceneType.Society, Peltevex.Http.Tutorial.SCInGameTutorial igt = null)
        {
            this.type = type;
            this.igt = igt;
        }
	}
}
