/*
 * Holds the client-side state of one battle: the player parties, the enemy group, wave counters,
 * permission flags, items, received assists, the talk target and the in-game tutorial steps. One
 * of four initialize overloads (quest, gate dungeon, PvP, tutorial) fills it from an entry
 * response. Each overload recreates the GameManager singleton with this model and builds one
 * ModelGroup per party plus one for the enemies. For each later wave, a setNextBattle overload
 * replaces the enemy group, items and assist queue but keeps the parties. Items are kept as
 * parallel current and baseline arrays so the consumed difference can be reported, and received
 * assists form a queue read through a cursor that consumeReceivedAssist advances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Battle;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Http.Quest;
using Peltevex.Http.User;
using Peltevex.Http.Summoner;
using Peltevex.Http.Dungeon;
using Peltevex.Utility;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Http.Tutorial;
using SCParty = Peltevex.Http.Battle.SCParty;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// 戦闘モデルクラス
	/// </summary>
	public class Model
    {
		/// <summary>
		/// 敵が戦闘前から全員出ているダンジョン戦(DungeonBattleType の値)
		/// </summary>
		public static class PreBattleType
		{
			/// <summary>
			/// Int copies of two DungeonBattleType values, usable wherever a constant int is
			/// needed, such as a case label compared against the DungeonBattleType property.
			/// </summary>
			public const int AllAppearance = (int)Http.Dungeon.DungeonBattleType.Boss;
			public const int GKSummon = (int)Http.Dungeon.DungeonBattleType.GK;
		}

		/************************************************************************
		 * クラス
		 ************************************************************************/
		#region クラス
        private class TutorialData
        { 
            /// <summary>
            /// Pairs one in-game tutorial entry with a finish flag. FinishIngameTutorialData sets
            /// the flag, and after that FindIngameTutorialData skips the entry.
            /// </summary>
            private SCInGameTutorial scInGameTutorial_;
            public SCInGameTutorial Data
            {
                set
                {
                    scInGameTutorial_ = value;
                }
                get
                {
                    return this.scInGameTutorial_;
                }
            }
            private ObscuredBool isFinish_;
            public bool IsFinish
            {
                set
                {
                    isFinish_ = value;
                }
                get
                {
                    return this.isFinish_;
                }
            }
        }
        /// <summary>
        /// Raw arrays taken from whichever entry response was used. Each initialize overload fills
        /// only some of them: LvStatusTable, SecretSetting and Gimmick are written only by the
        /// quest overload, SocSummoner only by the gate dungeon overload, and PvpGimmick and
        /// BattleType only by the PvP overload. Helper is not written anywhere here.
        /// </summary>
        public class EntryResponseData
        {
            public SCParty[] Parties { get; set; }
            public SCDevilEnemy[] Enemies { get; set; }
            public SCEnemySource[] EnemiesSrc { get; set; }
            public SCBattleItem[] Item { get; set; }
            public SCHelper Helper { get; set; }
            public SCSummonerSupport[] SmSupport { get; set; }
            public SCLvStatus[] LvStatusTable { get; set; }
            public SCSummoner SocSummoner { get; set; }
            public SCBattleBD BattleBD { get; set; }
            public SCQuestSecretSetting SecretSetting { get; set; }
            public SCBattleGimmick Gimmick { get; set; }
            public SCPvpGimmick[] PvpGimmick { get; set; }
            public int BattleType { get; set; }

            /// <summary>
            /// Called at the end of every initialize overload, after BattleBD has been assigned; a
            /// null BattleBD is simply skipped.
            /// </summary>
            public void Init()
            {
                if (BattleBD != null)
                {
                    BattleBD.Init();
                }
            }
        }

        public class ResultData
        {
            public long GateKeeperDamage { get; set; }
        }
		#endregion

		/// <summary>
		/// Overwritten by every initialize overload and compared against EnumBattle.BattleType by
		/// IsPVP, IsGateDungeon, IsQuest and IsTutorial. CreateModelGroup reads it through IsPVP,
		/// so it must be set before any group is built.
		/// </summary>
		private ObscuredInt battleType_; //!< 戦闘種類

		public int BattleType
		{
			get { return this.battleType_; }
			set { this.battleType_ = value; }
		}
		/// <summary>
		/// One group per party in the entry response, in response order; currentPlayerGroup_
		/// selects the active one.
		/// </summary>
		private ModelGroup[] playerGroup_;


		public ModelGroup PlayerGroup
		{
			get
			{
				// Before any initialize call there are no groups, so this returns null instead of
				// indexing.
				if (this.playerGroup_ == null)
				{
					return null;
				}
				return this.playerGroup_[this.currentPlayerGroup_];
			}
		}

		public ModelGroup[] PlayerGroups
		{
			get {
				return this.playerGroup_;
			}
		}


		
		private ModelGroup enemyGroup_;
		public ModelGroup EnemyGroup
		{
			get
			{
				return this.enemyGroup_;
			}
		}
		/// <summary>
		/// Walks every party in order and collects the InitData of each devil that is not the
		/// helper. With two parties of three devils and one helper, it returns five entries.
		/// </summary>
		public SCDevil[] SortieDevils
		{
			get
			{

				List<SCDevil> outDevil = new List<SCDevil>();
				foreach (var grp in this.PlayerGroups)
				{
					foreach (ModelDevil devil in grp)
					{
						if (devil.IsHelper)
						{
							continue;
						}
						outDevil.Add(devil.InitData);
					}
				}
				return outDevil.ToArray();
									
			}
		}

		/// <summary>
		/// Index into playerGroup_. Every initialize overload resets it to 0, and only
		/// ChangePlayerGroupToNext moves it.
		/// </summary>
		private ObscuredInt currentPlayerGroup_; //!< 現在のパーティ
		private ObscuredInt wave_;    //!< 現在のウェーブ
		private ObscuredInt waveMax_; //!< 最大ウェーブ

		private ObscuredInt actionNum_; //!< 行動回数
		public int ActionNum
		{
			get { return this.actionNum_; }
			set { this.actionNum_ = value; }
		}
		/// <summary>
		/// Written only by the gate dungeon initialize overload, from the response's totalGkDamage.
		/// </summary>
		public ObscuredLong PrevTotalGkDamage
		{ private set; get; }

        /// <summary>
        /// Created once and reused, so each initialize overload overwrites only the fields it
        /// assigns.
        /// </summary>
        private EntryResponseData responseData_ = new EntryResponseData();
        public EntryResponseData ResponseData
        {
            get { return this.responseData_; }
        }

        public bool IsPVP
        {
            get
            {
                return this.BattleType == (int)EnumBattle.BattleType.TYPE_PVP;
            }
        }

        public bool IsGateDungeon
        {
            get
            {
                return this.BattleType == (int)EnumBattle.BattleType.TYPE_DUNGEON;
            }
        }

        /// <summary>
        /// クエストorサイト闘技場
        /// </summary>
        public bool IsQuest
        {
            get
            {
                return this.BattleType == (int)EnumBattle.BattleType.TYPE_BATTLE;
            }
        }

        public bool IsTutorial 
        {
            get
            {
                return this.BattleType == (int)EnumBattle.BattleType.TYPE_TUTORIAL;
            }
        }

        /// <summary>
        /// 協力バトルか
        /// </summary>
        public bool IsSocial
        {
            get
            {
                // Depends only on whether SocialBattleInfo has been assigned, not on BattleType.
                return this.SocialBattleInfo != null;
            }
        }
        /// <summary>
        /// １００Ｆサイトか
        /// </summary>
        public ObscuredBool IsSecretDungeon
        {
            get;
            set;
        }

        /// <summary>
        /// アイテム使用可能か
        /// </summary>
        public ObscuredBool IsUseItem
        {
            get;
            private set;
        }

		public int Wave
        {
            get { return this.wave_; }
        }
		public int WaveMax
        {
            get { return this.waveMax_; }
        }

        /// <summary>
        /// 最初のウェーブか
        /// </summary>
        public bool IsFirstWave
        {
            // Uses <= so a wave value of 0 also counts as the first wave.
            get { return this.wave_ <= 1; }
        }

        /// <summary>
        /// 最終ウェーブか
        /// </summary>
		public bool IsLastWave
		{
			// True once Wave reaches or passes WaveMax, for example wave 3 of 3.
			get { return this.WaveMax <= this.Wave; }
		}

		/// <summary>
		/// Server permission from is_change. EnableChangeGroup additionally requires another party
		/// that is not all dead.
		/// </summary>
		private ObscuredBool enableChangeGroup_; //!< 悪魔交代可能
		private ObscuredBool enableTalk_; //!< 会話可能
		/// <summary>
		/// Starts true. The gate dungeon overload never writes it, the PvP overload forces it
		/// false, and the other overloads take is_continue.
		/// </summary>
		private ObscuredBool enableContinue_ = true; //!< 戦闘継続可能

        public bool EnableTalk
        {
            get { return this.enableTalk_; }
        }

        public bool EnableContinue
        {
            get { return this.enableContinue_; }
        }

        /// <summary>
        /// Written only by setNextBattle(BattleNextResponse), so the drama fields describe the wave
        /// most recently set up that way.
        /// </summary>
        private ObscuredBool isDramaReadBefore_; //!< 戦闘前ドラマ開始flg
        private string dramaBefore_; //!< 戦闘前ドラマのファイルパス

        public bool IsDramaReadBefore
        {
            get { return this.isDramaReadBefore_; }
        }

        public string DramaBefore
        {
            get { return this.dramaBefore_; }
        }

        private ObscuredBool isDramaReadAfter_; //!< 戦闘後ドラマ開始flg
        private string dramaAfter_; //!< 戦闘後ドラマのファイルパス

        public bool IsDramaReadAfter
        {
            get { return this.isDramaReadAfter_; }
        }

        public string DramaAfter
        {
            get { return this.dramaAfter_; }
        }

        /// <summary>
        /// Filled by SetMissionResult from MissionManager; IsMissionSucess reads false until then.
        /// </summary>
        private ObscuredBool isMissionSucess_ = false;

        public SCMission Mission
        {
            get { return this.mission_; }
        }

		private ObscuredInt dungeonActionPoint_;
		public int DungeonActionPoint
		{
			get { return this.dungeonActionPoint_; }
			set { this.dungeonActionPoint_ = value; }
		}

        /// <summary>
        /// Returns the first entry with this id that is not finished, or null if the list is null
        /// or has no match. Once FinishIngameTutorialData marks an id, it no longer resolves here.
        /// </summary>
        public SCInGameTutorial FindIngameTutorialData(int tutorial_id)
        {
            if (this.ingameTutorialList_ == null)
            {
                return null;
            }
            foreach (TutorialData data in this.ingameTutorialList_)
            {
                if (data.IsFinish)
                {
                    continue;
                }
                if (data.Data.id == tutorial_id)
                {
                    return data.Data;
                }
            }
            return null;
        }

        /// <summary>
        /// Marks the first entry with the id as finished, whatever its current state; an unknown id
        /// changes nothing.
        /// </summary>
        public void FinishIngameTutorialData(int tutorial_id)
        {
            if (this.ingameTutorialList_ == null)
            {
                return;
            }
            foreach (TutorialData data in this.ingameTutorialList_)
            {
                if (data.Data.id == tutorial_id)
                {
                    data.IsFinish = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 最終戦闘悪魔グループ
        /// </summary>
		public bool IsLastPlayerGroup
		{
			// The negation of EnableChangeGroup, so it is also true when the server flag forbids
			// switching even though other parties are still alive.
			get { return !this.EnableChangeGroup; }
		}
        /// <summary>
        /// 悪魔交代可能か
        /// </summary>
		public bool EnableChangeGroup
		{
			get
			{
                // The server flag is checked first. Then every party except the current one is
                // scanned, returning true at the first that is not all dead. With parties 0, 1 and
                // 2, current 0, party 1 wiped and party 2 alive, the result is true.
                if (!this.enableChangeGroup_)
                {
                    return false;
                }

                for (int i = 0; i < this.playerGroup_.Length; ++i)
                {
                    if (i == this.currentPlayerGroup_)
                    {
                        continue;
                    }
                    if (!this.playerGroup_[i].isAllDead())
                    {
                        return true;
                    }
                }
                return false;
			}
		}

		/// <summary>
		/// Cursor into receiveAssists_: the index of the next assist to use. Every entry before it
		/// has been consumed, and getThanks and getReceiveAssists report exactly that prefix.
		/// </summary>
		private ObscuredInt currentReceivedAssist_; //!< 現在受信中アシスト

		/// <summary>
		/// The user a reply assist can be sent to; consumeSendAssist clears it, and
		/// enableSendAssist requires it to have a positive usr_id.
		/// </summary>
		private SCUser assistTarget_;

		/// <summary>
		/// battleItem_ holds current counts and battleItemInit_ holds baseline counts. They are
		/// parallel arrays of the same length and order, kept aligned by initializeItems and
		/// addItem.
		/// </summary>
		private Common.Item[] battleItem_;
		private Common.Item[] battleItemInit_;

		public Common.Item[] BattleItem
		{
			get { return this.battleItem_; }
		}
		public SCItem[] UseItem
		{
			get
			{
				// First pass counts the indices whose current count differs from the baseline, and
				// second pass fills exactly that many entries. Each entry's num is baseline minus
				// current: baseline 5, current 3 gives num 2. Items whose baseline was realigned
				// by ResetItem or ResetInitItem drop out.
				int cnt = 0;
				for (int i = 0; i < this.battleItem_.Length; ++i)
				{
					if (this.battleItemInit_[i].Num != this.battleItem_[i].Num)
					{
						cnt++;
					}
				}
				SCItem[] outItem = new SCItem[cnt];
				int ind = 0;
				for (int i = 0; i < this.battleItem_.Length; ++i)
				{
					if (this.battleItemInit_[i].Num != this.battleItem_[i].Num)
					{
						outItem[ind] = new SCItem();
						outItem[ind].id = this.battleItemInit_[i].ID;
						outItem[ind].num = this.battleItemInit_[i].Num - this.battleItem_[i].Num;
            			ind++;
					}
				}
				return outItem;
			}
		}
			
		private ObscuredInt id_; //!< ID
		public SCUser AssistTarget
		{
			get { return this.assistTarget_; }
		}
		public int ID
		{
			get { return this.id_; }
			set { this.id_ = value; }
		}

        public string AreaName
        {
            get; set;
        }

        public string AreaNameSub
        {
            get; set;
        }

        public int UseAp
        {
            get; set;
        }

        public ObscuredInt MainSummoner
        {
            get; set;
        }

        public ObscuredInt SubSummoner
        {
            get; set;
        }
        public ObscuredInt Helper
        {
            get; set;
        }
		public ObscuredInt DungeonId
		{
			get; set;
		}
		public ObscuredInt DungeonFloor
		{
			get; set;
		}
		public ObscuredInt DungeonPos
		{
			get; set;
		}
		public ObscuredInt DungeonDir
		{
			get; set;
		}
		public ObscuredInt DungeonBattleType
		{
			get; set;
		}
		public ObscuredInt DungeonTutorialType
		{
			get; set;
		}
		public ObscuredBool DungeonIsTutorial
		{
			get
			{
				// Any tutorial type other than NO_TUTORIAL counts, so this is derived from
				// DungeonTutorialType rather than stored.
				return this.DungeonTutorialType != (int)EnumDungeon.GateTutorialType.NO_TUTORIAL;
			}
		}
        /// <summary>
        /// AI使うか
        /// </summary>
		public ObscuredBool DungeonAIEnable
		{
			get; set;
		}
        public SCSocialBattleInfo SocialBattleInfo
        {
            get; set;
        }
		public ObscuredInt DungeonAutoHeal
		{
			get; set;
		}
		public ObscuredInt DungeonLoseHeal
		{
			get; set;
		}
		public ObscuredBool IsClearedQuest
		{
			get; set;
		}
		public ObscuredBool IsPark
		{
			get; set;
		}
		public string DungeonTutorialPath
		{
			get; set;
		}
		public string DungeonTutorialSuff
		{
			get; set;
		}
		public int DungeonTutorialID
		{
			get; set;
		}
		public bool IsMagatamaDrop
		{
			get; set;
		}
		public bool IsDevilTalk
		{
			get; set;
		}
		public bool IsDevilFull
		{
			get; set;
		}
		public string ParkGimmickDesc
		{ 
			get; set;
		}
		public SCNewTrapInfo GDTrapInfo
		{
			get; set;
		}
		public int PvpWinCnt
		{
			get; set;
		}

		private SCUser enemyUser_;
        public SCUser EnemyUser
        {
            get { return this.enemyUser_; }
        }

		private string[] tutorial_paths;
		public string[] Tutorial_paths {
			get { return this.tutorial_paths; }
		}

		/// <summary>
		/// Explicit values with LOSE as 0, which makes LOSE the default of result_ before any
		/// assignment.
		/// </summary>
		public enum BattleResult
		{
			WIN = 1,
			LOSE = 0,
			WITHDRAW = 2,
            TIMEUP = 3,
		}
		private BattleResult result_;
		/// <summary>
		/// 戦闘結果
		/// </summary>
		public BattleResult Result
		{
			get { return this.result_; }
			set { this.result_ = value; }
		}

        /// <summary>
        /// 戦闘結果が時間切れ
        /// </summary>
        public bool IsResultTimeUp
        {
            get { return this.Result == BattleResult.TIMEUP; }
        }

        /// <summary>
        /// 戦闘結果が敗北
        /// </summary>
        public bool IsResultLose
		{
			get { return this.Result == BattleResult.LOSE; }
		}

		/// <summary>
		/// 戦闘結果が撤退
		/// </summary>
		public bool IsResultWithDraw
		{
			get { return this.Result == BattleResult.WITHDRAW; }
		}

		private ResultData resultData_ = new ResultData();
        public ResultData ResData
        {
            get { return this.resultData_; }
        }

        private SCTalkTarget talkTarget_; //!< 会話ターゲット
        public SCTalkTarget TalkTarget
        {
			get { return this.talkTarget_; }
        }
		/// <summary>
		/// Keeps the last nonzero talk_tgt cleared by TalkTargetReset. Every initialize and
		/// setNextBattle that assigns a new talk target resets it to 0.
		/// </summary>
		public long TalkTargetPrev
		{
			private set;get;
		}

		private string stageName_; //!< ステージ名
		public string StageName
		{
			get { return this.stageName_; }
            set { this.stageName_ = value; }
		}
		private string advice_; //!< 戦闘Tips
		public string Advice
		{
			get { return this.advice_; }
			set { this.advice_ = value; }
		}

		public bool IsMissionSucess
		{
			get { return this.isMissionSucess_; }
		}

		private ObscuredInt stagePosId_;
		public int StagePosId
		{
			get { return this.stagePosId_; }
			set { this.stagePosId_ = value; }
		}

		/// <summary>
		/// Assigned only by the quest initialize overload, which also hands it to MissionManager.
		/// </summary>
		private SCMission mission_; //!< ミッション
        /// <summary>
        /// Only ever appended to here. The quest and PvP overloads add without checking ids, while
        /// setNextBattle skips ids already present.
        /// </summary>
        private List<TutorialData> ingameTutorialList_ = new List<TutorialData>();

		public SCSummonerSupport[] SummonerSupportSkill
		{
			get { return this.responseData_.SmSupport; }
		}

		public int QuestCategory;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="res"></param>
		public void initialize(int battleType, BattleEntryResponse res)
		{
			// Quest entry: scalar flags and responseData_ are filled first. The GameManager
			// singleton is then destroyed and recreated with this model; at that point
			// playerGroup_ still holds the previous groups or null, and the new groups are built
			// afterwards.
			this.battleType_ = battleType;
			this.wave_ = res.wave;
			this.waveMax_ = res.wave_max;
			this.enableChangeGroup_ = res.is_change;
			this.enableTalk_ = res.is_talk;
			this.enableContinue_ = res.is_continue;

			// Only this overload resets the result, to LOSE.
			this.result_ = BattleResult.LOSE;
			this.stageName_ = res.stage_name;
			this.advice_ = res.advice;
			this.IsUseItem = res.is_item;

			this.responseData_.Parties = res.parties;
			this.responseData_.Enemies = res.enemies;
			this.responseData_.EnemiesSrc = res.enemy_src;
			this.responseData_.Item = res.item;
			this.responseData_.SmSupport = res.smn_skl_support_list;
			this.responseData_.LvStatusTable = res.lv_st_table;
			this.responseData_.SecretSetting = res.secret;
			this.responseData_.Gimmick = res.twr_gimmick;
			this.responseData_.BattleBD = res.btl_bd;
			this.responseData_.Init();

			this.stagePosId_ = res.stage_pos;

			// Only the SECRET_DUNGEON value has an effect; any other value leaves IsSecretDungeon
			// as it was.
			switch (res.battle_type)
			{
				case (int)EnumQuest.QuestBattle.BattleType.SECRET_DUNGEON:
					this.IsSecretDungeon = true;
					break;
			}

			BattleCommon.Singleton<GameManager>.Destroy();
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            gm.Init(this);

			this.currentPlayerGroup_ = 0;
			this.playerGroup_ = new ModelGroup[res.parties.Length];
            // The same helper devil, if any, is passed to every party's group.
            SCDevil helper = res.helper != null ? res.helper.devil : null;
			for (int p = 0; p < res.parties.Length; ++p)
			{
				this.playerGroup_[p] = this.CreateModelGroup(ModelGroup.GroupType.Player, res.parties[p].devils, helper, res.parties[p].summoner);
			}

			this.enemyGroup_ = this.CreateModelGroup(ModelGroup.GroupType.Enemy, res.enemies, null, null);

			this.initializeItems(res.item);

			this.assistTarget_ = res.assist_target;

			this.currentReceivedAssist_ = 0;
			// The queue is replaced only when the response brings a non-empty one.
			// CreateAssistData can still return null when every entry is filtered out.
			if (res.assist_queue != null && res.assist_queue.Length > 0)
			{
				this.receiveAssists_ = this.CreateAssistData(res.assist_queue);
			}

			this.talkTarget_ = res.talk;
			this.TalkTargetPrev = 0;

            if (res.igts != null)
            {
                foreach (SCInGameTutorial data in res.igts)
                {
                    this.ingameTutorialList_.Add(new TutorialData() { Data = data });
                }
            }
			this.mission_ = res.twr_msn;
			// The mission is forwarded to the MissionManager singleton; SetMissionResult later
			// reads the success state back from it.
			BattleCommon.Singleton<MissionManager>.Instance.SetMissionData(this.mission_);

		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="res"></param>
		public void initialize(int battleType, GateDungeonBattleEntryResponse res)
		{
			// Gate dungeon entry: enableContinue_ is left untouched and item use is always
			// allowed.
			this.battleType_ = battleType;
			this.wave_ = res.wave;
			this.waveMax_ = res.wave_max;
			this.enableChangeGroup_ = res.is_change;
			this.enableTalk_ = res.is_talk;

			this.stageName_ = res.stage_name;
			this.advice_ = res.advice;
            this.IsUseItem = true;

			this.responseData_.Parties = res.parties;
			this.responseData_.Enemies = res.enemies;
			this.responseData_.EnemiesSrc = res.enemy_src;
			this.responseData_.Item = res.item;
			this.responseData_.SmSupport = res.smn_skl_support_list;
			this.responseData_.BattleBD = res.btl_bd;
			this.responseData_.SocSummoner = res.soc_btl_summoner;
			this.responseData_.Init();

			this.stagePosId_ = res.stage_pos;

			this.currentPlayerGroup_ = 0;

			BattleCommon.Singleton<GameManager>.Destroy();
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            gm.Init(this);

			this.playerGroup_ = new ModelGroup[res.parties.Length];
			// When a social battle summoner is present, every party uses it in place of its own
			// summoner.
			SCSummoner soffice_smn = res.soc_btl_summoner;
			for (int p = 0; p < res.parties.Length; ++p)
			{
				this.playerGroup_[p] = this.CreateModelGroup(ModelGroup.GroupType.Player, res.parties[p].devils, null, (soffice_smn == null ? res.parties[p].summoner : soffice_smn));
			}

            this.enemyGroup_ = this.CreateModelGroup(ModelGroup.GroupType.Enemy, res.enemies, null, null);

			this.initializeItems(res.item);

			this.assistTarget_ = res.assist_target;

			this.currentReceivedAssist_ = 0;
			if (res.assist_queue != null && res.assist_queue.Length > 0)
			{
				this.receiveAssists_ = this.CreateAssistData(res.assist_queue);
			}

			this.talkTarget_ = res.talk;
			this.TalkTargetPrev = 0;

			this.PrevTotalGkDamage = res.totalGkDamage;
		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="res"></param>
		public void initialize(int battleType, PvpBattleEntryResponse res)
		{
			// PvP entry: talking and continuing are disabled, there is no reply target, and any
			// received assist queue is dropped.
			this.battleType_ = battleType;
			this.wave_ = res.wave;
			this.waveMax_ = res.wave_max;
			this.enableChangeGroup_ = res.is_change;
			this.enableTalk_ = false;
			this.enableContinue_ = false;

			this.stageName_ = res.stage_name;
			this.IsUseItem = true;

			this.responseData_.Parties = res.parties;
			this.responseData_.Enemies = res.enemies;
			this.responseData_.EnemiesSrc = res.enemy_src;
			this.responseData_.Item = res.item;
			this.responseData_.SmSupport = res.smn_skl_support_list;
			this.responseData_.BattleBD = res.btl_bd;
            // The PvP gimmicks and the response's own battle_type are stored only by this
            // overload.
            this.ResponseData.PvpGimmick = res.gimmick;
            this.responseData_.BattleType = res.battle_type;
			this.responseData_.Init();

			this.stagePosId_ = res.stage_pos;

			this.currentPlayerGroup_ = 0;

			BattleCommon.Singleton<GameManager>.Destroy();
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            gm.Init(this);

			this.playerGroup_ = new ModelGroup[res.parties.Length];
			for (int p = 0; p < res.parties.Length; ++p)
			{
				this.playerGroup_[p] = this.CreateModelGroup(ModelGroup.GroupType.Player, res.parties[p].devils, null, res.parties[p].summoner);
			}

			// Because battleType_ was set at the top of this overload, IsPVP is already true here,
			// and CreateModelGroup builds this enemy group with the sorted enemy table.
			this.enemyGroup_ = this.CreateModelGroup(ModelGroup.GroupType.Enemy, res.enemies, null, null);

			this.initializeItems(res.item);

			this.assistTarget_ = null;

			this.currentReceivedAssist_ = 0;
			this.receiveAssists_ = null;
			this.enemyUser_ = res.enemy_user;

			// PvP carries at most one tutorial entry.
			if (res.igt != null)
			{
				this.ingameTutorialList_.Add(new TutorialData { Data=res.igt});
			}			

		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="res"></param>
		public void initialize(int battleType, TutorialBattleEntryResponse res)
		{
			// Tutorial entry: no reply target and no received assists; the helper, if present,
			// joins every party.
			this.battleType_ = battleType;
			this.wave_ = res.wave;
			this.waveMax_ = res.wave_max;
			this.enableChangeGroup_ = res.is_change;
			this.enableTalk_ = res.is_talk;
			this.enableContinue_ = res.is_continue;

			this.stageName_ = res.stage_name;
			this.IsUseItem = true;

			this.responseData_.Parties = res.parties;
			this.responseData_.Enemies = res.enemies;
			this.responseData_.EnemiesSrc = res.enemy_src;
			this.responseData_.Item = res.item;
			this.responseData_.BattleBD = res.btl_bd;
			this.responseData_.Init();

			this.stagePosId_ = res.stage_pos;

			this.currentPlayerGroup_ = 0;

			BattleCommon.Singleton<GameManager>.Destroy();
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            gm.Init(this);

			this.playerGroup_ = new ModelGroup[res.parties.Length];

            SCDevil helper = res.helper != null ? res.helper.devil : null;
			for (int p = 0; p < res.parties.Length; ++p)
			{
				this.playerGroup_[p] = this.CreateModelGroup(ModelGroup.GroupType.Player, res.parties[p].devils, helper, res.parties[p].summoner);
			}

			this.enemyGroup_ = this.CreateModelGroup(ModelGroup.GroupType.Enemy, res.enemies, null, null);

			this.initializeItems(res.item);

			this.assistTarget_ = null;

			this.currentReceivedAssist_ = 0;
			this.receiveAssists_ = null;
		}



		/// <summary>
		/// 次のバトル設定
		/// </summary>
		/// <param name="res"></param>
		public void setNextBattle(BattleNextResponse res, bool isTutorial)
		{
			// Sets up the next wave on the existing parties. Wave counters, drama info, enemies,
			// items, assists and the talk target are replaced.
			this.wave_ = res.wave;
			this.waveMax_ = res.wave_max;
			this.isDramaReadBefore_ = res.is_read_before;
			this.dramaBefore_ = res.drama_before;
			this.isDramaReadAfter_ = res.is_read_after;
			this.dramaAfter_ = res.drama_after;
			// すすめるから工程が変わらない対策
			if (res.igt != null && this.ingameTutorialList_.FindIndex(data => data.Data.id == res.igt.id) == -1)
			{
				// The id check also matches finished entries, so a step already marked finished is
				// not added again as a new one.
				this.ingameTutorialList_.Add(new TutorialData() { Data = res.igt });
			}

			this.enemyGroup_ = this.CreateModelGroup(ModelGroup.GroupType.Enemy, res.enemies, null, null);
			// Every enemy in the new group is flagged when this is a tutorial battle.
			if (isTutorial)
			{
				foreach (ModelDevil d in this.enemyGroup_) {
					d.IsTutorial = true;
				}
			}
			this.initializeItems(res.item);

			this.assistTarget_ = res.assist_target;
            // If any assist was consumed, the whole queue is dropped and the cursor reset,
            // including unconsumed entries. With 3 queued and 1 consumed, the queue becomes null
            // and the cursor 0, and it stays empty unless the response brings a new queue below.
            if (this.currentReceivedAssist_ != 0)
            {
                this.receiveAssists_ = null;
                this.currentReceivedAssist_ = 0;
            }
			if (res.assist_queue != null && res.assist_queue.Length > 0)
			{
				this.receiveAssists_ = this.CreateAssistData(res.assist_queue);
			}

			this.talkTarget_ = res.talk;
			this.TalkTargetPrev = 0;
		}
		/// <summary>
		/// 次のバトル設定
		/// </summary>
		/// <param name="res"></param>
		public void setNextBattle(TutorialBattleNextResponse res)
		{
			// Tutorial wave: drama info, talk target and tutorial entries are left as they were.
			this.wave_ = res.wave;
			this.waveMax_ = res.wave_max;

			this.enemyGroup_ = this.CreateModelGroup(ModelGroup.GroupType.Enemy, res.enemies, null, null);

			this.initializeItems(res.item);

			this.assistTarget_ = res.assist_target;

			if (this.currentReceivedAssist_ != 0)
			{
				this.receiveAssists_ = null;
				this.currentReceivedAssist_ = 0;
			}
			if (res.assist_queue != null && res.assist_queue.Length > 0)
			{
				this.receiveAssists_ = this.CreateAssistData(res.assist_queue);
			}
		}


		/// <summary>
		/// 所持アイテム初期化
		/// </summary>
		/// <param name="items"></param>
		private void initializeItems(SCBattleItem[] items)
		{
			// A null item list leaves both fields pointing at the same empty array, which keeps
			// loops and UseItem valid with no items.
			if (items == null)
			{
				this.battleItem_ = this.battleItemInit_ = new Common.Item[0];
				return;
			}
			this.battleItem_ = new Common.Item[items.Length];
			this.battleItemInit_ = new Common.Item[items.Length];
			for (int i = 0; i < items.Length; ++i)
			{
				// Separate Item objects are built for current and baseline, so changing a current
				// count leaves the baseline untouched.
				this.battleItem_[i] = new Common.Item(items[i]);
				this.battleItemInit_[i] = new Common.Item(items[i]);
			}
		}
		/// <summary>
		/// 追加取得アイテム設定
		/// </summary>
		/// <param name="item"></param>
		public void addItem(SCBattleItem item)
		{
			// An existing id gets num added to both current and baseline, so the used amount
			// UseItem reports is unchanged. Baseline 2 with current 1, plus 3, becomes 5 and 4,
			// still reporting 1 used. A new id is appended at the end of both arrays, keeping the
			// indices aligned.
			if (item == null) return;

			bool flag = false;
			for (int i = 0; i < this.battleItem_.Length; ++i)
			{
				if (item.id == this.battleItem_[i].ID)
				{
				        
					this.battleItem_[i].Num += item.num;
					this.battleItemInit_[i].Num += item.num;
					flag = true;
					break;
				}
			}
			if (flag) return;

			Common.Item[] new_battle_item = new Common.Item[1 + this.battleItem_.Length];
			Common.Item[] new_battle_init_item = new Common.Item[1 + this.battleItemInit_.Length];

			for (int i = 0; i < this.battleItem_.Length; ++i)
			{
				new_battle_item[i] = this.battleItem_[i];
				new_battle_init_item[i] = this.battleItemInit_[i];
			}
			int ln = this.battleItem_.Length;
			new_battle_item[ln] = new Common.Item(item);
			new_battle_init_item[ln] = new Common.Item(item);

			this.battleItem_ = new_battle_item;
			this.battleItemInit_ = new_battle_init_item;
		}
		/// <summary>
		/// アイテム使用
		/// </summary>
		/// <param name="itemData">アイテム</param>
		public Common.Item UsedItem(SCItem itemData)
		{
			// Only the current count drops, so the difference shows up in UseItem. The subtraction
			// happens only while the count is positive.
			Common.Item target = Array.Find(this.BattleItem, (t) => t.ID == itemData.id);
			if (0 < target.Num)
			{
				target.Num -= itemData.num;
			}
			return target;
		}
		public void UsedItem(int itemId)
		{
			// Same as above, for exactly one unit by id.
			Common.Item target = Array.Find(this.BattleItem, (t) => t.ID == itemId);
			if (0 < target.Num)
			{
				target.Num--;
			}
		}
		/// <summary>
		/// アイテム使用取消
		/// </summary>
		/// <param name="itemData">アイテム</param>
		public Common.Item ResetItem(SCItem itemData)
		{
			// Subtracts from the current count and copies the result into the baseline, so this
			// use never appears in UseItem. Returns null for an id the model does not hold.
			Common.Item target = Array.Find(this.BattleItem, (t) => t.ID == itemData.id);
			if (target == null)
			{
				return null;
			}
			if (0 < target.Num)
			{
				target.Num -= itemData.num;
				Common.Item enableTarget = Array.Find(this.battleItemInit_, (t) => t.ID == itemData.id);
				if (enableTarget != null)
				{
					enableTarget.Num = target.Num;
				}
			}
			return target;
		}
		public void ResetInitItem(SCItem itemData)
		{
			// Copies the current count into the baseline without changing it, erasing every
			// pending use of that item from UseItem.
			Common.Item target = Array.Find(this.BattleItem, (t) => t.ID == itemData.id);
			if (target == null)
			{
				return;
			}
			Common.Item enableTarget = Array.Find(this.battleItemInit_, (t) => t.ID == itemData.id);
			if (enableTarget != null)
			{
				enableTarget.Num = target.Num;
			}
		}



		/// <summary>
		/// 初期化
		/// </summary>
		public void init()
		{
			// Initializes only the active party and the enemy group; the other parties are left as
			// they are.
			this.playerGroup_[this.currentPlayerGroup_].Init();
			this.enemyGroup_.Init();
		}

		/// <summary>
		/// 悪魔グループを次に進める
		/// </summary>
		/// <returns>現在の悪魔グループ</returns>
		public int ChangePlayerGroupToNext()
		{
			// Walks the other parties circularly from the one after the current one. With 3
			// parties and current 2, it checks 0 then 1. The first party that is not all dead
			// becomes current; if none qualifies, or there is only one party, the index is
			// unchanged.
			for (int i = (this.currentPlayerGroup_ + 1) % this.playerGroup_.Length; i != this.currentPlayerGroup_; i = (i + 1) % this.playerGroup_.Length)
			{
				if (!this.playerGroup_[i].isAllDead())
				{
					this.currentPlayerGroup_ = i;
					break;
				}
			}
			return this.currentPlayerGroup_;
		}

        /// <summary>
        /// 次のグループを取得する
        /// </summary>
        /// <returns></returns>
        public ModelGroup GetNextGroup() 
        {
            // Walks the other groups circularly, starting after the current one and stopping when
            // it wraps back. With 3 groups and the current group at 1, it checks 2 then 0. Returns
            // null when no other group is alive.
            for (int i = (this.currentPlayerGroup_ + 1) % this.playerGroup_.Length; i != this.currentPlayerGroup_; i = (i + 1) % this.playerGroup_.Length)
			{
				if (!this.playerGroup_[i].isAllDead())
				{
					return this.playerGroup_[i];
				}
            }
            return null;
        }

		/// <summary>
		/// 現在の会話ターゲットを消去（次の会話は起こらない）
		/// </summary>
		public void TalkTargetReset()
		{
			// Saves the target only when it is nonzero, so calling this twice keeps the original
			// target for TalkTargetRecover.
			if (this.talkTarget_.talk_tgt != 0)
			{
				this.TalkTargetPrev = this.talkTarget_.talk_tgt;
			}
			this.talkTarget_.talk_tgt = 0;
		}
		/// <summary>
		/// 現在の会話ターゲットを復元
		/// </summary>
		public void TalkTargetRecover()
		{
			// Restores whatever TalkTargetReset saved; after a new talk target arrives
			// TalkTargetPrev is 0, so this clears the target.
			this.talkTarget_.talk_tgt = this.TalkTargetPrev;
		}


		/// <summary>
		/// アシスト受信中か
		/// </summary>
		/// <returns>結果</returns>
		public bool existsNextReceivedAssist()
		{
			// True while the cursor has not passed the end of the queue; a null queue means
			// nothing is pending.
			if (this.receiveAssists_ == null)
			{
				return false;
			}
			return this.currentReceivedAssist_ < this.receiveAssists_.Length;
		}

		/// <summary>
		/// 現在受信中のアシストを取得
		/// </summary>
		/// <returns>アシスト情報</returns>
		public SCAssist getCurrentReceivedAssist()
		{
			// Indexes at the cursor without checks, so existsNextReceivedAssist should be true
			// first.
			return this.receiveAssists_[this.currentReceivedAssist_].Data;
		}
		/// <summary>
		/// 取得したアシストを追加
		/// </summary>
		/// <param name="addAssists">追加するアシスト</param>
		public void addRecievedAssist(SCAssist[] addAssists)
		{
			// Each incoming assist is cleared, and CreateAssistData then filters the set. The
			// survivors are appended after the existing entries and the cursor is left alone, so
			// they are used after the pending ones. With 2 existing and 3 valid new entries, the
			// queue grows to 5 with the new ones at 2 to 4.
			if (addAssists == null || addAssists.Length == 0)
			{
				return;
			}
			foreach (SCAssist data in addAssists)
			{
				data.clear();
			}

			ReceiveAssistData[] addArray = this.CreateAssistData(addAssists);

			//受信済みのアシストがなければ取得した新しいデータを挿入
			if (this.receiveAssists_ == null)
			{
				this.receiveAssists_ = addArray;
				return;
			}
			if (addArray == null)
			{
				return;
			}
			int offset = this.receiveAssists_.Length;
			Array.Resize(ref this.receiveAssists_,this.receiveAssists_.Length + addArray.Length);
			Array.Copy(addArray, 0, this.receiveAssists_, offset, addArray.Length);
		}
		/// <summary>
		/// 現在受信中のアシストをロード
		/// </summary>
		public void LoadCurrentRecievedAssist()
		{
			// Uses the cursor index, so the same precondition as getCurrentReceivedAssist applies.
			this.LoadReceiveAssistResources(this.receiveAssists_[this.currentReceivedAssist_]);
		}
		public void UnloadCurrentRecievedAssist()
		{
			this.UnloadReceiveAssistResources(this.receiveAssists_[this.currentReceivedAssist_]);
		}
		/// <summary>
		/// すべてのロードしたアシストをアンロード
		/// </summary>
		public void UnloadAllRecievedAssist()
		{
			if (this.receiveAssists_ != null)
			{
				// Visits every entry, consumed or not; entries whose IsLoad is false are skipped
				// inside UnloadReceiveAssistResources.
				foreach (ReceiveAssistData data in this.receiveAssists_)
				{
					this.UnloadReceiveAssistResources(data);
				}
			}
		}

		/// <summary>
		/// 現在受信中のアシストを使用済みにして受信を終了
		/// </summary>
		public void consumeReceivedAssist()
		{
			// Advancing the cursor is all that consumption does; the entry stays in the array for
			// getThanks and getReceiveAssists.
			++this.currentReceivedAssist_;
		}


		/// <summary>
		/// 返信アシストを送信可能か
		/// </summary>
		/// <returns>結果</returns>
		public bool enableSendAssist()
		{
			// Needs a target with a positive usr_id and at least one skill from the iterator. Only
			// the first MoveNext is taken, and topOnly stops the iterator right after its first
			// result.
			if (this.assistTarget_ == null || this.assistTarget_.usr_id <= 0)
			{
				return false;
			}
			var e = this.GetAvailableSkillsForAssist(true);
			if (e.MoveNext())
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 返信アシストを使用済みにする
		/// </summary>
		public void consumeSendAssist()
		{
			this.assistTarget_ = null;
		}

        /// <summary>
        /// 使用可能スキル
        /// </summary>
        /// <param name="topOnly"></param>
        /// <returns></returns>
        public IEnumerator<Utility.Tuple<ModelDevil, SCObsBD, int>> GetAvailableSkillsForAssist(bool topOnly = false)
        {
            // Lazy iterator over the active party, so devil state is read as the caller advances
            // it. Helpers, dead devils, and devils with the no-skill, stun or sleep condition are
            // skipped entirely.
            foreach (ModelDevil devil in this.PlayerGroup) {
                if (devil.IsHelper)
                {
                    continue;
                }

                if (devil.IsDead()) {
                    continue;
                }

                if ((devil.getConditionFlags() & (ModelDevil.CONDITION_NO_SKILL | ModelDevil.CONDITION_STUN | ModelDevil.CONDITION_SLEEP)) != 0) {
                    continue;
                }

                FilterEnumerator<SCObsBD> skillActives = devil.Actives;
                bool isAwaked = devil.IsAwaked;
                while (skillActives.MoveNext())
                {
                    SCObsBD skill = skillActives.Current;
						
                    // Skills at awakening-gated indices are skipped unless the devil is awakened.
                    if (!isAwaked && devil.isSkillAwake(skillActives.Index))
                    {
                        continue;
                    }

                    SCObsActive acrive = skill.active;
					// Group-change skills, resurrecting heals, heals that cure bind, charm, curse,
					// infirmity, poison or close, and skills with good_cancel are all excluded
					// from assists.
					if (acrive.target == (int)EnumBattle.EnumObsEffectTarget.EFFTGT_CHANGE_GROUP)
					{
						continue;
					}

					var heal = acrive.heal;
					if (heal != null)
					{
                        if (heal.ressurect != 0)
                        {
                            continue;
                        }
                        if (heal.bind)
                        {
                            continue;
                        }
                        if (heal.charm)
                        {
                            continue;
                        }
                        if (heal.curse)
                        {
                            continue;
                        }
                        if (heal.infirmity)
                        {
                            continue;
                        }
                        if (heal.poison)
                        {
                            continue;
                        }
                        if (heal.close)
                        {
                            continue;
                        }
                    }

                    var goodCancel = acrive.good_cancel;
					if (goodCancel != null)
					{
						continue;
					}

                    // Skills over their use limit or without enough cost are dropped before the
                    // cost is computed.
                    if (devil.IsOverUseLimit(skill)) {
                        continue;
                    }

                    if (!devil.HasEnoughCost(skill, true)) {
                        continue;
                    }

                    var cost = devil.GetSkillTotalCost(skill);
					// Only HP- and MP-cost skills are yielded, each with its total cost; any other
					// cost type is never returned. With topOnly, the first yield ends the
					// iteration.
					switch(skill.active.cost_type) {
						case (int)EnumBattle.EnumObsCostType.COSTTYPE_HP:
						case (int)EnumBattle.EnumObsCostType.COSTTYPE_HP_HELF:
							yield return new Utility.Tuple<ModelDevil, SCObsBD, int>(devil, skill, cost);
							if (topOnly) {
								yield break;
							}
						break;

						case (int)EnumBattle.EnumObsCostType.COSTTYPE_MP:
						case (int)EnumBattle.EnumObsCostType.COSTTYPE_MP_HELF:
							yield return new Utility.Tuple<ModelDevil, SCObsBD, int>(devil, skill, cost);
							if (topOnly) {
								yield break;
							}
						break;
					}
                }
            }
            yield break;
        }

        /// <summary>
        /// バトルグループのグループ数を取得
        /// </summary>
        /// <returns></returns>
        public int getModelGroupNum()
        {
            // Counts every party, not only the living ones.
            return this.playerGroup_.Length;
        }
        /// <summary>
        /// バトルグループを取得
        /// </summary>
        /// <param name="id">パーティの番目</param>
        /// <returns>バトルグループ</returns>
        public ModelGroup getModelGroup(int id)
        {
            return this.playerGroup_[id];
        }

        /// <summary>
        /// サンクス送信用
        /// </summary>
        /// <returns></returns>
        public long[] getThanks()
        {
			// Scans only the consumed prefix. The first pass sizes the array and the second fills
			// it with uniq values of assists whose thank_ is nonzero. With 3 consumed and thank_
			// 1, 0 and 2, it returns the first and third uniq values.
			int cnt = 0;
			for (int i = 0; i < /*終わったところまで*/this.currentReceivedAssist_; ++i)
            {
				if (this.receiveAssists_[i].Data.thank_ != 0)
				{
					cnt++;
				}
			}

			long[] outAssist = new long[cnt];

			cnt=0;
			for (int i = 0; i < /*終わったところまで*/this.currentReceivedAssist_; ++i)
			{
				if (this.receiveAssists_[i].Data.thank_ != 0)
				{
					outAssist[cnt] = this.receiveAssists_[i].Data.uniq;
					cnt++;
				}
			}

            return outAssist;
        }

		/// <summary>
		/// 使用したアシスト id配列
		/// </summary>
		public long[] getReceiveAssists()
		{
			// One uniq per consumed assist, in queue order; with the cursor at 0 it returns an
			// empty array.
			long[] outAssist = new long[this.currentReceivedAssist_];

			for (int i = 0; i < this.currentReceivedAssist_; ++i)
			{
				outAssist[i] = this.receiveAssists_[i].Data.uniq;
			}

			return outAssist;
		}

		/// <summary>
		/// ダンジョン味方ターン用 自動回復反映
		/// </summary>
		public void ApplyDungeonAutoHeal()
		{
			// DungeonAutoHeal is a percentage. Each living devil in every party gains that share
			// of HPMax, truncated: 15 with HPMax 250 gives 37.5, so 37.
			float point = this.DungeonAutoHeal / 100f;

			for (int i = 0; i < this.playerGroup_.Length; ++i)
			{
				ModelGroup p = this.playerGroup_[i];
				for (int j = 0, max = p.Length; j < max; ++j)
				{
					ModelDevil m = p.getUnitByIndex(j);
					if (m.IsDead())
					{
						continue;
					}
					m.incHP((int)(m.HPMax * point), false);
				}
			}
		}
        /// <summary>
        /// ダンジョン味方ターン用 全滅時回復反映
        /// </summary>
        public void ApplyDungeonGKHeal()
        {
            bool isGKDead = false;

            // The enemy HP total decides the case; a total of 0 means every enemy is down and no
            // heal is applied.
            int gkTotalHp = 0;
            foreach (ModelDevil md in this.enemyGroup_)
            {
                gkTotalHp += md.HP;
            }

            if (gkTotalHp == 0) { //GK死亡時
                isGKDead = true;
            } else {              //GK生存時
                isGKDead = false;
            }

            if (!isGKDead)
            {
                // Only party 0 is touched. Each devil with a nonzero initial HP is moved to
                // ceil(initial HP × DungeonLoseHeal / 100) by adding the difference, which can
                // also lower HP. Initial 200 and 30 gives 60, so HP 10 gains 50 and HP 100 loses
                // 40. Dead devils are included.
                float point = this.DungeonLoseHeal / 100f;

                for (int i = 0; i < 1; ++i)
                { //自分の味方だけ

                    ModelGroup p = this.playerGroup_[i];
                    for (int j = 0, max = p.Length; j < max; ++j)
                    {
                        ModelDevil m = p[j];
                        if (m.InitData.hp != 0)
                        {
                            var val = (int)Mathf.Ceil(m.InitData.hp * point);

                            m.incHP(val - m.HP, false);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 悪魔HPを取得
        /// </summary>
        /// <returns></returns>
        public SCDevilHP[] getDevilHP()
        {
            // Size is party 0 plus party 1, but only when there are exactly two parties. pNum
            // advances only for non-null units, so the next unit reuses a skipped slot.
            int cnt = 0;

            cnt = playerGroup_[0].Length;
            if (playerGroup_.Length == 2) { //味方が２グループの場合
                cnt += playerGroup_[1].Length;
            }

            SCDevilHP[] hps = new SCDevilHP[cnt];

            int pNum = 0;
            for (int i = 0; i < playerGroup_[0].Length; ++i)
            {
                hps[pNum] = new SCDevilHP();
				ModelDevil m = playerGroup_[0].getUnitByIndex(i);
				if (m != null)
				{
					hps[pNum].uniq = m.Uniq;
					hps[pNum].hp = m.HP;
					pNum++;
				}
            }

            //味方が２グループの場合
            if (playerGroup_.Length == 2)
            {
                for (int i = 0; i < playerGroup_[1].Length; ++i)
                {
                    hps[pNum] = new SCDevilHP();
					ModelDevil m = playerGroup_[1].getUnitByIndex(i);
					if (m != null)
					{
						hps[pNum].uniq = m.Uniq;
						hps[pNum].hp = m.HP;
						pNum++;
					}
                }
            }

            return hps;
        }

        /// <summary>
        /// 味方全滅
        /// </summary>
        /// <param name="restHp">残すHP</param>
        public void destroyParty(int restHp)
        {
            // Every living devil in the active party is set to restHp by adding minus its HP plus
            // restHp: HP 80 with restHp 1 means incHP(-79).
            for (int i = 0; i < this.PlayerGroup.Length; ++i)
            {
                if (this.PlayerGroup[i].IsDead())
                {
                    continue;
                }
                this.PlayerGroup[i].incHP(-(this.PlayerGroup[i].HP) + restHp, false);
            }
        }

        public void SetMissionResult()
        {
            // Copies the success state from the MissionManager singleton; IsMissionSucess reports
            // it afterwards.
            isMissionSucess_ = BattleCommon.Singleton<MissionManager>.Instance.IsSuccess;
        }

        /// <summary>
        /// グループ取得
        /// </summary>
        /// <param name="isPlayer">プレイヤーかどうか</param>
        public ModelGroup GetGroup(bool isPlayer)
        {
            if (isPlayer)
            {
                return this.PlayerGroup;
            }
            return this.EnemyGroup;
        }

        /// <summary>
        /// DevilのGroupから対戦グループ取得
        /// </summary>
        public ModelGroup GetOppGroup(ModelDevil devil)
        {
            if (devil == null)
            {
                return null;
            }
            // Returns the side opposite the devil's own, or null for a null devil.
            return this.GetGroup(!devil.IsPlayer);
        }

        /// <summary>
        /// レベルアップ用ステータス取得
        /// </summary>
        public SCLvStatus GetLvUpStatus(int lv, ModelDevil devil)
        {
            // Without a table, stats are synthesized 10% above the devil's current values,
            // truncated, with rarity 5: HPMax 123 gives 135. With a table, lv is 1-based and maps
            // to index lv-1, and any lv at or past the table length returns the last row.
            SCLvStatus[] statusTable = this.responseData_.LvStatusTable;
            if (statusTable == null)
            {
                float incRate = 1.1f;
                return new SCLvStatus
                {
                    rarity = 5,
                    hp = (int)(devil.HPMax * incRate),
                    mag = (int)(devil.MAG * incRate),
                    str = (int)(devil.STR * incRate),
                    vit = (int)(devil.VIT * incRate),
                    agi = (int)(devil.AGI * incRate),
                    luk = (int)(devil.LUK * incRate),
                    patk = (int)(devil.PATK * incRate),
                    pdef = (int)(devil.PDEF * incRate),
                    matk = (int)(devil.MATK * incRate),
                    mdef = (int)(devil.MDEF * incRate)
                };
            }

            if (lv >= statusTable.Length)
            {
                return statusTable[statusTable.Length - 1];
            }
            return statusTable[lv - 1];
        }


		private ModelGroup CreateModelGroup(ModelGroup.GroupType groupType, SCDevil[] devils, SCDevil helper, SCSummoner summoner)
		{
			// Only an enemy group in PvP gets the sorted enemy table, and this depends on
			// battleType_ already being set.
			bool isSortEnemyTable = (groupType == ModelGroup.GroupType.Enemy && this.IsPVP);
			return new ModelGroup(groupType, devils, helper, summoner, isSortEnemyTable);
		}


        /// <summary>
        /// アシストのリソースロード
        /// </summary>
        /// <param name="assist"></param>
        private void LoadReceiveAssistResources(ReceiveAssistData assist)
        {
			// Light mode skips loading entirely. An already-loaded assist is skipped, which
			// prevents requesting the same effects twice.
			if (GameManager.IsLightMode)
			{
				return;
			}

            if (assist != null)
            {
                if (assist.IsLoad)
                {
                    return;
                }

				// Requests the hit and world effects of every skill in the assist's chain. A null
				// entry or one with no active part returns at once, before IsLoad is set.
				List<SCObsBD> chains = BattleCommon.GetChainSkillList(assist.Data.skill, null);
				foreach (var chain in chains)
				{
					if (chain == null || chain.active == null)
					{
						return;
					}
					ObjectUtil.requestIfExist(chain.active.hit_effect);
					ObjectUtil.requestIfExist(chain.active.world_effect);
				}

                // SE, VioceはReleaseしない。（終了時に何かしないとリークするが単純にLoadが多重に掛かるオーバーヘッド）
                assist.IsLoad = true;
            }
        }

        /// <summary>
        /// アシストのリソースアンロード
        /// </summary>
        /// <param name="assist"></param>
        private void UnloadReceiveAssistResources(ReceiveAssistData assist)
        {
			// Mirrors the loader: light mode and not-loaded assists are skipped, and the same
			// chain is walked to unload both effects.
			if (GameManager.IsLightMode)
			{
				return;
			}

            if (assist != null)
            {
                if (!assist.IsLoad)
                {
                    return;
                }

				List<SCObsBD> chains = BattleCommon.GetChainSkillList(assist.Data.skill, null);
				foreach (var chain in chains)
				{
					if (chain == null || chain.active == null)
					{
						return;
					}
					ObjectUtil.unloadIfNotNull(chain.active.hit_effect);
					ObjectUtil.unloadIfNotNull(chain.active.world_effect);
				}

                // SE, VioceはReleaseしない。（終了時に何かしないとリークするが単純にLoadが多重に掛かるオーバーヘッド）
                assist.IsLoad = false;
            }
        }


		/// <summary>
		/// アシスト情報生成
		/// </summary>
		/// <param name="assists">通信結果</param>
		private ReceiveAssistData[] CreateAssistData(SCAssist[] assists)
		{
			// Drops null entries and assists whose skill has no definition or no active part in
			// Context. With 3 entries of which one is null, 2 remain. An empty result becomes
			// null, which every caller tests for.
			List<ReceiveAssistData> datas = new List<ReceiveAssistData>();

			for (int i = 0; i < assists.Length; ++i)
			{
				if (assists[i] == null)
				{
					continue;
				}
				Peltevex.Http.DevilSkill.SCBD bd = Context.FindDevilSkill(assists[i].skill);
				if (bd == null || bd.active == null)
				{
					continue;
				}
				datas.Add(new ReceiveAssistData(assists[i]));
			}

			if (datas.Count == 0)
			{
				return null;
			}
			return datas.ToArray();
		}
		public class ReceiveAssistData
		{
			/// <summary>
			/// The assist is cleared on construction, so addRecievedAssist clears its inputs twice.
			/// </summary>
			public ReceiveAssistData(SCAssist data)
			{
				this.Data_ = data;
				if (this.Data_ != null)
					this.Data_.clear();
			}
			private SCAssist Data_;
			public SCAssist Data
			{
				get { return this.Data_; }
			}
			/// <summary>
			/// Set by LoadReceiveAssistResources and reset by UnloadReceiveAssistResources; it
			/// guards both against repeating their work.
			/// </summary>
			private bool isLoad_;
			public bool IsLoad
			{
				get	{ return this.isLoad_;}	
				set	{ this.isLoad_ = value;}
			}
		}
		/// <summary>
		/// Null when there are no usable assists. The initialize, setNextBattle and
		/// addRecievedAssist methods replace or grow it, and currentReceivedAssist_ indexes into
		/// it.
		/// </summary>
		private ReceiveAssistData[] receiveAssists_; //!< 受信アシスト
    }
}
