/*
 * Holds the challenge-task state that the views read: the single current task, the current
 * category with its task list, a sorted copy of that list for the quest list, and the count of
 * claimable rewards shown on the badge. The state becomes End whenever the task supplied is null.
 * After a claim, UpdateReceive lowers the count, replaces the task and marks the claimed task as
 * received in the local list. The incoming category is swapped in only once every local task is
 * received. SortList must run before ListSorted is read.
 */
namespace Peltevex.Game.ChallengeTask
{
	using System;
	
	using UnityEngine;

	using ChallengeTaskHttp = Http.ChallengeTask;
	using Transition = Peltevex.Game.Transition;

	using Http.Game;

	public class Model
	{
		public enum State
		{
			None,
			Task,
			End,
		}

		public enum TaskState
		{
			PROGRESS,
			ACHIEVED,
			RECEIVED,
			MAX,
		}

		/// <summary>
		/// The number of tasks that are ready to claim. It is lowered by one on each claim, or
		/// recounted whenever a category is replaced.
		/// </summary>
		public int challenge_task_reward_num;

		private State state_;

		private ChallengeTaskHttp.SCChallengeTask task;

		private ChallengeTaskHttp.SCChallengeTaskCategory category;
		
		private ChallengeTaskHttp.SCChallengeTask[] listSorted;

		/// <summary>
		/// Indexed by a task's raw state value, and gives the rank used for sorting.
		/// </summary>
		private readonly TaskState[] sortStateList =
		{
			TaskState.ACHIEVED, // 完了可能
			TaskState.PROGRESS, // 進行中
			TaskState.RECEIVED, // 完了済み
		};

		public State state
		{
			get { return this.state_; }
		}

		public ChallengeTaskHttp.SCChallengeTask Task
		{
			get { return this.task; }
		}
		
		public ChallengeTaskHttp.SCChallengeTaskCategory Category
		{
			get { return this.category; }
		}

		public ChallengeTaskHttp.SCChallengeTask[] ListSorted
		{
			get { return this.listSorted; }
		}

		public void Initialize(
			ChallengeTaskHttp.SCChallengeTask task,
			int challenge_task_reward_num)
		{
			this.task = task;

			this.state_ = task == null ? State.End : State.Task;

			this.challenge_task_reward_num = challenge_task_reward_num;
		}

		public void UpdateTask(ChallengeTaskHttp.SCChallengeTask task)
		{
			this.task = task;

			this.state_ = task == null ? State.End : State.Task;
		}

		public void UpdateCategory(ChallengeTaskHttp.SCChallengeTaskCategory category)
		{
			this.category = category;

			SetRewardNum(category);
		}

		/// <summary>
		/// While any task in the held category is still unclaimed, the incoming category is
		/// ignored, so the list keeps the same rows with the claimed one greyed out. If no category
		/// is held yet, nothing is assigned. Example: with three tasks, claiming one while another
		/// is in progress keeps the old list, and claiming the last one swaps the list and
		/// recounts.
		/// </summary>
		public void UpdateCategory(
			ChallengeTaskHttp.SCChallengeTaskCategory category,
			int receivedTaskId)
		{

			if (this.category != null)
			{
				var task = Array.Find(this.category.list, (T) => T.id == receivedTaskId);
				if (task != null)
				{
					// この時グレー表示のために、StateだけRECEIVEDにする
					task.state = ChallengeTaskHttp.SCChallengeTask.STATE_RECEIVED;
				}
			}

			if (this.category != null)
			{
				var nextProgressTask = Array.Find(this.category.list, (T) => T.state != ChallengeTaskHttp.SCChallengeTask.STATE_RECEIVED);
				if (nextProgressTask == null)
				{
					// nullが返ってきた場合はこのカテゴリ内のすべてのタスクがRECEIVEDなので、
					// カテゴリを差し替える（このときタスク報酬で変更があるかもしれない）
					this.category = category;
					SetRewardNum(category);
				}
			}
		}

		/// <summary>
		/// The count is lowered first. If the category is swapped, SetRewardNum then overwrites it
		/// with a fresh count.
		/// </summary>
		public void UpdateReceive(
			ChallengeTaskHttp.ChallengeTaskReceiveResponse res,
			int receivedTaskId)
		{
			SubRewardNum();
			UpdateTask(res.task);
			UpdateCategory(res.category, receivedTaskId);
		}

		/// <summary>
		/// When no category list is held, this falls back to the current task, returning its prize
		/// only if the id matches and null otherwise.
		/// </summary>
		public ChallengeTaskHttp.SCChallengeTaskPrize GetPrize(int id)
		{
			if (this.category == null || this.category.list == null)
			{
				if (this.task != null && this.task.id == id)
				{
					return this.task.prize;
				}
				else
				{
					return null;
				}
			}

			var task = Array.Find(this.category.list, (T) => T.id == id);
			return task.prize;
		}

		public void SortList()
		{
			// The array holds the same task objects as category.list, so the index and sortState
			// written here also appear on the category's tasks.
			this.listSorted = new ChallengeTaskHttp.SCChallengeTask[this.category.list.Length];

			for (var i = 0; i < this.category.list.Length; ++i)
			{
				listSorted[i] = this.category.list[i];
				this.listSorted[i].index = i;
				
				// A raw state of 1 gets rank 0 and sorts first, state 0 gets rank 1, and state 2
				// gets rank 2.
				var stateIdx = Mathf.Clamp(this.category.list[i].state, (int)TaskState.PROGRESS, (int)TaskState.MAX);
				listSorted[i].sortState = (int)this.sortStateList[stateIdx];
			}

			Array.Sort(this.listSorted, (a, b) =>
			{
				if (a == null && b != null)
				{
					return 1;
				}
				else if (a != null && b == null)
				{
					return -1;
				}
				else if (a == null && b == null)
				{
					return 0;
				}

				// Tasks in the same state keep their category order. Null entries go to the end.
				if (a.state == b.state)
				{
					return a.index - b.index;
				}
				else
				{
					return a.sortState - b.sortState;
				}
			});
		}

		public void SubRewardNum()
		{
			challenge_task_reward_num--;

			// Extra claims cannot push the count below zero.
			if (challenge_task_reward_num < 0)
			{
				challenge_task_reward_num = 0;
			}
		}

		/// <summary>
		/// Counts only achieved tasks. A null category or list gives 0.
		/// </summary>
		public void SetRewardNum(ChallengeTaskHttp.SCChallengeTaskCategory category)
		{
			var num = 0;

			if (category != null && category.list != null)
			{
				foreach (var item in category.list)
				{
					// 完了可能数のみカウント
					if (item.state == Http.ChallengeTask.SCChallengeTask.STATE_ACHIEVE)
					{
						num++;
					}
				}
			}

			this.challenge_task_reward_num = num;
		}
	}
}
