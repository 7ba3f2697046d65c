/*
 * Toast entry that shows the name of an SCBD summoner skill record in its text_ label.
 */
using Peltevex.Common.UI;
using Peltevex.Http.SummonerSkill;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon.UI
{
    public class SummonerSkillCastItem : ToastItem<SummonerSkillCastItem>
    {
        public Text text_;

        public void initialize(SCBD summonerSkill)
        {
            this.text_.text = summonerSkill.name;
        }
    }
}
