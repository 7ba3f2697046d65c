/*
 * Draws one defense party: devil slots, numbered order markers, the summoner and a defense test
 * button, built on the shared ItemView. Create fills the inherited devil and order arrays from
 * their matching transforms before Setup runs Refresh. The RefreshSummoner override replaces the
 * summoner view each time it refreshes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Game.SummonerList;
using Peltevex.Http.Summoner;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound;

namespace Peltevex.Game.Edit.Defense {
	public class ItemDefenseView : ItemView{
		public Action onClickDefenseTest;

		[SerializeField]Transform tutorialSummonerTouch;
		[SerializeField] Transform trsSummonerRoot;
		[SerializeField] Button btnDefenseTest;

		SummonerList.ItemSummonerView summonerView;

		public static ItemDefenseView Create(Party.Model.Party party, Transform root) {
			ItemDefenseView view = Peltevex.Sys.UI.Manager.Create<ItemDefenseView>("Prefabs/Pvp/Edit/edit_defense_view", root, "defense", null, Layer.UI);
			// Each devil view is placed under the transform at the same index, so both inherited
			// arrays need the same length.
			for (int i = 0; i < view.viewDevilArray.Length; i++) {
				view.viewDevilArray[i] = DevilView.Create(view.trsDevilArray[i]);
			}
			for (int i = 0; i < view.viewOrderArray.Length; i++) {
				// Order markers are numbered from 1.
				view.viewOrderArray[i] = OrderView.Create(i+1, null, view.trsOrderArray[i]);
			}
			view.Setup(party);
			return view;
		}
		
		public void SetTutorialArenaDefenseFormation(bool isSet) {
			// The tutorial finds its target by this tag; "Untagged" removes the target.
			tutorialSummonerTouch.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
		}

		public void SetTutorialDefenseTest(bool isSet) {
			btnDefenseTest.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
		}

        void Setup(Party.Model.Party party) {
			Refresh(party, null);

			if (btnDefenseTest != null) {
				// Old listeners are cleared so a repeated Setup does not add a second handler.
				btnDefenseTest.onClick.RemoveAllListeners();
				btnDefenseTest.onClick.AddListener(() => {
					if (onClickDefenseTest != null) onClickDefenseTest();
				});
			}

            anim.SetTrigger("entry");
		}
		
		protected override void RefreshSummoner(Party.Model.Party party) {
			// A null party leaves any existing summoner view in place.
			if (party == null) return;

			if (summonerView != null) {
				// The old summoner view is destroyed before the new one is made, so only one stays
				// under the root.
				DestroyObject(summonerView.gameObject);
			}
			summonerView = ItemSummonerView.Create(party.summoner, trsSummonerRoot);
			// Summoner clicks and long presses go to the callbacks inherited from ItemView.
			summonerView.onClick = (_summoner) => {
				if (onClickSummoner != null) onClickSummoner(_summoner);
			};
			summonerView.onLongPress = (_summoner) => {
				if (onLongPressSummoner != null) onLongPressSummoner(_summoner);
			};
		}
	}
}
