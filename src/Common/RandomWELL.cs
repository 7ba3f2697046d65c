using System;
using System.Collections.Generic;

namespace Peltevex.Common
{
	/// <summary>
	/// WELL512による乱数. 全体で一つの系列を共有する.
	/// </summary>
	public static class RandomWELL
	{
		/// <summary>
		/// value()の結果. 0以上、指定した上限未満.
		/// </summary>
		public struct Value
		{
			private readonly int value_;

			public Value(int value)
			{
				value_ = value;
			}

			public int toInt()
			{
				return value_;
			}

			public static bool operator <(Value lhs, int rhs) { return lhs.value_ < rhs; }
			public static bool operator >(Value lhs, int rhs) { return lhs.value_ > rhs; }
		}

		private const int StateSize = 16;

		private static readonly uint[] state_ = new uint[StateSize];
		private static uint index_;

		static RandomWELL()
		{
			srandUTC();
		}

		/// <summary>
		/// 乱数周期の初期化.
		/// </summary>
		public static void srand(uint seed)
		{
			// The 16 state words are filled from the seed with a linear congruential step, so
			// the state is never all zero.
			uint x = seed;
			for (int i = 0; i < StateSize; ++i)
			{
				x = x * 1812433253u + (uint)i + 1u;
				state_[i] = x;
			}
			index_ = 0;
		}

		/// <summary>
		/// 現在時刻(UTC)で乱数周期を初期化する.
		/// </summary>
		public static void srandUTC()
		{
			long ticks = DateTime.UtcNow.Ticks;
			srand((uint)ticks ^ (uint)(ticks >> 32));
		}

		/// <summary>
		/// 32bitの乱数.
		/// </summary>
		public static uint rand()
		{
			uint a = state_[index_];
			uint c = state_[(index_ + 13) & 15];
			uint b = a ^ c ^ (a << 16) ^ (c << 15);
			c = state_[(index_ + 9) & 15];
			c ^= (c >> 11);
			a = state_[index_] = b ^ c;
			uint d = a ^ ((a << 5) & 0xDA442D24u);
			index_ = (index_ + 15) & 15;
			a = state_[index_];
			state_[index_] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
			return state_[index_];
		}

		/// <summary>
		/// 0以上1未満の乱数.
		/// </summary>
		public static float frand()
		{
			return (rand() >> 8) * (1.0f / 16777216.0f);
		}

		/// <summary>
		/// min以上max未満の整数. maxがmin以下ならminを返す.
		/// </summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return min + (int)(rand() % (uint)(max - min));
		}

		/// <summary>
		/// min以上max以下の実数.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * ((rand() >> 8) * (1.0f / 16777215.0f));
		}

		/// <summary>
		/// 0以上max未満の値.
		/// </summary>
		public static Value value(int max)
		{
			return new Value(Range(0, max));
		}

		/// <summary>
		/// 百分率の判定. rateが100以上なら必ず、0以下なら決して成立しない.
		/// </summary>
		public static bool LE(int rate)
		{
			return (int)(rand() % 100) + 1 <= rate;
		}

		/// <summary>
		/// matchを満たす要素から一つを選び、その添字を返す. 候補がなければ-1.
		/// </summary>
		public static int selectRandom<T>(T[] array, int param, Func<T, int, bool> match)
		{
			if (null == array)
			{
				return -1;
			}
			List<int> candidates = new List<int>(array.Length);
			for (int i = 0; i < array.Length; ++i)
			{
				if (match(array[i], param))
				{
					candidates.Add(i);
				}
			}
			if (0 == candidates.Count)
			{
				return -1;
			}
			return candidates[Range(0, candidates.Count)];
		}

		/// <summary>
		/// matchを満たす要素から重複なく最大count個を選び、その添字をlistに入れて選んだ数を返す.
		/// </summary>
		public static int selectMultipleRandom<T>(out int[] list, int count, T[] array, int param, Func<T, int, bool> match)
		{
			List<int> candidates = new List<int>();
			if (null != array)
			{
				for (int i = 0; i < array.Length; ++i)
				{
					if (match(array[i], param))
					{
						candidates.Add(i);
					}
				}
			}
			int num = Math.Max(0, Math.Min(count, candidates.Count));
			list = new int[num];
			for (int i = 0; i < num; ++i)
			{
				// Each pick is swapped to the front part so it cannot be picked again.
				int j = Range(i, candidates.Count);
				int t = candidates[i];
				candidates[i] = candidates[j];
				candidates[j] = t;
				list[i] = candidates[i];
			}
			return num;
		}
	}
}
