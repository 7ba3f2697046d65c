using System.Linq;
using Peltevex.Game.Battle;
using Peltevex.Scenes.Battle;
using TALVORA.Common.Json;
using Xunit;

namespace Tests
{
	// The battle's rules, computed by its own classes (Model, ModelGroup, ModelDevil, Action, ActionEffect) on a
	// battle built from a BattleEntry reply, after logging in to Home (master data: consts and bad-status rates).
	public class BattleRulesTests
	{
		// Damage = (attack: patk, or patk * atk_coef for a skill, - defence * 0.5) * resistance rate, with no random spread, critical or miss.
		const string Consts = "\"consts\":{\"calc_phyatk_param\":1,\"calc_phydef_param\":1,\"calc_phydmg_base\":0.5,\"calc_phydmg_scale\":1,"
			+ "\"calc_phydmg_rand_min\":1,\"calc_phydmg_rand_max\":1,\"calc_dmg_cri\":1.5,\"calc_dmg_res_none\":1,\"calc_dmg_res_weak\":1.5,\"calc_dmg_res_strong\":0.5,"
			+ "\"calc_physical_hit_min\":0.5,\"calc_bad_min\":0,\"calc_hit_agi\":[{\"border\":0,\"val\":0}],\"calc_hit_luk\":[{\"border\":0,\"val\":0}],\"calc_cri_luk\":[{\"border\":0,\"val\":0}],"
			+ "\"bufdebuf_atk\":[{\"val\":0.8},{\"val\":1},{\"val\":1.2}],\"bufdebuf_def\":[{\"val\":0.8},{\"val\":1},{\"val\":1.2}],\"bufdebuf_agi\":[{\"val\":0.8},{\"val\":1},{\"val\":1.2}],"
			+ "\"barrier_turn_num\":2,\"redia_turn_num\":2,\"curse_turn_num\":2,\"infirmity_turn_num\":2}";
		// 1: all enemies, 2: poison and bind on one enemy, 3: attack up for an ally, 4: barrier on self (SCActive.Target numbers)
		const string Skills = "\"dvl_skl\":[{\"id\":1,\"name\":\"Sweep\",\"active\":{\"category\":1,\"attr\":1,\"target\":1,\"damage\":{\"power\":1,\"atk_coef\":1}}},"
			+ "{\"id\":2,\"name\":\"Venom\",\"active\":{\"category\":2,\"attr\":0,\"target\":0,\"bad\":{\"poison\":100,\"bind\":100}}},"
			+ "{\"id\":3,\"name\":\"Tarukaja\",\"active\":{\"category\":0,\"target\":3,\"buff\":{\"atk\":1,\"turn\":2}}},"
			+ "{\"id\":4,\"name\":\"Barrier\",\"active\":{\"category\":0,\"target\":6,\"good\":{\"good_barrier\":true}}},"
			+ "{\"id\":5,\"name\":\"Zio\",\"active\":{\"category\":2,\"attr\":8,\"target\":0,\"cost_type\":1,\"cost\":10,\"skl_levels\":[{\"level\":2,\"aff_list\":[{\"affect_type\":6,\"param1\":4}]}]}}],"
			+ "\"smn_skl\":[{\"id\":9001,\"name\":\"Spirit\",\"type\":49,\"param1\":100,\"param2\":50}]";

		static string Devil(int uniq, int agi, string extra = "")
		{
			return "{\"id\":" + (100 + uniq) + ",\"uniq\":" + uniq + ",\"lv\":1,\"hp\":200,\"hpmx\":200,\"mp\":50,\"mpmx\":50,\"patk\":100,\"vit\":40,\"agi\":" + agi
				+ ",\"pressturn\":1" + extra + "}";
		}

		const string Enemies = "[" + "{\"id\":201,\"uniq\":11,\"lv\":1,\"hp\":300,\"hpmx\":300,\"str\":100,\"vit\":40,\"agi\":10,\"pressturn\":1},"
			+ "{\"id\":202,\"uniq\":12,\"lv\":1,\"hp\":300,\"hpmx\":300,\"str\":100,\"vit\":40,\"agi\":30,\"pressturn\":1,\"wk\":1},"
			+ "{\"id\":203,\"uniq\":13,\"lv\":1,\"hp\":300,\"hpmx\":300,\"str\":100,\"vit\":40,\"agi\":20,\"pressturn\":1,\"st\":1,\"res_bin\":100},"
			+ "{\"id\":204,\"uniq\":14,\"lv\":1,\"hp\":300,\"hpmx\":300,\"str\":100,\"vit\":40,\"agi\":5,\"pressturn\":1,\"av\":1},"
			+ "{\"id\":205,\"uniq\":15,\"lv\":1,\"hp\":300,\"hpmx\":300,\"str\":100,\"vit\":40,\"agi\":5,\"pressturn\":1,\"dr\":1}]";

		// A quest battle as BattleEntry answers it: three devils and a summoner against five enemies, wave 1 of 2.
		static Model Battle(string lead = null)
		{
			var json = "{\"res_code\":0,\"wave\":1,\"wave_max\":2,\"is_change\":false,\"is_talk\":true,\"is_continue\":true,"
				+ "\"parties\":[{\"summoner\":{\"id\":1,\"uniq\":1,\"skl\":[9001]},\"devils\":[" + (lead ?? Devil(1, 50)) + "," + Devil(2, 40) + "," + Devil(3, 30) + "]}],"
				+ "\"enemies\":" + Enemies + ",\"btl_bd\":{" + Skills + "," + Consts + "}}";
			var model = new Model();
			model.initialize(BATTLE_TYPE.QUEST, new Peltevex.Http.Battle.BattleEntryResponse(new Reader(json)));
			model.init();
			return model;
		}

		// Runs the check on a fresh battle and ends it as the battle scene does (GameManager.Final).
		static void Run(System.Action<Model> check, string lead = null)
		{
			using (LoginTests.ToHome())
			{
				var model = Battle(lead);
				try { check(model); }
				finally { BattleCommon.Singleton<GameManager>.Instance.Final(); }
			}
		}

		static Action Act(ModelDevil unit, int skill, int target, ModelGroup opposite)
		{
			var action = new Action();
			action.Unit = unit;
			if (skill == 0) action.command_.SetAttack(unit);
			else
			{
				action.command_.Type = CommandType.Skill;
				action.command_.SetSkill(BattleCommon.Singleton<GameManager>.Instance.BattleBD.FindDevilSkill(skill), unit);
			}
			action.selectTarget(target, unit.Group, opposite);
			ActionEffect.calcAction(action);
			return action;
		}

		[Fact]
		public void ResistanceDecidesTheResultAndScalesTheDamage()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var hits = Enumerable.Range(0, 5).Select(i => Act(model.PlayerGroup[0], 0, i, model.EnemyGroup).targetEffects_[0]).ToArray();
				// attack 100 - defence 40 * 0.5 = 80, times 1.5 on a weakness, 0.5 on a resistance, none when voided, healing when drained
				Assert.Equal(new[] { -80, -120, -40, 0, 80 }, hits.Select(e => (int)e.hp_).ToArray());
				Assert.True(hits[0].isSetResult(ActionResultType.Damage));
				Assert.True(hits[1].isSetResult(ActionResultType.Weak));
				Assert.True(hits[2].isSetResult(ActionResultType.Strong));
				Assert.True(hits[3].isSetResult(ActionResultType.Void));
				Assert.True(hits[4].isSetResult(ActionResultType.Drain));
			});
		}

		[Fact]
		public void PressTurnsAreSpentByTheResult()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var turns = model.PlayerGroup.PressTurn;
				model.PlayerGroup.Reset(true);   // the turn starts
				Assert.Equal(6, turns.Count);   // three icons of two halves
				ActionEffect.consumeTurn(Act(model.PlayerGroup[0], 0, 0, model.EnemyGroup));
				Assert.Equal(4, turns.Count);   // a plain hit: one icon
				ActionEffect.consumeTurn(Act(model.PlayerGroup[1], 0, 1, model.EnemyGroup));
				Assert.Equal(3, turns.Count);   // a weakness: half an icon
				ActionEffect.consumeTurn(Act(model.PlayerGroup[2], 0, 3, model.EnemyGroup));
				Assert.Equal(0, turns.Count);   // voided: 1 + avoid_turn_dmg icons, the half first
			});
		}

		[Fact]
		public void TurnsPastTheEightIconsFillTheRow()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				model.PlayerGroup.Reset(true);   // the turn starts: nine turns (7 + 1 + 1) for a row of eight icons
				Assert.Equal(16, model.PlayerGroup.PressTurn.Count);
			}, Devil(1, 50).Replace("\"pressturn\":1", "\"pressturn\":7"));
		}

		[Fact]
		public void SkillTargetsFollowTheSkillsTargetType()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				model.EnemyGroup[4].incHP(-300);
				var all = Act(model.PlayerGroup[0], 1, -1, model.EnemyGroup);
				Assert.Equal(4, all.numTargets_);   // every living enemy, the dead one left out
				Assert.Equal(new[] { -80, -120, -40, 0 }, Enumerable.Range(0, 4).Select(i => (int)all.targetEffects_[i].hp_).ToArray());
				Assert.Same(model.PlayerGroup[2], Act(model.PlayerGroup[0], 3, 2, model.EnemyGroup).targetEffects_[0].Unit);   // an ally by its index
				var self = Act(model.PlayerGroup[1], 4, 0, model.EnemyGroup);
				Assert.Equal(1, self.numTargets_);
				Assert.Same(model.PlayerGroup[1], self.targetEffects_[0].Unit);   // self whatever index was picked
			});
		}

		[Fact]
		public void BadStatusLandsUnlessResistedAndWearsOffByTheRecoveryRates()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var open = Act(model.PlayerGroup[0], 2, 0, model.EnemyGroup);
				open.setResultTargets();
				var resisted = Act(model.PlayerGroup[0], 2, 2, model.EnemyGroup);
				resisted.setResultTargets();
				var enemy = model.EnemyGroup[0];
				Assert.True(ModelDevil.hasBadStatus_Poision(enemy));
				Assert.True(ModelDevil.hasBadStatus_Bind(enemy));
				Assert.True(ModelDevil.hasBadStatus_Poision(model.EnemyGroup[2]));
				Assert.False(ModelDevil.hasBadStatus_Bind(model.EnemyGroup[2]));   // bind resistance 100 blocks it
				Assert.Equal(ModelDevil.CONDITION_STUN, enemy.getConditionFlags());

				Assert.Equal(new[] { 2 }, enemy.updateConditions().Select(c => (int)(short)c.type_).ToArray());   // bind: 100% at its first move, poison 0%
				Assert.Equal(new[] { 1 }, enemy.updateConditions().Select(c => (int)(short)c.type_).ToArray());   // poison: 100% at its second
				Assert.Equal(0, enemy.Conditions.Size);
			});
		}

		[Fact]
		public void BuffsRaiseDamageAndRunOutOnTheOpponentsTurns()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var gm = BattleCommon.Singleton<GameManager>.Instance;
				var ally = model.PlayerGroup[1];
				Act(model.PlayerGroup[0], 3, 1, model.EnemyGroup).setResultTargets();
				Assert.Equal(1, ally.BuffAttack);
				Assert.Equal(-96, (int)Act(ally, 0, 0, model.EnemyGroup).targetEffects_[0].hp_);   // 80 * 1.2

				gm.PlayerTurn();
				model.PlayerGroup.decBuffTurn();   // the caster's own turn: no change
				Assert.Equal(2, ally.BuffAttackTurn);
				gm.EnemyTurn();
				model.PlayerGroup.decBuffTurn();
				model.PlayerGroup.decBuffTurn();
				Assert.Equal(0, ally.BuffAttack);
				Assert.Equal(-80, (int)Act(ally, 0, 0, model.EnemyGroup).targetEffects_[0].hp_);
			});
		}

		[Fact]
		public void BarrierLastsItsTurnsOnTheOpponentsSide()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var gm = BattleCommon.Singleton<GameManager>.Instance;
				var unit = model.PlayerGroup[0];
				Act(unit, 4, 0, model.EnemyGroup).setResultTargets();
				Assert.True(unit.HasGoodBarrier);
				gm.PlayerTurn();
				model.PlayerGroup.updateGoodConditions();
				gm.EnemyTurn();
				model.PlayerGroup.updateGoodConditions();
				Assert.True(unit.HasGoodBarrier);   // barrier_turn_num 2: one enemy turn gone
				model.PlayerGroup.updateGoodConditions();
				Assert.False(unit.HasGoodBarrier);
			});
		}

		[Fact]
		public void ASkillsLevelLowersItsMPCost()
		{
			if (Booted.Fresh(this)) return;
			// Pixie (core) knows Zio at level 2, whose level entry takes 4 off its 10 MP.
			Run(model =>
			{
				var unit = model.PlayerGroup[0];
				var zio = BattleCommon.Singleton<GameManager>.Instance.BattleBD.FindDevilSkill(5);
				Assert.Equal(6, unit.GetSkillTotalCost(zio));
				unit.SkillCostCalc(zio);
				Assert.Equal(44, unit.MP);
			}, "{\"id\":1,\"uniq\":1,\"lv\":1,\"hp\":200,\"hpmx\":200,\"mp\":50,\"mpmx\":50,\"agi\":50,\"pressturn\":1,\"skl\":[{\"id\":5,\"lv\":2}]}");
		}

		[Fact]
		public void EnemiesActInAgilityOrder()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var order = Enumerable.Range(0, 5).Select(i => model.EnemyGroup.nextActiveUnit(true).Uniq).ToArray();
				Assert.Equal(new long[] { 12, 13, 11, 14, 15 }, order);   // agi 30, 20, 10, then the two of 5 in slot order
				Assert.Equal(new long[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(i => model.PlayerGroup.nextActiveUnit(true).Uniq).ToArray());
			});
		}

		[Fact]
		public void NextWaveBringsItsEnemiesAndTheLastWaveIsKnown()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				Assert.False(model.IsLastWave);
				foreach (ModelDevil enemy in model.EnemyGroup) enemy.incHP(-enemy.HP);
				Assert.True(model.EnemyGroup.isAllDead());
				model.setNextBattle(new Peltevex.Http.Battle.BattleNextResponse(new Reader("{\"res_code\":0,\"wave\":2,\"wave_max\":2,\"enemies\":["
					+ "{\"id\":206,\"uniq\":16,\"lv\":1,\"hp\":500,\"hpmx\":500,\"agi\":1,\"pressturn\":2,\"enemy_type\":1}]}")), false);
				Assert.True(model.IsLastWave);
				Assert.Equal(1, model.EnemyGroup.Length);
				Assert.Equal(500, model.EnemyGroup[0].HP);
				Assert.True(model.EnemyGroup[0].IsBoss);
				model.EnemyGroup.Reset(true);
				Assert.Equal(4, model.EnemyGroup.PressTurn.Count);   // its two turn icons
			});
		}

		[Fact]
		public void TheLastDevilRisesOnceWithTheSummonersFightingSpirit()
		{
			if (Booted.Fresh(this)) return;
			Run(model =>
			{
				var party = model.PlayerGroup;
				party[0].incHP(-200);
				party[1].incHP(-200);
				Assert.False(party.isAllDead());
				party[2].incHP(-200);   // the last one falls: param2 50% of its HP back, once a battle
				Assert.Equal(100, party[2].HP);
				Assert.False(party.isAllDead());
				party[2].incHP(-100);
				Assert.True(party.isAllDead());
				Assert.True(party[2].IsDeadOnce());
			});
		}
	}
}
