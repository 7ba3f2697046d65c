/*
 * A type code and a position, default -1, that Scene hands back when leaving.
 */
namespace Peltevex.Scenes.Pvp.ChallengedParty
{
	public class Result
	{
		public int   type;

		public float normalizePos = -1;
	}
}
