using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Social;

namespace Tests
{
	// The friend screen, reached by Home's friend button, on Host/replies' Friend*.json: Akane is a friend,
	// Boris asks to be one, the player has asked Chen, and a search finds Dana.
	public class FriendTests
	{
		public static Booted ToFriend()
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			// The list buttons' prefab holds its five buttons hidden; each row shows only the one its tab needs (missing art).
			foreach (var b in ((GameObject)Resources.Load("Prefabs/Friend/item_btns")).GetComponent<Peltevex.Scenes.Friend.BtnView>().GetComponentsInChildren<UnityEngine.UI.Button>(true))
				b.gameObject.SetActive(false);
			Assert.True(Host.BootScene.Press("home_ui/btn#3"));   // Home's third corner button (after present and items): the friend list
			To(game, "Friend");
			return game;
		}

		[Fact]
		public void FriendListShowsFriendsAndAcceptsARequest()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFriend())
			{
				Assert.NotNull(game.Server.Last("Friend"));
				Assert.True(Shows("Akane") && Shows("100001"));   // a friend, and the player's own friend ID
				Assert.False(Shows("Boris"));
				Tab(1);
				Assert.True(Shows("Boris") && Shows("friend_accept"));
				Press("item_btns/btn_approval");
				Assert.Equal("100003", game.Server.Last("FriendAccept").Get("user_id"));
				Assert.Contains("friend_commit_accept", Dialog(0));
				Assert.False(Shows("Boris"));   // no longer asking
				Tab(0);
				Assert.True(Shows("Boris") && Shows("Akane"));
				Press("button_back/btn");
				To(game, "Home");
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<Peltevex.Game.Menu.BG>());   // the friend screen's background went with it
			}
		}

		[Fact]
		public void RefusingARequestAsksFirstAndDropsIt()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFriend())
			{
				Tab(1);
				Press("item_btns/btn_rejection");
				Assert.Contains("friend_commit_check_refuse", Dialog(0));   // cancelled: nothing sent
				Assert.Null(game.Server.Last("FriendRefuse"));
				Press("item_btns/btn_rejection");
				Dialog(1);
				Assert.Equal("100003", game.Server.Last("FriendRefuse").Get("user_id"));
				Assert.Contains("friend_commit_refuse", Dialog(0));
				Assert.False(Shows("Boris"));
			}
		}

		[Fact]
		public void SearchFindsAPlayerByIdAndSendsThemARequest()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFriend())
			{
				Tab(3);
				Type("inpSearch", "100001");
				Press("friend_ui/btnSearch");   // the player's own ID: told so, not searched
				Assert.Contains("friend_mine_id", Dialog(0));
				Assert.Null(game.Server.Last("FriendSearch"));
				Type("inpSearch", "100005");
				Press("friend_ui/btnSearch");
				Assert.Equal("100005", game.Server.Last("FriendSearch").Get("fcode"));
				Assert.True(Shows("Dana") && Shows("friend_offer"));
				Press("item_btns/btn_request");
				var offer = game.Server.Last("FriendOffer");
				Assert.Equal("100005", offer.Get("user_id"));
				Assert.Equal(Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_SEARCH.ToString(), offer.Get("route"));
				Assert.Contains("friend_commit_offer", Dialog(0));
				Assert.True(Shows("friend_delete_offer"));   // the row now offers to take the request back
				Tab(2);
				Assert.True(Shows("Dana") && Shows("Chen"));   // asked: both wait for an answer
			}
		}

		[Fact]
		public void TakingBackARequestAndDeletingAFriendEachAskFirst()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFriend())
			{
				Tab(2);
				Press("item_btns/btn_cancel");
				Assert.Contains("friend_commit_check_delete_offer", Dialog(1));
				Assert.Equal("100004", game.Server.Last("FriendOfferDelete").Get("user_id"));
				Dialog(0);
				Assert.False(Shows("Chen"));
				Tab(0);
				Press("item_btns/btn_cancel");
				Assert.Contains("friend_commit_check_delete", Dialog(1));
				Assert.Equal("100002", game.Server.Last("FriendDelete").Get("user_id"));
				Assert.Contains("friend_commit_delete", Dialog(0));
				Assert.False(Shows("Akane"));
			}
		}

		[Fact]
		public void FormationShowsTheFriendsPartyAndBackReturns()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToFriend())
			{
				Press("item_btns/btn_formation");
				To(game, "Friend.Party");
				Assert.Equal("100002", game.Server.Last("FriendParty").Get("user_id"));
				Assert.True(Shows("Cerberus") && Shows("10") && Shows("Angel") && Shows("9"));   // both devils and their levels
				Assert.True(Shows("Summoner") && Shows("12"));   // the summoner and theirs
				Press("button_back/btn");
				To(game, "Friend");
			}
		}

		[Fact]
		public void AFailedListReturnsToTitle()
		{
			if (Booted.Fresh(this)) return;
			using (var game = LoginTests.ToHome())
			{
				game.CloseNotice();
				game.Server.Reply("Friend", "{\"res_code\": 20001, \"msg\": \"friends unavailable\"}");
				Assert.True(Host.BootScene.Press("home_ui/btn#3"));   // Home's friend button
				Assert.True(Engine.RunUntil(() => Shows("friends unavailable"), 600));
				Dialog(0);
				To(game, "Title");
			}
		}
	}
}
