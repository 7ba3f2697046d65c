/*
 * Holds the notice path and the tab prefix taken from it, plus the three fixed tab paths.
 */
using UnityEngine;

namespace Peltevex.Scenes.Notice {
    /// <summary>
    /// ニュースの構造モデル
    /// </summary>
    public class Model {
        public const string ALL_URL = "all/";
        public const string EVENT_URL = "event/";
        public const string OPERATION_URL = "operation/";

        public string tab;
        public string url;

        public void Initialize(string url) {
			this.url = url;
			// "event/12" splits into "event" and "12", so tab becomes "event/"; "all" has no slash
			// and leaves tab unset.
			string[] urls = url.Split( '/' );
			if( urls.Length > 1 ) {
				tab = urls[0] + "/";
			}
		}
	}
}
