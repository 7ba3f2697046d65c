/*
 * Battle action banner: create builds it hidden, and initialize shows a message with an optional
 * attribute icon for a set time. Update hides it once that time runs out, and clear hides it
 * early.
 */
using UnityEngine;
using static Peltevex.Scenes.Battle.LightMode;
using Peltevex.Common;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Battle.UI
{
	public class ActionView : MonoBehaviour
	{
		private const string AnimTriggerStart = "entry";

		private const string AnimTriggerSkip = "skip";

		public const float Duration = 10f;

		public const string Name = "battle_action";

		[SerializeField]
		private TALVORA.uGUI.TextWithRawImage text_;

		[SerializeField]
		private Animator animator_;

		[SerializeField]
		private Data lightMode_;

		private float time_;

		private bool isStart_;

		public static ActionView create(Transform root)
		{
			ActionView actionView = Manager.Create<ActionView>(ResourcePath.createUI("battle_action"), root, "battle");
			actionView.gameObject.SetActive(false);
			return actionView;
		}

		public void clear()
		{
			base.gameObject.SetActive(false);
			isStart_ = false;
		}

		public void initialize(string message, int attribute, float duration)
		{
			// The entry animation fires only when the banner goes from hidden to shown. A new
			// message while it is visible just swaps the text and resets the timer.
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(true);
				animator_.SetTrigger("entry");
			}
			string tagStr;
			// When the attribute maps to an icon tag, the tag is put in front of the message and
			// the result is set as raw text.
			if (Context.AttrToLocalizeIconTag(attribute, out tagStr))
			{
				text_.Clear();
				TALVORA.uGUI.TextManager.SetTextRaw(text_, message.Insert(0, tagStr));
			}
			else
			{
				text_.text = message;
			}
			time_ = duration;
			isStart_ = true;
			lightMode_.Process();
		}

		private void Update()
		{
			if (isStart_)
			{
				time_ -= Time.deltaTime;
				if (time_ <= 0f)
				{
					base.gameObject.SetActive(false);
					isStart_ = false;
				}
			}
		}
	}
}
