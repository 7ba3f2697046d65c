/*
 * Carries quest and map state between Map scenes: the quest or quick quest, dungeon and quest ids,
 * tutorial flags, clear reward and stage index. The full constructor defaults chara_quest_idx to
 * -1, which CharaQuestList treats as no forced stage.
 */
using Peltevex.Http.Map;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Map
{
	public class Argument
	{
		public SCQuickQuest quick;
		public SCQuestStory quest;
		public int dungeon_id;
		public int quest_id;
		public bool is_move_story;
		public SCPrize clear_reward;
		public SCInGameTutorial igt;

		public bool is_tutorial;
		public bool is_igt;

		public bool is_back;

		/// <summary>
		/// 自身のステージ
		/// </summary>
		public int chara_quest_idx;

		/// <summary>
		/// 強制レベル
		/// </summary>
		public int force_level;

		/// <summary>
		/// 悪魔合体用のユニークID
		/// </summary>
		public long devilUniqId;

		public Argument(
			SCQuickQuest quick = null,
			SCQuestStory quest = null,
			int dungeon_id = 0,
			int quest_id = 0,
			bool is_move_story = false,
			SCInGameTutorial igt = null,
			SCPrize clear_reward = null,
			bool is_tutorial = false,
			bool is_igt = false,
			bool is_back = false,
			int chara_quest_idx = -1,
			int force_level = 0)
		{
			this.quick = quick;
			this.quest = quest;
			this.dungeon_id = dungeon_id;
			this.quest_id = quest_id;
			this.is_move_story = is_move_story;
			this.clear_reward = clear_reward;
			this.igt = igt;
			this.is_tutorial = is_tutorial;
			this.is_igt = is_igt;
			this.is_back = is_back;
			this.chara_quest_idx = chara_quest_idx;
			this.force_level = force_level;
		}

		/// <summary>
		/// 悪魔合体用のコンストラクタ
		/// </summary>
		/// <param name="devilUniqId">Devil uniq identifier.</param>
		public Argument(long devilUniqId)
		{
			this.devilUniqId = devilUniqId;
		}
	}
}
