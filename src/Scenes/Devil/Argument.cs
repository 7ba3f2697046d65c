/*
 * Carries the parameters for opening the devil status scene. There are two forms: a list of uniq
 * IDs with a selected one, or a single devil. Scene.ReceiveArgument tries uniqIds first, then
 * devil.
 */
using UnityEngine;

using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Devil {
	public class Argument {
		public long[] uniqIds;
		public long selected;
		public int partyIndex;
		public bool mainMenu;
		public SCInGameTutorial igt;
		public bool isUnoperated;
		public object arg;
		public SCDevil devil;
		public bool isHowTo;
		public Argument(long selected, long[] uniqIds, int partyIndex=-1, bool mainMenu=true, SCInGameTutorial igt=null, bool isUnoperated=false, object arg=null, bool isHowTo=false) {
			this.uniqIds = uniqIds;
			this.selected = selected;
			this.partyIndex = partyIndex;
			this.mainMenu = mainMenu;
			this.igt = igt;
			this.isUnoperated = isUnoperated;
			this.arg = arg;
			this.isHowTo = isHowTo;
		}
		/// <summary>
		/// Leaves uniqIds null and partyIndex at 0, so the scene takes the single-devil path.
		/// </summary>
		public Argument(SCDevil devil, bool mainMenu=true, SCInGameTutorial igt=null, bool isUnoperated=false, object arg=null, bool isHowTo=false) {
			this.devil = devil;
			this.mainMenu = mainMenu;
			this.igt = igt;
			this.isUnoperated = isUnoperated;
			this.arg = arg;
			this.isHowTo = isHowTo;
		}
	}
}
