/*
 * Holds the data the quest list runs on: dungeon, area name, starting quest id, area argument,
 * reward, offer and gacha data, tutorials and the summoner id lists. Scene fills it through
 * Initialize from its argument, and Control reads it and also writes to argArea, Clear_reward, the
 * summoner arrays and igt_quest as the screen moves on.
 */
using Http = Peltevex.Http;

namespace Peltevex.Scenes.Map.QuestList {
public class Model {
    /// <summary>
    /// Shared with the caller's argument object; Control writes the chosen quest into it and Scene
    /// resets its character quest index on back.
    /// </summary>
    public Peltevex.Scenes.Map.Argument argArea = null;
    private Http.Map.SCDungeon dungeon = null;
    private string areaName = null;
    private int questID = 0;
    private Http.Map.SCQuickQuest quickStoryQuest = null;
    private Http.Prize.SCPrize clear_reward = null;
    private Http.Offer.SCOffer offer = null;
    private Http.Offer.SCOfferGacha gacha_data = null;
    private Http.Offer.SCOfferGachaNext gacha_data_next = null;

    /// <summary>
    /// Tutorial started by CheckIgt when non-null; takes priority over igt_quest.
    /// </summary>
    public Http.Tutorial.SCInGameTutorial igt = null;
    public Http.Tutorial.SCInGameTutorial igt_quest = null;
    public int force_level = 0;
    /// <summary>
    /// Summoner ids still to announce; Control sets these to null once they have been shown.
    /// </summary>
    public int[] opn_smn_mission = null;
    public int[] opn_smn_quest = null;

    public Http.Map.SCDungeon Dungeon
    {
        get { return dungeon; }
    }
    /// <summary>
    /// Reads from the dungeon, so it needs Initialize to have set one first.
    /// </summary>
    public Http.Quest.SCQuestStory[] Quests
    {
        get { return dungeon.qsts; }
    }
    public string AreaName
    {
        get { return areaName; }
    }
    /// <summary>
    /// 0 means no quest was chosen; Control then falls back to the id saved for this dungeon.
    /// </summary>
    public int QuestID
    {
        get { return questID; }
    }
    public Http.Map.SCQuickQuest QuickStoryQuest
    {
        get { return quickStoryQuest; }
    }
    public Http.Prize.SCPrize Clear_reward
    {
        // Writable so Scene can drop the reward once a result comes back.
        get { return clear_reward; }
        set { clear_reward = value; }
    }
    public Http.Offer.SCOffer Offer
    {
        get { return offer; }
    }
    public Http.Offer.SCOfferGacha Gacha_data
    {
        get { return gacha_data; }
    }
    public Http.Offer.SCOfferGachaNext Gacha_data_next
    {
        get { return gacha_data_next; }
    }
    /// <summary>
    /// データの初期化
    /// </summary>
	/// <param name="dungeon">ダンジョンデータ</param>
	/// <param name="areaName">エリア名</param>
	/// <param name="questID">クエストID</param>
    public void Initialize(
        Http.Map.SCDungeon dungeon,
        string areaName,
        int questID,
        Peltevex.Scenes.Map.Argument argArea,
        Http.Map.SCQuickQuest quickStoryQuest,
        Http.Tutorial.SCInGameTutorial igt = null,
        Http.Tutorial.SCInGameTutorial igt_quest = null,
        Http.Prize.SCPrize clear_reward = null,
        Http.Offer.SCOffer offer = null,
        Http.Offer.SCOfferGacha gacha_data = null,
        Http.Offer.SCOfferGachaNext gacha_data_next = null,
        int[] opn_smn_mission = null,
        int[] opn_smn_quest = null,
        int force_level = 0
    ) {
        // Every field is overwritten, so values left over from an earlier call never stay; the
        // optional parameters reset to null or 0.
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
        this.opn_smn_mission = opn_smn_mission;
        this.opn_smn_quest = opn_smn_quest;
        this.force_level = force_level;
    }
}

}
