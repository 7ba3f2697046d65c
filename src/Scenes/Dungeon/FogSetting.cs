/*
 * Blends the global fog settings from one serialized entry to another over a given time. Set
 * starts a blend toward the entry indexed by a Type value, and Update moves the fog color and
 * distances toward it each frame until rate reaches 1.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon
{
	public class FogSetting : MonoBehaviour {

		[System.Serializable]
		protected class Setting {
			public Color color;
			public FogMode mode;
			public float startDistance;
			public float endDistance;
		}
		public enum Type
		{
			Normal,
			DarkZone	// 暗闇ゾーン
		}

		[SerializeField]
		Setting[] settings;

		int type_from = 0;
		int type_to = 0;
		float rate = 1f;
		float time = 1f;

		public void Set(Type type, float tm)
		{
			// The blend starts from the previous target, not from the fog shown mid-blend, so
			// calling Set during a blend can make the fog jump.
			type_from = type_to;
			type_to = (int)type;
			rate = 0f;
			time = tm;
		}

		void OnEnable()
		{
		}
		void OnDisable()
		{
		}

		void Update()
		{
			// フォグ設定更新
			if (rate < 1f)
			{
				// With tm = 0, rate becomes infinite after one frame, and the clamped Lerp snaps
				// straight to the target entry.
				rate += Time.deltaTime / time;
				var from = settings[type_from];
				var to = settings[type_to];
				RenderSettings.fog = true;
				RenderSettings.fogColor = Color.Lerp(from.color, to.color, rate);
				RenderSettings.fogMode = to.mode;
				RenderSettings.fogStartDistance = Mathf.Lerp(from.startDistance, to.startDistance, rate);
				RenderSettings.fogEndDistance = Mathf.Lerp(from.endDistance, to.endDistance, rate);
			}
		}
	}
}
