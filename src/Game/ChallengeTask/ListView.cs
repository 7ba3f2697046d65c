/*
 * Shows the current category's tasks as a full-screen overlay list, with one ItemView per task in
 * the model's sorted order. Setup builds the back button, the category's reward image and the
 * rows, and it forwards each row's jump and receive events through this view's delegates. Open
 * runs its callback at once. Close runs the callback, then onClosed, then destroys the object. The
 * view registers with the back-key system in Setup and unregisters in OnDestroy, and the back key
 * raises the same onClose as the back button.
 */
namespace Peltevex.Game.ChallengeTask
{
	using UnityEngine;
	using UnityEngine.UI;
	
	using System;
	using System.Collections.Generic;
	
	using Animation = Peltevex.Common.Animation;
	using TALVORA.Scene;
	using ChallengeTaskHttp = Http.ChallengeTask;
	using Http.Game;

	public class ListView : MonoBehaviour, IBackKey
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private Transform trsContent;

		[SerializeField]
		private Transform trsImgRoot;

		[SerializeField]
		private Transform trsBtnBackRoot;

		public Action onClose;

		public Action onClosed;

		public Action<SCTransition> onJump;	

		public Action<int> onReceive;

		private List<ItemView> itemViewList;

		private Common.UI.ButtonBack btnBack_;

		/// <summary>
		/// The list is created without a parent, on the overlay layer.
		/// </summary>
		public static ListView Create(Model model)
		{
			var res = Sys.UI.Manager.Create<ListView>(
				"Prefabs/ChallengeTask/challenge_task_list",
				null, null, null, TALVORA.uGUI.Layer.Overlay, true);
			res.Setup(model);

			return res;
		}
		
		public void Open(Action finish)
		{
			if (finish != null)
			{
				finish();
			}
		}

		/// <summary>
		/// The caller's callback runs before onClosed, and both run before the object is destroyed.
		/// </summary>
		public void Close(Action finish)
		{
			if (finish != null)
			{
				finish();
			}
			
			if (onClosed != null)
			{
				onClosed();
			}

			Destroy(this.gameObject);
		}

		public void Reload(Model model)
		{
			this.Setup(model);
		}

		public void OnBackKey()
		{
			if (this.onClose != null)
			{
				this.onClose();
			}
		}

		public void EnablePrizeIcon(bool enable)
		{
			foreach (var item in itemViewList)
			{
				if (item != null)
				{
					item.EnablePrizeIcon(enable);
				}
			}
		}

		/// <summary>
		/// Requires that model.SortList has run, because the rows are read from ListSorted. If the
		/// model has ended, the list removes itself instead of building anything.
		/// </summary>
		private void Setup(Model model)
		{
			BackKey.Mount(this);

			if (model.state == Model.State.End)
			{
				Destroy(this.gameObject);
				return;
			}
			
			// The back button is created only once, so calling Reload does not add another.
			if (this.btnBack_ == null)
			{
				this.btnBack_ = Common.UI.ButtonBack.Create(this.trsBtnBackRoot);

				this.btnBack_.onClick = () =>
				{
					if (this.onClose != null)
					{
						this.onClose();
					}
				};
			}

			var imgId = model.Category != null ? model.Category.img : string.Empty;
			ItemRewardView.Create(imgId, this.trsImgRoot);

			if (model.Category != null)
			{
				// Old rows are destroyed before the new ones are built. Destroy is deferred to the
				// end of the frame, so the old rows stay under trsContent until then.
				foreach (Transform item in this.trsContent)
				{
					Destroy(item.gameObject);
				}

				this.itemViewList = new List<ItemView>();

				for (var i = 0; i < model.ListSorted.Length; ++i)
				{
					var task = model.ListSorted[i];
					// The row number comes from the task's position in the category's list, not
					// from its sorted position. A task that was third in the category shows 3
					// wherever it is sorted.
					var index = model.ListSorted[i].index;
					var itemView = ItemView.Create(task, index, this.trsContent);
					this.itemViewList.Add(itemView);

					itemView.onJump = (trns) =>
					{
						if (this.onJump != null) { this.onJump(trns); }
					};

					itemView.onReceive = (id) =>
					{
						if (this.onReceive != null) { this.onReceive(id); }
					};
				}
			}

			anim.SetTrigger("entry");
		}

		private void OnDestroy()
		{
			TALVORA.Scene.BackKey.Unmount(this);
		}
	}
}
