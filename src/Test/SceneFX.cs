/*
 * Declares a MonoBehaviour with no fields, methods or behaviour.
 */
using UnityEngine;

namespace Peltevex.Test {
	public class SceneFX : MonoBehaviour {


	}

}
