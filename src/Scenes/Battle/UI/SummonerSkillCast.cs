/*
 * A toast listing summoner skills. The toast base calls initialize for each item with its skill
 * data; the item shows the skill name and applies its light-mode data.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.SummonerSkill;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Battle.UI
{
    public class SummonerSkillCast : Toast<SummonerSkillCast, SummonerSkillCastItem, SCObsBD>
    {
		protected override void initialize(ref SummonerSkillCastItem item, SCObsBD data)
		{
			item.initialize(data);
		}
    }

	public class SummonerSkillCastItem : ToastItem<SummonerSkillCastItem>
	{
		public Text text_;

		[SerializeField]
		private LightMode.Data data_;

		public void initialize(SCObsBD summonerSkill)
		{
			text_.text = summonerSkill.name;
			data_.Process();
		}
	}
}
