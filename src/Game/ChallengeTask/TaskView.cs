/*
 * The home-screen form of a task row: it reuses ItemView's Setup on the model's current task and
 * adds animated opening and closing, a close button, a badge for the claimable count and a
 * tutorial tag. Open and Close start animator triggers and run their callback on the next
 * animation event. Close also destroys the view afterwards.
 */
namespace Peltevex.Game.ChallengeTask
{
	using UnityEngine;
	using UnityEngine.UI;

	using System;

	using Animation = Peltevex.Common.Animation;
	using ChallengeTaskHTTP = Http.ChallengeTask;
	using Http.Game;

	public class TaskView : ItemView
	{
		[SerializeField]
		private Animator animTaskView;

		[SerializeField]
		private Common.Animation.EventReceiver animTaskViewEvent;

		[SerializeField]
		private Button btnClose;
		
		[SerializeField]
		private Transform trsTutorialLook;
		
		[SerializeField]
		private Transform trsBadgeRoot;

		public Action onClose;

		private Model model_;

		private Common.UI.Badge badge;
		
		public static TaskView Create(
			Model model,
			Transform parent)
		{
			var res = Sys.UI.Manager.Create<TaskView>("Prefabs/ChallengeTask/challenge_task_home", parent);
			res.Setup(model);

			return res;
		}

		public void Open(Action finish)
		{
			this.animTaskView.SetTrigger("open");

			// The handler removes itself after the first event, so later animation events cannot
			// run finish again.
			this.animTaskViewEvent.onEvent = (id) =>
			{
				if (finish != null)
				{
					finish();
				}

				this.animTaskViewEvent.onEvent = null;
			};
		}

		public void Close(Action finish)
		{
			this.animTaskView.SetTrigger("close");

			this.animTaskViewEvent.onEvent = (id) =>
			{
				if (finish != null)
				{
					finish();
				}

				this.animTaskViewEvent.onEvent = null;
				// The callback runs before the object is destroyed.
				Destroy(this.gameObject);
			};
		}

		public void SetInGameTutorial(bool isSet = true)
		{
			if (this.trsTutorialLook != null)
			{
				this.trsTutorialLook.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
			}
		}

		/// <summary>
		/// The old badge is always removed. A new one is created only for a positive count, so 0
		/// leaves no badge.
		/// </summary>
		public void RefreshBadgeNum(int num)
		{
			if (this.badge != null)
			{
				Destroy(this.badge.gameObject);
			}
			this.badge = null;

			if (num > 0)
			{
				this.badge = Common.UI.Badge.Create(num, trsBadgeRoot);
			}
		}

		protected void Setup(Model model)
		{
			model_ = model;

			// Passes index 0, so the challenge number reads 1.
			Setup(model.Task, 0);

			this.btnClose.onClick.RemoveAllListeners();
			this.btnClose.onClick.AddListener(() => 
			{
				if (this.onClose != null)
				{
					this.onClose();
				}
			});

			this.RefreshBadgeNum(this.model_.challenge_task_reward_num);
		}
	}
}
