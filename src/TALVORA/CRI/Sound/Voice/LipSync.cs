/*
 * Turns a voice player's output RMS into a smoothed mouth-opening value between 0 and 1, updated
 * every frame. Play picks an Analyzer by index from HcaPlayer or the voice Player. Update runs
 * Calc, which normalizes the RMS, passes it through a small recursive filter and eases the result
 * from the previous value, opening fast and closing more slowly. Stop drops the analyzer and
 * zeroes the filter state.
 */
using UnityEngine;

namespace TALVORA.CRI.Sound.Voice
{
	public class LipSync : MonoBehaviour 
	{
	void Awake()
	{
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		// 結果を取る
		Calc();
	}
	
	void OnDestroy()
	{
	}
	
	//==============================================================================
	//
	// 外部 get/set
	//
	//==============================================================================
	/// <summary>
	///	リップシンク出力値
	/// </summary>
	public float Value => this.value;
	
	/// <summary>
	/// 再生中かどうか
	/// </summary>
	public bool IsPlaying => ((this.analyzer != null ) && this.analyzer.IsPlaying);
	
	//==============================================================================
	//
	// パブリック関数群
	//
	//==============================================================================
	
	/// <summary>
	///	リップシンクを開始する
	/// </summary>
	public void Play( int idx, bool isHca = false )
	{
		// Play does not reset the filter, so switching players mid-speech continues from the
		// current mouth value. An out-of-range idx yields a null analyzer, which leaves Calc idle.
		if( isHca == true )
		{
			this.analyzer = HcaPlayer.GetAnalyzer( idx );
		}
		else
		{
			this.analyzer = Player.GetAnalyzer( idx );
		}
	}
	
	/// <summary>
	///	リップシンクを停止する
	/// </summary>
	public void Stop()
	{
		// Clearing the analyzer and resetting the filter state closes the mouth.
		this.analyzer = null;
		Reset();
	}
	
	//==============================================================================
	//
	// プライベート関数群
	//
	//==============================================================================
	
	private void Reset()
	{
		// rms1 and rms2, and lipout1 and lipout2, hold the values from one and two earlier steps
		// for the filter.
		this.rms = this.rms1 = this.rms2 = 0f;
		this.lipout = this.lipout1 = this.lipout2 = 0f;
		
		this.open = 0.5f;
		this.value = 0f;
	}
	
	private void Calc()
	{
		if (this.analyzer == null)
		{
			return;
		}

		// ゲームカウント１秒あたりの実時間の変換割合を取る
		// 何処かで、固定FPSを指定しないと、FPSで単純に掛け割するだけでは補正できない
		float countPerSec;
		// Frames longer than 0.1 s scale the history terms down. For example, a 0.2 s frame gives
		// countPerSec 0.5, halving every term except the current sample. Frames of 0.1 s or less
		// use 1.
		if (Time.unscaledDeltaTime > 0.1f)
		{
			// 最低１回/秒はゲームカウントを取る
			countPerSec = 0.1f / Time.unscaledDeltaTime;
		}
		else
		{
			countPerSec = 1f;
		}

		float cRms;

		if (this.analyzer.IsPlaying == true)
		{
			// ボリュームを取る
			cRms = this.analyzer.GetRms(0);

			// Normalizes the reading and clamps it to 0..1. With rmsOffset 0 and rmsAmp 3, an RMS
			// of 0.2 gives 0.6, and 0.4 saturates at 1.
			cRms = (cRms - this.rmsOffset) * this.rmsAmp;

			if (cRms < 0f)
			{
				cRms = 0f;
			}
			if (cRms > 1f)
			{
				cRms = 1f;
			}
		}
		else
		{
			cRms = 0f;
		}

		// 低周波ノイズカット。ローパスフィルタをデジタルで実装
		this.rms2 = this.rms1;
		this.rms1 = this.rms;
		this.rms = cRms;

		// With a steady input of 0.5 straight after Reset, the first frame yields 1.2 × 0.5 = 0.6.
		// The feedback terms read lipout1 and lipout2 as they stand before the shift below.
		float newOut = this.rms * 1.2f +
						this.rms1 * 0.6f * countPerSec +
						this.rms2 * 0.2f * countPerSec -
						this.lipout1 * 0.2f * countPerSec -
						this.lipout2 * 0.1f * countPerSec;

		// Infinite Impulse Response
		this.lipout2 = this.lipout1;
		this.lipout1 = this.lipout;
		this.lipout = newOut;

		// 補正
		newOut *= this.bias;
		if (newOut < 0f)
		{
			newOut = 0f;
		}
		if (newOut > 1f)
		{
			newOut = 1f;
		}

		// On a rise, open is reset, and Mathf.Lerp's t of deltaTime × 100 reaches 1 for any frame
		// of 10 ms or more, so the mouth goes straight to the target.
		if (newOut >= this.value)
		{
			// 開け始め
			this.open = 0.5f; // 減衰時間
			newOut = Mathf.Lerp(this.value, newOut, Time.unscaledDeltaTime * 100f);
		}
		else
		{
			// 閉じ
			// 少し閉じるのをゆっくりに。
			// 小さいサンプルをどかす
			this.open -= Time.unscaledDeltaTime;
			if (this.open < 0f)
			{
				this.open = 0f;
			}
			// On a fall, open drains by elapsed time, so the rate 1/(0.02 + 0.07 × open) starts
			// near 18 per second at open 0.5 and rises to 50 at open 0. At 16 ms frames, t goes
			// from about 0.29 to 0.8, so closing speeds up after a short slow start.
			newOut = Mathf.Lerp(this.value, newOut, Time.unscaledDeltaTime * (1f / (0.02f + 0.07f * this.open)));
		}

		this.value = newOut;
	}
	
	//==============================================================================
	//
	// 内部パラメータ
	//
	//==============================================================================
	
	[SerializeField]
	private float rmsOffset = 0f;
	/// <summary>
	/// Multiplier applied after subtracting rmsOffset; the result is clamped to 1, so larger values
	/// saturate at lower RMS.
	/// </summary>
	[SerializeField]
	private float rmsAmp = 3f;					// vbvol値より1未満 は消音になるので注意。
	[SerializeField]
	private float bias = 1.0f;					// プロセス最後で掛ける係数。全体をスケール
	
	private Analyzer analyzer;
	
	private float rms = 0;
	private float rms1 = 0;
	private float rms2 = 0;
	private float lipout = 0;
	private float lipout1 = 0;						// Infinite Impulse Response
	private float lipout2 = 0;						// Infinite Impulse Response
	/// <summary>
	/// Seconds of slow closing left; set to 0.5 on every rise and reduced by frame time while
	/// falling.
	/// </summary>
	private float open = 0;	// 減衰スイッチ
	private float value;
}
}
