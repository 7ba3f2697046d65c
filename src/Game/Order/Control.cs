/*
 * Plays a batch of orders one after another as a state machine stepped in Update. For each order
 * it shows the achieved dialog (if current is set), then the prize dialog (if prizes is set), then
 * one arise dialog per next message, then the drama (if drama_path is set). Each step moves on
 * only from the callback of the view it opened. Term then advances to the next order, or, after
 * the last one, destroys this object and raises onFinished. Only one Control exists at a time.
 */
using UnityEngine;
using TALVORA.Common;
using Peltevex.Http.Mission;
using Peltevex.Common.UI;
using Peltevex.Game.Drama;

namespace Peltevex.Game.Order
{

	public class Control : MonoBehaviour
	{

		/// <summary>
		/// The single running instance.
		/// </summary>
		private static Control instance;

		private enum State
		{

			None,

			Achieved,

			Prize,

			Arise,

			AriseWait,

			Drama,

			Term,

		}

		public System.Action onFinished;

		private Mode mode;

		private SCOrder[] orders;

		/// <summary>
		/// Order currently being shown.
		/// </summary>
		private int orderIndex;

		/// <summary>
		/// Next message of the current order still to be shown.
		/// </summary>
		private int orderNextIndex;

		/// <summary>
		/// While an instance exists, it is returned and the new orders are ignored.
		/// </summary>
		public static Control Create(SCOrder[] orders)
		{
			if (instance != null)
			{
				return instance;
			}

				GameObject go = new GameObject("order");
				go.transform.SetParent(Singleton<Peltevex.Common.Context>.Instance.transform);
				instance = go.AddComponent<Control>();
				instance.Setup(orders);
				return instance;
		}

		private void Setup(SCOrder[] orders)
		{
			AutoPlay.Control.Remove();
			this.orders = orders;

			// Null or empty orders go straight to Term, which advances the index past the end and
			// finishes.
			if (orders != null && orderIndex < orders.Length)
			{
				mode.set(State.Achieved);
			}
			else
			{
				mode.set(State.Term);
			}
		}

		private void Achieved_Init()
		{
			SCOrder order = orders[orderIndex];

			if (order.current != null)
			{

				Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_ORDER_CLEAR);

				AchievedView view = AchievedView.Create(order.current);

				view.onClosed = delegate ()
				{

					Destroy(view.gameObject);

					mode.set(State.Prize);

				};

			}
			else
			{
				mode.set(State.Prize);
			}
		}

		private void Prize_Init()
		{
			SCOrder order = orders[orderIndex];

			if (order.prizes != null)
			{

				Prize.Dialog d = Prize.Dialog.Create(order.prizes, "order", TALVORA.Text.Manager.GetText("mission_order_achieved_prize_title"));

				d.onClose = delegate ()
				{
					mode.set(State.Arise);
				};

			}
			else
			{
				mode.set(State.Arise);
			}
		}

		/// <summary>
		/// Arise and AriseWait loop: each pass shows next[orderNextIndex] and returns here on
		/// close, so two next messages give two dialogs before Drama.
		/// </summary>
		private void Arise_Init()
		{
			SCOrder order = orders[orderIndex];

			if (order.next != null && order.next.Length > 0 && orderNextIndex < order.next.Length)
			{
				mode.set(State.AriseWait);
			}
			else
			{
				mode.set(State.Drama);
			}
		}

		private void AriseWait_Init()
		{

			SCOrder order = orders[orderIndex];

			Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_ORDER_START);

			AriseView view = AriseView.Create(order.next[orderNextIndex]);

			view.onClosed = delegate ()
			{
				Destroy(view.gameObject);

				mode.set(State.Arise);
			};

			// The index is advanced as soon as the view opens, ready for the next Arise check.
			orderNextIndex++;
		}

		private void Drama_Init()
		{
			SCOrder order = orders[orderIndex];

            if (!string.IsNullOrEmpty(order.drama_path))
            {
                ViewOnDrama.Create(order.drama_path, delegate (bool is_skip) {
                    mode.set(State.Term);
                });
            }
            else {
                mode.set(State.Term);
            }
		}

		private void Term_Init()
		{

			// orderNextIndex is reset, so each order's next messages start from the first.
			orderIndex++;
			orderNextIndex = 0;

			if (orders != null && orderIndex < orders.Length)
			{
				mode.set(State.Achieved);
			}
			else
			{
				mode.set(State.None);

				// The object is destroyed before onFinished is raised.
				Destroy(gameObject);

				if (onFinished != null)
				{
					onFinished();
				}
			}

		}

		private void Awake()
		{
			mode = Mode.create<State>(this);
			mode.set(State.None);
		}

		private void Update()
		{
			mode.proc();
		}

	}

}
