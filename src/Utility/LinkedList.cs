/*
 * Singly linked list whose nodes carry their own next link through LinkedListNode<T>, so inserting
 * allocates nothing and a node can belong to one list at a time. pushFront and popFront touch only
 * top_, while pushBack and popBack walk from top_ to the tail.
 */
namespace Peltevex.Utility
{

public struct LinkedList<T> where T : class, LinkedListNode<T>
{
	private T top_;

	public bool isEmpty()
	{
		return null == top_;
	}

	public void pushFront(T node)
	{
		node.setNext(top_);
		top_ = node;
	}

	public void pushBack(T node)
	{
		node.setNext(null);

		if (null == top_)
		{
			top_ = node;
			return;
		}
		for (T iter = top_; null != iter; iter = iter.getNext())
		{
			if (null == iter.getNext())
			{
				iter.setNext(node);
				break;
			}
		}
	}

	public T popFront()
	{
		if (null == top_)
		{
			return null;
		}

		var pop = top_;
		top_ = top_.getNext();
		pop.setNext(null);

		return pop;
	}

	/// <summary>
	/// last trails iter by one node, so the new tail can be cut off; with one node, top_ becomes
	/// null instead.
	/// </summary>
	public T popBack()
	{
		var iter = top_;
		T last = null;
		for (; null != iter; iter = iter.getNext())
		{
			if (null == iter.getNext())
			{
				if (null != last)
				{
					last.setNext(null);
				}
				else
				{
					top_ = null;
				}
				return iter;
			}
			last = iter;
		}

		return null;
	}

	public T front()
	{
		return top_;
	}
}

}
