/*
 * Bundles the park quest, area name and area gimmick string, all set once by the constructor.
 */
namespace Peltevex.Scenes.BattleParkParty
{
    public class Argument
    {
        public Http.Quest.SCQuestPark quest_park;
		public string areaName;
		public string area_gimmick;
		public Argument(Http.Quest.SCQuestPark quest_park, string areaName, string area_gimmick)
		{
			this.quest_park = quest_park;
			this.areaName = areaName;
			this.area_gimmick = area_gimmick;
		}
    }
}
