/*
 * Holds one summoner's battle data and skills, sums skill parameters by skill type, and records
 * which skills fired. The constructor resolves skill ids through the battle data, keeps a use
 * counter per resolved id, and sizes the last-used lists to the skill count. The summing methods
 * mark use through AddUseSkill, which bumps the counter and lists disp_type 1 skills once until
 * clearLastUsed. The timing overload writes instead into a lazily created Message per
 * MessageTiming. Voice builds randomized clip names.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Common;
using Peltevex.Http;

namespace Peltevex.Scenes.Battle
{
    public class ModelSummoner
    {
        public int Id { get { return SCSummoner.id; } }
		public Peltevex.Http.Summoner.SCBD BD { get { return scbd_; } }
		public Peltevex.Http.Summoner.SCSummoner SCSummoner { get { return scSummoner_; } }
		public Http.SummonerSkill.SCObsBD[] Skills { get { return skills_; } }
		public int CountLastUsed { get { return countLastUsed_; } }
		public Http.SummonerSkill.SCObsBD[] LastUsed { get { return lastUsed_; } }

		//ゲート用の消費MP効果
		public ObscuredByte MpCostDown { get; set; }

		#region コンストラクタ
		public ModelSummoner(Peltevex.Http.Summoner.SCSummoner scSummoner)
		{
			GameManager gameMgr = BattleCommon.Singleton<GameManager>.Instance;

			scSummoner_ = scSummoner;
			if (scSummoner_ != null && scSummoner_.skl != null)
			{
				skills_ = new Http.SummonerSkill.SCObsBD[scSummoner_.skl.Length];

				int index = 0;
				// Ids with no matching skill are skipped, and the array is shrunk to the found
				// count afterwards. Each id must appear once in skl, since Dictionary.Add throws
				// on a repeated key.
				foreach (int id in scSummoner_.skl)
				{
					var skill = gameMgr.BattleBD.FindSummonerSkill(id);
					if (skill != null)
					{
						skills_[index] = skill;

						++index;

						//使用したかどうかストック
						useCnts_.Add(skill.id, 0);
					}
				}
				Array.Resize(ref skills_, index);

				// Only looked up when a skill list exists; with a null summoner or null skl, scbd_
				// stays null.
				scbd_ = Context.FindSummoner(scSummoner.id);
			}
			else
			{
				skills_ = new Http.SummonerSkill.SCObsBD[0];
			}

			// Sized to the skill count so that a list holding each skill id at most once fits.
			lastUsed_ = new Http.SummonerSkill.SCObsBD[skills_.Length];

			//ゲートダンジョンなら召喚士のレベルから自身のMP減少値を算出
			if (gameMgr.Model.IsGateDungeon)
			{
				this.MpCostDown = (byte)SkillSummoner.MpCostDown(this);
			}
		}
		#endregion

		public bool find(int type)
		{
			for (int i = 0; i < skills_.Length; ++i)
			{
				if (type == (int)skills_[i].type) { return true; }
			}
			return false;
		}

		#region SkillUsedConfirm

		//未使用チェック
		public bool IsUsed(Peltevex.Http.SummonerSkill.SCObsBD skill)
		{
			return GetUsedCnt(skill) > 0;
		}

		//使用回数の取得
		private int GetUsedCnt(Peltevex.Http.SummonerSkill.SCObsBD skill)
		{
			ObscuredInt cnt;
			if (useCnts_.TryGetValue(skill.id, out cnt)) { return cnt; }

			return 0;
		}

		public void ClearUseCnt()
		{
			// Nothing to reset when no skill was registered. Otherwise the keys are copied into a
			// list first, so values are not overwritten while the dictionary's own key collection
			// is being enumerated.
			if (useCnts_.Count <= 0) { return; }

			//キーの一覧を取得
			var keys = new System.Collections.Generic.List<ObscuredInt>(useCnts_.Keys);

			//キーを走査して値を初期化		
			foreach (var id in keys) { useCnts_[id] = 0; }
		}
		#endregion

		//params1の合計値を取得
		//渡したタイプのスキルの合計を返す
		public float getSummationParam1(int type, bool disp = true)
		{
			// Example: two skills of the requested type with param1 10 and 5 return 15. When disp
			// is true, both are also recorded as used.
			float sum = 0.0f;
			for (int i = 0; i < skills_.Length; ++i)
			{
				if(type == (int)skills_[i].type)
				{
					sum += (float)skills_[i].param1;
					if (disp) { AddUseSkill(skills_[i]); }
				}
			}
			return sum;
		}

		//param2の合計値を取得
		//渡したタイプのスキルの確率の合計を返す
		public float getSummationParam2(int type)
		{
			float sum = 0.0f;
			for (int i = 0; i < skills_.Length; ++i)
			{
				if (type == (int)skills_[i].type)
				{
					sum += (float)skills_[i].param2;
					AddUseSkill(skills_[i]);
				}
			}
			return sum;
		}

		//(完全ランダム)
		//param2の確率からparam1の確率を足して、スキルが使われたかどうか取得する
		public bool tryGetSummationParam1RandomByParam2(out float sum, int type)
		{
			// sum receives the param1 total whenever a skill matches, even when the draw fails.
			// With no match it stays 0, and the method returns false without drawing.
			sum = 0.0f;
			float param2Sum = 0.0f;
			bool isInit = false;
			for (int i = 0; i < skills_.Length; ++i)
			{
				if (type == (int)skills_[i].type)
				{
					sum += (float)skills_[i].param1;
					param2Sum += (float)skills_[i].param2;
					isInit = true;
				}
			}

			//初期化をしていない
			if (isInit == false) { return false; }

			//ランダムな抽選
			float random = RandomWELL.frand();
			// param2 is read as a percentage: skills with param2 20 and 30 give a threshold of
			// 0.5, so a draw of 0.4 activates and records every matching skill.
			if (random <= param2Sum / 100.0f)
			{
				//発動
				for (int i = 0; i < skills_.Length; ++i)
				{
					if (type == (int)skills_[i].type)
					{
						AddUseSkill(skills_[i]);
					}
				}
				return true;
			}

			return false;
		}

		//速度ブースト用
		//速度スキル(param1)を足し合わせにして返す。
		public float getSummationBoostPercent(int type)
		{
			float sum = 0.0f;
			for (int i = 0; i < skills_.Length; ++i)
			{
				if (type == (int)skills_[i].type)
				{
					sum += (float)skills_[i].param1;
					AddUseSkill(skills_[i]);
				}
			}
			return sum;
		}

		public void clearLastUsed()
		{
			countLastUsed_ = 0;
		}

		public void AddUseSkill(Peltevex.Http.SummonerSkill.SCObsBD skill)
		{
			IncUseCnt(skill);

			// Only disp_type 1 skills enter the displayed list. A skill already listed since the
			// last clearLastUsed is not added again, though its use count still rises.
			if(skill.disp_type != 1) { return; }
			for (int i = 0; i < countLastUsed_; ++i)
			{
				if(lastUsed_[i].id == skill.id) { return;}
			}
			lastUsed_[countLastUsed_] = skill;
			countLastUsed_++;
		}
		public void AddUseSkill(Peltevex.Http.SummonerSkill.SCObsBD skill, MessageTiming timing)
		{
			IncUseCnt(skill);
			
			Message message = FindMessage(timing);
			if (message == null) { return; }
			message.AddUseSkill(skill);
		}

		/// <summary>
		/// Skills not resolved in the constructor have no counter, so they are ignored here.
		/// </summary>
		public void IncUseCnt(Peltevex.Http.SummonerSkill.SCObsBD skill)
		{
			//ストック処理
			if (useCnts_.ContainsKey(skill.id))
			{
				useCnts_[skill.id]++;
			}
		}

		public void ClearLastUsed(MessageTiming timing)
		{
			Message message = FindMessage(timing);
			if (message == null) { return; }
			message.ClearLastUsed();
		}

		public Message FindMessage(MessageTiming timing)
		{
			int index = (int)timing;
			// None, Max and any value outside them have no message slot and yield null, so the
			// timing overloads silently do nothing for them.
			if (index <= 0 || index >= (int)MessageTiming.Max) { return null;  }

			Message message = messages_[index];
			if (message == null)
			{
				// Created on first request and reused afterwards. It is sized like lastUsed_, so
				// each skill can appear once.
				message = new Message(Skills.Length);
				messages_[index] = message;
			}
			return message;
		}

		public enum MessageTiming
		{
			None = 0,
			Skill,
			Hit,
			BadDamage,
			Pressturn,
			Quick,
			BattleStart,
			Buff,
			Max,
		}
		/// <summary>
		/// A per-timing last-used list that keeps the same disp_type and no-duplicate rules as the
		/// summoner's own list.
		/// </summary>
		public class Message
		{
			public Message(int length)
			{
				this.LastUsed = new Http.SummonerSkill.SCObsBD[length];
			}
			public Http.SummonerSkill.SCObsBD[] LastUsed { get; set; }
			public int CountLastUsed { get; private set; }
			public void ClearLastUsed()
			{
				this.CountLastUsed = 0;
			}
			public void AddUseSkill(Peltevex.Http.SummonerSkill.SCObsBD skill)
			{
				if (skill.disp_type != 1) { return; }
				for (int i = 0; i < CountLastUsed; ++i)
				{
					if (LastUsed[i].id == skill.id) { return; }
				}
				this.LastUsed[CountLastUsed] = skill;
				CountLastUsed++;
			}
		}

		public static class Voice
		{
			/// <summary>
			/// Pads the random number to three digits, so 2 becomes battle_start_002.
			/// </summary>
			private const string IdFormat = "{0:000}";
			private const int Random = 3;

			public static string Start { get { return string.Format("battle_start_" + IdFormat, RandomId); } }
			public static string Backup { get { return string.Format("battle_backup_" + IdFormat, RandomId); } }
			public static string GameOver { get { return string.Format("battle_gameover_" + IdFormat, RandomId); } }
			public static string Change { get { return string.Format("battle_change_" + IdFormat, RandomId); } }
			public static string Assister { get { return string.Format("battle_assister_" + IdFormat, RandomId); } }
			public static string Assistee { get { return string.Format("battle_assistee_" + IdFormat, RandomId); } }
			public static string Result { get { return string.Format("battle_result_" + IdFormat, RandomId); } }

			private static int RandomId { get { return RandomWELL.Range(0, Random); } }
		}

		#region private
		private Message[] messages_ = new Message[(int)MessageTiming.Max];
		#endregion

		#region variables
		//召喚士の情報
		private Peltevex.Http.Summoner.SCBD scbd_;

		//召喚士の取得情報
		private Peltevex.Http.Summoner.SCSummoner scSummoner_;

		private Peltevex.Http.SummonerSkill.SCObsBD[] skills_;

		//スキルを使った重複防止用
		private Peltevex.Http.SummonerSkill.SCObsBD[] lastUsed_;
		private int countLastUsed_;

		//スキルを使ったストック
		private System.Collections.Generic.Dictionary<ObscuredInt, ObscuredInt> useCnts_ = new System.Collections.Generic.Dictionary<ObscuredInt, ObscuredInt>();

		#endregion
	}
}
