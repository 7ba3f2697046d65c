/*
 * Empty component; its attribute makes Unity ensure a Camera sits beside it.
 */
using TALVORA.Common;
using UnityEngine;

namespace Peltevex.Tools
{
    [RequireComponent(typeof(Camera))]
    public class SkillEffectViewer : MonoBehaviour
    {
    }
}
