using UnityEngine;

namespace oblefen {
	/// <summary>
	/// Declares no members.
	/// </summary>
	public class Oblefen {
	}
}
