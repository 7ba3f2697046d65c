/*
 * Carries the quest to focus when the park opens, the in-game tutorial data, and an end timestamp
 * into the Park scene.
 */
namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			public class Argument
			{
				public int initQuestID;
				public Http.Tutorial.SCInGameTutorial igt_data;
				public long end_ts;

				/// <summary>
				/// Both parameters have defaults, so new Argument() means no initial quest and no
				/// tutorial.
				/// </summary>
				public Argument(int initQuestID = 0, Http.Tutorial.SCInGameTutorial igt_data = null)
				{
					this.initQuestID = initQuestID;
					this.igt_data = igt_data;
				}
			}
		}
	}
}
