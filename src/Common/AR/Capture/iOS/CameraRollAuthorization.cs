/*
 * An empty component with no members and no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Peltevex.Common.AR.Capture.iOS
{
    public class CameraRollAuthorization : MonoBehaviour
    {
    }
}
