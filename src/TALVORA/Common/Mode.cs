/*
 * Runs a state machine whose states are enum values stored as int. Handlers are found on the owner
 * by reflection, by name, and cached per state. change invokes them, running the old state's Term
 * and then the new state's Init. proc either performs a pending switch or calls the current Proc,
 * never both in one call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TALVORA.Common
{
	/// <summary>
	/// 状態遷移( ステートマシン )
	/// 状態名に合わせた [状態]_Init / [状態]_Proc / [状態]_Term を持ち主から名前で探して呼ぶ。
	///   set  : 次の proc で切り替える( 前の Term → 次の Init、Init が次を設定すればそのまま続ける )
	///   init : その場で切り替える
	///   proc : 切り替えが無ければ現在の状態の Proc を呼ぶ
	/// </summary>
	public class Mode
	{
		/// <summary>
		/// Marks no state, so an enum member whose value is int.MinValue would be read as none.
		/// </summary>
		private const int NONE = int.MinValue;

		private class Handler
		{
			public Action init;
			public Action proc;
			public Action term;
		}

		private object owner;
		private System.Type stateType;
		private Dictionary<int, Handler> handlers = new Dictionary<int, Handler>();

		private int current = NONE;
		private int next = NONE;
		private bool isNext = false;

		/// <summary>
		/// 状態が切り替わった時にログを出すか
		/// </summary>
		public bool enabledChangeStateLog = false;

		/// <summary>
		/// 生成
		/// </summary>
		public static Mode create<T>(object owner) where T : struct
		{
			Mode mode = new Mode();
			mode.owner = owner;
			mode.stateType = typeof(T);
			return mode;
		}

		/// <summary>
		/// 次の状態を設定( 次の proc で切り替わる )
		/// </summary>
		public void set<T>(T state) where T : struct
		{
			// Convert.ToInt32 throws OverflowException for enum values outside the int range.
			next = Convert.ToInt32(state);
			isNext = true;
		}

		/// <summary>
		/// 状態をすぐに切り替える
		/// </summary>
		public void init<T>(T state) where T : struct
		{
			// Clearing the pending switch first drops an earlier set, while a set made inside the
			// new Init stays pending.
			isNext = false;
			change(Convert.ToInt32(state));
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void proc()
		{
			if (isNext)
			{
				// Init で次の状態が設定されたら、同じ proc の中で続けて切り替える
				while (isNext)
				{
					isNext = false;
					change(next);
				}
				// Returning here means a newly entered state's Proc first runs on the following
				// proc call.
				return;
			}

			if (current == NONE)
			{
				return;
			}

			Handler h = getHandler(current);
			if (h.proc != null)
			{
				h.proc();
			}
		}

		/// <summary>
		/// 終了( 現在の状態の Term を呼んで状態なしにする )
		/// </summary>
		public void term()
		{
			isNext = false;
			int prev = current;
			// current is cleared before Term runs, so get inside Term returns NONE unless Term
			// calls set.
			current = NONE;
			if (prev != NONE)
			{
				Handler h = getHandler(prev);
				if (h.term != null)
				{
					h.term();
				}
			}
		}

		/// <summary>
		/// 現在の状態( 切り替え待ちがあればその状態 )
		/// </summary>
		public int get()
		{
			return isNext ? next : current;
		}

		/// <summary>
		/// 状態の確認
		/// </summary>
		public bool isState<T>(T state) where T : struct
		{
			return get() == Convert.ToInt32(state);
		}

		private void change(int state)
		{
			int prev = current;
			if (enabledChangeStateLog)
			{
				UnityEngine.Debug.Log(string.Format("[Mode] {0} : {1} -> {2}", owner != null ? owner.GetType().Name : "", getName(prev), getName(state)));
			}

			// Switching to the state that is already current still runs its Term and then its
			// Init.
			if (prev != NONE)
			{
				Handler ph = getHandler(prev);
				if (ph.term != null)
				{
					ph.term();
				}
			}

			current = state;
			Handler h = getHandler(state);
			if (h.init != null)
			{
				h.init();
			}
		}

		private string getName(int state)
		{
			if (state == NONE)
			{
				return "-";
			}
			// Values with no enum name fall back to their number, such as "7", and handlers are
			// then looked up under that name.
			string name = Enum.GetName(stateType, Enum.ToObject(stateType, state));
			return name != null ? name : state.ToString();
		}

		private Handler getHandler(int state)
		{
			Handler h;
			if (handlers.TryGetValue(state, out h))
			{
				return h;
			}

			h = new Handler();
			string name = getName(state);
			// For a state named Idle this looks up Idle_Init, Idle_Proc and Idle_Term; any that
			// are absent stay null and are skipped.
			h.init = findMethod(name + "_Init");
			h.proc = findMethod(name + "_Proc");
			h.term = findMethod(name + "_Term");
			// Cached, so reflection runs only once per state.
			handlers[state] = h;
			return h;
		}

		private Action findMethod(string name)
		{
			if (owner == null)
			{
				return null;
			}

			// DeclaredOnly together with the BaseType walk also finds private methods of base
			// classes, and the nearest declaring class wins.
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
			{
				// Only parameterless methods match, and the return type check requires void.
				MethodInfo mi = t.GetMethod(name, flags, null, System.Type.EmptyTypes, null);
				if (mi != null && mi.ReturnType == typeof(void))
				{
					return (Action)Delegate.CreateDelegate(typeof(Action), owner, mi);
				}
			}
			return null;
		}
	}
}
