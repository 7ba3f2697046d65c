/*
 * Empty component with no fields or behaviour of its own.
 */
using TALVORA.Ab;
using TALVORA.Common;
using UnityEngine;

namespace Peltevex.Tools
{
    public class TalkViewer : MonoBehaviour
    {
    }
}
