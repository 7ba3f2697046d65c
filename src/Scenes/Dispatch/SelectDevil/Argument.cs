/*
 * Carries slot ids, the target slot index, task info and the dispatch response into the selection
 * scene; focus restores the list position.
 */
using Peltevex.Http.Dispatch;

namespace Peltevex.Scenes.Dispatch.SelectDevil
{
	public class Argument
	{
		public int	idx;
		public long[]	selected;
		public SCDispatchInfo info;
		public DispatchResponse arg;
		public int focus;

		public Argument(long[] selected, int idx, SCDispatchInfo info, DispatchResponse arg = null, int focus = 0)
		{
			this.idx = idx;
			this.selected = selected;
			this.info = info;
			this.arg = arg;
			this.focus = focus;
		}
	}
}
