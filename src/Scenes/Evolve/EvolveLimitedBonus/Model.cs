//
// 進化後限定ログインボーナスシーン：モデルクラス
//
using UnityEngine;

namespace Peltevex.Scenes.Evolve.EvolveLimitedBonus
{
    /// <summary>
    /// Declares no fields or methods, so it holds no state for this scene.
    /// </summary>
    public class Model
    {
    }
}
