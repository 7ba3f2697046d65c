/*
 * Carries the notice path for the scene, stored unchanged.
 */
using UnityEngine;

namespace Peltevex.Scenes.Notice {
    /// <summary>
    /// 引数クラス
    /// </summary>
    public class Argument {
		public string url;
		public Argument( string url ) {
			this.url = url;
		}
	}
}
