using UnityEngine;

namespace Peltevex.Scenes.Notice {
    /// <summary>
    /// ニュースコネクト
    /// </summary>
    public class Connect {
	}
}
