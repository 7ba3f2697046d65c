/*
 * Holds the map scene's state on top of Game.Map.Model, whose Initialize(dungeons) each
 * dungeon-taking overload calls first. The overloads fill different subsets: one adds
 * quick-transition, gate dungeon, PVP timestamp and tutorial data; another adds quick-quest and
 * story data; the smallest set only tutorial data or a social reward response. Most other fields
 * are public and are set directly by callers.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map {
	public class Model : Game.Map.Model {
		public int dungeonID;
		Http.Map.SCQuick quick;
		Http.Map.SCQuickQuest quickQuest;
		Http.Quest.SCQuestStory quest;
		Http.Map.SCGateDungeon gd;
		bool is_move_story;
		public int questID;
		public Http.Offer.SCOffer offer;
		public Http.Offer.SCOfferGacha gacha_data;
		public Http.Offer.SCOfferGachaNext gacha_data_next;
		public Http.Tutorial.SCInGameTutorial igt;
		public Http.Tutorial.SCInGameTutorial igt_activity;
		public Http.Tutorial.SCInGameTutorial igt_quest;
		public Http.Tutorial.SCInGameTutorial igt_dng;
		public bool is_igt_activity;
		public bool isBackMove;
		public Http.Activity.ActivitySocialRewardSendResponse activitySocialRewardSendResponse;
		Http.Prize.SCPrize clear_reward;
		Http.Map.SCActivity[] activity_list;
		public Http.Map.SCActivity triManActivity;
		public bool transitionPlayerSimple;
		public bool triManReward;
		/// <summary>
		/// Starts at -1, a value no array index can take.
		/// </summary>
		public int triManIdx = -1;
		string[] ticker_texts;
		public int activity_remaining;
		public bool isBackPlayerSimple;
		public long pvp_end_ts;
		public long pvp_season_end_ts;
		public bool is_pvp_beta;
		public long park_end_ts;
		
		/// <summary>
		/// クイック遷移データ.
		/// </summary>
		public Http.Map.SCQuick Quick { get { return quick; } }

		/// <summary>
		/// クイック遷移データ.
		/// </summary>
		public Http.Map.SCQuickQuest QuickQuest { get { return quickQuest; } }

		/// <summary>
		/// 物語データ.
		/// </summary>
		public Http.Quest.SCQuestStory Quest { get { return quest; } }

		/// <summary>
		/// GD.
		/// </summary>
		public Http.Map.SCGateDungeon GD { get { return gd; } }

		/// <summary>
		/// 物語入場かどうか.
		/// </summary>
		public bool Is_move_story {
			get { return is_move_story; }
			set { is_move_story = value; }
		}

		/// <summary>
		/// 報酬情報.
		/// </summary>
		public Http.Prize.SCPrize Clear_reward {
			get { return clear_reward; }
			set { clear_reward = value; }
		}

		/// <summary>
		/// 開催中のイベント一覧.
		/// </summary>
		public Http.Map.SCActivity[] ActivityList { get { return activity_list; } }

		/// <summary>
		/// オープン済みのダンジョンが存在するかどうか.
		/// </summary>
		public bool Is_open_dng { 
			// Returns true at the first dungeon with is_add set, and false for an empty list. For
			// example, flags {false, true, false} return true at index 1.
			get {
				for( int i = 0; i < Dungeons.Length; i++ ) {
					if( Dungeons[ i ].is_add ) return true;
				}
				return false;
			} 
		}

		/// <summary>
		/// 念のため持ってきている.
		/// </summary>
		public bool is_tutorial;

		public Http.Game.SCMainMenu[] menu;

		public bool is_igt;
		public bool is_back;
		public int char_quest_idx;
		public bool is_review;
		public bool is_secret_quest;
		public int[] opn_smn_mission;
		public int[] opn_smn_quest;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize( Http.Map.SCDungeon[] dungeons, Http.Map.SCQuick quick, Http.Map.SCGateDungeon gd, Http.Tutorial.SCInGameTutorial tutorial_data = null, long pvp_end_ts = 0, long pvp_season_end_ts = 0, bool is_pvp_beta = true ) {
			// Base initialization runs first, so the dungeon data is in place before the extra
			// fields are stored.
			Initialize( dungeons );

			this.quick = quick;
			this.gd = gd;
			// Each timestamp is taken only while still zero, so a value already on the model wins.
			// For example, a stored 1000 stays 1000 when the call passes 2000, and passing 0
			// leaves an unset field at 0.
			if( this.pvp_end_ts == 0 ) this.pvp_end_ts = pvp_end_ts;
			if( this.pvp_season_end_ts == 0 ) this.pvp_season_end_ts = pvp_season_end_ts;
			// Unlike the timestamps, this flag is always overwritten, and it defaults to true.
			this.is_pvp_beta = is_pvp_beta;
			// A null tutorial argument keeps any igt already stored.
			if (tutorial_data != null) { this.igt = tutorial_data; }
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize( Http.Map.SCDungeon[] dungeons, Http.Map.SCQuickQuest quickQuest, Http.Quest.SCQuestStory quest, bool is_move_story = false) {
			// Leaves quick, gd and the PVP fields untouched, so they keep whatever an earlier call
			// set.
			Initialize(dungeons);

			this.quickQuest = quickQuest;
			this.quest = quest;
			this.is_move_story = is_move_story;

		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize( Http.Tutorial.SCInGameTutorial tutorial_data ) { igt = tutorial_data; }

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize( Http.Activity.ActivitySocialRewardSendResponse activitySocialRewardSendResponse ) { this.activitySocialRewardSendResponse = activitySocialRewardSendResponse; }

		/// <summary>
		/// アクティビティ一覧をセット
		/// </summary>
		public void SetActivityList( Http.Map.SCActivity[] activity_list ) { this.activity_list = activity_list; }
	}
}
