using UnityEngine;

namespace Peltevex.Tools
{
    /// <summary>
    /// キャプチャ用コンポーネント（カメラバージョン）
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class DevilCaptureMotionPlayer : MonoBehaviour
    {

    }
}
