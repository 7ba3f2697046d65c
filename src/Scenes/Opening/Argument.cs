/*
 * Carries the scene to open after the opening movie and the argument to hand to that scene.
 */
namespace Peltevex
{
    namespace Scenes
    {
        namespace Opening
        {
            public class Argument
            {
				public string nextScene;
				public object nextArg;

				public Argument(string nextScene, object nextArg)
				{
					this.nextScene = nextScene;
					this.nextArg = nextArg;
				}
			}
		}
	}
}
