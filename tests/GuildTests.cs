/*
 * Walks the club screens as the leader and, with replaced Guild replies, as a plain member and as
 * a player outside any club, checking the requests each action sends and what the screens show
 * after it. Every test starts with ToGuild or ToMenu, which log in, optionally replace the Guild
 * reply and open the club screen; the Social helpers (Press, Type, Tap, Shows, Dialog, To) then
 * drive and read the UI. game.Server keeps the last request of each kind, so the asserts on Last
 * read what a screen sent, while Reply and Unreply change what later Guild requests get back.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Social;

namespace Tests
{
	// The club (guild) screens from Home's footer, on Host/replies' Guild*.json: the player leads Night Owls
	// (Akane is a member; Dana, Emil and Gus apply); outside a club, the search finds Red Fox (open) and Silver Elk
	// (approval needed).
	public class GuildTests
	{
		// The player is a plain member of Night Owls, which Akane leads.
		const string AsMember = "{\"res_code\":0,\"state\":1,\"info\":{\"id\":501,\"name\":\"Night Owls\",\"comment\":\"Casual club\",\"style\":1,\"entry\":1,\"member_max\":20},"
			+ "\"symbol\":{\"id\":3,\"list\":[3]},\"avator\":{\"id\":1,\"list\":[1]},\"member\":{\"data\":[{\"no\":1,\"user_id\":100002,\"name\":\"Akane\",\"position\":2,\"avator_id\":2},"
			+ "{\"no\":2,\"user_id\":100001,\"name\":\"Player\",\"position\":1,\"avator_id\":1}]}}";

		// The player is in no club and has applied to Blue Moon and Green Oak.
		const string Outside = "{\"res_code\":0,\"state\":0,\"join\":{\"data\":[{\"id\":602,\"name\":\"Blue Moon\",\"comment\":\"Approval needed\",\"style\":2,\"entry\":1,\"member_max\":20,\"member_num\":12,"
			+ "\"leader_name\":\"Finn\"},{\"id\":603,\"name\":\"Green Oak\",\"comment\":\"\",\"style\":0,\"entry\":1,\"member_max\":20,\"member_num\":3,\"leader_name\":\"Gil\"}]}}";

		/// <summary>
		/// Logs in and opens the club screen from the footer; a reply passed in is set before the
		/// button is pressed, so the screen's opening Guild request already receives it.
		/// </summary>
		static Booted ToGuild(string reply = null)
		{
			var game = LoginTests.ToHome();
			game.CloseNotice();
			if (reply != null) game.Server.Reply("Guild", reply);
			Assert.True(Host.BootScene.Press("main_menu/btnGuild"));
			To(game, "Guild");
			return game;
		}

		/// <summary>
		/// Opens the club screen as ToGuild does, then its menu, where both the leader's and the
		/// member's actions sit.
		/// </summary>
		static Booted ToMenu(string reply = null)
		{
			var game = ToGuild(reply);
			Press("guild_ui/btnMenu");
			To(game, "Guild.Menu");
			return game;
		}

		[Fact]
		public void ClubHomeShowsTheClubTheLeaderPostsAReportAndItsLogAndReportsAreMarkedSeen()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGuild())
			{
				// Entering the club screen requests the club, so a Guild request is already
				// recorded.
				Assert.NotNull(game.Server.Last("Guild"));
				Assert.True(Shows("Night Owls") && Shows("Welcome"));   // the latest report
				Type("inpReport", "");
				Assert.Null(game.Server.Last("GuildReport"));   // nothing written, nothing sent
				// Typing a text sends GuildReport with club id 501 and that text, and the new
				// report shows at once.
				Type("inpReport", "Raid tonight", 40);
				var report = game.Server.Last("GuildReport");
				Assert.Equal("501", report.Get("id"));
				Assert.Equal("Raid tonight", report.Get("msg"));
				Assert.True(Shows("Raid tonight"));

				Press("guild_ui/btnLog");   // the log and report pages tell the server they were seen
				Assert.Equal("501", game.Server.Last("GuildLogWatch").Get("id"));
				Assert.True(Shows("Akane joined"));
				Press("button_back/btn");
				// Back closes the log page, so its entries are no longer shown.
				Assert.False(Shows("Akane joined"));
				Press("guild_ui/btnReport");
				Assert.Equal("501", game.Server.Last("GuildReportWatch").Get("id"));
				Press("button_back/btn");
				// Back from the report page lands on the club screen itself.
				Assert.Equal("Guild", Booted.Current);
			}
		}

		[Fact]
		public void MemberListOpensAMembersPopUp()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGuild())
			{
				Press("guild_ui/btnMember");
				To(game, "Guild.Member");
				// Opening the member list reports it as seen with the club id.
				Assert.Equal("501", game.Server.Last("GuildMemberWatch").Get("id"));
				Assert.True(Shows("guild_member_position_leader") && Shows("Player") && Shows("Akane") && Shows("Hi all"));
				Tap("evt");   // the newest row's avatar: Akane's
				To(game, "PlayerSimple");
				// The profile opens for the tapped member's user id, 100002.
				Assert.Equal("100002", game.Server.Last("PlayerSimple").Get("user_id"));
			}
		}

		[Fact]
		public void LeaderPicksTheClubSymbolAndTheirOwnAvatarFromDevils()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Press("guild_menu_ui/btnLeaderSymbol");
				To(game, "Guild.Symbol");
				Assert.True(Shows("Fairy") && Shows("Spirit") && Shows("Divine") && Shows("Night"));   // the four candidates' races
				// Tapping a candidate opens a confirm dialog; once Dialog(1) has been answered,
				// the GuildSymbolSet request is recorded.
				Tap("evt");
				Assert.Contains("guild_symbol_confirm_msg", Dialog(1));
				var symbol = game.Server.Last("GuildSymbolSet");
				Assert.Equal("501", symbol.Get("id"));
				Assert.Contains(symbol.Get("symbol"), new[] { "1", "2", "3", "4" });   // one of the club's candidates
				Assert.Contains("guild_symbol_finished_msg", Dialog(0));
				// Closing the finished dialog returns to the menu.
				To(game, "Guild.Menu");
				Tap("evt");   // the player's avatar
				To(game, "Guild.Avator");
				Tap("evt");
				Assert.Contains("guild_avator_confirm_msg", Dialog(1));
				// The avatar sent is one of the three candidates, 1 to 3.
				Assert.Contains(game.Server.Last("GuildAvatorSet").Get("avator"), new[] { "1", "2", "3" });
				Assert.Contains("guild_avator_finished_msg", Dialog(0));
				To(game, "Guild.Menu");
			}
		}

		[Fact]
		public void ApplicantsAreAcceptedRejectedAndAllRejected()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Press("guild_menu_ui/btnLeaderApplicant");
				To(game, "Guild.Applicant");
				Assert.Equal("501", game.Server.Last("GuildApplicantWatch").Get("id"));
				Assert.True(Shows("Dana") && Shows("Emil") && Shows("Gus"));
				// Which applicant the accept and reject buttons hit is not asserted; the rejected
				// user id only has to differ from the accepted one.
				Press("guild_member_btn_accept/btn");
				Assert.Contains("guild_applicant_accept_confirm_msg", Dialog(1));
				var accepted = game.Server.Last("GuildMemberAccept");
				Assert.Equal("501", accepted.Get("id"));
				Assert.Contains("guild_applicant_accept_finished_msg", Dialog(0));
				Press("guild_member_btn_reject/btn");
				Dialog(1);
				var rejected = game.Server.Last("GuildMemberReject").Get("user_id");
				Assert.NotEqual(accepted.Get("user_id"), rejected);
				Dialog(0);
				// Of the three applicants, exactly one is still listed after one accept and one
				// reject.
				Assert.Equal(1, new[] { "Dana", "Emil", "Gus" }.Count(Shows));   // one left
				Press("guild_member_ui/btnRejectAll");
				Assert.Contains("guild_applicant_cancel_all_confirm_msg", Dialog(1));
				// Rejecting all sends only the club id.
				Assert.Equal("501", game.Server.Last("GuildMemberRejectAll").Get("id"));
				Dialog(0);
				Assert.False(Shows("Dana") || Shows("Emil") || Shows("Gus"));
			}
		}

		[Fact]
		public void LeaderHandsTheClubToAMemberAndReturnsToTheMenuAsAMember()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Press("guild_menu_ui/btnLeaderMember");
				// The leader-set entry sits inside the member submenu, which the press above
				// opens.
				Press("guild_menu_ui/btnLeaderMemberLeaderSet");
				To(game, "Guild.LeaderSet");
				Assert.False(Shows("Player"));   // only the others are offered
				Press("guild_member_btn_leader_set/btn");
				Assert.Contains("guild_leaderset_confirm_msg", Dialog(1));
				var set = game.Server.Last("GuildLeaderSet");
				Assert.Equal("501", set.Get("id"));
				Assert.Equal("100002", set.Get("user_id"));
				game.Server.ClearRequests();
				Assert.Equal("Guild.LeaderSet", Booted.Current);   // left only when the finished dialog closes
				Assert.Contains("guild_leaderset_finished_msg", Dialog(0));
				To(game, "Guild.Menu");   // back once, to the menu, now as a member
				// Now a member, the player gets no dialog from the disband button and stays on the
				// menu, which shows that the role changed.
				Press("guild_menu_ui/btnLeaderDisband", 5);
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>());
				Assert.Equal("Guild.Menu", Booted.Current);
			}
		}

		[Fact]
		public void LeaderRemovesAMember()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Press("guild_menu_ui/btnLeaderMember");
				Press("guild_menu_ui/btnLeaderMemberRemove");
				To(game, "Guild.Remove");
				Press("guild_member_btn_remove/btn");
				Assert.Contains("guild_remove_confirm_msg", Dialog(1));
				var removed = game.Server.Last("GuildMemberRemove");
				Assert.Equal("501", removed.Get("id"));
				// The request names club 501 and user 100002.
				Assert.Equal("100002", removed.Get("user_id"));
				Assert.Contains("guild_remove_finished_msg", Dialog(0));
				// The removed member is gone from the list.
				Assert.False(Shows("Akane"));
			}
		}

		[Fact]
		public void LeaderChangesTheClubSettings()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Press("guild_menu_ui/btnLeaderSetting");
				// Opening the settings page requests the current settings of club 501.
				Assert.Equal("501", game.Server.Last("GuildSettingWatch").Get("id"));
				Assert.True(Shows("guild_setting_title") && Shows("guild_setting_style_desc"));
				Type("inpName", "Night Hawks");
				Press("guild_setting_ui/btnOk");
				Assert.Contains("guild_setting_ok_confirm_msg", Dialog(1));
				var set = game.Server.Last("GuildInfoSet");
				// Only the name was changed; comment, style and entry go back with the values the
				// page loaded.
				Assert.Equal(new[] { "501", "Night Hawks", "Casual club", "1", "1" }, new[] { "id", "name", "comment", "style", "entry" }.Select(set.Get));
				Assert.Contains("guild_setting_finished_msg", Dialog(0));
				Assert.Equal("Guild.Menu", Booted.Current);
			}
		}

		[Fact]
		public void LeaderDisbandsAfterTwoConfirmationsButMayNotLeave()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu())
			{
				Press("guild_menu_ui/btnLeaderLeave");
				// The leave button only shows a refusal; the null check on GuildLeave below proves
				// that nothing was sent.
				Assert.Contains("guild_menu_leave_ng_msg", Dialog(0));
				Press("guild_menu_ui/btnLeaderDisband");
				Assert.Contains("guild_menu_disband_confirm_msg", Dialog(1));
				// Disbanding needs a second confirmation before GuildDisband is sent.
				Assert.Contains("guild_menu_last_confirm_msg", Dialog(1));
				Assert.Equal("501", game.Server.Last("GuildDisband").Get("id"));
				Assert.Null(game.Server.Last("GuildLeave"));
				// Switches later Guild replies to the no-club state before the finished dialog
				// closes, so the reloaded screen is the one for players outside a club.
				game.Server.Reply("Guild", "{\"res_code\":0,\"state\":0}");
				Assert.Contains("guild_menu_disband_finished_msg", Dialog(0));
				To(game, "Guild");
				Assert.False(Peltevex.Common.Static.IsGuild);
				Assert.True(Shows("guild_guide_info_msg"));   // the guide for players outside a club
			}
		}

		[Fact]
		public void AMemberLeavesAndOnlyReadsTheSettings()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToMenu(AsMember))
			{
				Press("guild_menu_ui/btnLeaderDisband", 5);   // the leader's buttons do nothing for a member
				Press("guild_menu_ui/btnLeaderApplicant", 5);
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Dialog.View>());
				Assert.Equal("Guild.Menu", Booted.Current);
				Press("guild_menu_ui/btnMemberSetting");
				Assert.True(Shows("guild_setting_title_member") && Shows("guild_setting_style_desc_member"));
				// The member's settings page has no OK button, so nothing can be saved from it.
				Assert.DoesNotContain("guild_setting_ui/btnOk", Host.BootScene.Buttons());   // nothing to save
				Press("button_back/btn");
				Press("guild_menu_ui/btnMemberLeave");
				Assert.Contains("guild_menu_leave_confirm_msg", Dialog(1));
				// A second Dialog(1) follows the leave confirmation before GuildLeave is sent.
				Dialog(1);
				Assert.Equal("501", game.Server.Last("GuildLeave").Get("id"));
				Assert.Contains("guild_menu_leave_finished_msg", Dialog(0));
				// After leaving, the flow returns to the club screen.
				To(game, "Guild");
			}
		}

		[Fact]
		public void OutsideAClubThePlayerCreatesOne()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGuild(Outside))
			{
				// The Outside reply leaves the player in no club, so the guide is shown.
				Assert.True(Shows("guild_guide_info_msg"));
				Press("guild_guide_ui/btnCreate");
				Assert.True(Shows("guild_create_title"));
				Type("inpName", "New Club");
				Type("inpDesc", "All welcome");
				Press("guild_setting_ui/btnOk");
				Assert.Contains("guild_create_confirm_msg", Dialog(1));
				var create = game.Server.Last("GuildCreate");
				// GuildCreate carries the typed name and description.
				Assert.Equal(new[] { "New Club", "All welcome" }, new[] { "name", "comment" }.Select(create.Get));
				game.Server.Unreply("Guild");   // from now on the club exists
				Assert.Contains("guild_create_finished_msg", Dialog(0));
				Booted.ClipEnds(UnityEngine.Object.FindObjectOfType<Peltevex.Game.Guild.Setting.View>());   // the "created" clip's end (missing art)
				To(game, "Guild");
				// The default Guild reply is back in force, so the default club is shown.
				Assert.True(Shows("Night Owls"));
			}
		}

		[Fact]
		public void OutsideAClubThePlayerSearchesAndJoinsAnOpenClubOrAppliesToAnother()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGuild(Outside))
			{
				Press("guild_guide_ui/btnSearch");
				To(game, "Guild.Search");
				// Opening the search sends GuildSearch at once.
				Assert.NotNull(game.Server.Last("GuildSearch"));
				Assert.True(Shows("Red Fox") && Shows("Silver Elk"));
				Press("guild_list_btn_join/btn");   // the newest row: Silver Elk, which approves its members
				Assert.Contains("Silver Elk", Dialog(1));
				// Applying to the club that needs approval sends GuildOffer with its id, 604, and
				// no GuildJoin.
				Assert.Equal("604", game.Server.Last("GuildOffer").Get("id"));
				Assert.Contains("guild_join_finished_require_msg", Dialog(0));
				Assert.False(Shows("Silver Elk"));   // applied: off the list
				Press("guild_list_btn_join/btn");
				Assert.Contains("Red Fox", Dialog(1));
				Assert.Contains("guild_join_free_confirm_msg", Dialog(1));   // joining at once drops the pending applications
				// The open club is joined directly with GuildJoin, id 601.
				Assert.Equal("601", game.Server.Last("GuildJoin").Get("id"));
				Assert.Contains("guild_join_finished_free_msg", Dialog(0));
				// Joining leaves the search for the club screen.
				To(game, "Guild");
			}
		}

		[Fact]
		public void OutsideAClubThePlayerTakesBackApplications()
		{
			if (Booted.Fresh(this)) return;
			using (var game = ToGuild(Outside))
			{
				Press("guild_guide_ui/btnJoins");
				To(game, "Guild.JoinList");
				Assert.True(Shows("Blue Moon") && Shows("Green Oak") && Shows("Finn"));
				Press("guild_list_btn_cancel/btn");   // the newest row: Green Oak
				Assert.Contains("guild_join_cancel_confirm_msg", Dialog(1));
				// Cancelling one application sends that club's id.
				Assert.Equal("603", game.Server.Last("GuildJoinCancel").Get("id"));
				Dialog(0);
				Assert.False(Shows("Green Oak"));
				Press("guild_list_ui/btnCancel");
				Assert.Contains("guild_join_cancel_all_confirm_msg", Dialog(1));
				Assert.NotNull(game.Server.Last("GuildJoinCancelAll"));
				Dialog(0);
				// After the cancel-all, the other application is gone as well.
				Assert.False(Shows("Blue Moon"));
			}
		}
	}
}
