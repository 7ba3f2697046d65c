/*
 * Holds the item id, present id and box lot the selection scene was opened with, which Control
 * forwards to Confirm. Both ids default to -1 until Initialize runs.
 */
using Peltevex.Http.Item;

namespace Peltevex.Scenes.MagatamaBox
{
	//================================================================================
	/// <summary>モデルクラス</summary>
	//================================================================================
	public class Model
	{
		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable
		private SCBDBox lot;

		///////////////////////////////////////////////////////////////
		// property
		private int item_id = -1;
		public int Item_id => item_id;
		private long present_id = -1;
		public long Present_id => present_id;

		public SCBDBox Lot => lot;

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		public void Initialize(int item_id, SCBDBox lot, long present_id)
		{
			// The parameter order here (item, lot, present) differs from the Confirm model's
			// Initialize.
			this.item_id = item_id;
			this.lot = lot;
			this.present_id = present_id;
		}
	}
}
