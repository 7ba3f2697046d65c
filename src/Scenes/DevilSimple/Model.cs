/*
 * Holds the scene state copied from Argument, and Control reads it to build the view. When the
 * scene was opened by user and unique id, devil is null until the fetch succeeds.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		public class Model
		{
			public SCDevil devil;

			public bool isAnalyzeUnknown;

			public bool isPvp;

			public SCInGameTutorial scInGameTutorial;

			public string tutorialSuffix;

			public int fakeAlz;

			public int userId;

			public long uniqId;

			public bool isPictures;

			public bool isSelf;

			public bool isSelfDisableOperation;

			public bool isReview;

			public bool isHowTo;

			public Model()
			{
			}
		}
	}
}
