/*
 * Handed back on leaving; id stays -1 and is_got false unless a purchase reaches every prize
 * level.
 */
namespace Peltevex.Scenes.GrowupOffer {
//----
public class Result {
	public bool is_got  = false;
	public long id = -1;

	//========
	public Result() {
	}
}
}
