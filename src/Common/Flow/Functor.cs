namespace Peltevex.Common.Flow {

	using System;
	using System.Collections;

	/// <summary>
	/// 関数呼び出しを一回だけ行うIEnumerator. 最初のMoveNextで呼び出して終わる.
	/// </summary>
	public class Functor : IEnumerator {
		private Delegate func_;
		private object[] args_;

		public Functor(Delegate func, object[] args) {
			this.func_ = func;
			this.args_ = args;
		}

		public object Current { get { return null; }}

		public bool MoveNext() {
			// A null func does nothing, so ToFunctor0.Do(null) is an empty step.
			if (null != this.func_) {
				Delegate func = this.func_;
				this.func_ = null;
				func.DynamicInvoke(this.args_);
			}
			return false;
		}

		public void Reset() {}
	}
}
