using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Common {
	/// <summary>
	/// アイテム
	/// </summary>
	public class Item {
		
		/// <summary>
		/// 登録No
		/// </summary>
		public ObscuredInt ID;

		/// <summary>
		/// 個数
		/// </summary>
		public ObscuredInt Num;

		/// <summary>
		/// バトルアイテムの使用状態
		/// (バトルアイテム専用)
		/// </summary>
		public ObscuredBool IsBattleUse = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="Item"/> class.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="num">Number.</param>
		public Item(int id, int num){
			// Values go into obscured types through implicit conversion so they are not held as
			// plain ints in memory.
			ID = id;
			Num = num;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Item"/> class.
		/// </summary>
		/// <param name="sc">Sc.</param>
		public Item(Http.Item.SCItem sc){
			ID = sc.id;
			Num = sc.num;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Item"/> class.
		/// </summary>
		/// <param name="sc">Sc.</param>
		public Item(Http.Item.SCBattleItem sc) {
			ID = sc.id;
			Num = sc.num;
			// Only battle items carry a use state; the other constructors keep false.
			IsBattleUse = sc.is_use;
		}
	}
}
