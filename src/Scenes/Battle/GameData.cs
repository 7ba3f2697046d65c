/*
 * Holds per-battle state: one record for each side, one for the current wave, and one
 * mode-specific record chosen by CreateGameData<T>. WaveData counts each side's turns and a shared
 * round number, which advances only on the side marked as acting first. PlayerData and EnemyData
 * share Base. Base tracks defeats by unique id and level, the largest damage value, and the
 * indices of living devils, read from GameManager's model groups. Secret, GD, Social and Pvp cast
 * the one mode record and give null for another mode. GD is also non-null for SocialData, since
 * SocialData derives from GateDungeon.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Http.Battle;
using Peltevex.Scenes.Battle.Cheat;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// ゲームで使用するデータ管理
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// Base of the mode-specific records. SocialData and PvpData override Name, while
        /// GateDungeon and SecretData keep this one.
        /// </summary>
        public class GameDataBase
        {
            public virtual string Name
            {
                get { return "item_list_battle"; }
            }
        }
        /// <summary>
        /// This is null until CreateGameData runs; until then, Game and every typed accessor return
        /// null.
        /// </summary>
        private GameDataBase gameData_;

        private PlayerData  player_  = new PlayerData();
        private EnemyData   enemy_   = new EnemyData();

        private WaveData    wave_    = new WaveData();

        public WaveData Wave { get { return wave_; } }
        public PlayerData Player { get {  return player_; } }
        public EnemyData Enemy { get {  return enemy_; } }

        public GameDataBase Game { get { return gameData_; } }
        public SecretData Secret { get { return gameData_ as SecretData; } }
        public GateDungeon GD { get { return gameData_ as GateDungeon; } }
        public SocialData Social { get { return gameData_ as SocialData; } }
        public PvpData Pvp { get { return gameData_ as PvpData; } }

        public bool IsStopControl { get; set; } = false;

        public void Init(Model model)
        {
        }

        public void CreateGameData<T>() where T : GameDataBase, new()
        {
            // Replaces any earlier mode record, so only one mode record exists at a time.
            gameData_ = new T();
        }

        /// <summary>
        /// 戦闘に必要な情報
        /// </summary>
        public class WaveData
        {
            public enum Type
            {
                Normal,
                Boss,
            }
            public Type WaveType { get; set; }

            public bool IsBossWave { get { return WaveType == Type.Boss; } }

            public int PlayerTurnCount { get; private set; }
            /// <summary>
            /// True on the first player turn, and also before any turn, because the count starts at
            /// 0.
            /// </summary>
            public bool PlayerTurnFirst
            {
                get { return PlayerTurnCount <= 1; }
            }
            public ObscuredSByte EnemyTurnCount { get; private set; }
            public bool EnemyTurnFirst
            {
                get { return EnemyTurnCount <= 1; }
            }
            public int AllTurnCount { get; private set; }
            /// <summary>
            /// Unlike the per-side checks, this is false before the first turn, because it requires
            /// exactly 1.
            /// </summary>
            public bool AllTurnFirst { get { return AllTurnCount == 1; } }

            /// <summary>
            /// Round counter. Only the side that IsPlayerAntecedent marks as first advances it, so
            /// a player turn plus an enemy turn make one round.
            /// </summary>
            public int Turn { get; private set; }
            /// <summary>プレイヤーフェイズが先行か
            /// </summary>
            public bool IsPlayerAntecedent { get; set; }

            /// <summary>2回目以降の攻撃フェイズのダメージ数
            /// </summary>
            public int PressDmgCnt { get; private set; } = 0;
            /// <summary>
            /// Running total of every amount passed to GetPressDmg. Unlike PressDmgCnt, it also
            /// adds negative and excess requests unchanged.
            /// </summary>
            public int PressDmgCntRe { get; private set; } = 0;

            public void Reset()
            {
                WaveType = Type.Normal;

                PlayerTurnCount = 0;
                EnemyTurnCount = 0;
                AllTurnCount = 0;

                Turn = 0;

                PressDmgCnt = 0;
                PressDmgCntRe = 0;
            }

            public int IncPlayerTurn()
            {
                // With the player first, each player turn opens a round. It increments Turn and
                // bumps DataManager's ClearTurn counter; IncEnemyTurn does the same when the enemy
                // goes first.
                if (IsPlayerAntecedent)
                {
                    Turn++;

                    Singleton<DataManager>.Instance.IncValue(DataManager.Type.ClearTurn, true);
                }
                AllTurnCount++;
                return ++PlayerTurnCount;
            }

            public int IncEnemyTurn()
            {
                if (!IsPlayerAntecedent)
                {
                    Turn++;

                    Singleton<DataManager>.Instance.IncValue(DataManager.Type.ClearTurn, true);
                }
                AllTurnCount++;
                return ++EnemyTurnCount;
            }

            public void AddPressDmgCnt(int num)
            {
                // Negative counts add nothing, because they are clamped to 0.
                PressDmgCnt += Mathf.Max(num, 0);
            }

            // 上限までの残りから指定数分のダメージ数を取得
            public int GetPressDmg(int num)
            {
                // Grants at most what remains under a cap of 2. With 1 already taken, a request of
                // 3 returns 1 and leaves PressDmgCntRe at 4. After that, every call returns 0.
                var diff = Mathf.Max(Mathf.Min(2 - PressDmgCntRe, num), 0);
                PressDmgCntRe += num;
                return diff;
            }

            public bool IsPressDmgCntMax()
            {
                // Uses the same cap of 2 as GetPressDmg, but checks the separate PressDmgCnt
                // total.
                return PressDmgCnt >= 2;
            }
        }

        /// <summary>
        /// 陣営ごとの状態（倒されたデビル、最大ダメージ、生存リスト）
        /// </summary>
        public abstract class Base
        {
            /// <summary>
            /// Each side returns its GameManager model group; UpdateLivingList and
            /// UpdateLivingListWithAll walk it.
            /// </summary>
            public abstract ModelGroup ModelGroup { get; }

            public Base()
            {
                LivingList = new List<ObscuredInt>();
            }

            public ObscuredInt DeadTotal { get; set; }

            // 次の自分のターンに行動を行えない
            public ObscuredLong IsNextNoActChange { get; set; }

            public ObscuredLong MaxDamage { get; private set; }

            public List<DeadInfo> DeadInfoList { get { return deadInfoList_; } }

            public List<ObscuredInt> LivingList { get; private set; }

            /// <summary>
            /// Entries are keyed by the unique id and level pair. A repeat pair increments Cnt on
            /// the existing entry, and the isTalk flag from the first record is kept. DeadTotal is
            /// not changed here.
            /// </summary>
            public void AddDead(long uniq, int lv, bool isTalk)
            {
                var info = deadInfoList_.Find(
                    (DeadInfo elm) =>
                    {
                        return elm.Uniq == uniq && elm.Lv == lv;
                    }
                );

                if (info == null)
                {
                    info = new DeadInfo(uniq, lv, isTalk);
                    deadInfoList_.Add(info);
                }
                ++info.Cnt;
            }

            /// <summary>
            /// Returns null when that id and level pair was never recorded.
            /// </summary>
            public DeadInfo GetDeadInfo(long uniq, int lv)
            {
                var info = deadInfoList_.Find(
                    (DeadInfo elm) =>
                    {
                        return elm.Uniq == uniq && elm.Lv == lv;
                    }
                );

                return info;
            }

            public int GetDeadCntFilterTalk()
            {
                // Counts entries, not the summed Cnt. Two defeats of the same id and level count
                // as one, and entries whose first record had isTalk set are skipped.
                return deadInfoList_.Where(_info => _info.IsTalk == false).Count();
            }

            public void SetMaxDamage(ObscuredLong damage)
            {
                // The stored and new values are compared as plain longs and the larger one is
                // kept, so a smaller argument, including any negative one, never lowers the value.
                MaxDamage = (long)MaxDamage < (long)damage ? damage : MaxDamage;
            }

            public void ClearWithOppTurn()
            {
                // 次の行動を行えるように
                IsNextNoActChange = 0;
            }

            public void UpdateLivingList()
            {
                // The list is rebuilt on every call. It holds the Index of each devil that is not
                // dead, in group order.
                LivingList.Clear();
                foreach (ModelDevil dev in ModelGroup)
                {
                    if (!dev.IsDead())
                    {
                        LivingList.Add(dev.Index);
                    }
                }
            }

            public void UpdateLivingListWithAll()
            {
                // Lists every member, whether dead or alive.
                LivingList.Clear();
                foreach (ModelDevil dev in ModelGroup)
                {
                    LivingList.Add(dev.Index);
                }
            }

            private List<DeadInfo> deadInfoList_ = new List<DeadInfo>();

            public class DeadInfo
            {
                public DeadInfo(long uniq, int lv, bool isTalk)
                {
                    Uniq = uniq;
                    Lv = (ObscuredInt)lv;

                    IsTalk = isTalk; 
                }
                public long Uniq { get; private set; }
                public ObscuredInt Lv { get; private set; }
                public ObscuredInt Cnt { get; set; }
                public bool IsTalk { get; private set; }
            }

        }

        /// <summary>
        /// プレイヤー側（召喚師）の状態
        /// </summary>
        public class PlayerData : Base
        {
            public PlayerData()
            {
                // SmnChange starts at 1; SummonerChange later sets it to 3 when isAuto is true and
                // to 2 otherwise.
                SmnChange = 1;
            }

            public int SmnChange { get; set; }

            public override ModelGroup ModelGroup
            {
                get
                {
                    // The group is looked up through the GameManager singleton on each access, so
                    // GameManager.Init must have set its Model first.
                    var gm = Singleton<GameManager>.Instance;
                    return gm.Model.PlayerGroup;
                }
            }

            public void SummonerChange(bool isAuto)
            {
                if (isAuto)
                {
                    SmnChange = 3;
                }
                else
                {
                    SmnChange = 2;
                }
            }
        }

        /// <summary>
        /// 敵側の状態
        /// </summary>
        public class EnemyData : Base
        {
            public EnemyData()
            {

            }

            public override ModelGroup ModelGroup
            {
                get
                {
                    var gm = Singleton<GameManager>.Instance;
                    return gm.Model.EnemyGroup;
                }
            }
        }
        /// <summary>
        /// ダンジョンのゲートキーパー用
        /// </summary>
        public class GateDungeon : GameDataBase
        {
            public long CoopDamageSum { get; private set; }

            public long GateKeeperHP { get; private set; }

            public GateDungeon()
            {

            }

            /// <summary>
            /// Sets a new HP baseline for the gatekeeper and clears the co-op damage gathered since
            /// the previous baseline.
            /// </summary>
            public void RecordGKHP(long gatekeeperHP)
            {
                CoopDamageSum = 0;
                GateKeeperHP = gatekeeperHP;
            }

            public void AddCoopDamage(long value)
            {
                CoopDamageSum += value;
            }

            /// <summary>
            /// Returns the HP lost since the baseline minus the co-op share, floored at 0. A
            /// baseline of 10000, current HP of 7000 and co-op damage of 2000 give 3000 − 2000 =
            /// 1000.
            /// </summary>
            public long GetGKCoopDamage(long gatekeeperHP)
            {
                // A negative recorded baseline returns -1 without computing anything.
                if (GateKeeperHP < 0)
                {
                    return -1;
                }

                var dif = GateKeeperHP - gatekeeperHP;

                return BattleCommon.Math.Max(0, dif - CoopDamageSum);
            }
        }

        /// <summary>
        /// SNSフレンドバトル用
        /// </summary>
        public class SocialData : GateDungeon
        {
            public SocialData()
            {
            }

            public override string Name
            {
                get { return "battle_wave_social_battle";  }
            }
        }

        /// <summary>
        /// PVP用
        /// </summary>
        public class PvpData : GameDataBase
        {
            private Gimmick gimmick_ = new Gimmick();

            public PvpData()
            {
            }

            public override string Name
            {
                get { return "pvp_title"; }
            }

            public Gimmick Gmk { get { return gimmick_; } }

            public void SetGimmick(SCPvpGimmick[] gimmick)
            {
                gimmick_.Init(gimmick);
            }

            public class Gimmick
            {
                public Gimmick()
                {
                }

                SCPvpGimmick[] data_;
                /// <summary>
                /// Holds the first entry of World type, or null when there is none. Reset and
                /// DecTurn do nothing without it.
                /// </summary>
                SCPvpGimmick world_ = null;

                public bool IsWorldExist
                {
                    get { return world_ != null;  }
                }

                public bool IsActive
                {
                    // Active once the countdown reaches 0. Without a World entry, Turn stays 0, so
                    // this reads true.
                    get { return Turn <= 0; }
                }

                public bool IsEveryTime
                {
                    // Reads world_ directly, so IsWorldExist must be checked first. An interval of
                    // 1 or less means that after Reset, a single DecTurn makes the gimmick active
                    // again.
                    get { return world_.turn_interval <= 1; }
                }

                public int Turn { get; private set; }
                public int ActiveCnt { get; private set; }

                public void Init(SCPvpGimmick[] data)
                {
                    data_ = data;
                    if (data_ == null)
                    {
                        return;
                    }

                    foreach (var elm in data)
                    {
                        if (elm.type == SCPvpGimmick.Type.World)
                        {
                            world_ = elm;
                            // Only the first World entry is used.
                            break;
                        }
                    }

                    if (world_ == null)
                    {
                        return;
                    }

                    // The first countdown comes from turn; every Reset after that uses
                    // turn_interval.
                    Turn = world_.turn;
                }

                public void Reset()
                {
                    if (world_ == null)
                    {
                        return;
                    }
                    Turn = world_.turn_interval;
                }

                public void DecTurn()
                {
                    if (world_ == null)
                    {
                        return;
                    }

                    // Turn is floored at 0, and ActiveCnt grows on each call that leaves it at 0.
                    // Starting from Turn 2, three calls give 1, 0, 0 and leave ActiveCnt at 2.
                    Turn = Mathf.Max(0, Turn - 1);

                    if (Turn <= 0)
                    {
                        ++ActiveCnt;
                    }
                }

                /// <summary>
                /// Scans every entry for any WinningStreak type, whether or not a World entry
                /// exists.
                /// </summary>
                public bool IsExistWiningStreakEffect()
                {
                    if (data_ == null)
                    {
                        return false;
                    }

                    foreach (var data in data_)
                    {
                        if (data.type == SCPvpGimmick.Type.WinningStreak)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// 結界
        /// </summary>
        public class SecretData : GameDataBase
        {
            private SCQuestSecretSetting setting_;

            int level_ = 0;

            public SecretData()
            {
            }

            public int NumEnemyKill { get; private set; }

            /// <summary>
            /// This is 0 before SetSetting, which makes IsEnemyAddable return false.
            /// </summary>
            public int EnemyMax
            {
                get
                {
                    if (setting_ == null)
                    {
                        return 0;
                    }

                    return setting_.enemy_count;
                }
            }

            public void SetSetting(SCQuestSecretSetting setting)
            {
                this.setting_ = setting;
            }

            /// <summary>
            /// Resets the kill count and sets the starting level, leaving the setting as it is.
            /// </summary>
            public void Initialize(int initLevel)
            {
                NumEnemyKill = 0;
                level_ = initLevel;
            }

            public void EnemyKill()
            {
                ++NumEnemyKill;
            }

            public int GetNextLevel()
            {
                // Adds enemy_lv_diff and caps the result at enemy_lv_max, keeping it for the next
                // call. A start of 10, diff of 5 and max of 20 give 15, 20, 20. setting_ is read
                // without a check, so SetSetting must come first.
                level_ = Mathf.Min(setting_.enemy_lv_max, level_ + setting_.enemy_lv_diff);

                return level_;
            }

            public bool IsEnemyAddable(ModelGroup group)
            {
                // Returns true only when the group has at least one dead member and kills plus
                // living members are below EnemyMax. With a max of 10, 6 kills, 3 alive and one
                // dead, 9 < 10 gives true; with 7 kills it gives false.
                bool isExistDeadEnemy = false;
                int aliveNum = 0;
                foreach (ModelDevil dev in group)
                {
                    if (dev.IsDead())
                    {
                        isExistDeadEnemy = true;
                    }
                    else
                    {
                        ++aliveNum;
                    }
                }

                // 倒したやつがいなかったらね

                if (!isExistDeadEnemy)
                {
                    return false;
                }

                // 倒した数と生存数の合計が最大数未満なら追加できる
                if (this.NumEnemyKill + aliveNum < EnemyMax)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
