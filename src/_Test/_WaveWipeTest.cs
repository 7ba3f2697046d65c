/*
 * Empty MonoBehaviour marked to run in edit mode but defining no methods.
 */
using UnityEngine;
using Peltevex.Scenes.Battle;


namespace Peltevex._Test
{
    [ExecuteInEditMode]
    public class _WaveWipeTest : MonoBehaviour
	{

	}

}
