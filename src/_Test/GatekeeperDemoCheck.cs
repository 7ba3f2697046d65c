/*
 * Declares an empty MonoBehaviour that defines no fields or methods.
 */
using UnityEngine;


namespace Peltevex._Test
{
	public class GatekeeperDemoCheck : MonoBehaviour 
	{

	}

}
