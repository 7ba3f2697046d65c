/*
 * Carries the data handed to the quest list screen: the dungeon, area name, quest index and area
 * argument, plus optional quick-quest, tutorial, reward, offer and force-level values. The
 * constructor stores each parameter in the field of the same name without checking it.
 */
using Peltevex.Utility.MVC;
using Peltevex.Http;
using Peltevex.Http.Prize;
using Peltevex.Http.Offer;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Map.QuestList
{
	public class Argument
	{
		public Http.Map.SCDungeon dungeon;	// ダンジョン情報
		public string areaName;						// エリア名
		public int questID;								// クエストINDEX
		public Scenes.Map.Argument argArea;			// エリア情報
		public Http.Map.SCQuickQuest quickStoryQuest; // クイックリスト経由の引数

		// チュートリアル用
		public SCInGameTutorial igt;
		public SCInGameTutorial igt_quest;

		public SCPrize clear_reward;

		// オファー情報
		public SCOffer offer;
		public SCOfferGacha gacha_data;
		public SCOfferGachaNext gacha_data_next;

		public bool is_igt;

		/// <summary>
		/// Arrays are stored by reference, so changes made by the caller afterwards are seen
		/// through these fields.
		/// </summary>
		public int[] opn_smn_mission;
		public int[] opn_smn_quest;

		/// <summary>
		/// 0 unless the caller gives a value.
		/// </summary>
		public int force_level;

		/// <summary>
		/// Only the first four parameters are required; the optional ones default to null, false or
		/// 0.
		/// </summary>
		public Argument(Http.Map.SCDungeon dungeon, string areaName, int questID, Scenes.Map.Argument argArea, Http.Map.SCQuickQuest quickStoryQuest = null, SCInGameTutorial igt = null, SCInGameTutorial igt_quest = null, SCPrize clear_reward = null, SCOffer offer = null, SCOfferGacha gacha_data = null, SCOfferGachaNext gacha_data_next = null, bool is_igt = false, int[] opn_smn_mission = null, int[] opn_smn_quest = null, int force_level = 0)
		{
			this.dungeon = dungeon;
			this.areaName = areaName;
			this.questID = questID;
			this.argArea = argArea;
			this.quickStoryQuest = quickStoryQuest;
			this.igt = igt;
			this.igt_quest = igt_quest;
			this.clear_reward = clear_reward;
			this.offer = offer;
			this.gacha_data = gacha_data;
			this.gacha_data_next = gacha_data_next;
			this.is_igt = is_igt;
			this.opn_smn_mission = opn_smn_mission;
			this.opn_smn_quest = opn_smn_quest;
			this.force_level = force_level;
		}
	}
}
