/*
 * Holds the dungeon, its chara_quest stage array and the shared Map argument. Initialize sets all
 * three and resets FocusIndex to 0, which Control can replace with a forced stage.
 */
using Peltevex.Http.Map;
using Peltevex.Http.Quest;

namespace Peltevex.Scenes.Map.CharaQuestList
{
	/// <summary>
	/// データ部分の実装を行います。
	/// </summary>
	public class Model
	{

		public Scenes.Map.Argument argArea;
		private SCDungeon dungeon;
		private SCCharaQuest[] charaQuests;	// ステージの配列
		public SCDungeon Dungeon
		{
			get
			{
				return this.dungeon;
			}
		}
		public SCCharaQuest[] CharaQuests
		{
			get
			{
				return this.charaQuests;
			}
		}
		public int FocusIndex
		{
			get;
			set;
		}
		public void Initialize(SCDungeon dungeon, Map.Argument argArea)
		{
			this.dungeon = dungeon;
			charaQuests = dungeon.chara_quest;
			this.argArea = argArea;

			FocusIndex = 0;
		}
	}
}
