/*
 * Carries the shared skill point Model into the DoSkillPoint scene.
 */
using UnityEngine;

namespace Peltevex.Scenes.SkillPoint.DoSkillPoint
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
