/*
 * Carries into the result scene the devil before and after enhancing, the great-success flag and
 * the tutorial data. Only isTutorial is fixed after construction.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Enhance.EnhanceResult
{
    public class Argument
    {
        public SCDevil prevDevil;
        public SCDevil resultDevil;
        public bool greatSuccess;
        public readonly bool isTutorial;
		public SCInGameTutorial igt;

        public Argument(SCDevil prevDevil, SCDevil resultDevil, bool success, bool isTutorial, SCInGameTutorial igt)
        {
            this.prevDevil = prevDevil;
            this.resultDevil = resultDevil;
            // The success parameter is stored as greatSuccess, which picks the great-success
            // message in the result view.
            this.greatSuccess = success;
			this.isTutorial = isTutorial;
			this.igt = igt;
        }
    }
}
