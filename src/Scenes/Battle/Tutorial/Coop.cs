/*
 * Plays one drama and then finishes, sending its ID to the server. DramaSendEndAction, if it has
 * been set by the time the request calls back, runs before the instance is deleted.
 */
using System;
using static Peltevex.Scenes.Battle.BattleCommon;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Coop : Base
	{
		public System.Action DramaSendEndAction { get; set; }

		public static int TutorialId()
		{
			return 903;
		}

		protected override void DoInitialize()
		{
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			Finish(true, delegate
			{
				if (DramaSendEndAction != null)
				{
					DramaSendEndAction();
				}
			});
		}
	}
}
