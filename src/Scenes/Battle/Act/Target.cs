/*
 * Fills an action's target list and then repeats it for skills that hit more than once. Each
 * public method first fills action.targetEffects_ and numTargets_, either directly or through a
 * ModelGroup selection method, and then calls CalcMultiSkill. That helper copies the entries
 * already chosen, so selection must run before it.
 */
namespace Peltevex.Scenes.Battle.Act {
    public class Target {
        public static void Single(Action action, ModelDevil unit, Http.DevilSkill.SCObsBD skill) {
            // The count is set to 1 and slot 0 is written directly, so any earlier entries past
            // slot 0 are ignored.
            action.numTargets_ = 1;
            action.targetEffects_[0].Unit = unit;
            CalcMultiSkill(action, skill);
        }

        public static void SelectRandom(Action action, ModelGroup group, bool isRessurect, Http.DevilSkill.SCObsBD skill, ModelSummoner summoner) {
            // ヒット数取得
            int hitCount = Skill.Common.CalcRandomHit(skill, summoner);
            // The resurrect flag makes the group pick from dead units instead of living ones.
            if (isRessurect)
                group.selectRandomDeads(action, hitCount);
            else
                group.selectRandom(action, hitCount);
            CalcMultiSkill(action, skill);
        }

        public static void SelectAll(Action action, ModelGroup group, bool isRessurect, Http.DevilSkill.SCObsBD skill) {
            if (isRessurect)
                group.selectAllDeads(action);
            else
                group.selectAll(action);
            CalcMultiSkill(action, skill);
        }

        public static void SelectOne(Action action, ModelGroup group, Http.DevilSkill.SCObsBD skill) {
            group.selectOne(action);
            CalcMultiSkill(action, skill);
        }

        public static void SelectOneRandom(Action action, ModelGroup group, Http.DevilSkill.SCObsBD skill) {
            group.selectOneRandom(action);
            CalcMultiSkill(action, skill);
        }

        public static void SelectOneWeakPoint(Action action, ModelGroup group, Http.DevilSkill.SCObsBD skill) {
            // The skill's attribute is passed as a byte so the group can choose the target that is
            // weak to it.
            group.selectOneWeakPoint(action, (byte) skill.active.attr);
            CalcMultiSkill(action, skill);
        }

        public static void SelectOneLowestHP(Action action, ModelGroup group, Http.DevilSkill.SCObsBD skill) {
            group.selectOneLowestHP(action);
            CalcMultiSkill(action, skill);
        }

        public static void SelectOneRestore(Action action, ModelGroup group, Http.DevilSkill.SCObsBD skill, bool isTargetLow) {
            group.selectOneRestore(action, skill, isTargetLow);
            CalcMultiSkill(action, skill);
        }

        private static void CalcMultiSkill(Action action, Http.DevilSkill.SCObsBD skill) {
            // A skill with no active or damage data keeps the targets exactly as selected.
            if (    skill == null || 
                    skill.active == null ||
                    skill.active.damage == null) {
                return;
            }
        
            CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte targetCnt = skill.active.damage.multi;

            // A multi value of 1 or less means one hit, so no copies are made.
            if ((sbyte)targetCnt <= 1) {
                return;
            }

            // 複数ヒット発動回数
            int wait_cnt = (sbyte)targetCnt - 1;

            // The count is saved before the loop because numTargets_ grows while entries are
            // copied. Looping on the live value would never end. Example: targets A and B with
            // multi 3 give A,B,A,B,A,B and a count of 6.
            int numTargets = action.numTargets_;

            // 選択数分繰り返し
            for (int i = 0; i < wait_cnt; i++) {
                // 選択した効果対象数分繰り返しコピーして重複させる
                for (int j = 0; j < numTargets; j++) {
                    // Only Unit is copied into each new slot. targetEffects_ needs room for the
                    // original count times multi entries.
                    action.targetEffects_[action.numTargets_++].Unit = action.targetEffects_[j].Unit;
                }
            }
        }

    }
}
