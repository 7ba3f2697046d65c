/*
 * Bundles read-only inputs for the awaken result scene, cast from the incoming object in
 * Scene.ReceiveArgument. Control uses prevDevil, resultDevil and awakeSkill to build and animate
 * the view, and igt for the tutorial drama. Scene copies devilStatus and useScroll into the Result
 * it returns.
 */
using UnityEngine;

namespace Peltevex.Scenes.Awaken.AwakenResult
{
	public class Argument
	{
		public readonly  Peltevex.Http.Devil.SCDevil prevDevil;
		public readonly  Peltevex.Http.Devil.SCDevil resultDevil;
		public readonly  Peltevex.Http.Devil.SCDevil devilStatus;
		public readonly  Peltevex.Http.DevilSkill.SCSkill[] awakeSkill;
		public readonly  bool isTutorial;
		public readonly  Peltevex.Http.Tutorial.SCInGameTutorial igt;
		public readonly  bool useScroll;

		public Argument(Peltevex.Http.Devil.SCDevil prevDevil, Peltevex.Http.Devil.SCDevil resultDevil, Peltevex.Http.Devil.SCDevil devilStatus, Peltevex.Http.DevilSkill.SCSkill[] awakeSkill, bool isTutorial, Peltevex.Http.Tutorial.SCInGameTutorial igt, bool useScroll)
		{
			this.prevDevil = prevDevil;
			this.resultDevil = resultDevil;
			this.devilStatus = devilStatus;
			this.awakeSkill = awakeSkill;
			this.isTutorial = isTutorial;
			this.igt = igt;
			this.useScroll = useScroll;
		}
	}
}
