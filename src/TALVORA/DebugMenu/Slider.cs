/*
 * Implements a labelled horizontal slider over a float range. It stores a clamped value and calls
 * registered callbacks whenever the value changes.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class Slider: Window
	{
		protected OnSlider onSlider_ = (Window a, float b) => {};
		protected float minValue_ = 0.0f, maxValue_ = 1.0f;
		protected float value_ = 0.0f;

		///////////////////////////////////////////////////////////////////////////
		public float Value
		{
			get { return value_; }
			set
			{
				// The comparison uses the raw input, and clamping comes after it; for example,
				// with range 0..1, assigning 1.5 stores 1 and reports 1.
				if( value_ != value )
				{
					value_ = Mathf.Clamp(value, minValue_, maxValue_);
					onSlider_(this,value_);
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////
		protected override float ItemHeight { get { return Common.FitGUI.orgHeight * 0.08f; } }

		///////////////////////////////////////////////////////////////////////////
		public Slider()
		{
			type_ = WindowType.Slider;
		}

		///////////////////////////////////////////////////////////////////////////
		public Slider( string title )
			: base( title )
		{
			type_ = WindowType.Slider;
		}


		///////////////////////////////////////////////////////////////////////////
		public void add(OnSlider onSlider)
		{
			onSlider_ += onSlider;
		}

		///////////////////////////////////////////////////////////////////////////
		public void remove(OnSlider onSlider)
		{
			onSlider_ -= onSlider;
		}

		///////////////////////////////////////////////////////////////////////////
		public void setMinMax(float minValue, float maxValue)
		{
			minValue_ = Mathf.Min(minValue, maxValue);
			maxValue_ = Mathf.Max(minValue, maxValue);
			if(Mathf.Abs(maxValue_-minValue_)< 0.00001f)
			{
				maxValue_ = minValue_+0.0001f;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		public override void draw()
		{
			float w = Common.FitGUI.width;
			float h = ItemHeight;

			GUILayout.BeginHorizontal(GUILayout.Width(w), GUILayout.Height(h));
			Common.FitGUI.Label( Title, w*0.2f );
			// The label takes a fifth of the width. The slider result is written back every frame,
			// and only changes trigger callbacks.
			Value = Common.FitGUI.HorizontalSlider(Value, minValue_, maxValue_);
			GUILayout.EndHorizontal();
		}
	}
}
