/*
 * Shows the end-of-chapter prefab and passes every animation event from its EventReceiver on to
 * onAnimEnd.
 */
using System;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;
using UnityEngine;
using TALVORA.Common;

namespace Peltevex.Game.Drama
{
	/// <summary>
	/// ドラマシステム - ユースケース繋げる演出
	/// </summary>
	public class DramaAnimEnd : MonoBehaviour
	{
		[SerializeField] Peltevex.Common.Animation.EventReceiver animEvent = null;

		public System.Action onAnimEnd;


		//==================================================
		/// <summary>
		/// 生成
		/// </summary>
		public static DramaAnimEnd Create(Transform trs)
		{
			var p = Peltevex.Sys.UI.Manager.Create<DramaAnimEnd>(
				"Prefabs/Drama/drama_to_be_continue",
				trs,
				"drama"
			);
			p.Setup();

			return p;
		}

		//==================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		void Setup(){

			// The event argument is ignored, and the callback fires on every event, not just the
			// first.
			animEvent.onEvent = i => {
				if (onAnimEnd != null)
				{
					onAnimEnd();
				}
			};
		}
	}
}
