/*
 * Tracks whether the single battle mission is met. SetMissionData stores the mission and picks a
 * starting result by mission id. Event calls (AttributeFinish, UseHeal, UseItem, Dead) can then
 * fix it with Success or Failed. After that, or when no mission is set, IsEnd makes every event a
 * no-op. PlayerTurn and EnemyTurn set whose turn it is, and most events are ignored during the
 * enemy turn.
 */
using System;
using Peltevex.Common;
using Peltevex.Http.Quest;
using Peltevex.Http.User;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
    public class MissionManager : BattleCommon.Singleton<MissionManager>
    {
        private MissionData missionData_;
        private bool isPlayerTurn_;
        private int finishAttribute_;

        /// <summary>
        /// Reads false when no mission has been set.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                if (missionData_ != null)
                {
                    return missionData_.IsSuccess;
                }

                return false;
            }
        }

        public bool IsPlayerTurn { get { return isPlayerTurn_; } }
        public bool IsEnemyTurn  { get { return !isPlayerTurn_; } }

        public void SetMissionData(SCMission mission)
        {
            if (mission == null)
            {
                return;
            }

            missionData_ = new MissionManager.MissionData()
            {
                Data = mission
            };

            // Ids 0, 4, 5 and 6 start failed and need an event to pass; ids 1, 2, 3 and 7 start
            // passed and can be failed. Any other id keeps the default false.
            switch (missionData_.Data.id)
            {
                case 0:
                case 4:
                case 5:
                case 6:
                    missionData_.IsSuccess = false;
                    break;

                case 1:
                case 2:
                case 3:
                case 7:
                    missionData_.IsSuccess = true;
                    break;
            }

        }

        public void PlayerTurn()
        {
            isPlayerTurn_ = true;
        }

        public void EnemyTurn()
        {
            isPlayerTurn_ = false;
        }

        public void AttributeFinish()
        {
            if (IsEnd() || IsEnemyTurn)
            {
                return;
            }

            // Only mission id 0 is judged here. It passes when the mission val, converted with
            // Attribute.toFlag, equals finishAttribute_.
            if (missionData_.Data.id != 0)
            {
                return;
            }

            int attr = Game.Attribute.toFlag(missionData_.Data.val);
            if (attr == finishAttribute_)
            {
                missionData_.Success();
            }
        }

        /// <summary>
        /// 通常攻撃を選択
        /// </summary>
        public void SelectCommandWithAttack()
        {
        }

        /// <summary>
        /// スキルを選択
        /// </summary>
        /// <param name="skillId"></param>
        public void SelectCommandWithSkill(int skillId)
        {
        }

        private void SelectCommandWithAttr(int attribute)
        {
        }

        public void UseHeal()
        {
            if (IsEnd() || IsEnemyTurn)
            {
                return;
            }

            // With id 2 a heal fails the mission, and with id 5 it passes it.
            if (missionData_.Data.id == 2)
            {
                missionData_.Failed();
            }

            if (missionData_.Data.id == 5)
            {
                missionData_.Success();
            }
        }

        public void UseItem(int itemId)
        {
            // The reset comes before the turn and judgement checks, so it happens even during the
            // enemy turn.
            finishAttribute_ = -1;
            if (IsEnd() || IsEnemyTurn)
            {
                return;
            }

            // With id 3 an item fails the mission, and with id 6 it passes it.
            if (missionData_.Data.id == 3)
            {
                missionData_.Failed();
            }

            if (missionData_.Data.id == 6)
            {
                missionData_.Success();
            }

            Peltevex.Http.Item.SCBD item = Common.Context.FindItem(itemId);
            if (item == null)
            {
                return;
            }
        }

        public void Dead()
        {
            if (IsEnd())
            {
                return;
            }

            // Not limited to the player turn: for id 7, any reported death during either turn
            // fails the mission.
            if (missionData_.Data.id == 7)
            {
                missionData_.Failed();
            }
        }

        private bool IsEnd()
        {
            // Once Success or Failed has run, IsJudge freezes the result for the rest of the
            // battle.
            if (missionData_ == null || missionData_.IsJudge)
            {
                return true;
            }

            return false;
        }

        private class MissionData
        {
            public SCMission Data { get; set; }
            public bool IsSuccess { get; set; }
            public bool IsJudge { get; set; }

            public void Success()
            {
                IsSuccess = true;
                IsJudge = true;
            }

            public void Failed()
            {
                IsSuccess = false;
                IsJudge = true;
            }
        }
    }
}
