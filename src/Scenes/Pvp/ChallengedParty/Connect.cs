/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace Peltevex.Scenes.Pvp.ChallengedParty
{
	public class Connect
	{
		public Connect() {}
	}
}
