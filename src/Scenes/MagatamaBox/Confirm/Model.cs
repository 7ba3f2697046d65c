/*
 * Holds what the confirmation scene was opened with: item, present, part and series ids, the box
 * lot, and a flag that gates back navigation. Every id defaults to -1, which Control treats as
 * unset.
 */
using Peltevex.Http.Item;

namespace Peltevex.Scenes.MagatamaBox.Confirm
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
		/// <summary>
		/// Written by Control around the server request and read by Scene.OnBackScene; while false,
		/// back presses do nothing.
		/// </summary>
		public bool is_back = true;

		///////////////////////////////////////////////////////////////
		// property
		private int item_id = -1;
		private long present_id = -1;
		private int parts_id = -1;
		private int series_id = -1;

		public int Item_id => item_id;
		public long Present_id => present_id;

		public int Parts_id => parts_id;
		public int Series_id => series_id;

		public SCBDBox Lot => lot;

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		public void Initialize(int item_id, long present_id, int parts_id, int series_id, SCBDBox lot)
		{
			this.item_id = item_id;
			this.present_id = present_id;
			this.parts_id = parts_id;
			this.series_id = series_id;
			this.lot = lot;
		}
	}
}
