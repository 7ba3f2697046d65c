namespace Peltevex.Common.Flow {

	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Sequence/Concurrentの割り当てとProcessの生成. clear()で割り当てたものをすべて空にして再利用する.
	/// </summary>
	public class Program {
		private List<Sequence> sequences_ = new List<Sequence>();
		private int sequenceCount_;
		private List<Concurrent> concurrents_ = new List<Concurrent>();
		private int concurrentCount_;

		/// <summary>
		/// Hands out pooled sequences in order; clear() makes the same objects come back, so a
		/// sequence must not be kept across clear().
		/// </summary>
		public Sequence sequence() {
			if (this.sequences_.Count <= this.sequenceCount_) {
				this.sequences_.Add(new Sequence(Config.ExpandSize));
			}
			// Cleared on handout too, so a reused object never carries entries from its earlier
			// use.
			Sequence seq = this.sequences_[this.sequenceCount_++];
			seq.Clear();
			return seq;
		}

		public Concurrent concurrent() {
			if (this.concurrents_.Count <= this.concurrentCount_) {
				this.concurrents_.Add(new Concurrent(Config.ExpandSize));
			}
			Concurrent con = this.concurrents_[this.concurrentCount_++];
			con.Clear();
			return con;
		}

		/// <summary>
		/// Each call makes a new Process; only sequences and concurrents are pooled.
		/// </summary>
		public Process build(IEnumerator func) {
			return new Process(func, this);
		}

		public void clear() {
			for (int i = 0; i < this.sequenceCount_; i++) {
				this.sequences_[i].Clear();
			}
			for (int i = 0; i < this.concurrentCount_; i++) {
				this.concurrents_[i].Clear();
			}
			// The lists keep their objects and only the counts drop, so later calls reuse them
			// instead of allocating.
			this.sequenceCount_ = 0;
			this.concurrentCount_ = 0;
		}
	}
}
