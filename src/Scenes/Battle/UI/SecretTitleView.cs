/*
 * Shows a title with an entry animation. IsPlaying stays true from Show until any event arrives
 * through the EventReceiver, so callers can poll it to wait for the animation to finish.
 */
namespace Peltevex.Scenes.Battle.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	using Peltevex.Common.Animation;

	public class SecretTitleView : MonoBehaviour
	{
		//----

		[SerializeField]
		private Animator mAnimator = null;

		[SerializeField]
		private Text mTitle = null;

		[SerializeField]
		private EventReceiver mReceiver = null;

		//----

		public bool IsPlaying;

		//----

		public static SecretTitleView Create(Transform root)
		{
			var prefabName = ResourcePath.createUI("secret_title");
			var view = Peltevex.Sys.UI.Manager.Create<SecretTitleView>(prefabName, root);

			view.Setup();

			return view;
		}

		public void Show(string title)
		{
			mTitle.text = title;
			mAnimator.SetTrigger("entry");
			IsPlaying = true;
		}

		private void Setup()
		{
			IsPlaying = false;
			mReceiver.onEvent = OnAnimationEvent;
		}

		/// <summary>
		/// The event id is ignored; any event ends the playing state.
		/// </summary>
		private void OnAnimationEvent(int id)
		{
			IsPlaying = false;
		}
	}
}
