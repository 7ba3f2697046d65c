/*
 * Shows a tutorial system message with an optional skip button and swaps its text in step with
 * animator states. SetText fires the update trigger and stores the text. LateUpdate writes that
 * text only once the animator is in drama_sysmsg_update, so the change lands during that
 * animation. onAnimEnd is called the first time the animator reaches drama_sysmsg_stay.
 */
using UnityEngine;
using UnityEngine.UI;
using URI = UnityEngine.RectTransform;
using TALVORA;
using TALVORA.uGUI;
using System;
using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;


namespace Peltevex.Game.Drama
{
	public class DramaTutorialSYSMSG : MonoBehaviour
	{
		[SerializeField]
		private TextWithRawImage sysmsg;

		[SerializeField]
		private Animator anim;

		public Action onAnimEnd = null;

		public Action onClickSkip = null;

		[SerializeField]
		private Button buttonSkip_ = null;

		[SerializeField]
		private GameObject goSkip_ = null;

		public static DramaTutorialSYSMSG Create(Transform root, string text, bool is_skip)
		{
			DramaTutorialSYSMSG ret = Sys.UI.Manager.Create<DramaTutorialSYSMSG>("Prefabs/Drama/drama_tutorial_sysmsg", root, "drama_tutorial_sysmsg");

			ret.Setup(text, is_skip);

			return ret;
		}

		public void Setup(string text, bool is_skip)
		{
			TextManager.SetTextRaw(sysmsg, text);
			goSkip_.SetActive(is_skip);

			if (is_skip)
			{
				// The listener reads onClickSkip when clicked, so the handler can be assigned
				// after Create.
				buttonSkip_.onClick.AddListener(() =>
				{
					if (onClickSkip != null)
					{
						onClickSkip();
					}
				});
			}

			anim.SetTrigger("entry");
		}

		/// <summary>
		/// Holds text waiting for the update animation; an empty string means nothing is pending.
		/// </summary>
		private string keep_text = string.Empty;

		public void SetText(string text)
		{
			this.anim.SetTrigger("update");

			this.keep_text = text;
		}

		public void End()
		{
			this.keep_text = string.Empty;
			this.anim.SetTrigger("out");
            GameObject.Destroy(this.gameObject);
        }

		private void LateUpdate()
		{
			if (onAnimEnd != null)
			{
				if (this.anim.GetCurrentAnimatorStateInfo(0).IsName("drama_sysmsg_stay") == true)
				{
					onAnimEnd();
					// Cleared after the call, so the callback runs once per assignment even though
					// the stay state lasts many frames.
					onAnimEnd = null;
				}
			}

			if (string.IsNullOrEmpty(this.keep_text) == false)
			{
				if (this.anim.GetCurrentAnimatorStateInfo(0).IsName("drama_sysmsg_update") == true)
				{
					TextManager.SetTextRaw(sysmsg, this.keep_text);
					// Clearing the pending text stops it from being rewritten on every frame the
					// update state lasts.
					this.keep_text = string.Empty;
				}
			}
		}
	}
}
