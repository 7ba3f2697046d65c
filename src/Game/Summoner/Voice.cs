/*
 * Plays the current summoner's voice lines. AddCueSheet stores a name in the static field name and
 * registers the cue sheet "vo_chr_" + name with the voice player. Every Play call builds its sheet
 * from that same field, so nothing plays until a sheet has been added. The Play* helpers pick a
 * cue from TABLE by type and index through Data.Get. RemoveCueSheet unregisters the sheet and
 * clears the name, and GetData returns the two asset data entries for a sheet.
 */
namespace Peltevex.Game.Summoner {
	using System.Collections.Generic;
	using Peltevex;
	using Peltevex.Common;
	using Peltevex.Sys.Sound.Voice;
	using Peltevex.Http.Summoner;
	using TALVORA.Ab;

	/// <summary>
	/// 管理人　ボイス
	/// </summary>
	public class Voice {
		const string CUE_SHEET = "vo_chr_";
		/// <summary>
		/// Shared by every Play overload; null or empty means no sheet is loaded, and playback is
		/// skipped.
		/// </summary>
		static string name = null;

		/// <summary>
		/// Each TYPE_ value is the row of TABLE that holds that situation's cue names, so the
		/// constants and the row order must stay in step.
		/// </summary>
		private const int TYPE_ASSISTEE = 0;
		private const int TYPE_ASSISTER = 1;
		private const int TYPE_BACKUP   = 2;
		private const int TYPE_CHANGE   = 3;
		private const int TYPE_GAMEOVER = 4;
		private const int TYPE_LVUP     = 5;
		private const int TYPE_RESULT   = 6;
		private const int TYPE_START    = 7;
		private const int TYPE_FACILITY = 8;
		private const int TYPE_PARTY    = 9;

		private static readonly string[][] TABLE = new string[][] {
			new string[] {//アシスティー
				"battle_assistee_000",
				"battle_assistee_001",
				"battle_assistee_002",
			},
			new string[] {//アシスター
				"battle_assister_000",
				"battle_assister_001",
				"battle_assister_002",
			},
			new string[] {//バックアップ
				"battle_backup_000",
				"battle_backup_001",
				"battle_backup_002",
			},
			new string[] {//キャラチェンジ
				"battle_change_000",
				"battle_change_001",
				"battle_change_002",
			},
			new string[] {//ゲームオーバー
				"battle_gameover_000",
				"battle_gameover_001",
				"battle_gameover_002",
			},
			new string[] {//レベルアップ
				"battle_lvup_000",
				"battle_lvup_001",
				"battle_lvup_002",
			},
			new string[] {//リザルト画面（かけ声無し）
				"battle_result_000",
				"battle_result_001",
				"battle_result_002",
			},
			new string[] {//バトル開始めくり前
				"battle_start_000",
				"battle_start_001",
				"battle_start_002",
			},
			new string[] {//施設ページ
				"facility_000",
				"facility_001",
				"facility_002",
				"facility_003",
				"facility_004",
				"facility_005",
				"facility_006",
				"facility_007",
				"facility_008",
				"facility_009",
				"facility_010",
			},
			new string[] {//パーティ編成画面
				"party_000",
				"party_001",
				"party_002",
				"party_003",
				"party_004",
			},
		};

		/// <summary>
		/// キューの読み込み
		/// </summary>
		/// <param name="name">キューシート名</param>
		public static List<TALVORA.Ab.Data> GetData(string name) {
			// The parameter name hides the static field here; the returned list holds the .acb
			// entry first and the .awb entry second.
			List<TALVORA.Ab.Data> list = new List<TALVORA.Ab.Data>();
			var cue_name = CUE_SHEET + name;
			list.Add(Manager.GetData(cue_name + ".acb"));
			list.Add(Manager.GetData(cue_name + ".awb"));
			return list;
		}


		/// <summary>
		/// キューシートの読み込み
		/// </summary>
		/// <param name="name">キューシート名</param>
		public static void AddCueSheet(string name) {
			Voice.name = name;
			Peltevex.Sys.Sound.Voice.Player.AddCueSheet(CUE_SHEET + name);
		}


		/// <summary>
		/// キューシートの読み込み
		/// </summary>
		/// <param name="sbd">atkbd</param>
		public static void AddCueSheet(SCBD sbd) {
			if (sbd == null) return;
			// The SCBD's img value also serves as the cue sheet suffix.
			AddCueSheet(sbd.img);
		}


		/// <summary>
		/// キューシートの読み込み
		/// </summary>
		/// <param name="smn">サモナー情報</param>
		public static void AddCueSheet(SCSummoner smn) {
			if (smn == null) return;
			// Resolves the SCBD for the summoner id; if none is found, the SCBD overload returns
			// without changing anything.
			var sbd  = Context.FindSummoner(smn.id);
			AddCueSheet(sbd);
		}


		/// <summary>
		/// キューシートを削除
		/// </summary>
		/// <param name="name">キューシート名</param>
		public static void RemoveCueSheet(string name) {
			// Clears the current name whatever name is passed, so any removal stops later Play
			// calls until a sheet is added again.
			Voice.name = null;
			Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(CUE_SHEET + name);
		}


		/// <summary>
		/// キューシートを削除
		/// </summary>
		/// <param name="sbd">atkbd</param>
		public static void RemoveCueSheet(SCBD sbd) {
			if (sbd == null) return;
			RemoveCueSheet(sbd.img);
		}


		/// <summary>
		/// キューシートを削除
		/// </summary>
		/// <param name="smn">サモナー情報</param>
		public static void RemoveCueSheet(SCSummoner smn) {
			if (smn == null) return;
			var sbd = Context.FindSummoner(smn.id);
			RemoveCueSheet(sbd);
		}


		/// <summary>
		/// 再生
		/// </summary>
		public static void Play(int id) {
			// The sheet comes from the stored name, not from an argument, so the sheet last added
			// is always the one played.
			if (string.IsNullOrEmpty(name)) return;
			Peltevex.Sys.Sound.Voice.Player.Play(CUE_SHEET + name, id);
		}


		/// <summary>
		/// 再生
		/// </summary>
		public static void Play(string cue) {
			if (string.IsNullOrEmpty(name)) return;
			Peltevex.Sys.Sound.Voice.Player.Play(CUE_SHEET + name, cue);
		}


		/// <summary>
		/// アシスティー　セリフ再生
		/// </summary>
		public static void PlayAssistee(int idx = -1) {
			// The default -1 asks Data.Get to choose a random line of this type.
			Play(TYPE_ASSISTEE, idx);
		}


		/// <summary>
		/// アシスター　セリフ再生
		/// </summary>
		public static void PlayAssister(int idx = -1) {
			Play(TYPE_ASSISTER, idx);
		}


		/// <summary>
		/// バックアップ　セリフ再生
		/// </summary>
		public static void PlayBackup(int idx = -1) {
			Play(TYPE_BACKUP, idx);
		}


		/// <summary>
		/// キャラチェンジ　セリフ再生
		/// </summary>
		public static void PlayChange(int idx = -1) {
			Play(TYPE_CHANGE, idx);
		}


		/// <summary>
		/// ゲームオーバー　セリフ再生
		/// </summary>
		public static void PlayGameOver(int idx = -1) {
			Play(TYPE_GAMEOVER, idx);
		}


		/// <summary>
		/// レベルアップ　セリフ再生
		/// </summary>
		public static void PlayLevelup(int idx = -1) {
			Play(TYPE_LVUP, idx);
		}


		/// <summary>
		/// リザルト　セリフ再生
		/// </summary>
		public static void PlayResult(int idx = -1) {
			Play(TYPE_RESULT, idx);
		}


		/// <summary>
		/// バトル開始　セリフ再生
		/// </summary>
		public static void PlayStart(int idx = -1) {
			Play(TYPE_START, idx);
		}


		/// <summary>
		/// 施設　セリフ再生
		/// </summary>
		public static void PlayFacility(int idx = -1) {
			Play(TYPE_FACILITY, idx);
		}


		/// <summary>
		/// パーティ Voice再生
		/// </summary>
		public static void PlayParty(int idx = -1) {
			Play(TYPE_PARTY, idx);
		}


		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="type">再生セリフ種別</param>
		/// <param name="idx">再生する番号</param>
		private static void Play(int type, int idx) {
			// Resolves type and index to a cue name, then plays it through the string overload on
			// the current sheet.
			Play(Data.Get(type, idx));
		}


		//--
		public class Data {
			public static string Get(int type, int idx = -1) {
				if (idx == -1) {
					// A random index is drawn over the whole row; an explicit one is used as
					// given, e.g. PlayFacility(3) resolves to TABLE[8][3], "facility_003".
					idx = RandomWELL.Range(0, TABLE[type].Length);
				}

				// An index outside the row yields null rather than an exception.
				if (idx < 0 || idx >= TABLE[type].Length) {
					return null;
				}
				return TABLE[type][idx];
			}
		}
	}
}
