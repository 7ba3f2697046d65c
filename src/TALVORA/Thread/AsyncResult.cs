/*
 * Completion flags, and for the generic form a result, guarded by a lock on the instance so one
 * thread can set them while another polls isCompleted before reading result.
 */
namespace TALVORA.Thread
{
	public class AsyncResult<T> {
		private T result_;
		public T result {
			get {
				lock(this) {
					return result_;
				}
			}
		}

		private bool isCompleted_;
		public bool isCompleted {
			get {
				lock(this) {
					return isCompleted_;
				}
			}
		}

		public void __setResult(T result) {
			lock(this) {
				result_ = result;
				isCompleted_ = true;
			}
		}
	}

	public class AsyncResult {
		private bool isCompleted_;
		public bool isCompleted {
			get {
				lock(this) {
					return isCompleted_;
				}
			}
		}

		public void __completed() {
			lock(this) {
				isCompleted_ = true;
			}
		}
	}
}
