/*
 * Holds child components in a linked list and forwards each Something call to all of them in the
 * order they were added. Duplicates are allowed, and Remove drops only the first match.
 */
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle.TimeAct
{
	public class CompositeComponent : IComponent
	{
		private ICollection<IComponent> children_;

		public CompositeComponent()
		{
			children_ = new LinkedList<IComponent>();
		}

		public void AddComponent(IComponent component)
		{
			children_.Add(component);
		}

		public void RemoveComponent(IComponent component)
		{
			children_.Remove(component);
		}

		public void Something () 
		{
			foreach (var component in children_)
			{
				component.Something();
			}
		}
	}
}
