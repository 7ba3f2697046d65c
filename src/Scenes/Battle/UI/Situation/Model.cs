/*
 * Keeps per-unit battle state for the situation display and feeds it to each unit's ItemView. A
 * UnitInfo is built per ModelDevil and creates a player or enemy view. Each Refresh records the HP
 * drop since the previous call as Damage and rebuilds the bad and good status flag sets from the
 * unit's conditions. For an active refresh it passes itself to ItemView.Refresh, which reads those
 * values back. SetActive, OnEntry and OnOut turn state changes into view animations, picking death
 * variants for a dead unit.
 */
using UnityEngine;
using TALVORA.Common;

/// <summary>
/// 戦闘情報表示のモデル
/// </summary>
namespace Peltevex.Scenes.Battle.UI.Situation
{
    public class Model
    {
        /// <summary>
        /// ユニットの情報
        /// </summary>
        public class UnitInfo
        {
            private ModelDevil devil_ = null;
            private Peltevex.Scenes.Battle.UI.Situation.ItemView item_ = null;
            /// <summary>
            /// Changed only through SetActive. ItemView.Refresh reads this field as IsActive, not
            /// the isActive argument passed to Refresh.
            /// </summary>
            private bool isActive_ = false;
            /// <summary>
            /// HP at construction or the previous Refresh; the next Refresh subtracts the current
            /// HP from it to get Damage.
            /// </summary>
            private int hp_ = 0;
            private int damage_ = 0;
            private Const.Devil.Status badStatus_ = Const.Devil.Status.BadNone;
            private Const.Devil.Status goodStatus_ = Const.Devil.Status.BadMax;

            /// <summary>
            /// Starting HP and statuses come from devil, so the first Refresh measures damage from
            /// this point; the matching prefab is created under itemRoot.
            /// </summary>
            public UnitInfo(ModelDevil devil, Transform itemRoot)
            {
                devil_ = devil;
                hp_ = devil.HP;
                badStatus_ = GetBadStatus(devil);
                goodStatus_ = GetGoodStatus(devil);

                if (devil.IsPlayer)
                {
                    item_ = ItemView.CreatePlayer(devil, itemRoot);
                }
                else
                {
                    item_ = ItemView.CreateEnemy(devil, itemRoot);
                }
            }

            public ItemView Item
            {
                get { return item_; }
            }

            public ModelDevil Devil
            {
                get { return devil_; }
            }

            public Const.Devil.Status BadStatus
            {
                get { return badStatus_; }
            }

            public Const.Devil.Status GoodStatus
            {
                get { return goodStatus_; }
            }

            public int Damage
            {
                get { return damage_; }
            }

            public bool IsActive
            {
                get { return isActive_; }
            }

            /// <summary>
            /// Stores and returns the HP drop: a stored 120 and a current HP of 90 give 30, and a
            /// heal gives a negative value. The state is always updated, but the view is touched
            /// only when isActive is true. A view still marked dead for a living unit is restored
            /// with OnAnyStay before its gauges move.
            /// </summary>
            public int Refresh(ModelDevil devil, bool isActive, bool isHit, bool isMPCost = false)
            {
                var damage = hp_ - devil.HP;

                damage_ = damage;
                hp_ = devil.HP;
                badStatus_ = GetBadStatus(devil);
                goodStatus_ = GetGoodStatus(devil);
                if (isActive)
                {
                    if (item_.IsDead && !devil.IsDead())
                    {
                        item_.OnAnyStay();
                    }
                    item_.Refresh(this, isHit, isMPCost, true);
                }

                return damage;
            }

            /// <summary>
            /// A call that does not change the state is ignored. With isOpen false the new state is
            /// stored but no animation plays, and a repeat call with the same state will not play
            /// it either.
            /// </summary>
            public void SetActive(bool isActive, bool isOpen)
            {
                if (isActive_ == isActive)
                    return;

                isActive_ = isActive;
                //開いて無い時は処理をしない
                if (!isOpen)
                    return;
                if (isActive_)
                {
                    item_.OnActive();
                }
                else
                {
                    item_.OnInactive();
                }
            }

            /// <summary>
            /// Unlike ItemView.Show, this deactivates the GameObject, which also stops any gauge
            /// tween running on it.
            /// </summary>
            public void SetItemActive(bool isActive)
            {
                if (item_ != null)
                {
                    item_.gameObject.SetActive(isActive);
                }
            }

            /// <summary>
            /// A dead unit enters and leaves with the death variants, so its icon keeps the death
            /// material.
            /// </summary>
            public void OnEntry()
            {
                if (devil_ != null && devil_.IsDead())
                {
                    item_.OnDeathEntry();
                }
                else
                {
                    item_.OnEntry();
                }
            }

            public void OnOut()
            {
                if (devil_ != null && devil_.IsDead())
                {
                    item_.OnDeathOut();
                }
                else
                {
                    item_.OnOut();
                }
            }

            #region Status
            /// <summary>
            /// Combines one flag per ailment present. For a living unit, HP at or below 20% of
            /// HPMax adds BadMax (19 of 100 does, 21 does not), and a living unit left with no
            /// flags gets BadNone. A dead unit without ailments returns Empty.
            /// </summary>
            private Const.Devil.Status GetBadStatus(ModelDevil devil)
            {
                Const.Devil.Status ret = Const.Devil.Status.Empty;

                if (devil.Conditions.hasType(Const.Devil.Special.POISON))
                {
                    ret |= Const.Devil.Status.Poison;
                }
                if (devil.Conditions.hasType(Const.Devil.Special.CHARM))
                {
                    ret |= Const.Devil.Status.Charm;
                }
                if (devil.Conditions.hasType(Const.Devil.Special.BIND))
                {
                    ret |= Const.Devil.Status.Bind;
                }
                if (devil.Conditions.hasType(Const.Devil.Special.CLOSE))
                {
                    ret |= Const.Devil.Status.Close;
                }
                if (devil.Conditions.hasType(Const.Devil.Special.CURSE))
                {
                    ret |= Const.Devil.Status.Curse;
                }
                if (devil.Conditions.hasType(Const.Devil.Special.INFIRMITY))
                {
                    ret |= Const.Devil.Status.Infirmity;
                }

                if (!devil.IsDead())
                {
                    //20%以下でヤバい
                    if ((((float)devil.HP / (float)devil.HPMax) * 100) <= 20)
                    {
                        ret |= Const.Devil.Status.BadMax;
                    }

                    if (ret == Const.Devil.Status.Empty)
                    {
                        ret = Const.Devil.Status.BadNone;
                    }
                }
                return ret;
            }

            /// <summary>
            /// Combines one flag per beneficial condition onto a BadMax starting value, so a unit
            /// with none of them returns BadMax alone.
            /// </summary>
            private Const.Devil.Status GetGoodStatus(ModelDevil devil)
            {
                //goodステータスの作成
                Const.Devil.Status ret = Const.Devil.Status.BadMax;

                //物理反射
                if (devil.Conditions.hasType(Const.Devil.Special.REPEL_PHYS))
                {
                    ret |= Const.Devil.Status.RepelPhys;
                }
                //魔法反射
                if (devil.Conditions.hasType(Const.Devil.Special.REPEL_MAGIC))
                {
                    ret |= Const.Devil.Status.RepelMagic;
                }
                //物理タメ
                if (devil.Conditions.hasType(Const.Devil.Special.CHARGE_PHYS))
                {
                    ret |= Const.Devil.Status.ChargePhys;
                }
                //魔法タメ
                if (devil.Conditions.hasType(Const.Devil.Special.CHARGE_MAGIC))
                {
                    ret |= Const.Devil.Status.ChargeMagic;
                }
                //強力クリティカル
                if (devil.Conditions.hasType(Const.Devil.Special.FORCE_CRITICAL))
                {
                    ret |= Const.Devil.Status.ForceCritical;
                }
                //バリア
                if (devil.Conditions.hasType(Const.Devil.Special.BARRIER))
                {
                    ret |= Const.Devil.Status.Barrier;
                }
                //リディア
                if (devil.Conditions.hasType(Const.Devil.Special.REDIA))
                {
                    ret |= Const.Devil.Status.Redia;
                }
                //全反射
                if (devil.Conditions.hasType(Const.Devil.Special.REPEL_ALMIGHTY))
                {
                    ret |= Const.Devil.Status.RepelAlmighty;
                }
                if (devil.Conditions.hasType(Const.Devil.Special.AVOID_DEATH))
                {
                    ret |= Const.Devil.Status.AvoidDeath;
                }

                return ret;
            }

            #endregion
        }

        #region // 定数
        /// <summary>
        /// ヤバい
        /// </summary>
        public const int Danger = 128;
        /// <summary>
        /// バッドステータス最大値
        /// </summary>
        public const int BadStatusMax = 256;
        /// <summary>
        /// グッドステータス最大値
        /// </summary>
        public const int GoodStatusMax = 131072;
        #endregion
    }
}
