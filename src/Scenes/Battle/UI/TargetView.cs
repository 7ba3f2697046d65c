/*
 * A target marker that follows a transform. Its animator plays "entry" or "out" when the base
 * reports a visibility change. visible_ starts true, and onVisible only fires a trigger when the
 * visibility actually changes. OnActive replays the entry only while the marker is visible.
 */
using UnityEngine;
using Peltevex.Sys.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI
{
	public class TargetView : View3DUI
	{
		[SerializeField]
		private Animator anim = null;

		private bool visible_ = true;

		public static TargetView Create(Transform root, Transform target)
		{
			var view = Sys.UI.Manager.Create<TargetView>(ResourcePath.createUI("battle_target"), root, "battle", null, Layer.UI);

			view.Setup(target);

			return view;
		}

		public void SetTarget(Transform target)
		{
			target_ = target;
		}

		public void OnActive()
		{
			if(!visible_)
            {
                return;
            }

			anim.SetTrigger("entry");
		}

		private void Setup(Transform target)
		{
			SetTarget(target);
		}

		protected override void onVisible(bool visible)
		{
            if (visible != visible_)
            {
                visible_ = visible;
                var action = visible ? "entry" : "out";
                anim.SetTrigger(action);
            }
		}
	}
}
