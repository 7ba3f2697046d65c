/*
 * Runs a group of child components behind a shared timer and an optional time predicate. Each
 * Something reads one delta from the timer and calls the children in insertion order only if there
 * is no predicate or the predicate passes. Null children are ignored on add and remove.
 */
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle.TimeAct
{
	public class TimeCompositeComponent : IComponent
	{
		private ICollection<IComponent> children_;
		private ITimer timer_;
		private ITimePredicate predicate_;

		public TimeCompositeComponent(ITimer timer, ITimePredicate predicate = null)
		{
			children_ = new LinkedList<IComponent>();
			timer_ = timer;
			predicate_ = predicate;
		}

		public void AddComponent(IComponent component)
		{
			if( component == null )
			{
				return;
			}
			children_.Add(component);
		}

		public void RemoveComponent(IComponent component)
		{
			if( component == null )
			{
				return;
			}
			children_.Remove(component);
		}

		public void ChangePredicate(ITimePredicate predicate)
		{
			predicate_ = predicate;
		}

		public void Something () 
		{
			// The delta is read and tested on every call, so an interval predicate keeps adding up
			// time even on frames where the children do not run.
			var secound = timer_.DeltaTime();
			if (predicate_ != null && predicate_.Test(secound) == false)
			{
				return;
			}

			foreach (var component in children_)
			{
				component.Something();
			}
		}
	}
}
