/*
 * Keeps tamper-resistant battle counters and turns them into data for sending. There are two Data
 * sets, one for the current wave and one for the whole battle, and each holds one RandomValue per
 * Type. SetObscuredDetector must run with a non-null detector before either set exists. ClearWave
 * replaces only the wave set. The detector callback and GetCheatCount share isLock_, so neither
 * counts while the other is running. CreateInfoWave and CreateInfo read the stored counts into
 * SCCheat objects.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

namespace Peltevex.Scenes.Battle.Cheat
{
	public class DataManager : BattleCommon.Singleton<DataManager>
	{
		/// <summary>チート関数の呼出最大数</summary>
		const int VarNameMax = 5;
		/// <summary>チート関数の呼出中ロック名</summary>
		const string CheatCountLockName = "[cheatCount_ isLock]";
		/// <summary>ウェーブ中のデータ</summary>
		Data waveData_ = null;
		/// <summary>戦闘全体のデータ</summary>
		Data data_ = null;

		/// <summary>チート関数の呼出中ロック</summary>
		bool isLock_;
		/// <summary>検出クラス</summary>
		public ObscuredCheatingDetector ObscuredDetector { get; private set; }
		/// <summary>ランダム値取得</summary>
		public int CountRandomValue
		{
			get
			{
				// Returns the random base of the battle-wide CheatCnt entry, so it needs data_ to
				// have been created by SetObscuredDetector.
				return data_.Get(Type.CheatCnt).Rnd();
			}
		}

		/// <summary>アンチチートの初期化を行う</summary>
		/// <param name="detector">アンチチートの初期化済み検出クラス。</param>
		public void SetObscuredDetector(ObscuredCheatingDetector detector)
		{
			ObscuredDetector = detector;
			// With a null detector the method stops here and both Data sets stay null, so the wave
			// getters return -1 and SetValue and IncValue do nothing.
			if (ObscuredDetector == null)
				return;
			ObscuredCheatingDetector.StartDetection(() =>
			{
				// GetCheatCount also holds isLock_. A detection that arrives while it is reading
				// is dropped here, and GetCheatCount adds one instead if it finds the lock already
				// held when it starts.
				if (isLock_)
					return;
				isLock_ = true;
				try
				{
					// Each detection raises both the wave and the battle CheatCnt by one, and the
					// null checks skip any set that has not been created yet.
					if (waveData_ != null)
						waveData_.Get(Type.CheatCnt).Count();
					if (data_ != null)
						data_.Get(Type.CheatCnt).Count();
				}
				finally
				{
					isLock_ = false;
				}
			});
			// Both sets are made after detection starts, so a detection that fires first is
			// counted in neither.
			waveData_ = new Data();
			data_ = new Data();
		}

		/// <summary>異常値の検出を行っているか確認する</summary>
		/// <returns>検出が一度もなく、検出クラスが無いか動作していない場合に真</returns>
		public bool IsDetectorError()
		{
			// GetCheatCount counts a null data_ as one, so isErr is true only when data_ exists,
			// shows no tampering and has counted no detection.
			var isErr = GetCheatCount() == 0;
			// ObscuredDetectorがnull＝検出が行われていないため、ここへ来る時おかしい
			if (isErr && ObscuredDetector == null)
				return true;
			// 検出が動作しているか確認
			if (isErr && !ObscuredCheatingDetector.IsRunning)
				return true;
			return false;
		}

		/// <summary>
		/// Adds up one suspicion number: one if called while locked, one for null data, one each
		/// for a tampered value or base, the positive CheatCnt, and one more if CheatCnt is
		/// negative. Example: not locked, no tampering and a count of 3 gives 3, while a count of
		/// -2 gives 1.
		/// </summary>
		int GetCheatCount(Data data)
		{
			var ret = 0;
			// ロック中は呼出数を+1する
			if (isLock_)
				ret++;
			// Holding the lock makes detection callbacks skip while the entry is being read.
			isLock_ = true;
			try
			{
				if (data == null)
					ret++;
				else
				{
					// 値が改ざんされていたら加算
					if (data.IsValueCheat(Type.CheatCnt))
						ret++;
					// ランダム値が改ざんされていたら加算
					if (data.IsRndCheat(Type.CheatCnt))
						ret++;
					var cnt = data.Get(Type.CheatCnt).Value();
					ret += Math.Max(cnt, 0);
					if (cnt < 0)
						ret++;
				}
			}
			finally
			{
				isLock_ = false;
			}
			return ret;
		}

		/// <summary>ウェーブ中のチート関数呼出数を取得する</summary>
		/// <returns>チート関数の呼出数</returns>
		public int GetCheatCountWave()
		{
			return GetCheatCount(waveData_);
		}

		/// <summary>戦闘全体のチート関数呼出数を取得する</summary>
		/// <returns>チート関数の呼出数</returns>
		public int GetCheatCount()
		{
			return GetCheatCount(data_);
		}

		/// <summary>ウェーブ中の値を取得する</summary>
		/// <param name="type">取得する値の種類</param>
		/// <returns>値。-1で失敗。</returns>
		public int GetValueWave(Type type)
		{
			// The -1 result means no wave set exists, because the Data constructor adds an entry
			// for every declared Type.
			if (waveData_ == null)
				return -1;
			Data.RandomValue val = waveData_.Get(type);
			if (val == null)
				return -1;
			return val.Value();
		}

		/// <summary>現在値を取得する</summary>
		/// <param name="type">取得する値の種類</param>
		/// <returns>値</returns>
		public int GetValue(Type type)
		{
			Data.RandomValue val = data_.Get(type);
			if (val == null)
				return -1;
			return val.Value();
		}

		/// <summary>値を書き換える</summary>
		/// <param name="type">書き換える値の種類</param>
		/// <param name="value">設定する値</param>
		/// <param name="btlCount">戦闘全体にも適用させるか</param>
		public void SetValue(Type type, int value, bool btlCount = true)
		{
			if (waveData_ == null)
				return;
			// The wave counter is overwritten with value, but the battle counter has value added
			// to it. Setting ClearTurn to 3 in each of two waves leaves the wave at 3 and the
			// battle at 6.
			Data.RandomValue val = waveData_.Get(type);
			if (val != null)
				val.Set(value);
			if (!btlCount)
				return;
			val = data_.Get(type);
			if (val != null)
				val.Add(value);
		}

		/// <summary>値を加算する</summary>
		/// <param name="type">書き換える値の種類</param>
		/// <param name="btlCount">戦闘全体にも適用させるか</param>
		public void IncValue(Type type, bool btlCount = true)
		{
			if (waveData_ == null)
				return;
			// Both counters go up by one, and the battle counter only when btlCount is true.
			Data.RandomValue val = waveData_.Get(type);
			if (val != null)
				val.Count();
			if (!btlCount)
				return;
			val = data_.Get(type);
			if (val != null)
				val.Count();
		}

		/// <summary>ウェーブ中の値を初期化する</summary>
		public void ClearWave()
		{
			// A new set draws new random bases, so every wave counter reads 0 again while the
			// battle set keeps its totals.
			waveData_ = new Data();
		}

		/// <summary>ウェーブ中の値を送信用に取得する</summary>
		/// <returns>送信データ</returns>
		public Peltevex.Http.Battle.SCCheat CreateInfoWave()
		{
			var info = new Peltevex.Http.Battle.SCCheat();
			// Each field is -1 while no wave set exists.
			info.turn = GetValueWave(Type.ClearTurn);
			info.p_act = GetValueWave(Type.PlayerActCnt);
			info.e_act = GetValueWave(Type.EnemyActCnt);
			return info;
		}

		/// <summary>全体の値を送信用に取得する</summary>
		/// <returns>送信データ</returns>
		public Peltevex.Http.Battle.SCCheat CreateInfo()
		{
			var info = new Peltevex.Http.Battle.SCCheat();
			// mem_cnt is the full suspicion sum from GetCheatCount, including tamper flags, not
			// just the number of detections.
			info.mem_cnt = GetCheatCount();
			info.dtcr_err = IsDetectorError() ? 1 : 0;
			return info;
		}

		/// <summary>値を格納するクラス</summary>
		class Data
		{
			/// <summary>値</summary>
			public Dictionary<Type, RandomValue> dict_ = new Dictionary<Type, RandomValue>();

			/// <summary>初期化</summary>
			public Data()
			{
				// 格納する値の種類を取得してディクショナリを作る
				foreach (Type val in Enum.GetValues(typeof(Type)))
					dict_.Add(val, new RandomValue());
			}

			/// <summary>値が改ざんされているか確認する</summary>
			/// <returns>値が改ざんされている</returns>
			public bool IsValueCheat()
			{
				// Stops at the first tampered entry. DataManager itself uses the per-Type
				// overloads.
				foreach (KeyValuePair<Type, RandomValue> keyValue in dict_)
				{
					var val = keyValue.Value;
					// 値が改ざんされていたら真を返す
					if (val.IsValueCheat())
						return true;
				}
				return false;
			}

			/// <summary>値が改ざんされているか確認する</summary>
			/// <param name="type">確認する種類</param>
			/// <returns>値が改ざんされている</returns>
			public bool IsValueCheat(Type type)
			{
				// A Type with no key is treated as tampered.
				if (!dict_.ContainsKey(type))
					return true;
				// 値が改ざんされていたら真を返す
				if (dict_[type].IsValueCheat())
					return true;
				return false;
			}

			/// <summary>ランダム値が改ざんされているか確認する</summary>
			/// <returns>ランダム値が改ざんされている</returns>
			public bool IsRndCheat()
			{
				foreach (KeyValuePair<Type, RandomValue> keyValue in dict_)
				{
					var val = keyValue.Value;
					// ランダム値が改ざんされていたら真を返す
					if (val.IsRndCheat())
						return true;
				}
				return false;
			}

			/// <summary>ランダム値が改ざんされているか確認する</summary>
			/// <param name="type">確認する種類</param>
			/// <returns>ランダム値が改ざんされている</returns>
			public bool IsRndCheat(Type type)
			{
				if (!dict_.ContainsKey(type))
					return true;
				// ランダム値が改ざんされていたら真を返す
				if (dict_[type].IsRndCheat())
					return true;
				return false;
			}

			/// <summary>値を取得する</summary>
			/// <param name="type">取得する値の種類</param>
			/// <returns>値</returns>
			public RandomValue Get(Type type)
			{
				// The indexer throws KeyNotFoundException for a Type that is not in dict_, and the
				// constructor adds every declared value.
				return dict_[type];
			}

			/// <summary>実際に値を格納するクラス</summary>
			public class RandomValue
			{
				/// <summary>値</summary>
				ObscuredInt value_;
				/// <summary>ランダム値</summary>
				ObscuredInt rnd_;

				/// <summary>初期化</summary>
				public RandomValue()
				{
					// ランダム値と値に同じ値を設定する
					rnd_ = UnityEngine.Random.Range(619, 787339);
					// The stored value is value_ minus rnd_, so a new entry reads 0 while memory
					// holds a random number from 619 to 787338. For example, a base of 1000 makes
					// value_ 1000, two Count calls make it 1002, and Value returns 2.
					value_ = rnd_;
					// 値として表示されているだけではわからないように暗号化する
					rnd_.RandomizeCryptoKey();
					value_.RandomizeCryptoKey();
				}

				/// <summary>値を加算する</summary>
				public void Count()
				{
					// Stops at int.MaxValue instead of wrapping around to a negative number.
					if (value_ < int.MaxValue)
						value_++;
				}

				/// <summary>値を設定する</summary>
				/// <param name="value">設定する値</param>
				public void Set(int value)
				{
					// Puts value on top of the base so that Value returns exactly value. A base of
					// 1000 and Set(5) store 1005.
					value_ = Math.Min(rnd_.GetDecrypted() + value, int.MaxValue);
				}

				/// <summary>値を加算する</summary>
				/// <param name="value">加算する値</param>
				public void Add(int value)
				{
					// Adds to the offset value directly and leaves the base unchanged, so Value
					// grows by value.
					value_ = value_ + value;
				}

				/// <summary>値を返す</summary>
				/// <returns>値</returns>
				public int Value()
				{
					return value_.GetDecrypted() - rnd_.GetDecrypted();
				}

				/// <summary>値が改ざんされているか確認する</summary>
				/// <returns>値が改ざんされている</returns>
				public bool IsValueCheat()
				{
					// 値が改ざんされていたら真を返す
					return value_.IsCheck(true);
				}

				/// <summary>ランダム値を返す</summary>
				/// <returns>ランダム値</returns>
				public int Rnd()
				{
					// CountRandomValue reads this for CheatCnt.
					return rnd_.GetDecrypted();
				}

				/// <summary>ランダム値が改ざんされているか確認する</summary>
				/// <returns>ランダム値が改ざんされている</returns>
				public bool IsRndCheat()
				{
					// ランダム値が改ざんされていたら真を返す
					return rnd_.IsCheck(true);
				}
			}
		}
		/// <summary>格納する値の種類</summary>
		public enum Type
		{
			/// <summary>チート関数の呼出数</summary>
			CheatCnt,
			/// <summary>クリアしている最大ターン数</summary>
			ClearTurn,
			/// <summary>プレイヤーの行動回数</summary>
			PlayerActCnt,
			/// <summary>敵の行動回数</summary>
			EnemyActCnt,
		}
	}
}
