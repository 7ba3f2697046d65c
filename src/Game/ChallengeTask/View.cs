/*
 * Is the entry point of the challenge-task UI: an open button, a home panel (TaskView) under
 * trsHomeRoot, and an overlay quest list (ListView). It forwards their events outward, and its
 * bool argument on onJump and onReceive is true when the event came from the list and false when
 * it came from the home panel. OpenTask must run before CloseTask, RefreshBadgeNum and
 * SetInGameTutorial, and OpenQuestList before CloseQuestList and ReloadQuestList, because those
 * calls use the child views without checking for null. Update raises onUpdate every frame.
 */
namespace Peltevex.Game.ChallengeTask
{
	using UnityEngine;
	using UnityEngine.UI;

	using System;


	using Animation = Peltevex.Common.Animation;
	using Http.Game;

	public class View : Utility.MVC.View
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private Animation.EventReceiver animEvent;

		[SerializeField]
		private Transform trsHomeRoot;

		[SerializeField]
		private Button btnOpen;

		[SerializeField]
		private Transform trsTutorialWipe;


		public Action onOpen;

		public Action onClose;

		public Action<string> onHelp;

		public Action<int> onOpenQuestList;

		public Action<SCTransition, bool> onJump;

		public Action<int, bool> onReceive;

		public Action onCloseQuestList;

		public Action onClosedQuestList;

		public Action onUpdate;

		private const int ANIM_EVENT_CLOSE_STAY = 0;

		private TaskView taskView;

		private ListView listView;

		private Model model_;

		public static View Create(Model model, Transform parent)
		{
			var view = Sys.UI.Manager.Create<View>(
				"Prefabs/ChallengeTask/challenge_task_ui", parent, "challenge_task");
			view.Setup(model);

			return view;
		}

		public void OpenButton()
		{
			this.anim.SetTrigger("close");
		}

		public void CloseButton()
		{
			this.anim.SetTrigger("open");
		}

		/// <summary>
		/// The home root is emptied first, even when the model has ended. In that case no panel is
		/// built and finish is never called.
		/// </summary>
		public void OpenTask(Action finish)
		{
			foreach (Transform item in this.trsHomeRoot)
			{
				Destroy(item.gameObject);
			}

			if (this.model_.state != Model.State.Task)
			{
				return;
			}

			this.taskView = TaskView.Create(this.model_, this.trsHomeRoot);
			this.taskView.Open(finish);

			this.taskView.onClose = () =>
			{
				if (this.onClose != null) { this.onClose(); }
			};

			this.taskView.onHelp = (url) =>
			{
				if (this.onHelp != null) { this.onHelp(url); }
			};

			this.taskView.onOpenQuestList = (id) =>
			{
				if (this.onOpenQuestList != null) { this.onOpenQuestList(id); }
			};

			this.taskView.onJump = (trns) =>
			{
				if (this.onJump != null) { this.onJump(trns, false); }
			};

			this.taskView.onReceive = (id) =>
			{
				if (this.onReceive != null) { this.onReceive(id, false); }
			};
		}

		public void CloseTask(Action finish)
		{
			this.taskView.Close(finish);
		}

		/// <summary>
		/// A default of -1 means the model's count is used. For example, with two claimable tasks
		/// RefreshBadgeNum() shows 2, and RefreshBadgeNum(0) hides the badge.
		/// </summary>
		public void RefreshBadgeNum(int num = -1)
		{
			num = (num <= -1 ? this.model_.challenge_task_reward_num : num);
			this.taskView.RefreshBadgeNum(num);
		}

		/// <summary>
		/// If the model is not in the Task state, this returns without calling finish.
		/// </summary>
		public void OpenQuestList(Action finish)
		{
			if (this.model_.state != Model.State.Task)
			{
				return;
			}
			
			// The model is sorted before the list is created, because ListView.Setup builds its
			// rows from ListSorted.
			this.model_.SortList();

			this.listView = ListView.Create(this.model_);

			// ListView.Open runs finish immediately, before the handlers below are assigned.
			this.listView.Open(finish);

			this.listView.onClose = () =>
			{
				if (this.onCloseQuestList != null) { this.onCloseQuestList(); }
			};

			this.listView.onClosed = () =>
			{
				if (this.onClosedQuestList != null) { this.onClosedQuestList(); }
			};

			this.listView.onJump = (trns) =>
			{
				if (this.onJump != null) { this.onJump(trns, true); }
			};

			this.listView.onReceive = (id) =>
			{
				if (this.onReceive != null) { this.onReceive(id, true); }
			};
		}

		public void EnablePrizeIcon(bool enable)
		{	
			if (this.listView != null)
			{
				this.listView.EnablePrizeIcon(enable);
			}

			if (this.taskView != null)
			{
				this.taskView.EnablePrizeIcon(enable);
			}	
		}

		public void CloseQuestList(Action finish)
		{
			this.listView.Close(finish);
		}

		public void ReloadQuestList()
		{
			this.listView.Reload(this.model_);
		}

		public void SetInGameTutorial(bool isSet)
		{
			this.trsTutorialWipe.tag = isSet ? "tutorial_tgt_wipe_0" : "Untagged";
			this.taskView.SetInGameTutorial(isSet);
		}

		/// <summary>
		/// Destroy is deferred to the end of the frame, so the child references checked after it
		/// are still live.
		/// </summary>
		public void DestoryView()
		{
			Destroy(this.gameObject);
			if (this.taskView != null)
			{
				Destroy(this.taskView.gameObject);
			}

			if (this.listView != null)
			{
				Destroy(this.listView.gameObject);
			}
		}

		public void Setup(Model model)
		{
			model_ = model;

			this.btnOpen.onClick.RemoveAllListeners();
			this.btnOpen.onClick.AddListener(() =>
			{
				if (this.onOpen != null) { this.onOpen(); }
			});
			this.animEvent.onEvent = this.OnAnimEvent;
			this.anim.SetTrigger("entry");
		}

		private void OnAnimEvent(int id)
		{
			switch (id)
			{
				case ANIM_EVENT_CLOSE_STAY:
					break;
			}
		}

		private void Update()
		{
			if (this.onUpdate != null)
			{
				this.onUpdate();
			}
		}
	}
}
