namespace Peltevex.Scenes.MagatamaBox.Confirm
{
    using Http.Item;
    using UiEffect;

    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument
    {
       /// <summary>
        /// くじのデータ.
        /// </summary>
        public SCBDBox lot = null;
 
       /// <summary>
        /// アイテムID.
        /// </summary>
        public int item_id = -1;
        
        /// <summary>
        /// プレゼントID.
        /// </summary>
        public long present_id = -1;

        /// <summary>
        /// パーツ.
        /// </summary>
        public int parts_id = -1;

        /// <summary>
        /// シリーズ.
        /// </summary>
        public int series_id = -1;

		/// <summary>
		/// ガチャ.
		/// </summary>
        /// <param name="item_id">ガチャ券ID.</param>
        /// <param name="present_id">プレゼントから来た場合のID.</param>
        /// <param name="parts_id">パーツ.</param>
        /// <param name="series_id">シリーズ.</param>
		/// <param name="lot">ガチャリングされるラインナップ.</param>
		/// <param name="clr_base">ルーレット.</param>.
		public Argument(
            int item_id, 
            long present_id, 
            int parts_id, 
            int series_id, 
            SCBDBox lot, 
            GradientColor clr_base = null
        ) {
            // clr_base is taken in but never stored.
            this.item_id = item_id;
            this.present_id = present_id;
            this.parts_id = parts_id;
            this.series_id = series_id;
			this.lot = lot;
        }
    }
}
