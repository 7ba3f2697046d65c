using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Party, devils and summoners from Home's footer: all three load the party data (Party.do).
	public class ScreensCTests
	{
		static Booted ToHome()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			return game;
		}

		static string[] Texts(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
		}

		[Fact]
		public void PartyShowsEachSummonersPartyAndSetsTheLeader()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Assert.True(Host.BootScene.Press("main_menu/btnParty"));
				Assert.True(game.RunTo("Party", 900));
				Engine.Run(30);
				Assert.Equal("70", game.Server.Last("Party").Get("menu_id"));
				Assert.Equal(new[] { "12", "7" }, Texts("levelNum").OrderBy(t => t));

				Assert.True(Host.BootScene.Press("party_item/unleader"));   // only summoner 3's row offers it
				Engine.Run(30);
				Assert.Equal("3", game.Server.Last("PartyLeaderSet").Get("summoner"));
				Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Party.ItemView>().Single(v => v.Party.isLeader).Party.summoner.id);
			}
		}

		[Fact]
		public void DevilListShowsOwnedDevilsAndReportsTheNewOnesSeen()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Assert.True(Host.BootScene.Press("main_menu/btnDevil"));
				Assert.True(game.RunTo("DevilList", 900));
				Engine.Run(30);
				Assert.Equal("70", game.Server.Last("Party").Get("menu_id"));
				Assert.Equal(new[] { "12", "18", "20", "30", "40", "8" }, Texts("txtLv").OrderBy(t => t));

				Assert.Null(game.Server.Last("DevilWatch"));
				Assert.True(Host.BootScene.Press("main_menu/btnHome"));
				Assert.True(game.RunTo("Home", 900));
				Engine.Run(10);
				Assert.Equal(new[] { "501" }, game.Server.Last("DevilWatch").GetAll("uniq"));   // the one new devil
			}
		}

		// Box capacity up from the list (its cost and sizes come with Login): the confirmed dialog sends the exec and raises the max.
		[Fact]
		public void DevilListCapacityUpSendsTheExecAndRaisesTheMax()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Assert.True(Host.BootScene.Press("main_menu/btnDevil"));
				Assert.True(game.RunTo("DevilList", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("devil_list_ui/btnCardCapacityUp"));
				Engine.Run(30);
				Assert.Equal(new[] { "110" }, Texts("txtAfter"));

				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the dialog's pay button
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("DevilCardCapacityUpExec"));
				Assert.Equal(110, Peltevex.Game.DevilList.Model.DevilMax);
				Assert.Equal(120, Peltevex.Common.Context.capacity_up.after);   // the next offer
				Assert.Contains("devil_card_capacity_up_success", Texts("txtMsg"));
			}
		}

		[Fact]
		public void SummonerListShowsEverySummoner()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Assert.True(Host.BootScene.Press("main_menu/btnSummoner"));
				Assert.True(game.RunTo("SummonerList", 900));
				Engine.Run(30);
				Assert.Equal("70", game.Server.Last("Party").Get("menu_id"));
				Assert.Equal(new[] { "7", "12" }, Texts("levelNum"));   // by level, lowest first (the saved default)
			}
		}
	}
}
