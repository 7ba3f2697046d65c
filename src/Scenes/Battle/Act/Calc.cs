/*
 * Applies mode-specific damage multipliers in battle. Each method reads the battle state from the
 * GameManager singleton and returns the damage unchanged when the current mode or the gimmick data
 * does not apply. Park mode scales damage by the unit's grade. PVP mode adds percentage bonuses
 * taken from the PVP gimmick list, or from the gimmick behind a special skill action.
 */
namespace Peltevex.Scenes.Battle.Act {
    public class Calc {
        public class Park {
            public static float LowGradeDamgeUp(float damage, ModelDevil unit) {
                GameManager GameManager_ = BattleCommon.Singleton<GameManager>.Instance;
                if (!GameManager_.Model.IsPark)
                    return damage;

                // A missing gimmick, a gimmick type other than 2, or a devil with no data each
                // leave the damage as it is.
                Http.Battle.SCBattleGimmick BattleGimmick_ = GameManager_.Model.ResponseData.Gimmick;
                if (BattleGimmick_ == null)
                    return damage;

                if (2 != BattleGimmick_.type)
                    return damage;

                Http.Devil.SCBD DevilData = Common.Context.FindDevil(unit.ID);
                if (DevilData == null)
                    return damage;

                // A negative grade is counted as 0, so it cannot raise the bonus above param1 +
                // param2.
                int grade = UnityEngine.Mathf.Max(DevilData.grade, 0);
                // The sum is divided by 100f, so this is float division. Example: param1 5, grade
                // 3, param2 10 gives 1 + 12/100 = 1.12. A grade above param1 + param2 makes the
                // ratio less than 1 and lowers the damage.
                float ratio = 1f + (BattleGimmick_.param1 - grade + BattleGimmick_.param2) / 100f;

                damage = damage * ratio;
                return damage;
            }
        }

        public class PVP {
            // 締め処理ダメージアップ（獲得）
            public static float PlayerDamageUp(ModelDevil model, float damage) {

                GameManager GameManager_ = BattleCommon.Singleton<GameManager>.Instance;
                if (!GameManager_.Model.IsPVP)
                    return damage;

                // ギミック
                Http.Battle.SCPvpGimmick[] PvpGimmicks_ = GameManager_.Model.ResponseData.PvpGimmick;
                if (PvpGimmicks_ != null) {
                    float add_percent = 0f;
                    foreach (Http.Battle.SCPvpGimmick gmk in PvpGimmicks_) {
                        // Only type 6 entries count, and only for a non-null player unit. Matching
                        // entries add their param1 together before one bonus is applied.
                        if ((model != null && model.IsPlayer) && gmk.type == 6) {
                            add_percent += gmk.param1;
                        }
                    }
                    damage += damage * Utility.Number.percentToRatio(add_percent);
                }
                return damage;
            }

            // 毎ターンダメージ用
            public static float DamageUp_EachTurnDamage(Action action, float damage) {
                GameManager GameManager_ = BattleCommon.Singleton<Scenes.Battle.GameManager>.Instance;
                if (!GameManager_.Model.IsPVP)
                    return damage;

                Scenes.Battle.Gimmick.Control.Gimmick GimmickCommon_ = null;

                // 効果元データ(ギミック or スキル)
                if (action != null && action.IsSPSkillOther) {
                    Conditional.Other gimmick = action.SpOtherSkill;
                    GimmickCommon_ = gimmick as Gimmick.Control.Gimmick;
                }
                // Only a special skill action whose source is a Gimmick can change the damage
                // here.
                if (GimmickCommon_ == null) {
                    return damage;
                }

                float add_percent = 0;
                if (GimmickCommon_ != null && GimmickCommon_.Type == 5) {
                    // Param2 is added once for each active gimmick beyond the first. An ActiveCnt
                    // of 0 or 1 adds nothing. Example: Param2 10 and ActiveCnt 3 give 20 percent.
                    add_percent += GimmickCommon_.Param2 * UnityEngine.Mathf.Max(0, GameManager_.Data.Pvp.Gmk.ActiveCnt - 1);
                }

                damage += damage * Utility.Number.percentToRatio(add_percent);
                return damage;
            }
        }
    }
}
