using UnityEngine;

namespace Peltevex.Scenes.Awaken.AwakenResult
{
	/// <summary>
	/// Awaken演出用Animation Event受け取り
	/// </summary>
	public class AnimEventReceiver : MonoBehaviour
	{
		/// <summary>
		/// ゲージ演出開始
		/// </summary>
		public System.Action onGaugeEvent;

		/// <summary>
		/// 演出終了時
		/// </summary>
		public System.Action onEntryDoneEvent;

		/// <summary>
		/// ゲージアニメーション開始Event
		/// </summary>
		public void OnGaugeAnimationStartEvent()
		{
			if (onGaugeEvent != null)
			{
				onGaugeEvent();
			}
		}

		/// <summary>
		/// 演出終了Event
		/// </summary>
		public void OnEntryDoneEvent()
		{
			if (onEntryDoneEvent != null)
			{
				onEntryDoneEvent();
			}
		}
	}
}
