/*
 * Sort entry toggle built from its own sort_item prefab through the shared ItemView factory.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scenes.SortFilter;

namespace Peltevex.Scenes.SortFilter
{
	public class SortItemView : ItemView
	{
		public SortItemView()
		{
		}

		public static new SortItemView Create( string name, ToggleGroup group, Transform root )
		{
			SortItemView o = ItemView.Create( name, group, "Prefabs/SortFilter/sort_item", root ) as SortItemView;
			return o;
		}
	}
}
