/*
 * Builds one challenge-task row from server task data: title, progress text, fill gauge, prize
 * icon, and buttons for the quest list, help, jump and receive. Create instantiates the prefab and
 * runs Setup at once. Setup uses the task's state to choose which action area is shown. Button
 * clicks leave the row only through the public delegates, carrying the task id, help url or
 * transition.
 */
namespace Peltevex.Game.ChallengeTask
{
	using UnityEngine;
	using UnityEngine.UI;

	using Peltevex.Game.Prize;
	using Animation = Peltevex.Common.Animation;
	using ChallengeTaskHttp = Http.ChallengeTask;
	using Http.Game;

	public class ItemView : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private Text txtTitle;

		[SerializeField]
		private Text txtAchvValue;

		[SerializeField]
		private Image imgAchvGauge;

		[SerializeField]
		private Transform trsItemRoot;

		[SerializeField]
		private Button btnQuestList;

		[SerializeField]
		private Button btnHelp;

		[SerializeField]
		private GameObject goJumpRoot;

		[SerializeField]
		private Button btnJump;

		[SerializeField]
		private GameObject goReceiveRoot;

		[SerializeField]
		private Button btnReceive;

		[SerializeField]
		private GameObject goReceivedRoot;

		[SerializeField]
		private Text txtChallengeNo;

		[SerializeField]
		private Transform trsCompleteRoot;

		/// <summary>
		/// These delegates are read when a button is clicked, not when Setup wires it, so a parent
		/// can assign them after Create and still get the events.
		/// </summary>
		public System.Action<string> onHelp;

		public System.Action<int> onOpenQuestList;

		public System.Action<SCTransition> onJump;

		public System.Action<int> onReceive;

		private Prize.Control prizeIconControl;

		public static ItemView Create(
			ChallengeTaskHttp.SCChallengeTask task,
			int index,
			Transform parent)
		{
			var res = Peltevex.Sys.UI.Manager.Create<ItemView>("Prefabs/ChallengeTask/challenge_task_item", parent);
			res.Setup(task, index);

			return res;
		}

		/// <summary>
		/// Before Setup has built the prize icon this does nothing. True restores the icon's
		/// default click and long-press handlers, and false clears both so taps are ignored.
		/// </summary>
		public void EnablePrizeIcon(bool enable)
		{
			if (prizeIconControl != null)
			{
				if (enable)
				{
					prizeIconControl.SetDefaultOnClick();
					prizeIconControl.SetDefaultOnLongPress();
				}
				else
				{
					prizeIconControl.onClick = null;
					prizeIconControl.onLongPress = null;
				}
			}
		}
		
		/// <summary>
		/// Optional widgets are null-checked so prefabs without them still work. Listeners are
		/// cleared before new ones are added, so calling Setup again never stacks handlers.
		/// </summary>
		protected virtual void Setup(
			ChallengeTaskHttp.SCChallengeTask task,
			int index)
		{
			if (txtTitle != null)
			{
				txtTitle.text = task.title;
			}

			if (txtAchvValue != null)
			{
				txtAchvValue.text = TALVORA.Text.Manager.GetText(
					"challenge_task_progress",
					task.numer.ToString(),
					task.denom.ToString());
			}

			if (imgAchvGauge != null)
			{
				// A numer of 3 and a denom of 4 give a fill of 0.75. A denom of 0 leaves the gauge
				// empty instead of dividing by zero.
				var value = 0f;
				if (task.denom != 0)
				{
					value = (float)task.numer / task.denom;
				}

				imgAchvGauge.fillAmount = value;
			}

			prizeIconControl = new Prize.Control(
				task.prize, trsItemRoot, string.Empty, true, false, false, string.Empty);
		
			if (btnQuestList != null)
			{
				btnQuestList.onClick.RemoveAllListeners();
				btnQuestList.onClick.AddListener(() =>
				{
					if (this.onOpenQuestList != null)
					{
						this.onOpenQuestList(task.id);
					}
				});
			}
			
			if (btnHelp != null)
			{
				btnHelp.onClick.RemoveAllListeners();
				// With no url the help button stays visible but is disabled and gets no listener.
				if (task.url != null)
				{
					btnHelp.interactable = true;
					btnHelp.onClick.AddListener(() =>
					{
						if (this.onHelp != null)
						{
							this.onHelp(task.url);
						}
					});
				}
				else 
				{
					btnHelp.interactable = false;
				}
			}

			// The jump area shows only while the task is in progress, and the receive area shows
			// in every other state. The received marker is added on top of the receive area once
			// the task is claimed.
			this.SetActive(this.goJumpRoot, task.state == ChallengeTaskHttp.SCChallengeTask.STATE_PROGRESS);
			this.SetActive(this.goReceiveRoot, task.state != ChallengeTaskHttp.SCChallengeTask.STATE_PROGRESS);
			this.SetActive(this.goReceivedRoot, task.state == ChallengeTaskHttp.SCChallengeTask.STATE_RECEIVED);

			if (task.state == ChallengeTaskHttp.SCChallengeTask.STATE_PROGRESS)
			{
				btnJump.onClick.RemoveAllListeners();
				btnJump.onClick.AddListener(() =>
				{
					if (this.onJump != null)
					{
						this.onJump(task.trns);
					}
				});
			}
			else
			{
				// The receive button is pressable and wired only in the achieved state. For a
				// received task it appears disabled.
				btnReceive.interactable = task.state == ChallengeTaskHttp.SCChallengeTask.STATE_ACHIEVE;
				btnReceive.onClick.RemoveAllListeners();
				if (task.state == ChallengeTaskHttp.SCChallengeTask.STATE_ACHIEVE)
				{
					btnReceive.onClick.AddListener(() => 
					{
						if (this.onReceive != null)
						{
							this.onReceive(task.id);
						}
					});
				}
			}
			
			if (trsCompleteRoot != null)
			{
				trsCompleteRoot.gameObject.SetActive(task.state == ChallengeTaskHttp.SCChallengeTask.STATE_RECEIVED);
			}

			if (txtChallengeNo != null)
			{
				// The index is zero-based, so the row at 0 is labelled 1.
				txtChallengeNo.text = TALVORA.Text.Manager.GetText("challenge_task_challenge_no", (index + 1));
			}

			if (anim != null)
			{
				anim.SetTrigger("entry");
			}
		}
		
		private void SetActive(GameObject go, bool active)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
