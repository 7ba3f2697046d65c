/*
 * Event data: a devil id defaulting to -1, and an animation flag defaulting to true.
 */
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle
{
	internal class EventPlayerStatusRefresh : EventBase
	{
		public int devilId = -1;
		public bool isAnimation = true;
	}
}
