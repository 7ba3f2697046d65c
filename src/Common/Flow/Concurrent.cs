namespace Peltevex.Common.Flow {

	using System.Collections;

	/// <summary>
	/// 登録した要素を毎回すべて進める. 全部終わるまで続く.
	/// </summary>
	public class Concurrent : EnumeratorSet {
		private bool[] done_ = new bool[0];

		public Concurrent(int capacity) : base(capacity) {}

		public override void Clear() {
			base.Clear();
			// Flags are cleared along with the slots, so a pooled Concurrent starts with nothing
			// marked done.
			System.Array.Clear(this.done_, 0, this.done_.Length);
		}

		public override bool MoveNext() {
			// funcs_ can grow after construction, so the done flags are widened before the loop
			// indexes them by slot.
			if (this.done_.Length < this.funcs_.Length) {
				System.Array.Resize(ref this.done_, this.funcs_.Length);
			}
			bool running = false;
			for (int i = 0; i < this.size_; i++) {
				if (this.done_[i]) {
					continue;
				}
				if (this.funcs_[i].MoveNext()) {
					running = true;
				} else {
					this.done_[i] = true;
				}
			}
			// False only once every slot has finished, and also when nothing is registered.
			return running;
		}

		public override void Reset() {
			System.Array.Clear(this.done_, 0, this.done_.Length);
		}
	}
}
