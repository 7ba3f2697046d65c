/*
 * Implements a labelled single-line text input whose string is held in Value. Registered callbacks
 * receive the control rather than the new text and read Value themselves.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class Text : Window
	{
		protected OnValueChanged onValueChanged_ = (Window a) => {};
		private string value_ = string.Empty;

		///////////////////////////////////////////////////////////////////////////
		public Text()
		{
			type_ = WindowType.Text;
		}

		///////////////////////////////////////////////////////////////////////////
		public Text( string title )
			: base( title )
		{
			type_ = WindowType.Text;
		}

		///////////////////////////////////////////////////////////////////////////
		public void add(OnValueChanged onValueChanged)
		{
			onValueChanged_ += onValueChanged;
		}

		///////////////////////////////////////////////////////////////////////////
		public void remove(OnValueChanged onValueChanged)
		{
			onValueChanged_ -= onValueChanged;
		}

		///////////////////////////////////////////////////////////////////////////
		public string Value
		{
			get { return value_; }
			set
			{
				// Callbacks run only on an actual change. draw writes the field back every frame,
				// so unchanged text fires nothing.
				if( value_ != value )
				{
					value_ = value;
					onValueChanged_(this);
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		protected override float ItemHeight { get { return Common.FitGUI.orgHeight * 0.05f; } }

		///////////////////////////////////////////////////////////////////////////
		public override void draw()
		{
			float w = Common.FitGUI.width;
			float h = ItemHeight;

			GUILayout.BeginHorizontal(GUILayout.Width(w), GUILayout.Height(h));
			Common.FitGUI.Label( Title, w*0.25f );
			// The label uses a quarter of the width and the field uses 70%.
			Value = Common.FitGUI.TextField(Value, w*0.7f, 30);
			GUILayout.EndHorizontal();
		}
	}
}
