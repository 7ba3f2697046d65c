/*
 * An empty component with no members; it does nothing when attached.
 */
using UnityEngine;

namespace Peltevex.Common.AR.Capture.iOS
{
	public class PermissionWait : MonoBehaviour
    {
	}
}
