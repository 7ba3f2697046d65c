/*
 * Declares an empty class liq within the liq namespace.
 */
using UnityEngine;

namespace liq {
	public class liq {
	}
}
