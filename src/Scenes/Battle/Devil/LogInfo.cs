/*
 * Keeps a short history of a devil's actions, newest first, capped at logMax_ (10 unless the
 * constructor is given another value; a value of zero or below removes the cap). Bad-status
 * entries override IsEnableLimit to return false, so they are never stored. IsLimitSkill and
 * IsLimitAttack look for a matching entry among the newest entries.
 */
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle.Devil
{
    /// <summary>
    /// ログ
    /// </summary>
    public class LogInfo
    {
        /// <summary>
        /// リミットあり最大数
        /// </summary>
        public const int MaxNum = 10;

        private enum ActionType
        {
            Attack,
            Skill,
            Pass,
            BadStatus
        }

        public class Base
        {
            /// <summary>
            /// Decides whether an entry goes into the capped list; only BadStatus overrides it, to
            /// opt out.
            /// </summary>
            public virtual bool IsEnableLimit()
            {
                return true;
            }
        }

        public class Attack : Base
        {
        }

        public class Skill : Base
        {
            /// <summary>
            /// スキルID
            /// </summary>
            public int Id { get; set; }
        }

        public class Pass : Base
        {
        }

        public class BadStatus : Base
        {
            public int Type { get; set; }

            public override bool IsEnableLimit()
            {
                return false;
            }
        }

        LinkedList<Base> limitList_ = new LinkedList<Base>();
        private int logMax_ = MaxNum;

        public LogInfo()
        {
        }

        public LogInfo(int logMax)
        {
            this.logMax_ = logMax;
        }

        /// <summary>
        /// 攻撃
        /// </summary>
        public void DoAttack()
        {
            this.Add(new Attack());
        }

        /// <summary>
        /// スキル
        /// </summary>
        public void DoSkill(int id)
        {
            this.Add(new Skill() { Id = id });
        }

        /// <summary>
        /// パス
        /// </summary>
        public void DoPass()
        {
            this.Add(new Pass());
        }

        /// <summary>
        /// 状態異常
        /// </summary>
        public void DoBadStatus(int type)
        {
            this.Add(new BadStatus() { Type = type });
        }

        /// <summary>
        /// 指定数スキルID検索
        /// </summary>
        public bool IsLimitSkill(int id, int num)
        {
            // Each entry scanned lowers num by one, and the entry that brings it to 0 stops the
            // scan before its Id is compared. Only the newest num-1 entries can match. For
            // example, with num 3 and entries [Skill 7, Attack, Skill 7], the first entry matches
            // id 7; with [Attack, Attack, Skill 7] the scan stops at the third entry and gives
            // false. A num of 1 or less never matches.
            foreach (var elm in this.limitList_)
            {
                if (!(elm is Skill skill))
                {
                    if ((num = num - 1) <= 0)
                    {
                        break;
                    }
                    continue;
                }

                if ((num = num - 1) <= 0)
                {
                    break;
                }

                if (skill.Id == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定数アタック検索
        /// </summary>
        public bool IsLimitAttack(int num)
        {
            // Uses the same countdown as IsLimitSkill, so it returns true only if one of the
            // newest num-1 entries is an Attack.
            foreach (var elm in this.limitList_)
            {
                if (!(elm is Attack))
                {
                    if ((num = num - 1) <= 0)
                    {
                        break;
                    }
                    continue;
                }

                if ((num = num - 1) <= 0)
                {
                    break;
                }

                return true;
            }
            return false;
        }

        public void ClearWithLimit()
        {
            this.limitList_.Clear();
        }

        /// <summary>
        /// When the list is full, the oldest entry at the tail is dropped before the new one goes
        /// in at the head, so the size stays at logMax_.
        /// </summary>
        private void Add(Base log)
        {
            if (log.IsEnableLimit() == true)
            {
                if (this.logMax_ > 0 && this.limitList_.Count >= this.logMax_)
                {
                    this.limitList_.RemoveLast();
                }
                this.limitList_.AddFirst(log);
            }
        }
    }
}
