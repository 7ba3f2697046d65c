/*
 * Drives an animated text popup. Setup shows it and replays the entry animation only from the wait
 * state, Refresh shows a remaining time, and PopupValue shows a signed number.
 */
using Peltevex.Http.User;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.PlayerInfo
{
	public class PopupView : MonoBehaviour
	{
		[SerializeField] private Text txt;
		[SerializeField] private Animator anim;
		[SerializeField] private CanvasGroup cvsg;

		public void Setup()
		{
			cvsg.alpha = 1f;
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("ap_pp_popup_wait") == true)
			{
				anim.SetTrigger("entry");
			}
		}

		public void Refresh(long restTime)
		{
			restTime = System.Math.Max(0L, restTime);

			txt.text = Peltevex.Common.Static.RestTimeToString(restTime, Common.Static.TimeFormat.HHMMSS);
		}

		// 値でポップアップ表示
		public void PopupValue(int value)
		{
			// Format sections: 5 shows "+5", -3 shows "-3", and 0 shows an empty string.
			txt.text = value.ToString("+#;-#;");

			anim.SetTrigger("entry");
		}
	}
}
