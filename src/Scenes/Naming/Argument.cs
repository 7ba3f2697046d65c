using UnityEngine;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 命名に利用する引数
    /// </summary>
    public class Argument {
		/// <summary>
		/// Candidate names offered by the random-name button; may be null.
		/// </summary>
		public string[] rand_names;
    	/// <summary>
    	/// インスタンスを生成する
    	/// </summary>
    	/// <param name="rand_names">ランダムネーム</param>
        public Argument(string[] rand_names) {
			this.rand_names = rand_names;
        }
    }
}
