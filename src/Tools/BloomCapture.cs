/*
 * Empty component; RequireComponent ties it to a Camera on the same object.
 */
using UnityEngine;

namespace Peltevex.Tools
{
    [RequireComponent(typeof(Camera))]
    public class BloomCapture : MonoBehaviour
    {
    }
} // Peltevex.Tools
