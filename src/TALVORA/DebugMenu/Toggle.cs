/*
 * Implements a labelled checkbox holding a bool Value, true by default, and calls registered
 * callbacks with the new value whenever it flips.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class Toggle: Window
	{
		protected OnToggle onToggle_ = (Window a, bool b) => {};
		protected bool value_ = true;

		///////////////////////////////////////////////////////////////////////////
		public Toggle()
		{
			type_ = WindowType.Toggle;
		}

		///////////////////////////////////////////////////////////////////////////
		public Toggle( string title )
			: base( title )
		{
			type_ = WindowType.Toggle;
		}

		///////////////////////////////////////////////////////////////////////////
		public bool Value
		{
			get { return value_; }
			set
			{
				if( value_ != value )
				{
					value_ = value;
					onToggle_(this,value_);
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		protected override float ItemHeight { get { return Common.FitGUI.orgHeight * 0.05f; } }

		///////////////////////////////////////////////////////////////////////////
		public void add(OnToggle onToggle)
		{
			onToggle_ += onToggle;
		}

		///////////////////////////////////////////////////////////////////////////
		public void remove(OnToggle onToggle)
		{
			onToggle_ -= onToggle;
		}

		///////////////////////////////////////////////////////////////////////////
		public override void draw()
		{
			// The toggle's result is fed back through Value each frame, so callbacks fire only on
			// a click that changes it.
			Value = Common.FitGUI.Toggle(Value, Title, Common.FitGUI.width, ItemHeight);
		}
	}
}
