using UnityEngine;
using Led.Button;
using Led.UI;
using Peltevex.Scenes.Battle;
using Led.Delegate;


namespace Peltevex._Test
{
    /// <summary>
    /// Empty component. ExecuteInEditMode has no code here to run.
    /// </summary>
    [ExecuteInEditMode]
    public class _WaveWipeTest : MonoBehaviour
	{

	}

}
