/*
 * Base for a slideshow of sprites under root_, with subclasses supplying setImage and setNext.
 * initialize hides the root, adds a composite with the value 2.0f to the battle GameManager's
 * timer under id 1, and registers a functor that calls setNext whenever it runs while the state is
 * Show. show and hide toggle root_ and that state, and OnDestroy removes the functor under the
 * same id.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
	using Battle.TimeAct;

	public abstract class FlipImage
		: MonoBehaviour
	{
		public GameObject root_;

		public Sprite[] sources_;

		public float changeTime_ = 2;

		public float transTime_ = 0.1f;

		private State state_;

		private IComponent timeComponent_;

		private enum State
        {
			None,
			Show,
		}

		protected FlipImage()
		{
		}

		protected virtual void initialize()
		{
			hide();
			this.state_ = State.None;

			var gameManager = BattleCommon.Singleton<GameManager>.Instance;

			gameManager.Timer.AddCompositeWithUnScaleInterval(1, 2.0f);

			this.timeComponent_ = new FunctorComponent(
				new Functor(() => {
					switch (state_)
                    {
					// A hidden slideshow does not advance.
					case State.Show:
					{
						setNext();
					}
					break;
					}
				})
			);
			gameManager.Timer.AddComponent(1, this.timeComponent_);
		}

		protected bool isShow()
        {
			return State.Show == this.state_;
        }

		protected abstract void setImage();

		protected abstract void setNext();

		protected virtual void show()
        {
			this.root_.SetActive(true);
			this.state_ = State.Show;
        }

		protected virtual void hide()
		{
			this.root_.SetActive(false);
			this.state_ = State.None;
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
			// Uses id 1, matching the registration in initialize.
			TimeManager.SafeRemoveComponent(1, this.timeComponent_);
		}
	}
}
