/*
 * Walks an array and stops only on elements a predicate accepts, passing each candidate's index
 * along with its value. MoveNext advances from -1 until a match; Current and Index then read that
 * position. A null array yields nothing.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peltevex.Utility
{
    public struct FilterEnumerator<T> : IEnumerator<T>, IEnumerator
    {
        /// <summary>
        /// Receives the position as well as the element, so filters can depend on it.
        /// </summary>
        public delegate bool Match(int index, T x);

        public int Index
        {
            get { return current_; }
        }

        public T Current
        {
            // Valid only after MoveNext returned true; otherwise the index is out of range and the
            // array access throws.
            get { return values_[current_]; }
        }

        object IEnumerator.Current
        {
            get { return values_[current_]; }
        }

        private int current_;
        private T[] values_;
        private Match match_;

        public FilterEnumerator(T[] values, Match match)
        {
            current_ = -1;
            values_ = values;
            match_ = match;
        }

        public bool MoveNext()
        {
            if (values_ == null)
            {
                return false;
            }
            // Pre-increment steps past the last match; once the end is reached current_ only
            // grows, so later calls keep returning false.
            for (++current_; current_ < values_.Length; ++current_)
            {
                if (match_(current_, values_[current_]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewinds to before the first element; the array and predicate are kept.
        /// </summary>
        public void Reset()
        {
            current_ = -1;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Lets foreach walk the matches. The struct is copied, so the caller's value keeps its
        /// position.
        /// </summary>
        public FilterEnumerator<T> GetEnumerator()
        {
            return this;
        }
    }
}
