/*
 * Runs the help screen. OnStart creates the web view once and picks the tab from the model's tab
 * key. StartControl attaches the close and tab-change handlers, and StopControl detaches them.
 */
using UnityEngine;

namespace Peltevex.Scenes.Help
{
	public class Control : MonoBehaviour
	{
		private Scene scene_ = null;
		private Model model_ = null;
		private View view = null;

		public void OnInit()
		{}
		
		public void OnStart()
		{
			if (view == null) {
				View.Tab t = View.Tab.Basic;
				string u = Model.BASIC_URL;
				// When the tab key matches a section, the model's full url is loaded under that
				// tab. With no match (tab is empty) the Basic tab and "basic/" page are used. For
				// example, "battle/faq" gives tab "battle/", so it opens the Battle tab at HelpURL
				// + "battle/faq".
				switch (model_.tab) {
				case Model.BASIC_URL:
					t = View.Tab.Basic;
					u = model_.url;
					break;
				case Model.BATTLE_URL:
					t = View.Tab.Battle;
					u = model_.url;
					break;
				case Model.INFO_URL:
					t = View.Tab.Info;
					u = model_.url;
					break;
				case Model.OTHER_URL:
					t = View.Tab.Other;
					u = model_.url;
					break;
				}
				view = View.Create(t, Common.Static.HelpURL + u);
			}
		}
		
		public void StartControl()
		{
			view.onClose = delegate ()
			{
				scene_.OnBackScene();
			};
			// A tab change always loads the section's root page, never the deep path given at
			// start.
			view.onChangeTab = delegate (View.Tab tab)
			{
				switch (tab) {
				case View.Tab.Basic:
					view.PlayWebView(Common.Static.HelpURL + Model.BASIC_URL);
					break;
				case View.Tab.Battle:
					view.PlayWebView(Common.Static.HelpURL + Model.BATTLE_URL);
					break;
				case View.Tab.Info:
					view.PlayWebView(Common.Static.HelpURL + Model.INFO_URL);
					break;
				case View.Tab.Other:
					view.PlayWebView(Common.Static.HelpURL + Model.OTHER_URL);
					break;
				}
			};
		}

		public void StopControl()
		{
			view.onClose = null;
			view.onChangeTab = null;
		}
		
		public void OnEnd()
		{}
	}
}
