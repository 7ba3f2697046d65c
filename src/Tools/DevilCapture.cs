/*
 * Declares no members; RequireComponent makes Unity keep a Camera on the same GameObject.
 */
using UnityEngine;

namespace Peltevex.Tools
{
    [RequireComponent(typeof(Camera))]
    public class DevilCapture : MonoBehaviour
    {

    }
}
