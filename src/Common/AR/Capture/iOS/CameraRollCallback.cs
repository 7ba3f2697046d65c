/*
 * An empty component; attaching it adds no behaviour of its own.
 */
using UnityEngine;
using Peltevex.Game;
using Peltevex.Game.Chat;

namespace Peltevex.Common.AR.Capture.iOS
{
    public class CameraRollCallback : MonoBehaviour
    {


    }
}
