using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	// The missing art that the tests supply, as the prefabs would hold it, and taps on the views that take presses.
	public static class Art
	{
		// A prefab's array of slots (transforms, images, views).
		public static void Slots<T>(string prefab, string field, int n) where T : Component
		{
			Slots<T>(Prefab(prefab), field, n);
		}

		public static void Slots<T>(GameObject go, string field, int n) where T : Component
		{
			var f = typeof(T).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			var type = f.FieldType.GetElementType();
			var slots = Array.CreateInstance(type, n);
			for (int i = 0; i < n; i++) slots.SetValue(Part(type, field + i, go), i);
			f.SetValue(go.GetComponent<T>(), slots);
		}

		// A new part under the prefab: a transform, a view with its own parts (as its prefab would hold them), or an entry whose parts are filled in turn.
		static object Part(Type type, string name, GameObject parent)
		{
			if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
			{
				var part = UnityEngine.Object.Instantiate(Prefab(name).GetComponent(type), parent.transform);
				part.gameObject.SetActive(true);
				return part;
			}
			var slot = new GameObject(name);
			slot.transform.SetParent(parent.transform);
			if (type == typeof(Transform)) return slot.transform;
			var entry = Activator.CreateInstance(type, true);
			foreach (var f in type.GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType))) f.SetValue(entry, Part(f.FieldType, f.Name, slot));
			return entry;
		}

		public static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

		public static object Field(object o, string name)
		{
			for (var t = o.GetType(); ; t = t.BaseType)
			{
				var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
				if (f != null) return f.GetValue(o);
			}
		}

		// Taps (or holds) a view that takes presses through a LongPressEvent: icons, tiles.
		public static void Tap(Component view, bool hold = false)
		{
			var evt = view.GetComponentInChildren<Peltevex.Common.UI.LongPressEvent>(true);
			if (hold) evt.onLongPress.Invoke(); else ExecuteEvents.Execute(evt.gameObject, null, ExecuteEvents.pointerClickHandler);
		}

		// Presses the button of that name under the view.
		public static void Press(Component view, string button)
		{
			var btn = view.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == button);
			ExecuteEvents.Execute(btn.gameObject, null, ExecuteEvents.pointerClickHandler);
		}

		// The shown view of that type whose texts include the given one.
		public static T With<T>(string text) where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().First(v => v.gameObject.activeInHierarchy && Booted.Texts(v).Contains(text));
		}
	}

	// Party editing from Home's footer (Party.json: summoner 1 leads with 501, 503, 505, 506; own support devil 506).
	public class PartyTests
	{
		static Booted ToParty()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			Assert.True(Host.BootScene.Press("main_menu/btnParty"));
			Assert.True(game.RunTo("Party", 900));
			Engine.Run(30);
			return game;
		}

		[Fact]
		public void PartyShowsEachSummonersPartyAndSetsTheLeader()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				Assert.Equal("70", game.Server.Last("Party").Get("menu_id"));
				Assert.Equal(new[] { "12", "7" }, UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name == "levelNum").Select(t => t.text).OrderBy(t => t));
				Assert.True(Host.BootScene.Press("party_item/unleader"));   // only summoner 3's row offers it
				Engine.Run(30);
				Assert.Equal("3", game.Server.Last("PartyLeaderSet").Get("summoner"));
				Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Peltevex.Scenes.Party.ItemView>().Single(v => v.Party.isLeader).Party.summoner.id);
			}
		}

		// The name shown on each devil tile of the edited party ("" for an empty slot).
		static string[] Slots()
		{
			return UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Edit.DevilView>().Where(v => v.gameObject.activeInHierarchy)
				.Select(v => v.GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "txtName").Select(t => t.text).FirstOrDefault() ?? "").ToArray();
		}

		static void Pick(Booted game, string slot, string level)
		{
			Art.Tap(Art.With<Peltevex.Game.Edit.DevilView>(slot));
			Assert.True(game.RunTo("DevilSelect", 900));
			Engine.Run(30);
			Art.Tap(Art.With<Peltevex.Game.Devil.IconSBtnView>(level));
			Assert.True(game.RunTo("Edit", 900));
			Engine.Run(30);
		}

		static Booted ToEdit()
		{
			var game = ToParty();
			Assert.True(Host.BootScene.Press("party_item/btn"));   // summoner 1's row
			Assert.True(game.RunTo("Edit", 900));
			Engine.Run(30);
			return game;
		}

		[Fact]
		public void EditSendsTheNewSlotAndPartyShowsIt()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEdit())
			{
				Assert.Equal(new[] { "Pixie", "Angel", "Cerberus", "Valkyrie" }, Slots());
				Pick(game, "Angel", "8");   // Kodama (lv 8), from outside the party
				var sent = game.Server.Last("PartySet");
				Assert.Equal(new[] { "1", "1", "1", "502", "1" }, new[] { "summoner", "party", "pos", "devil", "is_set" }.Select(sent.Get));
				Assert.Equal(new[] { "Pixie", "Kodama", "Cerberus", "Valkyrie" }, Slots());

				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Party", 900));
				Engine.Run(30);
				Assert.Equal(new[] { "12", "8", "30", "40" }, Booted.Texts(Art.With<Peltevex.Scenes.Party.ItemView>("12")).Where(t => t != "" && t != "Summoner").Take(4));
			}
		}

		// The devil already in the slot is taken out; one from another slot of the party trades places.
		[Fact]
		public void PickingTheSameDevilRemovesItAndOneFromAnotherSlotSwaps()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEdit())
			{
				Pick(game, "Angel", "20");   // Angel itself
				Assert.Equal("0", game.Server.Last("PartySet").Get("is_set"));
				Assert.Equal(new[] { "Pixie", "", "Cerberus", "Valkyrie" }, Slots());

				Pick(game, "Pixie", "30");   // Cerberus, in the third slot
				Assert.Equal(new[] { "0", "505", "1" }, new[] { "pos", "devil", "is_set" }.Select(game.Server.Last("PartySet").Get));
				Assert.Equal(new[] { "Cerberus", "", "Pixie", "Valkyrie" }, Slots());
			}
		}

		// The own support devil: Party's helper icon opens HelperSelect, whose pick is sent and shown back on Party.
		[Fact]
		public void HelperSelectSetsTheOwnSupportDevil()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToParty())
			{
				Art.Tap(Art.With<Peltevex.Game.Devil.IconSBtnView>("40"));   // the helper, Valkyrie
				Assert.True(game.RunTo("HelperSelect", 900));
				Engine.Run(30);
				Art.Tap(Art.With<Peltevex.Game.Devil.IconSBtnView>("30"));   // Cerberus
				Assert.True(game.RunTo("Party", 900));
				Engine.Run(30);
				Assert.Equal("505", game.Server.Last("HelperSet").Get("uniq"));
				Assert.Contains("30", Booted.Texts(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Devil.IconSBtnView>().Single(v => v.gameObject.activeInHierarchy)));
			}
		}

		// Holding a party devil opens its detail; back returns to the party edited.
		[Fact]
		public void HoldingAPartyDevilOpensItsDetail()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToEdit())
			{
				Art.Tap(Art.With<Peltevex.Game.Edit.DevilView>("Valkyrie"), true);
				Assert.True(game.RunTo("Devil", 900));
				Engine.Run(30);
				Assert.Contains("Valkyrie", Booted.Texts(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Devil.View>()));
				Assert.True(Host.BootScene.Press("button_back/btn"));
				Assert.True(game.RunTo("Edit", 900));
				Engine.Run(30);
				Assert.Equal(new[] { "Pixie", "Angel", "Cerberus", "Valkyrie" }, Slots());
			}
		}
	}
}
