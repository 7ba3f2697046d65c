/*
 * Attaches a CRI spectrum analyzer to a CriAtomSource and reports its per-band levels. Initialize
 * only builds the analyzer when the source is stopped, and until it has, GetSpectrum returns null.
 * Dispose releases the analyzer, and OnDestroy calls it again harmlessly.
 */
using System;
using UnityEngine;
using TALVORA.Ab;
using TALVORA.Common;

namespace TALVORA.CRI.Sound.BGM
{
	/// <summary>
	/// BGMのアナライザー 
	/// </summary>
	public class Analyzer: MonoBehaviour
	{
		//------------------------------
		//【プライベート変数定義】
		//------------------------------
        CriAtomExPlayerOutputAnalyzer analyzer;	// アナライザー
        /// <summary>
        /// Stays null until GetSpectrum runs with an analyzer present; it is passed by reference to
        /// GetSpectrumLevels, and this same array is what callers receive.
        /// </summary>
        float[] spectrum = null;				// スペクトラム
        
		//------------------------------
		//【公開処理】
		//------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="source">ソース</param>
		/// <param name="bands">帯域数</param>
		public void Initialize(CriAtomSource source, int bands)
		{
			// 停止中でない場合は実行しない
			if (source.status != CriAtomSource.Status.Stop)
			{
				// Returning here leaves analyzer null, so GetSpectrum keeps returning null for
				// this component.
				return;
			}

			// アナライザーを生成し、設定を行う
			var types = new CriAtomExPlayerOutputAnalyzer.Type[]
			{
				CriAtomExPlayerOutputAnalyzer.Type.SpectrumAnalyzer,	// スペクトルレベルの分析
			};
			var configs = new CriAtomExPlayerOutputAnalyzer.Config[]
			{
				new CriAtomExPlayerOutputAnalyzer.Config(bands)	// 帯域数の指定
			};

			// The types and configs arrays are paired by index, so this one analyzer measures only
			// the spectrum, in the requested number of bands.
			analyzer = new CriAtomExPlayerOutputAnalyzer(types, configs);
			source.AttachToAnalyzer(analyzer);	// オーディオプレイヤーにアタッチ(接続)
		}
		/// <summary>
		/// スペクトラム(測定値)を取得する
		/// </summary>
		public float[] GetSpectrum()
		{
			if (analyzer != null)
			{
				analyzer.GetSpectrumLevels(ref spectrum);
			}
			return spectrum;
		}
		/// <summary>
		/// 破棄(手動時用)
		/// </summary>
		public void Dispose()
		{
            if (analyzer != null)
            {
				analyzer.Dispose();
                // Clearing the field makes a second Dispose, such as the one from OnDestroy, do
                // nothing.
                analyzer = null;
            }
        }
		//------------------------------
		//【コールバック処理】
		//------------------------------
		void OnDestroy()
		{
			Dispose();
		}
	}
}
