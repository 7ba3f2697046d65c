/*
 * Toast that lists summoner skill casts, handing each SCBD record to its item's initialize.
 */
using Peltevex.Common.UI;
using Peltevex.Http.SummonerSkill;

namespace Peltevex.Scenes.Dungeon.UI
{
    public class SummonerSkillCast : Toast<SummonerSkillCast, SummonerSkillCastItem, SCBD>
    {
        protected override void initialize(ref SummonerSkillCastItem item, SCBD data)
        {
            item.initialize(data);
        }
    }
}
