/*
 * Event pairing a ModelDevil with a StatusView.UpdateInfo value.
 */
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle
{
	internal class EventUnitUpdate : EventBase
	{
		public ModelDevil devil;
		public StatusView.UpdateInfo statusUpdateInfo;
	}
}
