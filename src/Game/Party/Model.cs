/*
 * Keeps the party lists the server sends, one SCParty per summoner, and rebuilds them into Party
 * objects. Each Party pairs a list with its summoner and with devil records looked up by unique id
 * in DevilList.Model.OrgDevils. Initialize must run before the lookups that use the parties array.
 * It stores the arrays, merges the optional limit settings and builds every Party with its limit
 * flag. Update later swaps one SCParty, matched by summoner id, and refreshes the Party at that
 * index in place. IsLimit decides the flag: type 1 limits the listed summoners, type 2 limits the
 * unlisted ones, and any other type limits none.
 */
using System;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;


namespace Peltevex.Game.Party
{
	/////////////////////////////////////////////////////////
	///						Model                     ///
	/////////////////////////////////////////////////////////
	public class Model
	{
		public class Party
		{
			public SCParty	party;
			public SCSummoner summoner;
			public Data[] data;
			public bool isLeader;
			public bool isGd;
			public bool isLimit;
			public int battleSpeed = -1;
			/// <summary>
			/// devils needs at least party.data.Length rows, because row ii becomes the devil list
			/// of data[ii]. battleSpeed is set only here, and Update never changes it.
			/// </summary>
			public Party(SCSummoner summoner, SCDevil[][] devils, SCParty party, bool isLimit, int battleSpeed = -1)
			{
				this.data = new Data[party.data.Length];
				this.party = party;
				this.summoner = summoner;
				for (int ii = 0; ii < party.data.Length; ++ii)
				{
					this.data[ii] = new Data(party.data[ii].idx, devils[ii]);
				}
				this.isLeader = party.is_leader;
				this.isGd = party.is_gd;
				this.isLimit = isLimit;
				this.battleSpeed = battleSpeed;
			}

			/// <summary>
			/// Returns the devils of the Data entry whose idx equals Current, or null if none
			/// matches. Example: entries with idx 0, 1, 2 and current 1 give the second entry's
			/// devils.
			/// </summary>
			public SCDevil[] Devils
			{
				get
				{
					var devil = Array.Find(data, t => t.idx == Current);
					if (devil == null)
					{
						return null;
					}
					return devil.devils;
				}
			}

			/// <summary>
			/// Reads and writes party.current directly. In Model this is the same SCParty object
			/// held in scParties, so setting it changes the model's server data too.
			/// </summary>
			public int Current
			{
				get { return party.current; }
				set { party.current = value; }
			}

			/// <summary>
			/// Reuses the Data entries built by the constructor, so party.data must not be longer
			/// than it was then. battleSpeed and the data array itself are kept.
			/// </summary>
			public void Update(SCSummoner summoner, SCDevil[][] devils, SCParty party, bool isLimit)
			{
				this.party = party;
				this.summoner = summoner;
				for (int ii = 0; ii < party.data.Length; ++ii)
				{
					this.data[ii].Upate(party.data[ii].idx, devils[ii]);
				}
				this.isLeader = party.is_leader;
				this.isGd = party.is_gd;
				this.isLimit = isLimit;
			}

			public class Data
			{
				public int idx;	// 自分の持つパーティインデックス
				public SCDevil[] devils;
				public Data(int idx, SCDevil[] devils)
				{
					this.idx = idx;
					this.devils = devils;
				}

				public void Upate(int idx, SCDevil[] devils)
				{
					this.idx = idx;
					this.devils = devils;
				}
			}
		}



		/////////////////////////////////////////////////////////
		///					   Public/Inner Param            ///
		/////////////////////////////////////////////////////////
		protected SCParty[]		scParties;		// サーバー側から送られてきたパーティ情報
		protected SCSummoner[]	scSummoners;	// サーバー側から送られてきた召喚士情報
		protected Party[]		parties;		// サーバー側から送られてきた情報を内部処理用に組み直したもの

		protected bool			initialized;	// 初期化処理が正常に行われたか？

		protected bool			isMagatamaMax;// 勾玉数が最大か
		protected bool			isCardMax;	// カード数が最大か

		/// <summary>
		/// Only 1 and 2 change the result of IsLimit. 0 means no limit, but Initialize never resets
		/// a stored value back to 0.
		/// </summary>
		protected int			limitType;		// リミットタイプ(limit共通)
		protected int[]			limitSummonerIds;	// 選択できない召喚士のid(limit用)

		protected int			limit_grade;	// 制限グレード
		protected int[]			limit_races;	// 選択できない種族
		/////////////////////////////////////////////////////////
		///						Functions                  ///
		/////////////////////////////////////////////////////////
		public Model()
		{
		}

		// サーバー情報
		public SCParty[] SCParties
		{
			get {return scParties; }
		}
		public SCSummoner[] SCSummoners
		{
			get { return scSummoners; }
		}
		// クライアント内部処理用パーティ情報
		public Party[] Parties
		{
			get { return parties; }
		}

		public bool IsInitialized { get { return initialized; } }
		public bool IsMagatamaMax { get { return isMagatamaMax; } }
		public bool IsCardMax { get { return isCardMax; } }
		public int LimitType { get { return limitType; } }
		public int[] LimitSummonerIds { get { return limitSummonerIds; } }
		/// <summary>
		/// LimitGrade and LimitRaces are only stored and exposed here; nothing in this class uses
		/// them to compute the limit flag.
		/// </summary>
		public int LimitGrade { get { return (limit_grade); } set { limit_grade = value; } }
		public int[] LimitRaces { get { return (limit_races); } set { limit_races = value; } }

		// 初期化
		public void Initialize(SCParty[] parties, SCSummoner[] summoners, bool isMagatamaMax = false, bool isCardMax = false, int limitType = 0, int[] limitSummonerIds = null, int limit_grade = 0, int[] limit_races = null)
		{
			// The party and summoner arrays are always replaced, unlike the limit fields below,
			// which keep their earlier values when no new data is given.
			this.scParties = parties;
			this.scSummoners = summoners;
			this.isCardMax = isCardMax;
			if (this.isMagatamaMax == false) //　既に最大になっている時はそのまま保持する。
			{
				this.isMagatamaMax = isMagatamaMax;
			}
			if (limitType != 0)	// 特にイベントから送られてきた時、情報はある時だけ受け渡す。
			{
				this.limitType = limitType;	
			}
			// A null or empty list keeps the previous list of limited summoners.
			if (limitSummonerIds != null && limitSummonerIds.Length > 0)
			{
				this.limitSummonerIds = limitSummonerIds;
			}
			// A grade of zero or below keeps the previous grade.
			if (limit_grade > 0)
			{
				this.limit_grade = limit_grade;
			}
			if (limit_races != null && limit_races.Length > 0)
			{
				this.limit_races = limit_races;
			}
			// Limitの計算をここで行っておく
			this.parties = new Party[this.scParties.Length];
			// The limit is computed from the retained fields, so a call without limit data keeps
			// the earlier restriction.
			for (int ii = 0; ii < parties.Length; ++ii)
			{
				// Every party's summoner id must appear in summoners. Otherwise summoner is null
				// and reading summoner.id throws before the Party is built.
				var summoner = GetPartySummoner(ii);
				this.parties[ii] = new Party(summoner, GetPartyDevils(summoner.id), scParties[ii], IsLimit(ii, this.limitType, this.limitSummonerIds));
			}
			// Set only after all parties are built, so a throw in the loop leaves the flag as it
			// was.
			initialized = true;
		}
		// limitDevilのリクエストが無い為、Fieldsページを通して情報を受け取る
		public void InitializeLimit(bool is_magatama_max, bool is_card_max) 
		{
			// Overwrites both flags unconditionally. This is the only way to clear isMagatamaMax,
			// which Initialize never sets back to false.
			this.isMagatamaMax = is_magatama_max;
			this.isCardMax = is_card_max;
		}


		// 召喚士idに対応する悪魔達の取り出し
		public Party GetParty(int summoner)
		{
			// Returns the first Party whose summoner id matches, or null. Array.Find throws
			// ArgumentNullException if called before Initialize has built parties.
			return Array.Find(parties, t => t.summoner.id == summoner);
		}
		// 召喚士idからSCParty情報取り出し
		public SCParty GetSCParty(int summoner)
		{
			return Array.Find(scParties, t => t.summoner == summoner);
		}
		// 召喚士idから召喚士情報取り出し
		public SCSummoner GetSummoner(int id)
		{
			return Array.Find(scSummoners, t => t.id == id);
		}
		// unitから悪魔情報取り出し
		public SCDevil GetDevil(long uniq)
		{
			// Linear search on each call. It returns null when the uniq is not found, so the
			// resolved devil arrays can contain null entries.
			return Array.Find(DevilList.Model.OrgDevils, t => t.uniq == uniq);
		}

		// 配列id指定によるGetPartySummoner
		public SCSummoner GetPartySummoner(int idx)
		{
			// Returns null when there are no parties, when idx is out of range, or when the
			// party's summoner id is not in scSummoners.
			if (scParties == null)
			{
				return null;
			}
			if (idx < 0 || idx >= scParties.Length)
			{
				return null;
			}
			return GetSummoner(scParties[idx].summoner);
		}

		// summoner対応のパーティの配列
		public SCDevil[][] GetPartyDevils(int summoner)
		{
			if (scParties == null)
			{
				return null;
			}
			// Uses the first SCParty with this summoner id. The result has one row per slot in
			// party.data, each as long as that slot's id list. Example: 2 slots of 3 ids give a
			// 2×3 array.
			var party = Array.Find(scParties, t => t.summoner == summoner);
			if (party == null)
			{
				return null;
			}
			var devils = new SCDevil[party.data.Length][];
			for (int ii = 0; ii < devils.Length; ++ii)
			{
				var partydata = party.data[ii];
				devils[ii] = new SCDevil[partydata.devils.Length];
				for (int jj = 0; jj < devils[ii].Length; ++jj)
				{
					devils[ii][jj] = GetDevil(partydata.devils[jj]);
				}
			}
			return devils;
		}

		// summoner, idx対応のパーティ
		public SCDevil[] GetPartyDevils(int summoner, int idx)
		{
			if (scParties == null)
			{
				return null;
			}
			var party = Array.Find(scParties, t => t.summoner == summoner);
			if (party == null)
			{
				return null;
			}
			// This single-slot variant also returns null for an out-of-range idx, a null slot or a
			// null id list, instead of failing.
			if (idx < 0 || idx >= party.data.Length)
			{
				return null;
			}
			var partydata = party.data[idx];
			if (partydata == null || partydata.devils == null)
			{
				return null;
			}
			var devils = new SCDevil[partydata.devils.Length];
			for (int ii = 0; ii < devils.Length; ++ii)
			{
				devils[ii] = GetDevil(partydata.devils[ii]);
			}
			return devils;
		}
		// 指定されたSCPartyの更新
		public virtual int Update(SCParty party)
		{
			// Returns -1 for null, the negative FindIndex result when no stored party has this
			// summoner, and otherwise the index that was replaced.
			if (party == null)
			{
				return -1;
			}
			int index = Array.FindIndex(scParties, t => t.summoner == party.summoner);
			if (index < 0)
			{
				return index;
			}
			scParties[index] = party;
			var summoner = GetPartySummoner(index);
			// The existing Party object is refreshed rather than replaced, so references held
			// elsewhere stay valid. The limit flag is recomputed from the stored limit fields.
			parties[index].Update(summoner, GetPartyDevils(summoner.id), scParties[index], IsLimit(index, limitType, limitSummonerIds));
			return index;
		}
		// idxで指定したパーティがlimit対象かどうかを取得
		public bool IsLimit(int idx, int limitType, int[] limitSummonerIds)
		{
			// Takes the type and id list as arguments instead of reading the fields. It returns
			// false for type 0, a null list, no parties or an out-of-range idx. Example: type 2,
			// ids {3} and a party of summoner 5 give true.
			if (limitType == 0)
			{
				return false;
			}
			if (limitSummonerIds == null)
			{
				return false;
			}
			if (scParties == null)
			{
				return false;
			}
			if (idx < 0 || idx >= scParties.Length)
			{
				return false;
			}
			var summoner = scParties[idx].summoner;
			if (limitType == 1)
			{
				return (Array.Exists(limitSummonerIds, t => t == summoner));
			}
			if (limitType == 2)
			{
				return !(Array.Exists(limitSummonerIds, t => t == summoner));
			}
			return false;
		}
	}
}
