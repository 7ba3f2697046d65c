/*
 * Plays the summoner-change banner. Setup fills in the localized label and connects the SmnChange
 * entry-end callback to OnOut, so after OnEntry fires the entry trigger, the exit animation starts
 * as soon as the entry reports its end.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Scenes.Battle.UI.AnimEvent;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI
{
    public class SummonerChangeView : Base<SummonerChangeView>
    {
        [SerializeField]
        private Text txtChange_ = null;
        
		[SerializeField]
		private Animator animator_ = null;

        [SerializeField]
        private SmnChange smnChange_ = null;

        public static string PrefabName()
        {
            return "battle_chara_change";
        }

        protected override void Setup()
        {
            txtChange_.text = TALVORA.Text.Manager.GetText("battle_chara_change");

            smnChange_.EntryEnd = () => { OnOut(); };
        }

        public void OnEntry()
		{
			animator_.SetTrigger("entry");
		}

		public void OnOut()
		{
			animator_.SetTrigger("out");
        }
    }
}
