/*
 * Keeps battle timer groups keyed by an integer id, each one a TimeCompositeComponent. Update
 * ticks every group, and each group gates and runs its own children. A group must exist before
 * components can join it: AddComponent for an unknown group does nothing, and adding an existing
 * group keeps the old timer and predicate.
 */
using System.Collections.Generic;
using Peltevex.Scenes.Battle.TimeAct;

namespace Peltevex.Scenes.Battle
{
	public class TimeManager
	{
		private Dictionary<int, TimeCompositeComponent> composites_ = new Dictionary<int, TimeCompositeComponent>();

		public TimeManager()
		{
		}

		/// <summary>
		/// Reaches the shared instance through GameManager.Timer and returns quietly if the
		/// component, game manager, timer or group is missing.
		/// </summary>
		public static void SafeRemoveComponent(int group, IComponent component)
		{
			if( component == null )
			{
				return;
			}

			if(GameManager.IsNull ()) {
				return;
			}

			var gameManager = GameManager.Instance;
			if(gameManager.Timer == null) {
				return;
			}

			var composite = gameManager.Timer.GetComposite(group);
			if( composite != null )
			{
				composite.RemoveComponent(component);
			}
		}

		public void Init()
		{
		}

		public void Update()
		{
			foreach(var composite in composites_)
			{
				composite.Value.Something();
			}
		}

		public bool IsExistComposite(int group)
		{
			return composites_.ContainsKey(group);
		}

		/// <summary>
		/// With a delay of 0.5, the group's children run on the first frame after each 0.5 unscaled
		/// seconds have built up.
		/// </summary>
		public void AddCompositeWithUnScaleInterval(int group, float delay)
		{
			if(IsExistComposite(group) == false) {
				AddComposite (group, new UnScaleTimer(), new IntervalTimePredicate (delay));
			}
		}
		public void AddComposite(int group, ITimer timer, ITimePredicate predicate = null)
		{
			if(composites_.ContainsKey(group))
			{
				return;
			}
			composites_.Add(group, new TimeCompositeComponent(timer, predicate));
		}

		public void RemoveComposite(int group)
		{
			composites_.Remove(group);
		}

		public TimeCompositeComponent GetComposite(int group)
		{
			TimeCompositeComponent retVal = null;
			if(composites_.TryGetValue(group, out retVal))
			{
				return retVal;
			}
			return null;
		}

		public void AddComponent(int group, IComponent component)
		{
			TimeCompositeComponent composite = null;
			if(composites_.TryGetValue(group, out composite))
			{
				composite.AddComponent(component);
			}
		}
	}
}
