/*
 * Carries a Model instance, set by the constructor, as the Confirm argument.
 */
using UnityEngine;

namespace Peltevex.Scenes.SkillPoint.Confirm
{
    public class Argument
    {
        public Model model;

        public Argument(Model model)
        {
            this.model = model;
        }
    }
}
