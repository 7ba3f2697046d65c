/*
 * Implements a labelled row of mutually exclusive options. The chosen index is held in Value and
 * reported to registered callbacks when it changes.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class SelectionGrid: Window
	{
		protected OnSelectionGrid onSelectionGrid_ = (Window a, int b) => {};
		protected int value_ = 0;

		///////////////////////////////////////////////////////////////////////////
		public string[] texts
		{
			get;
			set;
		}

		///////////////////////////////////////////////////////////////////////////
		public int Value
		{
			get { return value_; }
			set
			{
				// Callbacks fire only when the incoming index differs from the stored one. The
				// stored index is clamped to the range 0 through texts.Length, so texts must
				// already be set.
				if( value_ != value )
				{
					value_ = Mathf.Clamp(value, 0, texts.Length);
					onSelectionGrid_(this,value_);
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		protected override float ItemHeight { get { return Common.FitGUI.orgHeight * 0.1f; } }

		///////////////////////////////////////////////////////////////////////////
		public SelectionGrid()
		{
			type_ = WindowType.SelectionGrid;
		}

		///////////////////////////////////////////////////////////////////////////
		public SelectionGrid( string title )
			: base( title )
		{
			type_ = WindowType.SelectionGrid;
		}


		///////////////////////////////////////////////////////////////////////////
		public void add(OnSelectionGrid onSelectionGrid)
		{
			onSelectionGrid_ += onSelectionGrid;
		}

		///////////////////////////////////////////////////////////////////////////
		public void remove(OnSelectionGrid onSelectionGrid)
		{
			onSelectionGrid_ -= onSelectionGrid;
		}

		///////////////////////////////////////////////////////////////////////////
		public override void draw()
		{
			// With no options, nothing is drawn, not even the title.
			if(texts == null || texts.Length <= 0)
			{
				return;
			}

			float w = Common.FitGUI.width;
			float h = ItemHeight;

			Common.FitGUI.Label( Title, w );
			GUILayout.BeginHorizontal(GUILayout.Width(w), GUILayout.Height(h));
			// Assigned every frame; the setter filters out unchanged values, so callbacks run only
			// when the user picks a different option.
			Value = Common.FitGUI.SelectionGrid(Value, texts, texts.Length);
			GUILayout.EndHorizontal();
		}
	}
}
