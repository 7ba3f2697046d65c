/*
 * Implements a slider with a text field beside it, so a float value within a range can be either
 * dragged or typed. Both inputs go through the same clamping Value setter and the same callback
 * list.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public class SliderText: Window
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
		public SliderText()
		{
			type_ = WindowType.SliderText;
		}

		///////////////////////////////////////////////////////////////////////////
		public SliderText( string title )
			: base( title )
		{
			type_ = WindowType.SliderText;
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
			Value = Common.FitGUI.HorizontalSlider(Value, minValue_, maxValue_);
			// The field shows the value with two decimals, and only text that differs from that
			// and parses as a float is applied. For example, value 0.5 shows "0.50"; typing "0.75"
			// sets 0.75, while unparsable text changes nothing.
			string s = Value.ToString("f2");
			string t = Common.FitGUI.TextField(s, w*0.1f, 30);
			float v;
			if(t != s && float.TryParse(t, out v))
			{
				Value = v;
			}
			GUILayout.EndHorizontal();
		}
	}
}
