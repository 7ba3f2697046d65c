/*
 * Gives the permanent passive skills currently in effect across one side's units. Setup stores the
 * unit array, and each Skills call rebuilds the answer from the living units' SubPassive world
 * skills. Skills() passes no target, so conditional checks fall back to the opponent group.
 */
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle.Devil
{
    /// <summary>
    /// 常時発動パッシブ
    /// </summary>
    public class WorldPassive
    {
        ModelDevil[] units_;
        AliveData alive_ = new AliveData();

        public void Setup(ModelDevil[] units)
        {
            this.units_ = units;
        }

        public Http.DevilSkill.SCObsBD[] Skills()
        {
            return this.Skills(null);
        }

        public Http.DevilSkill.SCObsBD[] Skills(ModelDevil target)
        {
            return this.alive_.Get(this.units_, target);
        }

        /// <summary>
        /// 生存状態依存
        /// </summary>
        public class AliveData
        {
            public AliveData()
            {
                this.Skills = new List<Http.DevilSkill.SCObsBD>();
            }

            public List<Http.DevilSkill.SCObsBD> Skills { get; private set; }

            public Http.DevilSkill.SCObsBD[] Get(ModelDevil[] units, ModelDevil target)
            {
                // The list is reused, so each call clears it. The returned array is a copy and is
                // unaffected by later calls.
                this.Skills.Clear();

                foreach (var unit in units)
                {
                    // Dead units contribute no permanent passives.
                    if (unit.IsDead() == true)
                    {
                        continue;
                    }

                    unit.SubPassive.GetWorldSkills(unit, target, this.Skills);
                }

                return this.Skills.ToArray();
            }
        }
    }
}
