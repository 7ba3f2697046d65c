/*
 * Keeps a static stack of order batches: Push ignores null or empty arrays, Peek returns the most
 * recently pushed batch without removing it, and Pop removes and returns that same batch, or null
 * when none is left.
 */
using System.Collections.Generic;
using Peltevex.Http.Mission;

namespace Peltevex.Game.Order
{

	public class Model
	{
		private static List<SCOrder[]> orderList = new List<SCOrder[]>();

		public static void Push(SCOrder[] orders)
		{

			if (orders == null)
			{
				return;
			}

			if (orders.Length <= 0)
			{
				return;
			}

			orderList.Add(orders);
		}

		public static SCOrder[] Pop()
		{

			SCOrder[] orders = Peek();

			if (orders == null)
			{
				return null;
			}

			orderList.Remove(orders);

			return orders;

		}

		public static SCOrder[] Peek()
		{

			if (orderList.Count <= 0)
			{
				return null;
			}

			SCOrder[] orders = orderList[orderList.Count - 1];

			return orders;
		}
	}

}
