/*
 * Carries the parameters for opening a devil detail scene. It holds either a devil object already
 * in hand, or a user id and a unique id from which the scene fetches the devil. The flags pass
 * through to the Model field by field.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		public class Argument
		{
			public SCDevil devil;

			public bool isAnalyzeUnknown;

			public bool isPvp;

			public int fakeAlz;

			public SCInGameTutorial scInGameTutorial;

			public string tutorialSuffix;

			public int userId;

			public long uniqId;

			public bool isPictures;

			public bool isSelf;

			public bool isSelfDisableOperation;

			public bool isReview;

			public bool isHowTo;

			public Argument(SCDevil devil, bool isAnalyzeUnknown = false, bool isPvp = false, int fakeAlz = 0, bool isPictures = false, bool isSelf = false, bool isSelfDisableOperation = false, bool isReview = false, bool isHowTo = false)
			{
				this.devil = devil;
				this.isAnalyzeUnknown = isAnalyzeUnknown;
				this.isPvp = isPvp;
				this.fakeAlz = fakeAlz;
				this.isPictures = isPictures;
				this.isSelf = isSelf;
				this.isSelfDisableOperation = isSelfDisableOperation;
				this.isReview = isReview;
				this.isHowTo = isHowTo;
			}

			/// <summary>
			/// With this constructor, devil stays null. The scene treats that as the signal to
			/// request the devil from the server using userId and uniqId.
			/// </summary>
			public Argument(int userId, long uniqId, bool isAnalyzeUnknown = false, bool isPictures = false, bool isReview = false, bool isHowTo = false)
			{
				this.userId = userId;
				this.uniqId = uniqId;
				this.isAnalyzeUnknown = isAnalyzeUnknown;
				this.isPictures = isPictures;
				this.isReview = isReview;
				this.isHowTo = isHowTo;
			}

			public static Argument SelfDevil(SCDevil devil, bool isReview = false, bool isHowTo = false)
			{
				// The initializer runs after the constructor, so isSelf ends up true despite the
				// positional false. isReview and isHowTo take the caller's values, and the other
				// flags stay false.
				return new Argument(devil, false, false, 0, false, false, false, false, false)
				{
					devil = devil,
					isSelf = true,
					isReview = isReview,
					isHowTo = isHowTo
				};
			}
		}
	}
}
