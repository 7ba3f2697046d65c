using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Set
{
	/// <summary>
	/// Handed back when the equip screen closes; is_set says whether result_devil and the other
	/// fields were filled.
	/// </summary>
	public class Result
	{
        // finish the setting network process
        public bool is_set = false;

        // devil state after setting magatama (add magatama info and reCalculate devil param)
        public SCDevil result_devil;

        // uniq for getting result_devil from devil list response
        public long maga_uniq;

        // use from receiving magatamas is_new to set makka(modify reword popup about get magatama is_new)
        public int makka;

        // display magatama list for setting magatama : bind Prefab Magatama-List's magatama line view
        public SCMagatama[] mgtms;
	}
}
