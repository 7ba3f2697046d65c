// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredCheatingDetector (CodeStage.AntiCheat.Detectors).
// StartDetection(callback) starts it and it never fires on its own: the callback runs only when an
// obscured value is read whose plain copy differs from its hidden value. Dispose stops and removes it.
// As the toolkit's detectors keep alive by default, the running one survives scene loads.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public class ObscuredCheatingDetector : MonoBehaviour
	{
		static ObscuredCheatingDetector instance;
		Action detectionCallback;
		bool running;

		public static bool IsRunning { get { return instance != null && instance.running; } }

		public static void StartDetection(Action callback)
		{
			if (instance == null)
				new GameObject("Anti-Cheat Toolkit Detectors").AddComponent<ObscuredCheatingDetector>();
			instance.detectionCallback = callback;
			instance.running = true;
		}

		public static void StopDetection()
		{
			if (instance != null)
			{
				instance.running = false;
				instance.detectionCallback = null;
			}
		}

		public static void Dispose()
		{
			if (instance == null)
				return;
			StopDetection();
			Destroy(instance);
			instance = null;
		}

		internal static void Report()
		{
			if (IsRunning && instance.detectionCallback != null)
				instance.detectionCallback();
		}

		void Awake()
		{
			if (instance == null)
			{
				instance = this;
				DontDestroyOnLoad(gameObject);
			}
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}
	}
}
