/*
 * Chooses which items the item list shows: all items or skill cards only.
 */
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.ItemList
{
	public enum Filter
	{
		all,
		skill_card
	}
}
