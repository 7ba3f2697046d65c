/*
 * Hosts the arena defense party editor. Create builds the screen, puts an ItemDefenseView under
 * its root and then runs Setup. Setup refreshes that view with the party and passes each of its
 * click and long-press events on to this class's public callbacks. The tutorial methods pass
 * straight through to the inner view.
 */
using System;
using UnityEngine;
using static Peltevex.Game.Party.Model;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Summoner;
using Peltevex.Http.SummonerSkill;
using Peltevex.Sys.UI;
using TALVORA.uGUI;

namespace Peltevex.Game.Edit.Defense {
	public class DefenseView : MonoBehaviour {
		public Action<SCSummoner> onClickSummoner;
		public Action<SCSummoner> onLongPressSummoner;
		public Action<int, SCDevil> onClickDevil;
		public Action<SCDevil, Party.Model.Party> onLongPressDevil;
		public Action<Http.DevilSkill.SCBD> onClickDevilSkill;
		public Action<Http.SummonerSkill.SCBD> onClickSummonerSkill;

		public Action onClickDefenseTest;

		[SerializeField]Transform trsViewRoot;

		ItemDefenseView itemDefenseView;

		public static DefenseView Create(Party.Model.Party party) {
            DefenseView view = Peltevex.Sys.UI.Manager.Create<DefenseView>("Prefabs/Pvp/Edit/edit_defense_ui", null, "defense", null, Layer.UI, true);
			// The inner view must exist before Setup, which refreshes it and hooks its events.
			view.itemDefenseView = ItemDefenseView.Create(party, view.trsViewRoot);
			view.Setup(party);
			return view;
		}

		public void SetTutorialArenaDefenseFormation(bool isSet) {
			itemDefenseView.SetTutorialArenaDefenseFormation(isSet);
		}

		public void SetTutorialDefenseTest(bool isSet) {
			itemDefenseView.SetTutorialDefenseTest(isSet);
		}

		void Setup(Party.Model.Party party) {
			var view = itemDefenseView;
			view.Refresh(party, null);
			view.onClickSummoner = (Http.Summoner.SCSummoner summoner) => {
				if (onClickSummoner != null) onClickSummoner(summoner);
			};
			view.onLongPressSummoner = (Http.Summoner.SCSummoner summoner) => {
				if (onLongPressSummoner != null) onLongPressSummoner(summoner);
			};
			view.onClickDevil = (int pos, Http.Devil.SCDevil devil) => {
				if (onClickDevil != null) onClickDevil(pos, devil);
			};
			view.onLongPressDevil = (Http.Devil.SCDevil devil,Party.Model.Party _party) => {
				if (onLongPressDevil != null) onLongPressDevil(devil,_party);
			};
			view.onClickDevilSkill = (Http.DevilSkill.SCBD _sbd) => {
				if (onClickDevilSkill != null) onClickDevilSkill(_sbd);
			};
			// The inner view reports the summoner with the skill, but only the skill is passed on.
			view.onClickSummonerSkill = (Http.Summoner.SCSummoner summoner, Http.SummonerSkill.SCBD _sbd) => {
				if (onClickSummonerSkill != null) onClickSummonerSkill(_sbd);
			};
			view.onClickDefenseTest = () => {
				if (onClickDefenseTest != null) onClickDefenseTest();
			};
		}
	}
}
