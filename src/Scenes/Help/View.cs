/*
 * Help web view with a four-tab bar. Create instantiates the overlay prefab in the "help" group.
 * Setup labels the tabs, maps tab indices to the Tab enum, selects the starting tab and loads the
 * first URL.
 */
using System;
using TALVORA.Text;
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Common.WebView;

namespace Peltevex.Scenes.Help
{
	public class View : Common.WebView.View
	{
		public System.Action<Tab> onChangeTab = null;

		#region private
		[SerializeField]
		private Transform trsTabRoot;
		#endregion

		private Common.UI.Tab tab;

		public enum Tab
		{
			Basic = 0,
			Battle,
			Info,
			Other
		}

		public static View Create(Tab defaultTab, string url)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/Help/help_ui", null, "help", null, TALVORA.uGUI.Layer.Overlay, true);

			view.Setup(defaultTab, url);

			return view;
		}

		private void Setup(Tab defaultTab, string url)
		{
			Setup();

			// Tab
            tab = Common.UI.Tab.Create(Peltevex.Common.UI.Tab.Num.Four, trsTabRoot);
			tab.SetText((int)Tab.Basic, TALVORA.Text.Manager.GetText("help_tab_basic"));
			tab.SetText((int)Tab.Battle, TALVORA.Text.Manager.GetText("help_tab_battle"));
			tab.SetText((int)Tab.Info, TALVORA.Text.Manager.GetText("help_tab_contents"));
			tab.SetText((int)Tab.Other, TALVORA.Text.Manager.GetText("help_tab_other"));
			// The index is cast straight to Tab, so the enum order Basic=0 to Other=3 must match
			// the indices used in SetText.
			tab.onChangeTab = delegate(int _idx)
			{
				if(onChangeTab != null) onChangeTab((Tab)_idx);
			};
			// If SetOn raises onChangeTab here, the null check drops it, because Control assigns
			// onChangeTab only later in StartControl.
			tab.SetOn((int)defaultTab);
			
			// 表示
			PlayWebView(url);
		}
	}
}
