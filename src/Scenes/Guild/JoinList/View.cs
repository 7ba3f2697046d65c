/*
 * Creates the guild join-list screen from its prefab on the UI layer, under the given group, and
 * passes it the guilds to list.
 */
using Peltevex.Http.Guild;
using UnityEngine;

namespace Peltevex.Scenes.Guild.JoinList
{

	public class View : Peltevex.Utility.MVC.View
	{
		public View()
		{}

		public static View Create( SCGuildData[] joins, string group )
		{
			var view = Peltevex.Sys.UI.Manager.Create<View>(
				"Prefabs/Guild/JoinList/guild_list_ui", null, group, null, TALVORA.uGUI.Layer.UI, false);
			view.Setup(joins);
			return view;
		}

		private void Setup( SCGuildData[] joins )
		{
		}
	}
}
