/*
 * Defines the base type for every debug-menu element: a kind tag, a title, a parent link and a
 * draw hook that subclasses override. Subclasses set type_ in their constructors, and Panel code
 * switches on Type instead of checking runtime types. The helpers here walk Parent links to reach
 * the root page, its Tab, or a readable path string.
 */
using UnityEngine;
using System.Text;

namespace TALVORA.DebugMenu
{
	public class Window
	{
		public enum WindowType
		{
			Window,
			Panel,
			Button,
			Toggle,
			Text,
			Slider,
			Label,
			SelectionGrid,
			SliderText,
		}

		/// <summary>
		/// Callback signatures used by the controls; each passes the sending control first.
		/// </summary>
		public delegate void OnClick(Window window);
		public delegate void OnSelectionGrid(Window window, int selected);
		public delegate void OnSlider(Window window, float value);
		public delegate void OnToggle(Window window, bool value);
		public delegate void OnValueChanged(Window window);
		public delegate void OnDraw(Window window);

		protected WindowType type_;

		protected string title_ = string.Empty;

		///////////////////////////////////////////////////////////////////////////
		public Window()
		{
			type_ = WindowType.Window;
			Parent = null;
		}

		///////////////////////////////////////////////////////////////////////////
		public Window(string title)
		{
			type_ = WindowType.Window;
			title_ = title;
		}


		///////////////////////////////////////////////////////////////////////////
		public WindowType Type
		{
			get
			{
				return type_;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		public string Title
		{
			get
			{
				return title_;
			}
			set
			{
				title_ = value;
			}
		}

		public Window Parent
		{
			get;
			set;
		}

		protected virtual float ItemHeight { get { return Common.FitGUI.orgHeight * 0.05f; } }

		public virtual void draw()
		{
		}

		/// <summary>
		/// Uses the manager's shared builder, so the string must be taken before another call to
		/// getPath or SharedStringBuilder; the ToString here does that.
		/// </summary>
		public string getPath()
		{
			StringBuilder sb = Manager.SharedStringBuilder;
			pathBackTrace( sb );
			return sb.ToString();
		}

		public Window getRoot()
		{
			var w = this;
			while( w.Parent != null )
			{
				w = w.Parent;
			}
			return w;
		}

		public Tab getTab()
		{
			var w = this;
			while( w.Parent != null )
			{
				w = w.Parent;
			}
			// Only a root Panel carries a ParentTab. A root of any other kind yields null.
			return w.Type == WindowType.Panel ? (w as Panel).ParentTab : null;
		}

		/// <summary>
		/// Recurses upward first, so titles are appended starting from the root; for example, Root
		/// then Sound gives " / Root / Sound".
		/// </summary>
		private void pathBackTrace( StringBuilder stringBuilder )
		{
			if( Parent != null )
			{
				Parent.pathBackTrace( stringBuilder );
			}
			stringBuilder.AppendFormat(" / {0}", Title);
		}

	}
}
