namespace Peltevex.Common.Flow {

	using System.Collections;

	/// <summary>
	/// 登録順に一つずつ実行する. 終わった要素の次は同じフレームで進める.
	/// </summary>
	public class Sequence : EnumeratorSet {
		private int index_;

		public Sequence(int capacity) : base(capacity) {}

		public override void Clear() {
			base.Clear();
			this.index_ = 0;
		}

		public override object Current {
			// Null once all elements have finished.
			get { return this.index_ < this.size_ ? this.funcs_[this.index_].Current : null; }
		}

		public override bool MoveNext() {
			// An element that finishes immediately is skipped in the same call, so one MoveNext
			// can pass several elements.
			while (this.index_ < this.size_) {
				if (this.funcs_[this.index_].MoveNext()) {
					return true;
				}
				this.index_++;
			}
			return false;
		}

		public override void Reset() {
			this.index_ = 0;
		}
	}
}
