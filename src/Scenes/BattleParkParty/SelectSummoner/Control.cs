/*
 * Shows the summoner list for choosing the park party's summoner, with the current pick
 * highlighted. A tap stores the summoner in the shared Result and leaves the scene. A long press
 * opens the summoner detail at that summoner's position in the list. The sort button opens
 * SortFilter, and the next OnStart re-sorts the existing view.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Quest;
using Peltevex.Http.Shop;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Common.Scene;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Load;
using Peltevex.Game.Party;
using Peltevex.Scenes.BattleDevilSelect;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.SummonerList;
using Peltevex.Scenes.Devil;
using Peltevex.Scenes.SortFilter;

namespace Peltevex.Scenes.BattleParkParty.SelectSummoner
{
	public class Control:MonoBehaviour
	{
		public void OnInit()
		{
		}

		public void OnStart()
		{
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party, null);

			// The view is created once. Later starts, such as after SortFilter, only re-sort it
			// and mark the selection again.
			if(view_ == null)
			{
				Game.Party.BG.Create();

				view_ = Game.SummonerList.View.Create(model_.Summoners, model_.SortName);
				view_.SetVisibleSelected(model_.SelectSummoner.uniq, true);

				btnBack_ = Common.UI.ButtonBack.Create(view_.transform, null);
			}
			else
			{
				view_.ChangeSort(model_.Summoners, model_.SortName);
				view_.SetVisibleSelected(model_.SelectSummoner.uniq, true);
			}
		}

		public void StartControl()
		{
			btnBack_.onClick = delegate(){
				scene_.OnBackScene();
			};

			view_.onClickSummoner = this.OnClickSummoner;

			view_.onLongPress = this.OnLongPress;

			view_.onSort = delegate() {
				// SortFilter opens with the current sort items, index and direction.
				SortFilter.Argument arg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, 0, null);
				scene_.OnAddScene("SortFilter", arg);
			};
		}

		public void StopControl()
		{
			btnBack_.onClick = null;

			view_.onClickSummoner = null;

			view_.onSort = null;
		}

		public void OnEnd()
		{

		}

		private void OnClickSummoner(SCSummoner summoner)
		{
			// Null taps are ignored, so Result never receives null from here.
			if (summoner == null) return; 
			result_.smn = summoner;	
			scene_.OnNextScene();
		}

		private void OnLongPress(SCSummoner summoner)
		{
			if (summoner == null) return;
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
			// The position is matched by id; FindIndex gives -1 when the summoner is not in the
			// list.
			int pos = Array.FindIndex(model_.Summoners, T => T.id == summoner.id);
			attr.arg = new Scenes.Summoner.Argument(summoner.id, model_.Summoners, pos, model_.InGameTutorial);
			scene_.OnNextScene("Summoner", attr);
		}

		private Scene scene_;
		private Model model_;
		private Result result_;
		private Game.SummonerList.View view_;

		private Common.UI.ButtonBack btnBack_;

	}
}
