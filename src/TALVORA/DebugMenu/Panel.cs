/*
 * Implements a menu page that holds child windows and draws them as a list, with sub-pages shown
 * as buttons. Pages form a tree through Parent. The Tab at the root keeps a stack of open pages,
 * and draw pushes, pops or clears that stack through getTab when navigation buttons are pressed.
 * The add methods work as get-or-create keyed on control type and title, so calling them each time
 * a page is built returns the same control instead of a duplicate. The find methods search by
 * title, either one level deep or through the whole subtree.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALVORA.DebugMenu
{
	public class Panel : Window
	{
		/// <summary>
		/// Starts as an empty delegate so it can be invoked without a null check; add and remove
		/// combine callbacks onto it.
		/// </summary>
		protected Window.OnDraw onDraw_ = (Window a) => {};

		protected List<Window> children_ = new List<Window>();
		private Vector2 scrollPosition;

		///////////////////////////////////////////////////////////////////////////
		public Panel()
		{
			type_ = WindowType.Panel;
		}

		///////////////////////////////////////////////////////////////////////////
		public Panel( string title )
			: base( title )
		{
			type_ = WindowType.Panel;
		}

		/// <summary>
		/// Set only on a tab's root panel; getTab reaches it by walking Parent up to that root.
		/// </summary>
		public Tab ParentTab
		{
			get;
			set;
		}

		protected override float ItemHeight { get { return Common.FitGUI.orgHeight * 0.08f; } }


		///////////////////////////////////////////////////////////////////////////
		public void add(OnDraw onDraw)
		{
			onDraw_ += onDraw;
		}

		///////////////////////////////////////////////////////////////////////////
		public void remove(OnDraw onDraw)
		{
			onDraw_ -= onDraw;
		}

		///////////////////////////////////////////////////////////////////////////
		public override void draw()
		{
			float w = Common.FitGUI.width;
			float h = ItemHeight;

			GUILayout.BeginVertical();

			GUILayout.BeginHorizontal();

			// After Back or Top, the layout groups opened above are closed before returning, which
			// keeps Begin and End calls balanced; the rest of the page is not drawn this frame.
			if(Common.FitGUI.Button("Back", w*0.333f, h))
			{
				var t = getTab();
				if(t != null)
				{
					t.pop();
				}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
				return;
			}
			if(Common.FitGUI.Button("Top", w*0.333f, h))
			{
				var t = getTab();
				if(t != null)
				{
					t.clearStack();
				}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
				return;
			}

			GUILayout.EndHorizontal();

			// The path runs from the root, for example " / Root / Sound / Volume".
			var path = getPath();
			Common.FitGUI.Label( path, w, h*0.75f );

			if(Manager.verticalSlider)
			{
				scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Common.FitGUI.orgWidth));
			}

			foreach( var c in children_)
			{
				if( c.Type == WindowType.Panel )
				{
					// A sub-page appears as a button that pushes it onto the tab's stack. The loop
					// stops right after the push, so later children are skipped for this frame.
					if(Common.FitGUI.Button(c.Title, w, h))
					{
						var t = getTab();
						if(t != null)
						{
							t.push(c as Panel);
						}
						break;
					}
				}
				else
				{
					c.draw();
				}
			}

			if(Manager.verticalSlider)
			{
				GUILayout.EndScrollView();
			}

			// Custom drawing callbacks run after all children, inside the outer vertical group.
			onDraw_(this);

			GUILayout.EndVertical();
		}

		/// <summary>
		/// Checks every direct child before descending, so a match one level down wins over a
		/// deeper one. The descent then goes depth-first in child order.
		/// </summary>
		public Panel findPanel(string title)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Panel && c.Title == title )
				{
					return c as Panel;
				}
			}

			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Panel )
				{
					var found = (c as Panel).findPanel(title);
					if( found != null )
					{
						return found;
					}
				}
			}

			return null;
		}

		public Panel findChildPanel(string title)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Panel && c.Title == title )
				{
					return c as Panel;
				}
			}

			return null;
		}


		public Window findControl(string title)
		{
			foreach( var c in children_ )
			{
				if( c.Type != WindowType.Panel && c.Title == title )
				{
					return c;
				}
			}

			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Panel )
				{
					var found = (c as Panel).findControl(title);
					if( found != null )
					{
						return found;
					}
				}
			}

			return null;
		}

		public Window findChildControl(string title)
		{
			foreach( var c in children_ )
			{
				if( c.Type != WindowType.Panel && c.Title == title )
				{
					return c;
				}
			}

			return null;
		}


		/// <summary>
		/// Removes the first child of any type that has this title, then returns the tab to its
		/// root page. Breaking right after Remove stops the foreach from continuing over a modified
		/// list, which List enumeration does not allow.
		/// </summary>
		public void remove(string title)
		{
			foreach( var c in children_ )
			{
				if( c.Title == title )
				{
					children_.Remove(c);
					var t = getTab();
					if(t != null)
					{
						t.clearStack();
					}
					break;
				}
			}
		}

		/// <summary>
		/// When a panel with this title already exists, its callbacks are left as they are; only a
		/// newly created panel gets onDraw.
		/// </summary>
		public Panel addPanel(string title, OnDraw onDraw = null)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Panel && c.Title == title )
				{
					return c as Panel;
				}
			}

			var p = new Panel( title );

			if( onDraw != null)
			{
				p.add(onDraw);
			}

			p.Parent = this;
			children_.Add( p );

			return p;
		}

		public Button addButton(string title, OnClick onClick)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Button && c.Title == title )
				{
					return c as Button;
				}
			}

			var b = new Button( title );
			b.Parent = this;

			if( onClick != null)
			{
				b.add(onClick);
			}

			children_.Add( b );
			return b;
		}

		/// <summary>
		/// On reuse, the existing toggle's Value is reset to initValue, which fires its callbacks
		/// if the value changes, but onToggle is not added again. A new toggle gets its callback
		/// before its value is set, so an initValue of false fires the callback at once.
		/// </summary>
		public Toggle addToggle(string title, OnToggle onToggle, bool initValue = true)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Toggle && c.Title == title )
				{
					var t = c as Toggle;
					t.Value = initValue;
					return t;
				}
			}

			var toggle = new Toggle( title );
			toggle.Parent = this;

			if( onToggle != null)
			{
				toggle.add(onToggle);
			}

			toggle.Value = initValue;

			children_.Add( toggle );
			return toggle;
		}

		public Text addText(string title, OnValueChanged onValueChanged)
		{
			return addText(title, onValueChanged, string.Empty);
		}

		public Text addText(string title, OnValueChanged onValueChanged, string initValue)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Text && c.Title == title )
				{
					var t = c as Text;
					t.Value = initValue;
					return t;
				}
			}

			var text = new Text( title );
			text.Parent = this;

			if( onValueChanged != null)
			{
				text.add(onValueChanged);
			}

			text.Value = initValue;

			children_.Add( text );
			return text;
		}

		/// <summary>
		/// setMinMax runs before Value is assigned, so initValue is clamped to the new range; for
		/// example, initValue 5 with range 0..2 stores 2. A reused slider keeps its old range.
		/// </summary>
		public Slider addSlider(string title, OnSlider onSlider, float initValue, float minValue, float maxValue)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Slider && c.Title == title )
				{
					var s = c as Slider;
					s.Value = initValue;
					return s;
				}
			}

			var slider = new Slider( title );
			slider.Parent = this;
			slider.setMinMax(minValue, maxValue);

			if( onSlider != null)
			{
				slider.add(onSlider);
			}

			slider.Value = initValue;

			children_.Add( slider );
			return slider;
		}

		public Label addLabel(string title)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.Label && c.Title == title )
				{
					return c as Label;
				}
			}

			var l = new Label( title );
			l.Parent = this;

			children_.Add( l );
			return l;
		}

		/// <summary>
		/// texts must be set before Value, because the Value setter reads texts.Length.
		/// </summary>
		public SelectionGrid addSelectionGrid(string title, string[] texts, OnSelectionGrid onSelectionGrid, int initValue )
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.SelectionGrid && c.Title == title )
				{
					var g = c as SelectionGrid;
					g.texts = texts;
					g.Value = initValue;
					return g;
				}
			}

			var grid = new SelectionGrid( title );
			grid.Parent = this;
			grid.texts = texts;

			if( onSelectionGrid != null)
			{
				grid.add(onSelectionGrid);
			}

			grid.Value = initValue;

			children_.Add( grid );
			return grid;
		}


		public SliderText addSliderText(string title, OnSlider onSlider, float initValue, float minValue, float maxValue)
		{
			foreach( var c in children_ )
			{
				if( c.Type == WindowType.SliderText && c.Title == title )
				{
					var s = c as SliderText;
					s.Value = initValue;
					return s;
				}
			}

			var slider = new SliderText( title );
			slider.Parent = this;
			slider.setMinMax(minValue, maxValue);

			if( onSlider != null)
			{
				slider.add(onSlider);
			}

			slider.Value = initValue;

			children_.Add( slider );
			return slider;
		}

	}
}
