using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Devils, their detail, reviews, compendium and summoners, from Home's footer on the example world
	// (Party.json: 501 Pixie lv 12 … 505 Cerberus lv 30, awakened, with a gear on its head, 506 Valkyrie lv 40).
	public class DevilTests
	{
		static Booted ToList()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			var skills = ((Component)Art.Field(Art.Prefab("Prefabs/Devil/devil_ui").GetComponent<Peltevex.Game.Devil.View>(), "viewSkill")).gameObject;
			Art.Slots<Peltevex.Game.Devil.TabSkillView>(skills, "trsSkillArray", 3);
			Art.Slots<Peltevex.Game.Devil.TabSkillView>(skills, "trsItemArray", 2);
			Assert.True(Host.BootScene.Press("main_menu/btnDevil"));
			Assert.True(game.RunTo("DevilList", 900));
			Engine.Run(30);
			return game;
		}

		// The detail of the listed devil of that level.
		internal static Booted ToDevil(string level)
		{
			var game = ToList();
			Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.gameObject.activeInHierarchy && Levels(v) == level));
			Assert.True(game.RunTo("Devil", 900));
			Engine.Run(30);
			return game;
		}

		// Chooses a tab of the shown tab bar; the others go off first, as the bar's toggle group (art) turns them off.
		public static void Tab(int i)
		{
			var tab = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Tab>().Last(t => t.gameObject.activeInHierarchy);
			var tabs = (Peltevex.Common.UI.Tab.Data[])Art.Field(tab, "tabs");
			foreach (var t in tabs.Where((t, j) => j != i)) t.tgl.isOn = false;
			tabs[i].tgl.isOn = true;
			Engine.Run(30);
		}

		// The shown texts of that name, empty ones left out.
		static string[] Shown(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name == name && t.text != "" && t.gameObject.activeInHierarchy).Select(t => t.text).ToArray();
		}

		[Fact]
		public void DetailShowsStatusSkillsGearAndTheDescriptionAndSendsTheLock()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDevil("30"))   // Cerberus
			{
				Assert.Equal(new[] { "520" }, Shown("txtHp"));
				Assert.Equal(new[] { "devil_resist_strong", "devil_resist_weak" }, new[] { "txtFire", "txtIce" }.Select(n => Shown(n).Single()));
				Assert.Equal("Beast", Shown("txtRace").Single());

				Tab(1);
				Assert.Equal(new[] { "Strike", "Flame", "Fire Ward" }, Shown("txtName").Where(n => n != "Cerberus"));
				Assert.Equal(new[] { "2", "4" }, Shown("txtMPCost"));   // Strike at level 3 costs one MP less
				Assert.True(((Component)Art.Field(Art.With<Peltevex.Game.Devil.SkillItemView>("Strike"), "imgTargetIcon")).gameObject.activeSelf);   // one foe

				Tab(2);
				Assert.Equal(new[] { "+5", "+30" }, Shown("txtValue"));   // the head gear's Attack and HP

				Tab(3);
				Assert.Equal("5", game.Server.Last("DevilDescription").Get("id"));
				Assert.Contains("Guards the gate.", Shown("txtDesc"));

				// the lock toggle sends the lock; when the server refuses, the toggle goes back to the devil's state
				var toggle = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Toggle>().Single(t => t.name == "tglLock");
				toggle.isOn = true;
				Engine.Run(10);
				Assert.Equal(new[] { "505", "1" }, new[] { "uniq", "is_lock" }.Select(game.Server.Last("DevilLock").Get));
				game.Server.Reply("DevilLock", "{\"res_code\":20001,\"msg\":\"Locked devils only.\"}");
				toggle.isOn = false;
				Engine.Run(10);
				Assert.Equal("0", game.Server.Last("DevilLock").Get("is_lock"));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				Assert.True(toggle.isOn);
			}
		}

		// A passive skill's resistance overrides the devil's own: Kodama, weak to Fire, learns Fire Ward.
		[Fact]
		public void APassiveResistanceOverridesTheShownResistance()
		{
			if (Booted.Fresh(this)) return;
			var party = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "Party.json"));
			Booted.Replies = server => server.Reply("Party", party.Replace("{ \"id\": 111, \"lv\": 1 } ]", "{ \"id\": 111, \"lv\": 1 }, { \"id\": 120, \"lv\": 1 } ]"));
			using (var game = ToDevil("8"))
			{
				Assert.Equal(new[] { "devil_resist_strong", "devil_resist_strong" }, new[] { "txtFire", "txtForce" }.Select(n => Shown(n).Single()));
			}
		}

		// Advice lists what the devil can do next: an open way leads to its screen with the devil, a closed one tells why.
		[Fact]
		public void AdviceLeadsToItsTargetsOrTellsWhyNot()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDevil("30"))
			{
				Assert.True(Host.BootScene.Press("devil_ui/btnAdvice"));
				Engine.Run(60);
				Assert.Equal("Devil.Advice", Booted.Current);
				Assert.Equal("505", game.Server.Last("DevilAdvice").Get("uniq"));
				Assert.Equal(new[] { "Raise its level", "Evolve it" }, Shown("txtTitle"));

				Assert.True(Host.BootScene.Press("devil_advice_item/btnInactive"));
				Engine.Run(10);
				Assert.Contains("Evolving needs level 40.", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);

				Assert.True(Host.BootScene.Press("devil_advice_item/btnActive"));
				Engine.Run(5);
				Assert.Equal(505, ((Peltevex.Scenes.Enhance.Argument)TALVORA.Scene.Manager.NextScene.attr.arg).uniq);
			}
		}

		// The levels on the listed devils' icons, in list order.
		static string[] Levels()
		{
			return UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Where(v => v.gameObject.activeInHierarchy).Select(Levels).ToArray();
		}

		static string Levels(Component icon)
		{
			return icon.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "txtLv").text;
		}

		// Turns on the shown toggle labelled with that text.
		static void Toggle(string label)
		{
			UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.SortFilter.ItemView>().Single(v => v.gameObject.activeInHierarchy && Booted.Texts(v).Contains(label))
				.GetComponentInChildren<UnityEngine.UI.Toggle>().isOn = true;
		}

		// The list's sort and filter dialog: by level, ascending, only the devils weak to Ice (Cerberus lv 30, Valkyrie lv 40).
		[Fact]
		public void ListSortsAndFiltersThroughSortFilter()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToList())
			{
				Assert.Equal(new[] { "40", "30", "18", "20", "8", "12" }, Levels());   // newest first
				// the sort and filter items' prefabs hold their own views
				Art.Prefab("Prefabs/SortFilter/sort_item").AddComponent<Peltevex.Scenes.SortFilter.SortItemView>();
				Art.Prefab("Prefabs/SortFilter/filter_item").AddComponent<Peltevex.Scenes.SortFilter.FilterItemView>();
				Assert.True(Host.BootScene.Press("btn_sort_filter/btnSort"));
				Engine.Run(30);
				Toggle("devil_sort_lv");
				Assert.True(Host.BootScene.Press("sort_filter_ui/btnOrder"));   // ascending
				Tab(1);
				Toggle("devil_filter_ice_weak");
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Assert.True(game.RunTo("DevilList", 300));
				Engine.Run(30);
				Assert.Equal(new[] { "30", "40" }, Levels());

				Assert.Null(game.Server.Last("DevilWatch"));
				Assert.True(Host.BootScene.Press("main_menu/btnHome"));
				Assert.True(game.RunTo("Home", 900));
				Engine.Run(10);
				Assert.Equal(new[] { "501" }, game.Server.Last("DevilWatch").GetAll("uniq"));   // the one new devil is reported seen
			}
		}

		// Box capacity up from the list (its cost and sizes come with Login): the confirmed dialog sends the exec and raises the max.
		[Fact]
		public void ListCapacityUpSendsTheExecAndRaisesTheMax()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToList())
			{
				Assert.True(Host.BootScene.Press("devil_list_ui/btnCardCapacityUp"));
				Engine.Run(30);
				Assert.Equal(new[] { "110" }, Shown("txtAfter"));
				Assert.True(Host.BootScene.Press("btn_res_s/btn"));   // the dialog's pay button
				Engine.Run(30);
				Assert.NotNull(game.Server.Last("DevilCardCapacityUpExec"));
				Assert.Equal(110, Peltevex.Game.DevilList.Model.DevilMax);
				Assert.Equal(120, Peltevex.Common.Context.capacity_up.after);   // the next offer
				Assert.Contains("devil_card_capacity_up_success", Shown("txtMsg"));
			}
		}

		static Booted ToReview()
		{
			var game = ToDevil("30");
			// the comment table's cell holds its row view
			var table = Art.Field(Art.Prefab("Prefabs/DevilReview/devil_review_ui").GetComponent<Peltevex.Scenes.DevilReview.View>(), "tableView");
			((GameObject)Art.Field(table, "cellBase")).AddComponent<Peltevex.Scenes.DevilReview.ItemView>();
			Assert.True(Host.BootScene.Press("devil_ui/btnReview"));
			Assert.True(game.RunTo("DevilReview", 900));
			Engine.Run(30);
			return game;
		}

		// The comment rows shown, each as "name: message (likes)".
		static string[] Comments()
		{
			return UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.DevilReview.ItemView>().Where(v => v.gameObject.activeInHierarchy && v.Comment != null)
				.OrderBy(v => v.transform.GetSiblingIndex()).Select(v => v.Comment.user_name + ": " + v.Comment.msg + " (" + v.Comment.like + ")").ToArray();
		}

		// Presses the button of that name on the shown comment row whose message it is.
		static void OnRow(string msg, string button)
		{
			var row = UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.DevilReview.ItemView>().Single(v => v.gameObject.activeInHierarchy && v.Comment != null && v.Comment.msg == msg);
			var btn = row.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == button);
			UnityEngine.EventSystems.ExecuteEvents.Execute(btn.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(10);
		}

		// Writes a review in the input field and ends the edit, as the keyboard's done key does.
		static void Write(string text)
		{
			var input = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().Single(i => i.gameObject.activeInHierarchy);
			input.text = text;
			input.onEndEdit.Invoke(text);
			Engine.Run(10);
		}

		[Fact]
		public void ReviewsListSendLikeAndDelete()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToReview())
			{
				Assert.Equal("5", game.Server.Last("DevilReview").Get("devil_id"));
				Assert.Equal(new[] { "Kaede: Best guard dog there is. (12)", "Ren: Fire can't touch it. (1)", "Player: Mine reached level 30. (3)" }, Comments());
				Tab(1);   // by likes
				Assert.Equal(new[] { "Kaede: Best guard dog there is. (12)", "Kaede: Keep it away from ice. (8)", "Player: Mine reached level 30. (3)" }, Comments());
				Tab(0);

				Write("Three heads are better than one.");
				Assert.Equal(new[] { "5", "Three heads are better than one.", "0" }, new[] { "devil_id", "msg", "is_open" }.Select(game.Server.Last("DevilReviewSend").Get));
				Assert.Equal("Player: Three heads are better than one. (0)", Comments()[1]);

				OnRow("Fire can't touch it.", "btnLike");
				Assert.Equal("9003", game.Server.Last("DevilReviewLike").Get("msg_id"));
				Assert.Contains("Ren: Fire can't touch it. (2)", Comments());

				OnRow("Mine reached level 30.", "btnDelete");
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));   // the confirmation's OK
				Engine.Run(30);
				Assert.Equal("9002", game.Server.Last("DevilReviewDelete").Get("msg_id"));
				Assert.DoesNotContain("Player: Mine reached level 30. (3)", Comments());
			}
		}

		// An empty review is not sent; one sent open for a devil the player does not own gets a note.
		[Fact]
		public void AnEmptyReviewIsNotSentAndAnOpenOneOfAnUnownedDevilIsNoted()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToReview())
			{
				Write("");
				Assert.Null(game.Server.Last("DevilReviewSend"));

				var send = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "DevilReviewSend.json"));
				game.Server.Reply("DevilReviewSend", send.Replace("\"is_unhas\": false", "\"is_unhas\": true"));
				UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Toggle>().Single(t => t.name == "tglOpen").isOn = true;
				Write("Three heads are better than one.");
				Assert.Equal("1", game.Server.Last("DevilReviewSend").Get("is_open"));
				Assert.Contains("devil_review_unhas_msg", Booted.Texts());
			}
		}

		// The shown button of that name on the how-to row that carries the text.
		static void OnHowToRow(string text, string button)
		{
			Art.Press(Art.With<Peltevex.Game.DevilHowTo.Other.ItemView>(text), button);
			Engine.Run(10);
		}

		// How to get a devil: its quests lead to the map at that quest, a closed dungeon tells it is closed.
		[Fact]
		public void HowToLeadsToTheQuestAndTellsOfAClosedDungeon()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDevil("30"))
			{
				Assert.True(Host.BootScene.Press("devil_ui/btnHowTo"));
				Engine.Run(60);
				Assert.Equal("5", game.Server.Last("DevilHowTo").Get("id"));
				OnHowToRow("Underworld", "btnLock");
				Assert.Contains("devil_howto_dungeon_lock", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Engine.Run(30);
				MapTests.MapArt();
				OnHowToRow("The Gatekeeper", "btnGo");
				Assert.True(game.RunTo("Map.Panel", 900));   // the map, with its panel over it
				Assert.Equal(1012, Art.Field(Art.Field(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Map.Control>(), "model_"), "questID"));
			}
		}

		// The compendium, from a devil's how-to: it opens on that devil, a re-summon spends a ticket, and a listed devil opens its detail.
		[Fact]
		public void CompendiumResummonsWithATicket()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDevil("12"))   // Pixie, whose archetype can be summoned from the compendium
			{
				var scroll = Art.Field(Art.Prefab("Prefabs/Pictures/Browse/browse_ui").GetComponent<Peltevex.Scenes.Pictures.View>(), "rscrV");
				Art.Slots<Peltevex.Scenes.Pictures.LineView>((GameObject)Art.Field(scroll, "itemPrefab"), "devil_icon_trs", 3);
				Assert.True(Host.BootScene.Press("devil_ui/btnHowTo"));
				Engine.Run(60);
				Tab(1);
				OnHowToRow("devil_howto_picture_summon", "btnGo");
				Assert.True(game.RunTo("Pictures", 900));
				Engine.Run(30);
				Assert.Equal("Pixie", UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilSimple.View>().GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "txtName").text);   // the focused devil
				Assert.Equal("3", Shown("txtValue").Last());   // tickets

				Assert.True(Host.BootScene.Press("btn_res_s/btn"));
				Engine.Run(60);
				Assert.Equal("Pictures.Browse.Confirm", Booted.Current);
				Art.Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Pictures.Browse.Confirm.View>(), "btn");
				Engine.Run(30);
				Assert.Equal(new[] { "1", "0" }, new[] { "devil_id", "arche_type" }.Select(game.Server.Last("PicturesBrowseExec").Get));
				Assert.Contains("pictures_connect_ok", Booted.Texts());
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Pictures", 300));
				Assert.Equal("2", Shown("txtValue").Last());

				Engine.Run(30);
				// holding a listed devil opens its detail
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().First(v => v.GetComponentInParent<Peltevex.Scenes.Pictures.LineView>() != null), true);   // Pixie, first by number
				Assert.True(game.RunTo("Devil", 900));
				Assert.Contains("Pixie", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Devil.View>()));
				Assert.Equal("60", Shown("txtHp").Single());   // the compendium's devil, at the master data's level 1
			}
		}

		// The detail of the listed summoner of that level.
		static Booted ToSummoner(string level)
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnSummoner"));
			Assert.True(game.RunTo("SummonerList", 900));
			Engine.Run(30);
			Assert.Equal(new[] { "7", "12" }, Shown("levelNum"));   // every summoner, by level, lowest first (the saved default)
			Art.Tap(Art.With<Peltevex.Game.SummonerList.ItemSummonerView>(level));
			Assert.True(game.RunTo("Summoner", 900));
			Engine.Run(30);
			return game;
		}

		// The summoner list's guide (in-game tutorial 220) whose check the server refuses: its message closes and the list opens without the guide.
		[Fact]
		public void SummonerListOpensWhenItsGuideCheckIsRefused()
		{
			if (Booted.Fresh(this)) return;
			Booted.Replies = s => s.Reply("Login", BuildupTests.Json("Login").Replace("\"res_code\": 0,", "\"res_code\": 0, \"igt_list\": [220],"));
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("IngameTutorialCheck", "{\"res_code\": 1201, \"msg\": \"server error\"}");
				Assert.True(Host.BootScene.Press("main_menu/btnSummoner"));
				Assert.True(Engine.RunUntil(() => Booted.Texts().Contains("server error"), 600));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("SummonerList", 900));
			}
		}

		// A summoner's detail from the summoner list: skills (learning one), awakening, profile.
		[Fact]
		public void SummonerDetailLearnsASkillAndShowsAwakeningAndProfile()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSummoner("12"))   // summoner 1
			{
				Assert.Equal(new[] { "Vitality", "Might", "Scholar" }, Shown("txtSkillName"));
				Assert.True(Host.BootScene.Press("item_sp/btnLearn"));   // Scholar, for 3 of the 3 points
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Engine.Run(60);
				Assert.Equal(new[] { "301", "203" }, new[] { "uniq", "skill_id" }.Select(game.Server.Last("SummonerSkillLearn").Get));
				Assert.Equal("0", Shown("txtSpNum").Single());
				Assert.Equal(3, Booted.Texts().Count(t => t == "summoner_info_learnd"));

				Tab(1);
				Assert.Equal("301", game.Server.Last("SummonerAwakenInfo").Get("uniq"));
				Assert.Equal("Party HP +5%", Shown("txtAwakenDesc").Single());
				Assert.Contains("Clear The Gatekeeper.", Booted.Texts());
				Tab(2);
				Assert.Equal("1", game.Server.Last("SummonerDetailInfo").Get("id"));
				Assert.Equal("Joined the agency this spring.", Shown("txtDesc").Single());
			}
		}

		// Closes a pop-up as a tap on its backdrop does; the closing clip's end event is missing art.
		static void CloseBack<T>(Booted game, string scene) where T : Component
		{
			var view = UnityEngine.Object.FindObjectOfType<T>();
			var wall = view.GetComponentInChildren<Peltevex.Common.UI.Wall>(true).GetComponentInChildren<UnityEngine.UI.Button>(true);
			UnityEngine.EventSystems.ExecuteEvents.Execute(wall.gameObject, null, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
			Engine.Run(5);
			Booted.ClipEnds(view);
			Assert.True(game.RunTo(scene, 300));
			Engine.Run(30);
		}

		// A skill of the detail opens its pop-up: what each level adds, and the cost at the devil's level.
		[Fact]
		public void SkillDetailShowsWhatEachLevelAddsAndClosesBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDevil("30"))
			{
				Tab(1);
				Art.Tap(Art.With<Peltevex.Game.Devil.SkillItemView>("Strike"));
				Engine.Run(30);
				Assert.Equal("DevilSkillSimple", Booted.Current);
				var texts = Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilSkillSimple.View>());
				Assert.Equal(new[] { "Phys", "Strike", "Light Phys damage to one foe.", "2", "3" }, texts.Take(5));
				Assert.Equal(new[] { "Damage +10%", "MP cost -1" }, texts.Where(t => t.Contains("+") || t.Contains("-")).Skip(1));
				CloseBack<Peltevex.Scenes.DevilSkillSimple.View>(game, "Devil");
			}
		}

		// The awakening item of the skill tab and the gear of the gear tab open their pop-ups, which close back.
		[Fact]
		public void ItemAndGearDetailsOpenFromTheDetailAndCloseBack()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToDevil("30"))
			{
				Tab(1);
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Prize.View>().First(v => v.gameObject.activeInHierarchy));
				Engine.Run(30);
				Assert.Equal(new[] { "Chaos relic", "Awakens a devil's chaos archetype." }, Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.ItemSimple.View>()));
				CloseBack<Peltevex.Scenes.ItemSimple.View>(game, "Devil");

				Tab(2);
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.MagatamaItemView>().First(v => v.gameObject.activeInHierarchy && !v.IsEmpty));
				Engine.Run(30);
				Assert.Equal("MagatamaSimple", Booted.Current);
				Assert.Equal(new[] { "Warrior Crest", "+30", "HP", "+5", "Attack" }, Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaSimple.View>()).Where(t => t != "" && t != "3").Take(5));
				CloseBack<Peltevex.Scenes.MagatamaSimple.View>(game, "Devil");
			}
		}

		// Summoner 3 has 1 point for a 3-point skill: the learning is refused in the Dialog scene, unsent;
		// a learnt skill opens its pop-up.
		[Fact]
		public void TooFewPointsOpenTheDialogSceneAndALearntSkillItsPopUp()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToSummoner("7"))
			{
				Assert.True(Host.BootScene.Press("item_sp/btnLearn"));   // Scholar
				Engine.Run(10);
				Assert.True(Host.BootScene.Press("btn_m_yellow/btn"));
				Engine.Run(30);
				Assert.Equal("Dialog", Booted.Current);
				Assert.Contains("summoner_info_learn_point_not_enough", Booted.Texts());
				Assert.Null(game.Server.Last("SummonerSkillLearn"));
				Assert.True(Host.BootScene.Press("btn_m_blue/btn"));
				Assert.True(game.RunTo("Summoner", 300));
				Engine.Run(30);

				Art.Tap(Art.With<Peltevex.Scenes.Summoner.ItemSpView>("Fortune"));
				Engine.Run(30);
				Assert.Contains("Fortune", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SummonerSkillSimple.View>()));
				CloseBack<Peltevex.Scenes.SummonerSkillSimple.View>(game, "Summoner");
			}
		}

		// A review shown open carries the reviewer's devil: it opens in the devil pop-up (DevilReviewInfo).
		[Fact]
		public void AReviewersDevilOpensInTheDevilPopUp()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToReview())
			{
				Art.Slots<Peltevex.Game.Devil.MagatamaView>("Prefabs/Devil/devil_magatama", "items", 5);   // head, arms, body, legs
				OnRow("Best guard dog there is.", "btnDevil");
				Engine.Run(30);
				Assert.Equal("9001", game.Server.Last("DevilReviewInfo").Get("msg_id"));
				var texts = Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilSimple.View>());
				Assert.Equal(new[] { "Cerberus", "Beast", "45", "", "780" }, texts.Take(5));
				Assert.Contains("Fire Ward", texts);

				Art.Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilSimple.View>(), "btnInfo");   // the power and gear side
				Engine.Run(5);
				var gear = UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.MagatamaItemView>().Where(v => v.gameObject.activeInHierarchy).ToArray();
				Assert.Equal(new[] { true, true, true, false, true }, gear.Select(v => v.IsEmpty));   // its body gear
				Art.Tap(gear[3]);
				Engine.Run(30);
				Assert.Contains("Warrior Mail", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaSimple.View>()));
				CloseBack<Peltevex.Scenes.MagatamaSimple.View>(game, "DevilSimple");
				CloseBack<Peltevex.Scenes.DevilSimple.View>(game, "DevilReview");
			}
		}

		// A gear whose gem the master data lacks shows a blank pop-up, which the back key still closes.
		[Fact]
		public void AGearMissingFromTheMasterDataClosesOnTheBackKey()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToReview())
			{
				game.Server.Reply("DevilReviewInfo", MapTests.Json("DevilReviewInfo").Replace("\"id\": 3002", "\"id\": 3999"));
				Art.Slots<Peltevex.Game.Devil.MagatamaView>("Prefabs/Devil/devil_magatama", "items", 5);
				OnRow("Best guard dog there is.", "btnDevil");
				Engine.Run(30);
				Art.Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilSimple.View>(), "btnInfo");
				Engine.Run(5);
				Art.Tap(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.MagatamaItemView>().Where(v => v.gameObject.activeInHierarchy).ToArray()[3]);
				Engine.Run(30);
				Assert.Equal("MagatamaSimple", Booted.Current);
				Input.PressKey(KeyCode.Escape);
				Engine.Run(5);
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.MagatamaSimple.View>());
				Assert.True(game.RunTo("DevilSimple", 300));
			}
		}

		// The review's skill and gear rankings: no screen of the code opens them, so they are added
		// over the review as a caller would, with the lists the review screen keeps from its reply.
		[Fact]
		public void TheRankingsListSkillsAndGearByRank()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToReview())
			{
				var model = (Peltevex.Scenes.DevilReview.Model)Art.Field(TALVORA.Scene.Manager.CurrentScene, "model_");
				Peltevex.Sys.Scene.Manager.Add("DevilReview.Skill", new Peltevex.Scenes.DevilReview.Skill.Argument(model.skills));
				Engine.Run(30);
				var skills = Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilReview.Skill.View>()).Where(t => t.EndsWith("%") || t == "Strike" || t == "Flame" || t == "Fire Ward");
				Assert.Equal(new[] { "55%", "Strike", "30%", "Flame", "15%", "Fire Ward" }, skills);
				Art.Press(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilReview.Skill.View>(), "btn");
				Assert.True(game.RunTo("DevilReview", 300));

				Peltevex.Sys.Scene.Manager.Add("DevilReview.Magatama", new Peltevex.Scenes.DevilReview.Magatama.Argument(model.mgtms));
				Engine.Run(30);
				Assert.Equal(new[] { "Warrior", "game_plus_num", "2", "Attack", "1", "70%" }, Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilReview.Magatama.View>()).Take(6));
			}
		}

		// Another player's pop-up (from the friend list) loads their devil (UserDevilDetail) and their summoner (FriendParty) by user.
		[Fact]
		public void AnotherPlayersDevilAndSummonerPopUpsLoadThemByUser()
		{
			if (Booted.Fresh(this)) return;
			using (var game = FriendTests.ToFriend())
			{
				Social.Tap("ev_long_press");   // the first friend, Akane
				Social.To(game, "PlayerSimple");
				var player = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.PlayerSimple.View>();
				Art.Tap(player.GetComponentInChildren<Peltevex.Game.Devil.IconSBtnView>());   // Akane's support devil
				Social.To(game, "DevilSimple");
				Assert.Equal(new[] { "100002", "7001" }, new[] { "user_id", "card_id" }.Select(game.Server.Last("UserDevilDetail").Get));
				Assert.Equal(new[] { "Cerberus", "Beast", "10", "", "240" }, Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.DevilSimple.View>()).Take(5));
				CloseBack<Peltevex.Scenes.DevilSimple.View>(game, "PlayerSimple");

				Art.Tap(player.GetComponentInChildren<Peltevex.Game.PlayerInfo.PlayerStatusView>(), true);
				Social.To(game, "SummonerSimple");
				Assert.Equal("100002", game.Server.Last("FriendParty").Get("user_id"));
				Assert.Equal(new[] { "Summoner", "Akane", "12" }, Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SummonerSimple.View>()));   // the summoner the reply carries
				CloseBack<Peltevex.Scenes.SummonerSimple.View>(game, "PlayerSimple");
			}
		}
	}
}
