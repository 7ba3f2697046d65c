/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using UnityEngine;
using Peltevex.Scenes.Battle;

namespace Peltevex._Test
{
    public class _CheckSummonSequence : MonoBehaviour
    {

    }
}
