/*
 * Event carrying a single SCDevil value from the Http devil data.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Battle
{
	internal class EventShowDevilSimple : EventBase
	{
		public SCDevil devil;
	}
}
