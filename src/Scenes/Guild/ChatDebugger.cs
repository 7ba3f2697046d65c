/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;
using Peltevex.Http.Guild;
using Peltevex.Sys.Chat;

namespace Peltevex.Scenes.Guild
{
	public class ChatDebugger : MonoBehaviour
	{
	}
}
