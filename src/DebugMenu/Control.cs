/*
 * Declares an empty Control component and an Initializer that removes itself on Start.
 */
using UnityEngine;

namespace Peltevex.DebugMenu
{
	public class Control : MonoBehaviour
	{
	}

	public class Initializer : MonoBehaviour
	{
		void Start()
		{
			Destroy( this );
		}
	}
}
