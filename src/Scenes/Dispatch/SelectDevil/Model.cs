/*
 * Devil list model for the slot picker. It holds the slot ids, target slot, task info and dispatch
 * response it was given, and uses its own list key.
 */
using System.Linq;
using Peltevex.Http.Party;
using Peltevex.Http.Dispatch;
using Peltevex.Http.Devil;
using Peltevex.Game;

namespace Peltevex.Scenes.Dispatch.SelectDevil
{
	public class Model : Game.DevilList.Model
	{
		public 	long[]	selected;
		public	int		idx;	
		public	SCDispatchInfo info;
		public DispatchResponse res;

		public void Initialize(int _idx, long[] _selected, SCDispatchInfo _info, DispatchResponse _res)
		{
			this.res = _res;
			this.idx = _idx;
			this.selected = _selected;
			this.info = _info;
			Initialize ("DispatchDevilList", Sort.Order, Order.Descend, Filter.Race);
		}
	}
}
