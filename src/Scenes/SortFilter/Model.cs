/*
 * Holds the state of the sort and filter screen: the sort names and current sort, order direction,
 * a type value, a message and up to five filter tabs. SetFilter replaces FilterItems with a new
 * list. It passes each of five parallel sets of tab name, item names and selected index through
 * SetupFilter together with that tab's position.
 */
using System.Collections.Generic;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SortFilter
{
	public class Model
	{
		public string[] sorts;

		public int sortIndex;
		public int filterSelected;
		public bool filterMulti;
		public string filterMsg;
		public bool ascend;
		public int type;

		public SCInGameTutorial igt; //ドラマチュートリアルを持つかどうか


		/// <param name="selected">フィルターで選択する対象インデックス</param>
		/// <param name="multi">false:同時に複数フィルターの可能性なし, true:フィルター同時使用可能性あり</param>
		public void SetFilter(int selected, bool multi, long index1, long index2, long index3, long index4, long index5, string[] items1, string[] items2, string[] items3, string[] items4, string[] items5, string tab1, string tab2, string tab3, string tab4, string tab5, string msg, int mask)
		{
			this.filterSelected = selected;
			this.filterMulti = multi;
			this.filterMsg = msg;

			FilterItems = new List<FilterItem>();
			SetupFilter(tab1, items1, index1, mask, 0);
			SetupFilter(tab2, items2, index2, mask, 1);
			SetupFilter(tab3, items3, index3, mask, 2);
			SetupFilter(tab4, items4, index4, mask, 3);
			SetupFilter(tab5, items5, index5, mask, 4);
		}
		/// <summary>
		/// Adds a tab only when its name is non-null, so FilterItems holds just the tabs given and
		/// may have fewer than five. Bit idx of mask marks the tab disabled: mask 5 (binary 101)
		/// disables tabs 0 and 2. When filters can't combine, every tab but filterSelected starts
		/// with index 0.
		/// </summary>
		private void SetupFilter(string tab, string[] items, long selected, int mask, int idx)
		{
			if (tab != null)
			{
				// multi = false かつ 選択対象でなければ sleect 値を消す
				if (!filterMulti && filterSelected != idx)
				{
					selected = 0;
				}

				this.FilterItems.Add(new FilterItem(tab, items, selected, (mask & (1 << idx)) != 0));
			}
		}


		/********************************************************
		 * プロパティ
		 ********************************************************/
		public List<FilterItem> FilterItems { get; private set; }


		/// <summary>
		/// 複数掛け用のアイテムクラス
		/// </summary>
		/// <remarks>主に、外部で使用する場合はこのクラスを公開する</remarks>
		public class FilterItem
		{
			public string name;
			public string[] data;
			/// <summary>
			/// Bit mask of chosen entries in data; the view sets bit n when entry n is checked.
			/// </summary>
			public long index;
			public bool isDisable;

			public FilterItem(string name, string[] data, long index, bool isDisable)
			{
				this.name = name;
				// A null array becomes an empty one, so the view can read data.Length for any
				// item.
				if (data == null)
				{
					this.data = new string[]{};
				}
				else
				{
					this.data = data;
				}
				this.index = index;
				this.isDisable = isDisable;
			}
		}
	}
}
