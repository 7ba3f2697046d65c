/*
 * Benchmark overlay UI: the score text and a gauge are set from outside, while Update animates
 * decorative gauges and a scrolling block of random text. Start seeds a frequency for each dummy
 * gauge, the word list and an empty line buffer. Update then appends a new random line at random
 * intervals of up to returnTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Benchmark{
	public class View : Peltevex.Utility.MVC.View {

		[SerializeField] private Text	txt		= null;
		[SerializeField] private Image	gauge	= null;

		[SerializeField] private Image[] dummyGauges = null;
		[SerializeField] private Text	dummyText = null;
		[SerializeField] private int	dummyTextLines = 68;
		[SerializeField] private float	returnTime = 0.5f;
		private float[]		dummyGaugeValues;
		private string[]	dummyTextStrings;
		private string[]	dummyWords;
		private float		nextReturnTime;

		public float Disp{
			set{
				// The value is scaled by 10000 before formatting with the "benchmark_pt" text, so
				// 0.1234 shows as 1234.
				txt.text = TALVORA.Text.Manager.GetText("benchmark_pt", value * 10000f);
			}
		}
		
		public float GaugeTime{
			set{
				gauge.fillAmount = value;
			}
		}

		public static View Create(){
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Benchmark/benchmark_ui", null, "benchmark", null, TALVORA.uGUI.Layer.UI);
			return view;
		}

		string GetLine()
		{
			string s = string.Empty;
			// Builds a line of 0 to 4 words, since the integer Random.Range excludes its upper
			// bound.
			int num = Random.Range(0, 5);
			for(int i=0; i<num; i++) {
				s	+=	dummyWords[Random.Range(0, dummyWords.Length-1)];
			}
			return s;
		}
		/// <summary>
		/// Scrolls the buffer: each line moves one slot older and the new line goes to slot 0. The
		/// text is built oldest first, so the newest line ends up at the bottom.
		/// </summary>
		string UpdateString(string newLine)
		{
			for(int i=dummyTextLines-1; i>=1; i--) {
				dummyTextStrings[i] = dummyTextStrings[i-1];
			}
			dummyTextStrings[0] = newLine;
			string s = string.Empty;
			for(int i=dummyTextLines-1; i>=0; i--) {
				s += dummyTextStrings[i]+"\n";
			}
			return s;
		}

		void Start() {

			dummyGaugeValues = new float[dummyGauges.Length];
			for(int i=0; i<dummyGaugeValues.Length; i++) {
				// Per-gauge multiplier; times 10 it gives an angular speed of 5 to 20 radians per
				// second.
				dummyGaugeValues[i] = Random.Range(0.5f, 2.0f);
			}

			dummyWords = new string[]{
				"in  ",
				"the  ",
				"simple  ",
				"slightly  ",
				"conformance  HMSO  teaching  ",
				"property  ",
				"implementation  connect  ",
				"premairleague  ",
			};

			dummyTextStrings = new string[dummyTextLines];
			for(int i=0; i<dummyTextLines; i++) {
				dummyTextStrings[i] = string.Empty;
			}

			nextReturnTime = Time.time + returnTime*Random.value;
		}

		void Update() {
			for(int i=0; i<dummyGauges.Length; i++) {
				// sin*0.5+0.5 lies in 0..1 and the added noise is up to 0.5, so the raw value
				// spans 0 to 1.5.
				float value = Mathf.Sin(Time.time * dummyGaugeValues[i]*10.0f + Random.Range(-1.0f, 1.0f))*0.5f + 0.5f + Random.Range(0.0f, 0.5f);
				dummyGauges[i].fillAmount = value;
			}

			if(Time.time > nextReturnTime) {
				nextReturnTime = Time.time + returnTime*Random.value;
				string newLine = GetLine();
				dummyText.text = UpdateString(newLine);
			}
		}
	}
}
