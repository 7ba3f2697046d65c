/*
 * Holds the item list for the screen and the two flags that decide how it is filtered.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Boost
{
	public class Model
	{
		public bool is_battle_list = false;
		public bool is_talk = false;
		#region Fields
		private SCPrizeItem[] books = null;
		#endregion

		public SCPrizeItem[] Books
		{
			get {
				return this.books;
			}
		}
		public void Initialize(SCPrizeItem[] books)
		{
			// A null list is ignored, and any earlier books are kept.
			if (books == null) {
				return;
			}

			// For a battle list outside talk, null entries are dropped. Items whose data has
			// effect_type 21 are also dropped, but items with no data entry are kept.
			if (is_battle_list && !is_talk) {
				// バトルアイテム一覧の場合かつストーリーでない場合
				List<SCPrizeItem> datas = new List<SCPrizeItem> ();
				for (int i = 0; i < books.Length; i++) {
					if (books [i] != null) {
						SCBD item = Common.Context.FindItem (books [i].id);
						if (item == null || item.effect_type != 21) {
							datas.Add (books [i]);
						}
					}
				}
				this.books = datas.ToArray ();
			} else {
				this.books = books;
			}
		}
		#region ItemAPI

		/// <summary>
		/// 個数を減らす。
		/// </summary>
		/// <param name="id">Id.</param>
		public void SubItem(int id)
		{
			int idx;
			// Only the first entry with a matching id is decremented. There is no lower bound, and
			// an unknown id changes nothing.
			idx = System.Array.FindIndex (this.books, (T) => { return T != null && T.id == id; });
			if (idx > -1) {
				this.books [idx].num--;
			}
		}

		#endregion

	}
}
