/*
 * Owns the debug menu as a singleton component: a list of tabs, the flag and log helpers, and the
 * layout settings passed to FitGUI. On awake it sets up FitGUI scaling, creates the Root tab,
 * initialises the flag and log helpers (the log helper adds its own tabs) and hides the menu. Each
 * OnGUI pass draws a tab selector and then the selected tab's current page. Other code reaches the
 * menu through the static properties, all of which go through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

namespace TALVORA.DebugMenu
{
	public class Manager : Common.Singleton<Manager>
	{
		public const string Name = "DebugMenuManager";

		[SerializeField]
		private bool _verticalSlider;

		[SerializeField]
		private int baseScreenWidth = 640;
		[SerializeField]
		private int baseScreenHeight = 1136;

		[SerializeField]
		private int baseFontSize = 15;
		[SerializeField]
		private int baseFontSizeSmall = 10;
		[SerializeField]
		private int baseFontSizeLarge = 20;

		private GUISkin skin_;
		private Panel rootPanel_;

		private System.Collections.Generic.List<Tab> tabs_ = new List<Tab>();
		private Flag flag_ = new Flag();
		private Log log_ = new Log();

		private int tabIndex_;

		private System.Text.StringBuilder stringBuilder_ = new System.Text.StringBuilder();
		private float ItemHeight { get { return Common.FitGUI.orgHeight * 0.08f; } }

		public static System.Action<bool> onShow;

		/// <summary>
		/// Maps visibility to Instance.enabled. onShow receives the new value before it is applied,
		/// and only when the value actually changes.
		/// </summary>
		public static bool Show
		{
			get { return Instance.enabled; }
			set
			{
				if( Instance.enabled != value )
				{
					if( onShow != null )
					{
						onShow(value);
					}
					Instance.enabled = value;
				}
			}
		}

		public static Panel RootPanel { get { return Instance.rootPanel_; } }
		public static Flag Flag { get { return Instance.flag_; } }
		public static Log Log { get { return Instance.log_; } }

		public static bool verticalSlider { get { return Instance._verticalSlider; } }

		/// <summary>
		/// Titles are unique: if a tab with this title exists, it is returned as is and onDraw is
		/// not attached to it.
		/// </summary>
		public Panel addTab( string title, Window.OnDraw onDraw = null )
		{
			foreach( Tab tab in tabs_ )
			{
				if( tab.Title == title )
				{
					return tab.Panel;
				}
			}

			var newTab = new Tab( title );
			newTab.Panel.add( onDraw );

			tabs_.Add( newTab );
			return newTab.Panel;
		}

		public void removeTab( string title )
		{
			for( int i = 0; i < tabs_.Count; ++i )
			{
				if( tabs_[i].Title == title )
				{
					tabs_.RemoveAt( i );
					// Reassigning re-clamps the index to the shorter list; for example, index 2 of
					// 3 tabs becomes 1 after a removal.
					TabIndex = TabIndex;
					break;
				}
			}
		}

		public Tab findTab( string title )
		{
			for( int i = 0; i < tabs_.Count; ++i )
			{
				if( tabs_[i].Title == title )
				{
					return tabs_[i];
				}
			}

			return null;
		}

		public int TabIndex
		{
			get { return tabIndex_; }
			set { tabIndex_ = Mathf.Clamp( value, 0, tabs_.Count - 1 ); }
		}
		/// <summary>
		/// Write-only: selects the tab whose root panel is the given panel. A panel that is not
		/// found, including any sub-panel, leaves the index unchanged.
		/// </summary>
		public Panel CurrentTabPanel
		{
			set
			{
				for(int i = 0; i < tabs_.Count; ++i)
				{
					if(value == tabs_[i].Panel)
					{
						TabIndex = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the one shared builder, emptied. A caller must finish with its contents before
		/// anything else reads this property.
		/// </summary>
		public static System.Text.StringBuilder SharedStringBuilder { get { var sb = Instance.stringBuilder_; sb.Length = 0; return sb; } }


		///////////////////////////////////////////////////////////////////////////
		protected override void OnSingletonAwake()
		{
			Common.FitGUI.Initialize( baseScreenWidth, baseScreenHeight, baseFontSize, baseFontSizeSmall, baseFontSizeLarge );

			// Root is created first, so it is tab 0, ahead of the tabs that log_.initialize_ adds.
			rootPanel_ = addTab( "Root" );

			flag_.initialize_();
			log_.initialize_();

			Show = false;
		}

		///////////////////////////////////////////////////////////////////////////
		protected override void OnSingletonDestroy()
		{
		}

		///////////////////////////////////////////////////////////////////////////
		private void Start()
		{
		}

		///////////////////////////////////////////////////////////////////////////
		private void OnGUI()
		{
			// Titles are rebuilt every frame, so added or removed tabs take effect on the next GUI
			// pass.
			string[] titles = new string[tabs_.Count];
			for( int i = 0; i < tabs_.Count; ++i )
			{
				titles[i] = tabs_[i].Title;
			}

			GUILayout.BeginVertical();
			TabIndex = Common.FitGUI.SelectionGrid( TabIndex, titles, titles.Length );
			// The tab draws whatever page is on top of its own stack, which is not necessarily its
			// root.
			tabs_[TabIndex].draw();
			GUILayout.EndVertical();
		}

	}
}
