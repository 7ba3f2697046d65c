/*
 * Carries the chosen sort, filter tab, five filter bit masks, order and type.
 */
namespace Peltevex.Scenes.SortFilter {
	public class Result
	{
		public int sortIndex;
		public int filterType;
		public long filterIndex1;
		public long filterIndex2;
		public long filterIndex3;
		public long filterIndex4;
		public long filterIndex5;
		public bool ascend;
		public int type;
	}
}
