using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Party, devils and summoners from Home's footer: all three load the party data (Party.do).
	public class ScreensCTests
	{
		// One owned devil (new, not yet seen), two summoners; summoner 1 leads, summoner 2's party is empty.
		const string Party = "{\"res_code\":0,\"devil_max\":100,"
			+ "\"devils\":[{\"id\":1,\"uniq\":501,\"rarity\":3,\"hp\":100,\"hpmx\":100,\"lv\":12,\"is_new\":true,\"skl\":[],\"mgtms\":[]}],"
			+ "\"summoners\":[{\"id\":1,\"uniq\":301,\"level\":9,\"skl\":[],\"lineup\":[]},{\"id\":2,\"uniq\":302,\"level\":7,\"skl\":[],\"lineup\":[]}],"
			+ "\"parties\":[{\"summoner\":1,\"data\":[{\"idx\":1,\"devils\":[]}],\"is_leader\":true},{\"summoner\":2,\"data\":[{\"idx\":1,\"devils\":[]}]}],\"helper\":0}";

		static Booted ToHome()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			game.Server.Reply("Party", Party);
			return game;
		}

		// The missing art is supplied here: a prefab's array of slots (transforms, images) or sprites.
		internal static void Slots<T>(GameObject prefab, string field, int n) where T : Component
		{
			var f = typeof(T).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			var type = f.FieldType.GetElementType();
			var slots = Array.CreateInstance(type, n);
			for (int i = 0; i < n; i++)
			{
				var slot = new GameObject("slot" + i);
				slot.transform.SetParent(prefab.transform);
				slots.SetValue(type == typeof(Transform) ? slot.transform : typeof(Component).IsAssignableFrom(type) ? slot.AddComponent(type) : Activator.CreateInstance(type, true), i);
			}
			f.SetValue(prefab.GetComponent<T>(), slots);
		}

		internal static GameObject Prefab(string path)
		{
			return (GameObject)Resources.Load(path);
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
				Assert.Equal(new[] { "7", "9" }, Texts("levelNum").OrderBy(t => t));

				game.Server.Reply("PartyLeaderSet", "{\"res_code\":0}");
				Assert.True(Host.BootScene.Press("party_item/unleader"));   // only summoner 2's row offers it
				Engine.Run(30);
				Assert.Equal("2", game.Server.Last("PartyLeaderSet").Get("summoner"));
				Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Party.ItemView>().Single(v => v.Party.isLeader).Party.summoner.id);
			}
		}

		[Fact]
		public void DevilListShowsOwnedDevilsAndReportsTheNewOnesSeen()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				Peltevex.Common.Context.devil_race = new[] { new Peltevex.Http.Devil.SCBDDevilRace { id = 1, name = "Fairy" } };
				Peltevex.Common.Context.devil = new[] { new Peltevex.Http.Devil.SCBD { id = 1, name = "Pixie", race = 1, rarity = 3 } };
				Peltevex.Common.Context.consts = new Peltevex.Http.Const.SCConst { devil_max_lv = new[] { 20, 30, 40, 50, 60 } };
				Slots<Peltevex.Game.Devil.RarityView>(Prefab("Prefabs/Devil/devil_rarity"), "imgs", 5);
				Slots<Peltevex.Game.Devil.ArcheView>(Prefab("Prefabs/Devil/devil_arche_s"), "sprIcons", 5);
				var view = Prefab("Prefabs/DevilList/devil_list_ui").GetComponent<Peltevex.Game.DevilList.View>();
				var scroll = typeof(Peltevex.Game.DevilList.View).GetField("rscr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);
				Slots<Peltevex.Game.DevilList.LineView>((GameObject)typeof(TALVORA.uGUI.ReuseScroll).GetField("itemPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scroll), "trsDevilArray", 8);

				Assert.True(Host.BootScene.Press("main_menu/btnDevil"));
				Assert.True(game.RunTo("DevilList", 900));
				Engine.Run(30);
				Assert.Equal("70", game.Server.Last("Party").Get("menu_id"));
				Assert.Equal(new[] { "12" }, Texts("txtLv"));

				Assert.Null(game.Server.Last("DevilWatch"));
				Assert.True(Host.BootScene.Press("main_menu/btnHome"));
				Assert.True(game.RunTo("Home", 900));
				Engine.Run(10);
				Assert.Equal("501", game.Server.Last("DevilWatch").Get("uniq"));
			}
		}

		// Box capacity up from the list (its cost and sizes come with Login): the confirmed dialog sends the exec and raises the max.
		[Fact]
		public void DevilListCapacityUpSendsTheExecAndRaisesTheMax()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToHome())
			{
				game.Server.Reply("Party", "{\"res_code\":0,\"devil_max\":100,\"devils\":[],\"summoners\":[],\"parties\":[]}");
				Peltevex.Common.Context.devil_race = new[] { new Peltevex.Http.Devil.SCBDDevilRace { id = 1, name = "Fairy" } };
				Peltevex.Common.Context.capacity_up = new Peltevex.Http.Devil.SCCapacityUp { before = 100, after = 110, consume = new Peltevex.Http.Devil.SCCapacityUpConsume { type = 13, num = 5 } };
				Assert.True(Host.BootScene.Press("main_menu/btnDevil"));
				Assert.True(game.RunTo("DevilList", 900));
				Engine.Run(30);
				Assert.True(Host.BootScene.Press("devil_list_ui/btnCardCapacityUp"));
				Engine.Run(30);
				Assert.Equal(new[] { "110" }, Texts("txtAfter"));

				game.Server.Reply("DevilCardCapacityUpExec", "{\"res_code\":0,\"capacity_up\":{\"consume\":{\"type\":13,\"num\":5},\"before\":110,\"after\":120}}");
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
				Slots<Peltevex.Game.SummonerList.LineView>(Prefab("Prefabs/SummonerList/summoner_list_line"), "trsSummonerArray", 2);
				Assert.True(Host.BootScene.Press("main_menu/btnSummoner"));
				Assert.True(game.RunTo("SummonerList", 900));
				Engine.Run(30);
				Assert.Equal("70", game.Server.Last("Party").Get("menu_id"));
				Assert.Equal(new[] { "7", "9" }, Texts("levelNum"));   // by level, lowest first (the saved default)
			}
		}
	}
}
