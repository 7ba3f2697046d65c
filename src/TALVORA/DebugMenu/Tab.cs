/*
 * Keeps one root panel and a stack of the pages opened beneath it, so a menu tab shows one page at
 * a time and can navigate back. The root is pushed in the constructor and is never popped, so draw
 * always has a page to Peek.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class Tab
	{
		private Panel panel_;
		private System.Collections.Generic.Stack<Window> stack_ = new System.Collections.Generic.Stack<Window>();

		///////////////////////////////////////////////////////////////////////////
		public Tab()
		{
			panel_ = new Panel();
			panel_.ParentTab = this;
			stack_.Push(panel_);
		}

		///////////////////////////////////////////////////////////////////////////
		public Tab(string title)
		{
			panel_ = new Panel(title);
			panel_.ParentTab = this;
			stack_.Push(panel_);
		}


		///////////////////////////////////////////////////////////////////////////
		public string Title
		{
			get
			{
				return panel_.Title;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		public Panel Panel
		{
			get
			{
				return panel_;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		public void draw()
		{
			GUILayout.BeginVertical();

			stack_.Peek().draw();

			GUILayout.EndVertical();
		}

		public void push( Panel panel )
		{
			// The push is ignored once 16 pages are on the stack.
			if( stack_.Count < 16 )
			{
				stack_.Push(panel);
			}
		}

		public void pop()
		{
			if( 1 < stack_.Count )
			{
				stack_.Pop();
			}
		}

		public void clearStack()
		{
			while( 1 < stack_.Count )
			{
				stack_.Pop();
			}
		}

		/// <summary>
		/// Unlike Panel.findPanel, this also matches the root's own title.
		/// </summary>
		public Panel findPanel(string title)
		{
			if(title == panel_.Title)
			{
				return panel_;
			}
			return panel_.findPanel(title);
		}

		public Window findControl(string title)
		{
			return panel_.findControl(title);
		}
	}
}
