/*
 * An empty class with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Utility;
using Peltevex.Common;
using Peltevex.Http.Friend;
using Peltevex.Game;

namespace Peltevex.Scenes.Friend {
	public class Argument {
	}
}
