/*
 * Building blocks for coroutine-style flow control. It holds a growable set of enumerators meant
 * to be subclassed, helpers that wrap a delegate and its arguments into Functor objects, a Process
 * handle around one enumerator, and wait enumerators that count down frame by frame.
 */
#define DEBUG_LOG_PROC


namespace Peltevex.Common.Flow {

	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using System.Linq.Expressions;



	public abstract class EnumeratorSet : IEnumerator {
		private const int DEFAULT_EXPAND_ADD_COUNT = 4;

		protected int size_;
		protected IEnumerator[] funcs_;


		public EnumeratorSet() {
			this.size_ = 0;
			this.funcs_ = new IEnumerator[0];
		}
		public EnumeratorSet(int capacity) {
			this.size_ = 0;
			this.funcs_ = new IEnumerator[capacity];
		}

		public int Size { get { return this.size_; }}
		public IEnumerator this[int index] { get { return this.funcs_[index]; }}

		public virtual void Clear() {
			// Nulls only the used slots so the array no longer references them; the capacity is
			// kept.
			System.Array.Clear(this.funcs_, 0, this.size_);
			this.size_ = 0;
		}

		public void Add(IEnumerator func) {
			// Grows by four slots when full. For example, a default-constructed set goes from
			// capacity 0 to 4 on the first Add and to 8 on the fifth.
			if (this.funcs_.Length <= this.size_ ) {		// 容量が足りなければ
				this.Expand();							// 拡張
			}
			this.funcs_[this.size_] = func;
			this.size_++;
		}
		protected void Expand() {
			IEnumerator[] temp = new IEnumerator[this.funcs_.Length + DEFAULT_EXPAND_ADD_COUNT];
			System.Array.Copy(this.funcs_, temp, this.funcs_.Length);
			this.funcs_ = temp;
		}

		public void Dispose() {
		}

		public virtual object Current { get { return null; }}
		/// <summary>
		/// The base set is an empty enumerator; subclasses decide how the stored enumerators run.
		/// </summary>
		public virtual bool MoveNext() { return false; }
		public virtual void Reset() {}


	}

	public struct ToFunctor0 {
		public delegate void Func();
		public static Functor Do(Func func) { return new Functor(func, null); }
	}
	public struct ToFunctor1<T> {
		public delegate void Func(T t);
		public static Functor Do(Func func, params object[] args) { return new Functor(func, args); }
	}
	public struct ToFunctor2<T0, T1>
	{
		public delegate void Func(T0 t0, T1 t1);
		public static Functor Do(Func func, params object[] args) 
		{ return new Functor(func, args); }
	}

	public struct ToFunctor3<T0,T1, T2>
	{
		public delegate void Func(T0 t0, T1 t1, T2 t2);
		public static Functor Do(Func func, params object[] args) 
		{ return new Functor(func, args); }
	}

	public struct Process {
		private IEnumerator func_;
		private Program     program_;

		// constructors
        public Process(IEnumerator func, Program program) { this.func_ = func; this.program_ = program;}

		// functions
		public bool valid()        { return !(null == func_);}
		public bool run()          { return func_.MoveNext();}

		public IEnumerator Func { get { return this.func_; }}

		public void reset()        { func_.Reset();}
		/// <summary>
		/// Process is a struct, so this clears only the copy it is called on, while other copies
		/// still hold the enumerator.
		/// </summary>
		public void clear()        { func_ = null; program_.clear();}
	};

	public static class WaitFor {
		public static IEnumerator seconds(float seconds) {
			// Yields before subtracting. For example, 1 second at a steady 0.25 deltaTime yields
			// four frames, and a value of zero or less finishes without yielding.
			while (0.0f < seconds) {
				yield return null;
				seconds -= Time.deltaTime;
			}
		}
		public static IEnumerator seconds(float seconds, float timeScale) {
			while (0.0f < seconds) {
				yield return null;
				// Time.deltaTime is already scaled by Time.timeScale, so timeScale multiplies on
				// top of it; a value of 2 makes the wait about half as long.
				seconds -= timeScale * Time.deltaTime;
			}
		}
	}
}
