/*
 * Plays the drama given by the model's dungeon tutorial path and suffix, then finishes without a
 * server call.
 */
namespace Peltevex.Scenes.Battle.Tutorial
{
	public class GD1 : Base
	{
		public static int TutorialId()
		{
			return -128;
		}

		protected override void DoInitialize()
		{
			DramaCreateWithBlur(base.Model.DungeonTutorialPath, base.Model.DungeonTutorialSuff);
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			Finish(false, null, false);
		}
	}
}
