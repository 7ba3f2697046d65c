/*
 * Drives the Android vibrator from Unity through JNI. Start looks up the activity's vibrator
 * service and the VibrationEffect class and stores them in static fields. The static helpers then
 * build effects and pass them to that service. Every effect call goes through isVib, which checks
 * once whether the device is at API level 26 or above and has a vibrator, caches the result, and
 * combines it with the instance's enable flag. Start must have run before any static member here
 * is used, since they all read the fields it fills.
 */
using UnityEngine;
using TALVORA.Common;

namespace TALVORA.Vibrator
{
	public class Manager : Singleton<Manager>
	{
		/// <summary>
		/// VibrationEffect exists from API level 26, so below this level effects are never built
		/// and the class is never loaded.
		/// </summary>
		private const int ENABLE_API_LEVEL = 26;

		private enum Status
		{
			NONE = -1,
			FALSE = 0,
			TRUE = 1
		}

		/// <summary>
		/// Static, so the device check is done once and shared by every caller; NONE means the
		/// check has not run yet.
		/// </summary>
		private static Status m_stat = Status.NONE;

		[SerializeField]
		private bool m_Enable = true;

		/// <summary>
		/// Reads false when no Manager instance exists, and setting it without an instance does
		/// nothing. Setting it to false also stops any vibration in progress.
		/// </summary>
		public static bool isEnable
		{
			get {
				if (Instance != null) {
					return Instance.m_Enable;
				}
				return false;
			}
			set {
				if (Instance != null) {
					Instance.m_Enable = value;
					if (value == false) {
						Vibrator.cancel();
					}
				}
			}
		}

		private static bool isVib
		{
			get {
				switch (m_stat) {
					case Status.TRUE:
						break;
					case Status.FALSE:
						break;
				default:
					// Runs only on the first read, since the result is kept in m_stat and later
					// reads skip the JNI calls.
					m_stat = (hasVibrationEffectApiLevel() ? Status.TRUE : Status.FALSE);
						break;
				}
				return m_stat == Status.TRUE && isEnable == true;
			}
		}

		// Androidの機能を使用する前に、必ずこれを使用する
		private static int getApiLevel()
		{
			// Reads Build.VERSION.SDK_INT through JNI and creates a new Java class handle on each
			// call.
			AndroidJavaClass jclass = new AndroidJavaClass("android.os.Build$VERSION");
			int sdkInt = jclass.GetStatic<int>("SDK_INT");
			return sdkInt;
		}

		public static bool hasVibrationEffectApiLevel()
		{
			if (getApiLevel() >= ENABLE_API_LEVEL && Vibrator.hasVibrator() == true) {
				return true;
			}
			return false;
		}

		public static void cancel()
		{
			Vibrator.cancel();
		}

		public static void createOneShot(long milliseconds, int amplitude)
		{
			if (isVib) {
				AndroidJavaObject vibe = VibrationEffect.createOneShot(milliseconds, amplitude);
				Vibrator.vibrate(vibe);
			}
		}

		/// <summary>
		/// repeat is the index in timings to loop from; the default of -1 plays the pattern once,
		/// as Android defines it.
		/// </summary>
		public static void createWaveform(long[] timings, int[] amplitudes, int repeat = -1)
		{
			if (isVib) {
				AndroidJavaObject vibe = VibrationEffect.createWaveform(timings, amplitudes, repeat);
				Vibrator.vibrate(vibe);
			}
		}

		public static void createWaveform(SineWave sinewave, int repeat = -1)
		{
			if (isVib) {
				createWaveform(sinewave.timings, sinewave.amplitudes, repeat);
			}
		}

		private void Start()
		{
			unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			vibratorService = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
			// Loading VibrationEffect only at level 26 or above leaves vibrationEffectClass null
			// on older devices. There isVib stays false, so the field is never read.
			if (getApiLevel() >= ENABLE_API_LEVEL) {
				vibrationEffectClass = new AndroidJavaClass("android.os.VibrationEffect");
			}
			audioAttributesClass = new AndroidJavaClass("android.media.AudioAttributes");
		}

		private static AndroidJavaClass unityPlayer;
		private static AndroidJavaObject currentActivity;
		private static AndroidJavaObject vibratorService;
		private static AndroidJavaClass vibrationEffectClass;
		private static AndroidJavaClass audioAttributesClass;

		// APIに対応したやつを参照して記述しよう。
		// https://developer.android.com/reference/android/os/Vibrator.html#public-methods
		public static class Vibrator
		{
			public static void cancel()
			{
				vibratorService.Call("cancel");
			}

			public static bool hasVibrator()
			{
				return vibratorService.Call<bool>("hasVibrator");
			}

			public static bool hasAmplitudeControl()
			{
				if (isVib) {
					return vibratorService.Call<bool>("hasAmplitudeControl");
				}
				return false;
			}

			/// <summary>
			/// Both vibrate overloads check isVib again, so calling them directly still respects
			/// the enable flag and the device check.
			/// </summary>
			public static void vibrate(AndroidJavaObject vibe)
			{
				if (isVib) {
					vibratorService.Call("vibrate", vibe);
				}
			}

			public static void vibrate(AndroidJavaObject vibe, AndroidJavaObject attributes)
			{
				if (isVib) {
					vibratorService.Call("vibrate", vibe, attributes);
				}
			}
		}

		// APIに対応したやつを参照して記述しよう。
		// https://developer.android.com/reference/android/os/VibrationEffect.html
		public static class VibrationEffect
		{
			/// <summary>
			/// Returns -1 in place of the Android constant when vibration is unavailable or
			/// disabled.
			/// </summary>
			public static int DEFAULT_AMPLITUDE { get { if (isVib) { return vibrationEffectClass.GetStatic<int>("DEFAULT_AMPLITUDE"); } return -1; } }

			public static AndroidJavaObject createOneShot(long milliseconds, int amplitude)
			{
				if (isVib) {
					return vibrationEffectClass.CallStatic<AndroidJavaObject>("createOneShot", milliseconds, amplitude);
				}
				return null;
			}

			public static AndroidJavaObject createWaveform(long[] timings, int[] amplitudes, int repeat)
			{
				if (isVib) {
					return vibrationEffectClass.CallStatic<AndroidJavaObject>("createWaveform", timings, amplitudes, repeat);
				}
				return null;
			}

			public static AndroidJavaObject createWaveform(long[] timings, int repeat)
			{
				if (isVib) {
					return vibrationEffectClass.CallStatic<AndroidJavaObject>("createWaveform", timings, repeat);
				}
				return null;
			}

			public static int describeContents()
			{
				if (isVib) {
					return vibrationEffectClass.CallStatic<int>("describeContents");
				}
				return 0;
			}
		}
	}
}
