using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.Social;

namespace Tests
{
	// What the social screens' tests share: taps on the view on top, typing, the common dialog's buttons.
	public static class Social
	{
		// Taps the newest active button of that name or parent/name: the one on the view on top.
		public static void Press(string name, int frames = 40)
		{
			ExecuteEvents.Execute(Button(name).gameObject, null, ExecuteEvents.pointerClickHandler);
			Engine.Run(frames);
		}

		public static UnityEngine.UI.Button Button(string name)
		{
			var button = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.gameObject.activeInHierarchy && (b.name == name
				|| b.transform.parent != null && b.transform.parent.name + "/" + b.name == name)).OrderBy(b => b.GetInstanceID()).LastOrDefault();
			Assert.True(button != null, "no button " + name);
			return button;
		}

		// Taps an object that is not a button (a long-press area, an icon) by its name.
		public static void Tap(string name, int frames = 40)
		{
			var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
				.Where(c => c.name == name && c.gameObject.activeInHierarchy && c is IPointerClickHandler).OrderBy(c => c.GetInstanceID()).LastOrDefault();
			Assert.True(target != null, "nothing to tap " + name);
			ExecuteEvents.Execute(target.gameObject, null, ExecuteEvents.pointerClickHandler);
			Engine.Run(frames);
		}

		// Presses the newest common dialog's button: 0 the first (Close / Cancel), 1 the second (OK).
		public static string[] Dialog(int button)
		{
			var dialog = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>().OrderBy(v => v.GetInstanceID()).Last();
			var texts = Booted.Texts(dialog);
			Press(dialog.Buttons[button].name + "/btn");
			return texts;
		}

		// Types into a field and leaves it, as the keyboard's done key does.
		public static void Type(string field, string text, int frames = 5)
		{
			Assert.True(Host.BootScene.Type(field, text), "no field " + field);
			Engine.Run(frames);
		}

		public static bool Shows(string text)
		{
			return Booted.Texts().Contains(text);
		}

		// Picks a tab of the Common.UI.Tab on screen; the tab prefab's toggle group (missing art) turns the others off.
		public static void Tab(int i)
		{
			var toggles = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Tab>().OrderBy(t => t.GetInstanceID()).Last().GetComponentsInChildren<UnityEngine.UI.Toggle>();
			foreach (var t in toggles.Where(t => t != toggles[i])) t.isOn = false;
			toggles[i].isOn = true;
			Engine.Run(5);
		}

		public static void To(Booted game, string scene)
		{
			Assert.True(game.RunTo(scene, 900), "not at " + scene + " but " + Booted.Current);
			Engine.Run(30);
		}
	}

	// Another player's pop-up (PlayerSimple), from the friend screen (on PlayerSimple.json: Akane, a friend, whose club
	// Red Fox takes members without approval), from a quest's helper list and from a status on the story map.
	public class PlayerSimpleTests
	{
		static void OpenFirstPlayer(Booted game)
		{
			Tap("ev_long_press");   // the first row's player status
			To(game, "PlayerSimple");
		}

		[Fact]
		public void FriendsPopUpShowsThemAndRefusesAClubWhileThePlayerHasOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = FriendTests.ToFriend())
			{
				OpenFirstPlayer(game);
				Assert.Equal("100002", game.Server.Last("PlayerSimple").Get("user_id"));
				Assert.True(Shows("Akane") && Shows("Hello") && Shows("profile_law"));
				Assert.False(Button("btn_request_friend").interactable);   // already friends
				Press("btnGuild");
				Assert.Contains("Red Fox", Dialog(1));   // join
				Assert.Contains("guild_join_error_msg_joined", Dialog(0));   // Home.json: the player leads Night Owls
				Assert.Null(game.Server.Last("GuildJoin"));
				Dialog(0);
				Press("wall/wall");
				To(game, "Friend");
			}
		}

		// The summoner pop-up opened by the player's status loads their summoner by user; with none in the reply it still closes by the back key.
		[Fact]
		public void SummonerPopUpWithNoSummonerInTheReplyClosesByTheBackKey()
		{
			if (Booted.Fresh(this)) return;
			using (var game = FriendTests.ToFriend())
			{
				OpenFirstPlayer(game);
				game.Server.Reply("FriendParty", "{\"res_code\":0,\"devils\":[]}");
				Art.Tap(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.PlayerSimple.View>().GetComponentInChildren<Peltevex.Game.PlayerInfo.PlayerStatusView>(), true);   // her status: her summoner by user
				To(game, "SummonerSimple");
				Input.PressKey(KeyCode.Escape);
				Engine.Run(5);
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.SummonerSimple.View>());   // the out clip's end
				To(game, "PlayerSimple");
			}
		}

		[Fact]
		public void SearchedPlayersPopUpSendsAFriendRequestByTheSearchRoute()
		{
			if (Booted.Fresh(this)) return;
			using (var game = FriendTests.ToFriend())
			{
				Tab(3);
				Type("inpSearch", "100005");
				Press("friend_ui/btnSearch");
				game.Server.Reply("PlayerSimple", "{\"res_code\":0,\"user_data\":{\"user_id\":100005,\"fid\":\"100005\",\"name\":\"Dana\",\"lv\":15,\"msg\":\"Looking for friends\",\"rank\":\"D\",\"summoner_id\":1}}");
				OpenFirstPlayer(game);
				var request = Button("btn_request_friend");
				Assert.True(request.interactable);
				Assert.False(Button("btnGuild").interactable);   // in no club
				Press("btn_request_friend");
				var offer = game.Server.Last("FriendOffer");
				Assert.Equal("100005", offer.Get("user_id"));
				Assert.Equal(Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_SEARCH.ToString(), offer.Get("route"));
				Assert.False(request.interactable);
			}
		}

		[Fact]
		public void APlayerOutsideAnyClubJoinsAFriendsOpenClubFromThePopUp()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("Guild", "{\"res_code\":0,\"state\":0}");   // the club screen finds the player in none
				Assert.True(Host.BootScene.Press("main_menu/btnGuild"));
				To(game, "Guild");
				Assert.False(Peltevex.Common.Static.IsGuild);
				// Home takes the player's club from its own reply again (PlayerInfo.Model.Setup): now in none.
				game.Server.Reply("Home", MapTests.Json("Home").Replace("\"guild_id\": 501,", "\"guild_id\": 0,"));
				Assert.True(Host.BootScene.Press("main_menu/btnHome"));
				To(game, "Home");
				foreach (var b in ((GameObject)Resources.Load("Prefabs/Friend/item_btns")).GetComponent<Peltevex.Scenes.Friend.BtnView>().GetComponentsInChildren<UnityEngine.UI.Button>(true))
					b.gameObject.SetActive(false);
				Assert.True(Host.BootScene.Press("home_ui/btn#3"));   // Home's friend button
				To(game, "Friend");
				OpenFirstPlayer(game);
				Press("btnGuild");
				Dialog(1);
				Assert.Equal("601", game.Server.Last("GuildJoin").Get("id"));
				Assert.Contains("guild_join_finished_free_msg", Dialog(0));
			}
		}

		// Akane's status on the story map, which the player may like (react to) once.
		const string Status = "{\"user_id\":100002,\"name\":\"Akane\",\"is_friend\":true,\"msg\":\"Cleared Old Town!\",\"stu\":\"Off to the tower\",\"uniq\":9001,\"rctn\":\"Nice!\",\"is_rctn\":true}";

		// The story map (MapTests) with Akane's status and the likes the player has left today; her figure's tap opens her pop-up.
		static Booted StatusOnTheMap(int likes, bool likable)
		{
			var status = Status.Replace("\"is_rctn\":true", "\"is_rctn\":" + (likable ? "true" : "false"));
			var map = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "Map.json"))
				.Replace("\"like_cnt\": 0,", "\"like_cnt\": " + likes + ",").Replace("\"acts\": []", "\"acts\": [" + status + "]");
			Booted.Replies = server => server.Reply("Map", map);
			var game = MapTests.ToMap();
			// The map places its players' figures by its art (missing here); its own handler takes the tap on Akane's.
			UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Map.View>().onTriManClick(0, new Peltevex.Http.Map.SCActivity(new TALVORA.Common.Json.Reader(status)));
			To(game, "PlayerSimple");
			return game;
		}

		[Fact]
		public void LikingAStatusOnTheMapSendsTheSocialReward()
		{
			if (Booted.Fresh(this)) return;
			using (var game = StatusOnTheMap(3, true))
			{
				Assert.Equal("100002", game.Server.Last("PlayerSimple").Get("user_id"));
				Assert.True(Shows("Off to the tower") && Shows("Nice!"));
				Press("btnReaction");
				var like = game.Server.Last("ActivitySocialRewardSend");
				Assert.Equal(new[] { "100002", "9001" }, new[] { "tgt", "uniq" }.Select(like.Get));
				To(game, "Map");   // where the reward flies from her figure (art that is missing here)
				Assert.True(Engine.RunUntil(() => Peltevex.Game.PlayerInfo.Model.Fame == 125, 30));   // the reply's total, the reward included
			}
		}

		// The reward that flies from a liked figure (Game/Social/RewardItem, made by the map for its figure, which is art here):
		// once its entry clip ends, a gold item's amount counts up on the Macca, not on fame.
		[Fact]
		public void ALikesGoldRewardCountsUpOnTheMacca()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				int macca = Peltevex.Game.PlayerInfo.Model.Macca, fame = Peltevex.Game.PlayerInfo.Model.Fame;
				var gold = new Peltevex.Http.Prize.SCPrize { type = 2, id = 100, num = 50 };
				var reward = Peltevex.Game.Social.RewardItem.Create(gold, new GameObject("fame").transform, null, new GameObject("figure").transform, "map");
				Booted.ClipEnds(reward);
				Engine.Run(5);
				Assert.Equal(macca + 50, Peltevex.Game.PlayerInfo.Model.Macca);
				Assert.Equal(fame, Peltevex.Game.PlayerInfo.Model.Fame);
			}
		}

		[Fact]
		public void AStatusAlreadyLikedIsNotLikedAgain()
		{
			if (Booted.Fresh(this)) return;
			using (var game = StatusOnTheMap(3, false))
			{
				Press("btnReaction", 0);
				Assert.True(Engine.RunUntil(() => Shows("map_reaction_already_faild"), 10));   // the passing message
				Assert.Null(game.Server.Last("ActivitySocialRewardSend"));
			}
		}

		[Fact]
		public void WithNoLikesLeftNothingIsSent()
		{
			if (Booted.Fresh(this)) return;
			using (var game = StatusOnTheMap(0, true))
			{
				Press("btnReaction", 0);
				Assert.True(Engine.RunUntil(() => Shows("map_reaction_times_faild"), 10));
				Assert.Null(game.Server.Last("ActivitySocialRewardSend"));
			}
		}

		[Fact]
		public void AHelpersPopUpSendsAFriendRequestByTheRecommendRoute()
		{
			if (Booted.Fresh(this)) return;
			using (var game = MapTests.ToQuestList())
			{
				MapTests.Press(MapTests.Row(102), "btnQuest");
				To(game, "Helper");
				Tap("ev_long_press");   // the newest row's player: Ren (Helper.json), not yet a friend
				To(game, "PlayerSimple");
				Assert.Null(game.Server.Last("PlayerSimple"));   // the helper list hands over what it has
				Assert.True(Shows("Ren"));
				Press("btn_request_friend");
				var offer = game.Server.Last("FriendOffer");
				Assert.Equal("200003", offer.Get("user_id"));
				Assert.Equal(Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_RECOMMEND.ToString(), offer.Get("route"));
			}
		}
	}
}
