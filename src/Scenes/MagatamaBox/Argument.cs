namespace Peltevex.Scenes.MagatamaBox
{
    using Http.Item;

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
        /// ガチャ.
        /// </summary>
        /// <param name="item_id">ガチャ券ID.</param>
        /// <param name="present_id">プレゼントから来た場合のID.</param>
        /// <param name="lot">ガチャリングされるラインナップ.</param>
        public Argument(int item_id, SCBDBox lot, long present_id = -1)
        {
            // item_id and present_id keep -1 unless given; present_id stays -1 when the draw does
            // not come from a gift.
            this.item_id = item_id;
            this.lot = lot;
            this.present_id = present_id;
        }
    }
}
