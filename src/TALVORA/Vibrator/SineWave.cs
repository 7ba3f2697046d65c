/*
 * Samples an AnimationCurve into the segment durations and amplitudes of an Android vibration
 * waveform, which Manager.createWaveform can play. Awake builds the arrays, and Recalc must be
 * called again after TimeSpan or Separation changes.
 */
using System;
using UnityEngine;

namespace TALVORA.Vibrator
{
	public class SineWave :	MonoBehaviour
	{
		[SerializeField] private AnimationCurve m_SineWave;
		[SerializeField] private long m_TimeSpan;
		[SerializeField] private int m_Separation;
		private long[] m_Timings;
		private int[] m_Amplitudes;

		public long[] timings { get { return m_Timings; } }
		public int[] amplitudes { get { return m_Amplitudes; } }

		public long TimeSpan { get { return m_TimeSpan; } set { m_TimeSpan = value; } }
		public int Separation { get { return m_Separation; } set { m_Separation = value; } }

		private void Awake()
		{
			Recalc();
		}
		private void Start()
		{
		}

		public void Recalc()
		{
			// Integer division: each segment lasts TimeSpan / Separation ms with the remainder
			// dropped, and a Separation of zero throws. For example, 1000 and 4 give timings [0,
			// 250, 250, 250, 250].
			long separation = m_TimeSpan / m_Separation;
			float progress = 0.0f;
			m_Timings = new long[m_Separation + 1];
			m_Amplitudes = new int[m_Separation + 1];

			m_Timings[0] = 0;
			m_Amplitudes[0] = 0;
			for (int i = 1; i < m_Separation + 1; i++) {
				m_Timings[i] = separation;
				// Samples the curve at the end of each segment, at 0.25, 0.5, 0.75 and 1.0 in the
				// example; curve values are scaled to 0–255 and clamped.
				progress = (float)(separation * i) / m_TimeSpan;
				m_Amplitudes[i] = (int)Mathf.Clamp (m_SineWave.Evaluate (progress) * 255.0f, 0.0f, 255.0f);
			}
		}
	}
}
