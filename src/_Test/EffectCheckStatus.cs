using UnityEngine;
using Led.UI;
using Led.SmoothFollow2D;

namespace Peltevex._Test {
	/// <summary>
	/// Empty component. It has no behaviour.
	/// </summary>
	public class EffectCheckStatus : MonoBehaviour {


	}

}
