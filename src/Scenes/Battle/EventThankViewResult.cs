/*
 * This event carries no data, so only its type distinguishes it.
 */
namespace Peltevex.Scenes.Battle
{
	internal class EventThankViewResult : EventBase
	{
	}
}
