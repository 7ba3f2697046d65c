using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Assist in battle: help sent to another player between waves (BattleAssistSelect, BattleAssistSend) and help received (BattleAssistAdd).
	public class BattleAssistTests
	{
		static string Entry()
		{
			return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "BattleEntry.json"));
		}

		// A quest where Sora calls for help: the entry names the player to help.
		static void Target()
		{
			Booted.Replies = server => server.Reply("BattleEntry", Entry().Replace("\"res_code\": 0,", "\"res_code\": 0,\n \"assist_target\": { \"usr_id\": 200004, \"name\": \"Sora\", \"smn_id\": 1, \"lv\": 15, \"rnk\": \"E\" },"));
		}

		[Fact]
		public void AfterTheWaveTheCallForHelpSendsASkillOfThePartyWithBattleAssistSelectAndSend()
		{
			if (Booted.Fresh(this)) return;
			Target();
			using (var game = BattleTests.ToCommand())
			try
			{
				BattleTests.Auto();
				Assert.True(BattleTests.Play(() => game.Server.Last("BattleAssistSelect") != null, 9000));
				var select = game.Server.Last("BattleAssistSelect");
				Assert.Equal("AssistSend", BattleTests.State());
				Assert.True(Host.BootScene.Press("battle_btn_auto/btn_"));   // auto off: the player picks
				Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.Assist.SendView>() != null, 120));
				var view = UnityEngine.Object.FindObjectOfType<Peltevex.Scenes.Battle.UI.Assist.SendView>();
				var call = (Animator)BattleTests.Part(view, "animatorRoot_");
				Assert.True(Engine.RunUntil(() => call.played.Contains("entry"), 300));
				call.Play("battle_assist_rescue_stay");   // the missing art: the call's entry clip
				Engine.Run(30);
				var devil = BattleTests.Model().PlayerGroup.getUnitByUniqueId(long.Parse(select.Get("card")));
				int mp = devil.MP;
				var rescue = view.GetComponentsInChildren<Peltevex.Scenes.Battle.UI.SkillItemView>().Single(v => !Booted.Texts(v).Contains("battle_assist_send_other_skill_name"));
				Assert.Contains("Sora", Booted.Texts(view));
				Assert.Contains("[cus icon=item_ic_fame]30", Booted.Texts(view));   // the rescue's fame and prize, as BattleAssistSelect answered
				Assert.Contains("1Potion", Booted.Texts(view));
				BattleTests.Click(rescue.GetComponentInChildren<UnityEngine.UI.Button>());
				Assert.True(BattleTests.Play(() => game.Server.Last("BattleAssistSend") != null, 300));
				Assert.True(devil.MP < mp);   // the skill's cost is paid by the devil that lent it
				var sent = game.Server.Last("BattleAssistSend");
				Assert.Equal(new[] { "1", select.Get("card"), select.Get("skill") }, new[] { sent.Get("type"), sent.Get("card"), sent.Get("skill") });
				Assert.True(Engine.RunUntil(() => Booted.Texts().Any(t => t.StartsWith("battle_assist_fame30")), 120));
				Assert.True(BattleTests.Play(() => game.Server.Last("BattleNext") != null, 900));
			}
			finally { BattleTests.EndInside(); }
		}

		[Fact]
		public void ASkillThatCallsForHelpBringsAnotherPlayersDevilNextTurnWithBattleAssistAdd()
		{
			if (Booted.Fresh(this)) return;
			// a quest where Lilim's Hex calls for help (the skill's force-assist effect)
			Booted.Replies = server => server.Reply("BattleEntry", Entry().Replace("\"attr\": 64,", "\"attr\": 64,\n \"other\": [{ \"type\": 4, \"value\": 1 }],"));
			using (var game = BattleTests.ToCommand())
			try
			{
				var enemies = BattleTests.Model().EnemyGroup;
				Func<int> hp = () => Enumerable.Range(0, enemies.Length).Sum(i => enemies[i].HP);
				BattleTests.TapEnemy(0);
				BattleTests.Skill("Hex");
				Assert.True(BattleTests.Play(() => BattleTests.State() == "PlayerAction", 10));
				Assert.True(BattleTests.Command());
				Assert.Null(game.Server.Last("BattleAssistAdd"));   // help comes at the start of the next turn
				Assert.True(BattleTests.Pass(() => game.Server.Last("BattleAssistAdd") != null, 3000));
				Assert.Equal(2, Peltevex.Scenes.Battle.BattleCommon.Singleton<Peltevex.Scenes.Battle.GameManager>.Instance.Turn);
				int before = hp();
				Assert.True(BattleTests.Play(() => BattleTests.State() == "AssistRecieveAction", 300));
				Engine.Run(5);
				Assert.Contains("Sorabattle_support_msg0", Booted.Texts());   // who sent the help
				Assert.Contains("Hallow", Booted.Texts());
				Assert.True(BattleTests.Command(900));
				Assert.True(hp() < before);   // Sora's Angel struck with Hallow before the party's turn
				Assert.Equal(new long[] { 7001 }, BattleTests.Model().getReceiveAssists());   // what BattleNext and BattleResult send as help received
			}
			finally { BattleTests.EndInside(); }
		}
	}
}
