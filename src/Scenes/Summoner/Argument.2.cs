/*
 * Carries the chosen summoner's id, the full list it came from, its index in that list (-1 when
 * unset), tutorial state and the list's scroll position into the summoner detail scene.
 */
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Summoner
{
	public class Argument : Sys.Scene.IInfo
	{
		// 召喚士
		public long ID;

		// 一覧情報
		public Http.Summoner.SCSummoner[] Summoners;

		// 一覧情報からインデックス参照
		public int SummonerIdx = -1;

		// 一覧画面の復帰時のスクロール量
		public float scrollPos;

		public SCInGameTutorial InGameTutorial;

		public Argument(long _id, Http.Summoner.SCSummoner[] summoners, int idx, SCInGameTutorial inGameTutorial)
		{
			this.ID = _id;
			this.Summoners = summoners;
			this.SummonerIdx = idx;
			InGameTutorial = inGameTutorial;
		}
	}
}
