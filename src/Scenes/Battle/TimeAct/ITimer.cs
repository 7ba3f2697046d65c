using UnityEngine;

namespace Peltevex.Scenes.Battle.TimeAct
{
    /// <summary>
    /// 時間計測用
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// Time.delta相当
        /// </summary>
        /// <returns></returns>
        float DeltaTime();
    }
}
