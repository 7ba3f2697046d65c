/*
 * Carries a single uniq value, set by the constructor, as SkillPoint's argument.
 */
using UnityEngine;

namespace Peltevex.Scenes.SkillPoint
{
    public class Argument
    {
        public long uniq;
    
        public Argument(long uniq)
        {
            this.uniq = uniq;
        }
    }
}
