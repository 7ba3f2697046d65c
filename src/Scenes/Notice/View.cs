/*
 * Builds the notice screen as a web view with a three-tab header. Create loads the prefab into the
 * "notice" UI group. Setup then builds the tab widget, labels its tabs from localized text,
 * selects the default tab and starts the web view on the given url. Tab changes reach listeners
 * through onChangeTab as the Tab enum.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Notice
        {
            public class View : Common.WebView.View
            {
                /// <summary>
                /// The values line up with tab indices 0, 1 and 2 as labelled in Setup, so their
                /// order must match the SetText calls.
                /// </summary>
                public enum Tab
                {
                    All,
                    Event,
                    Operation
                }

                public System.Action<Tab> onChangeTab;

                // ======== Inspector 参照 ========

                [SerializeField]
                private Transform trsTabRoot;

                // ======== 成員 ========

                private Common.UI.Tab tab;

                // ======== 処理 ========

                public View()
                {
                }

                public static View Create(Tab defaultTab, string url)
                {
                    var view = Sys.UI.Manager.Create<View>("Prefabs/Notice/" + "notice_ui", null, "notice", null, TALVORA.uGUI.Layer.UI, true);
                    view.Setup(defaultTab, url);
                    return view;
                }

                private void Setup(Tab defaultTab, string url)
                {
                    // This class declares only the two-argument Setup, so this call resolves to
                    // the parameterless Setup of the web view base, and it runs before the tabs
                    // and the web view are used.
                    Setup();
                    tab = Common.UI.Tab.Create(Common.UI.Tab.Num.Three, trsTabRoot);
                    tab.SetText(0, TALVORA.Text.Manager.GetText("notice_tab_all"));
                    tab.SetText(1, TALVORA.Text.Manager.GetText("notice_tab_event"));
                    tab.SetText(2, TALVORA.Text.Manager.GetText("notice_tab_operation"));
                    tab.onChangeTab = (int idx) =>
                    {
                        if (onChangeTab != null)
                        {
                            // The widget's int index is cast straight to Tab, so index 1 becomes
                            // Tab.Event.
                            onChangeTab((Tab)idx);
                        }
                    };
                    // Casting back to int gives the tab index, for example Tab.Operation selects
                    // index 2, the third tab.
                    tab.SetOn((int)defaultTab);
                    PlayWebView(url);
                }
            }
        }
    }
}
