/*
 * Holds the park screen's data. Initialize stores the time limit and areas, and keeps tutorial
 * data only when its id is nonzero. It finds the highest quest level, lowers the saved level to it
 * if needed, and picks the quest to focus: the given one, or else the last open quest of the last
 * area that has one. CurrentLevel is read from and written to player prefs, defaulting to 1, so it
 * lasts between visits.
 */
using System;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			/// <summary>
			/// モデル
			/// </summary>
			public class Model
			{
				public Http.Tutorial.SCInGameTutorial tutorial_data;
				public bool is_next;
				public Http.Quest.SCQuestPark Quest { get; set; }
				public Http.Park.SCParkArea[] ParkAreas { get; set; }
				public int InitQuestID { get; set; }
				public int AreaID { get; set; }
				public long LimitTime { get; set; }
				public string SceneBGFile {
					get
					{
						return "park_bg.png";
					}
				}
				public int CurrentLevel
				{
					get
					{
						return Common.Static.getPrefInt(Common.Static.PrefKey.ParkLevel, 1);
					}
					set
					{
						Common.Static.setPrefInt(Common.Static.PrefKey.ParkLevel, value);
					}
				}
				public int MaxLevel { get; set;}
				public int OpenArea { get; set; }

				public Model()
				{
				}

				public void Initialize(long limit_time, Http.Park.SCParkArea[] areas, Peltevex.Http.Tutorial.SCInGameTutorial tutorial_data, int questID, int open_area)
				{
					LimitTime = limit_time;
					ParkAreas = areas;
					if (tutorial_data != null)
					{
						if (tutorial_data.id != 0)
						{
							this.tutorial_data = tutorial_data;
						}
					}

					MaxLevel = 0;
					// For example, quest levels 1, 2 and 3 give MaxLevel 3, and a saved level of 5
					// is then lowered to 3.
					foreach (var area in ParkAreas)
                    {
						foreach (var quest in area.quests)
                        {
							if (MaxLevel < quest.level)
							{
								MaxLevel = quest.level;
							}
						}
                    }
					if (MaxLevel < CurrentLevel)
                    {
						CurrentLevel = MaxLevel;
                    }
					if (questID == 0)
					{
						// 開けるところまで見る
						foreach (var area in ParkAreas)
                        {
							// Each area overwrites InitQuestID, so the last area with an open
							// quest wins; is_next is not set on this path.
							var quest = Array.FindLast(area.quests, T => T.is_opn);
							if (quest != null)
                            {
								InitQuestID = quest.id;
                            }
                        }
					}
					else
					{
						InitQuestID = questID;
						// A given quest sets is_next, so Control's StartControl adds that quest's
						// list at once.
						is_next = true;
					}

					OpenArea = open_area;
				}
			}
		}
	}
}
