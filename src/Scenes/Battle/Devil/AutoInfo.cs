/*
 * Tracks the AI's current streak of one repeated action, either a skill ID or the plain attack,
 * and answers whether that action may be used again. Recording a different action clears the
 * streak first, so Count only counts consecutive uses. Availability compares Count with
 * ai_auto_repeat_count from the shared context, and any action other than the stored one is always
 * allowed.
 */
using UnityEngine;
using Peltevex.Scenes.Battle;

namespace Peltevex.Scenes.Battle.Devil
{
    /// <summary>
    /// 悪魔のAI自動制御情報
    /// </summary>
    public class AutoInfo
    {
        public AutoInfo()
        {
            AIAuto = new AIAutoData();
        }
       private AIAutoData AIAuto { get; set; }
        /// <summary>
        /// AI自動制御関連
        /// </summary>
        public void AIAutoRefresh()
        {
            AIAuto.Refresh();
        }
        public void Refresh()
        {
            AIAutoRefresh();
        }
        public void AddUsedSkillId(int id)
        {
            // With a limit of 3, using skill 5 three times leaves ID 5 and Count 3, so
            // IsAISkillAvailable(5) is false.
            if (AIAuto.ID != id)
            {
                AIAuto.Refresh();
            }
            AIAuto.ID = id;
            AIAuto.Count++;
        }
        public void AddUsedAttack()
        {
            if (!AIAuto.IsAttack)
            {
                AIAuto.Refresh();
            }
            AIAuto.IsAttack = true;
            AIAuto.Count++;
        }

        public bool IsAISkillAvailable(int id = 0)
        {
            if (AIAuto.ID != id)
            {
                return true;
            }
            return !AIAuto.IsRepeatMax();
        }
        public bool IsAIAttackAvailable()
        {
            if (!AIAuto.IsAttack)
            {
                return true;
            }
            return !AIAuto.IsRepeatMax();
        }

        public class AIAutoData
        {
            public AIAutoData()
            {
            }
            public int ID { get; set; }
            public int Count { get; set; }
            public bool IsAttack { get; set; }
            public void Refresh()
            {
                ID = 0;
                Count = 0;
                IsAttack = false;
            }
            public bool IsRepeatMax()
            {
                var c = Peltevex.Common.Context.consts;
                return (Count >= c.ai_auto_repeat_count);
            }
        }

    }
}
