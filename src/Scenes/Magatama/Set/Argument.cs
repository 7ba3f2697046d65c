/*
 * Carries the devil and the magatama to put on it into the set scene, plus tutorial data: a flag,
 * the in-game tutorial, a prefix and an index that picks the drama script.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Magatama.Set
{
	public class Argument
	{
		public SCDevil devil;
		public SCMagatama maga;

        public bool isTutorial;
        public SCInGameTutorial igt;
        public string tutorialPrefix;
        public int tutorialIdx;


        public Argument(SCDevil devil, SCMagatama maga, bool isTutorial, SCInGameTutorial igt, string tutorialPrefix, int tutorialIdx)
		{
			this.devil = devil;
			this.maga = maga;
            this.isTutorial = isTutorial;
            this.igt = igt;
            this.tutorialPrefix = tutorialPrefix;
            this.tutorialIdx = tutorialIdx;
        }
	}
}
