/*
 * Reports the picked devil, its slot, whether it was removed, the new task info and the response
 * back to the dispatch scene.
 */
using Peltevex.Http.Dispatch;

namespace Peltevex.Scenes.Dispatch.SelectDevil
{
	public class Result
	{
		public long 	uniq;
		public int 		idx;
		public bool 	is_remove;
		public SCDispatchInfo info;
		public DispatchResponse arg;

		public void Set(long uniq, int idx, bool is_remove, SCDispatchInfo info, DispatchResponse arg)
		{
			this.uniq 		= uniq;
			this.idx 		= idx;
			this.is_remove	= is_remove;
			this.info = info;
			this.arg = arg;
		}
	}
}
