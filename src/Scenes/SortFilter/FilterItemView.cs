/*
 * Creates the filter toggle prefab through the shared ItemView factory with no toggle group,
 * returning it as a FilterItemView.
 */
using TALVORA.uGUI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SortFilter
{
	public class FilterItemView : ItemView
	{
		// フィルターアイテムビュー作成
		public static FilterItemView Create( string name, UnityEngine.Transform root )
		{
			const string Path = "Prefabs/SortFilter/filter_item";
			FilterItemView root0 = ItemView.Create( name, null, Path, root ) as FilterItemView;
			return (root0);
		}
	}
}
