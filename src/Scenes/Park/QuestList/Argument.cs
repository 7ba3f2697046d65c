/*
 * Carries the data the quest list scene receives from the previous scene: the park area, the
 * parent park argument, three theme colors, the level to list, the quest to focus and tutorial
 * data, each copied into its own field.
 */
using UnityEngine;

namespace Peltevex.Scenes.Park.QuestList
{
	/// <summary>
	/// パーク:クエストリスト引数
	/// </summary>
	public class Argument
	{
		public Http.Park.SCParkArea area;
		public Park.Argument argArea;
		public Color color;
		public Color colorDesc;
		public Color colorQuest;
		public int level;
		public int questID;
		public Http.Tutorial.SCInGameTutorial tutorial_data;

		public Argument(Http.Park.SCParkArea area, Park.Argument argArea, Color color, Color colorDesc, Color colorQuest, int level, int questID, Http.Tutorial.SCInGameTutorial tutorial_data)
		{
			this.area = area;
			this.argArea = argArea;
			this.color = color;
			this.colorDesc = colorDesc;
			this.colorQuest = colorQuest;
			this.level = level;
			this.questID = questID;
			this.tutorial_data = tutorial_data;
		}
	}
}
