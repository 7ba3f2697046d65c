/*
 * Tracks a fixed row of press-turn icons and spends or grants turns on them, where each icon holds
 * zero, one or two half-turn units. The constructor sizes the row at MaxPressTurnIcon slots, and
 * they stay empty until reset fills a run of full icons after some leading empty ones. dec,
 * decHalf and decHalfPass then consume units, while add and addHalf fill the slot after the last
 * occupied one and advance _lastIconIndex. Count sums units across slots, so a half icon adds 1
 * and a full one adds 2.
 */
using System.Collections;
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
	public class ModelPressTurn : IEnumerable
	{
		public const int MaxCount = 2;
		public const int HalfCount = 1;
		// DBにてMAX11に設定しているが、10以上時の表示が不明なので、仮に8としておく
		// (スプレッドシートには記載がないためスルーで問題ない)
		public const int MaxPressTurnIcon = 8;

		/// <summary>
		/// After construction this is always MaxPressTurnIcon, whatever numIcons and maxAdditional
		/// were passed.
		/// </summary>
		public int Length { get { return _icons.Length; } }

		public int Count
		{
			get
			{
				int count = 0;
				for (int i = 0; i < _icons.Length; ++i) { count += _icons[i].Count; }
				return count;
			}
		}
		
		public int MaxAdditional { get { return _maxAdditional; } }
		
		public Icon this[int index] { get { return _icons[index]; } }
		public ModelGroup.GroupType Type { get; private set; }
		private Icon[] _icons = new Icon[0];
		private int _maxAdditional;
		private int _numInitIcon;
		private int _lastIconIndex;

		public ModelPressTurn(int numIcons, int maxAdditional, ModelGroup.GroupType type)
		{
			// numIcons plus maxAdditional; reset subtracts maxAdditional again, so only numIcons
			// survives from this sum.
			_numInitIcon = numIcons + maxAdditional;
			_maxAdditional = maxAdditional;
			Type = type;

			//仕様変更により「押しターン最大数=MaxPressTurnIcon」で固定になったので、
			//味方側は使用する可能性のある最大数でアイコン枠を固定する。

			_icons = new Icon[MaxPressTurnIcon];
		}

		IEnumerator IEnumerable.GetEnumerator() { return _icons.GetEnumerator(); }

		/// <summary>
		/// One slot's units: 2 is full, 1 is half, 0 is empty. The add and dec methods clamp into
		/// 0..MaxCount, so add on a half icon gives full, not 3.
		/// </summary>
		public struct Icon
		{
			private int _count;

			public int Count { get { return _count; } }
			public bool IsFull { get { return _count == MaxCount; } }
			public bool IsHalf { get { return _count == HalfCount; } }
			public bool IsEmpty { get { return _count == 0; } }

			public void reset() { _count = MaxCount; }
			public void setEmpty() { _count = 0; }
			public void add() { _count = Mathf.Min(MaxCount, _count + 2); }
			public void addHalf() { _count = Mathf.Min(MaxCount, _count + 1); }
			public void dec() { _count = Mathf.Max(0, _count - 2); }
			public void decHalf() { _count = Mathf.Max(0, _count - 1); }
		}

		public void reset(int emptyCount, int additional)
		{
			//0は常に空の状態で開始する。他は全埋めアイコンから開始する
			int numInit = _numInitIcon - _maxAdditional + additional;

			// Example: numIcons 4, additional 1 and emptyCount 1 give numInit 5. Slot 0 is empty,
			// slots 1–4 are full, slots 5–7 are empty, and _lastIconIndex becomes 4. If emptyCount
			// reaches numInit, no slot is filled.
			emptyCount = Mathf.Min(emptyCount, _icons.Length);
			numInit = Mathf.Min(numInit, _icons.Length);

			for (int i = 0; i < emptyCount; ++i) { _icons[i].setEmpty(); }
			for (int i = emptyCount; i < numInit; ++i) { _icons[i].reset(); }
			for (int i = numInit; i < _icons.Length; ++i) { _icons[i].setEmpty(); }

			_lastIconIndex = numInit - 1;
		}

		public bool isEmpty()
		{
			for (int i = 0; i < _icons.Length; ++i) { if (_icons[i].IsEmpty == false) { return false; } }
			return true;
		}


		// 通常1回攻撃用
		// ターンを消費しアクション出来たらtrue
		// このアクション時に削れるのは『半分アイコンを持っている』という条件の
		// モブが存在した時
		public bool dec()
		{
			// Half icons are used up first, so the action turns a half icon empty. Only when none
			// exists does it spend a whole full icon. Returns false when every slot is empty.
			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsHalf)
				{
					_icons[i].decHalf();
					return true;
				}
			}

			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsFull)
				{
					_icons[i].dec();
					return true;
				}
			}
			return false;
		}


		// 必殺技2ターン攻撃用
		// ターンを消費しアクション出来たらtrue
		// このアクション時に削れるのは『フルアイコンを持っている』という条件の
		// モブが存在した時
		public bool decHalf()
		{
			// This reverses the priority of dec: a full icon drops to half before any half icon is
			// emptied, so each call spends exactly one unit.
			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsFull)
				{
					_icons[i].decHalf();
					return true;
				}
			}

			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsHalf)
				{
					_icons[i].decHalf();
					return true;
				}
			}
			return false;
		}


		//押しターンパス。
		//登録半分アイコン、登録フルアイコンの順目にターンを使用。ターンが使われた時点で終了。
		public void decHalfPass()
		{
			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsHalf)
				{
					_icons[i].decHalf();
					return;
				}
			}

			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsFull)
				{
					_icons[i].decHalf();
					return;
				}
			}
		}


		public bool add()
		{
			// Scans from the right for the last occupied slot and fills the slot after it. It
			// returns false without adding when that occupied slot is the final one. If all slots
			// are empty, the fallback writes at _lastIconIndex + 1 but still returns false and
			// leaves the index unchanged.
			for (int i = _icons.Length - 1; i >= 0; --i)
			{
				if (_icons[i].IsEmpty) {  continue; }
				//位置座標は、枠数上限に近づくとアイコンを表示しないために、
				//アイコンを追加する前に常にインデックスを設定しておく。
				if (i < _icons.Length - 1) 
				{
					_lastIconIndex++;
					_icons[i + 1].add();
					return true;
				} 
				return false;
			}
			if (_lastIconIndex + 1 < _icons.Length) 
			{
				_icons[_lastIconIndex + 1].add();
			}
			return false;
		}


		public bool addHalf()
		{
			for (int i = _icons.Length - 1; i >= 0; --i)
			{
				if (_icons[i].IsEmpty) { continue; }
				//位置座標は、枠数上限に近づくとアイコンを表示しないために、
				//アイコンを追加する前に常にインデックスを設定しておく。
				if (i < _icons.Length - 1)
				{
					_lastIconIndex++;
					_icons[i + 1].addHalf();
					return true;
				}
				return false;
			}

			if (_lastIconIndex + 1 < _icons.Length) 
			{
				_icons[_lastIconIndex + 1].addHalf();
			}
			return false;
		}


		public void decAll()
		{
			// Takes two units from every occupied slot, which empties both full and half icons.
			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsEmpty == false)
				{
					_icons[i].dec();
				}
			}
		}

		public bool hasHalf()
		{
			for (int i = 0; i < _icons.Length; ++i)
			{
				if (_icons[i].IsHalf) { return true; }
			}
			return false;
		}
		

		// 毒の時、ターンが追加できるかどうかを返す
		// アイコンが満杯だったら減らすだけになる
		public bool IsAdd()
		{
			// Example: with slots 0–3 occupied it finds slot 3 and returns true. If slot 7 is
			// occupied or every slot is empty, it returns false.
			for (int i = _icons.Length - 1; i >= 0; --i)
			{
				if(_icons[i].IsEmpty == false)
				{
					return i < _icons.Length - 1 ? true : false;
				}
			}
			return false;
		}
	}
}
