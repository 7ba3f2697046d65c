using UnityEngine;

namespace Peltevex.Scenes.Notice {
    /// <summary>
    /// ニュースの結果
    /// </summary>
    public class Result {
	}
}
