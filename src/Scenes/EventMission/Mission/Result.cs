/*
 * Empty result handed to the scene manager when going back.
 */
using UnityEngine;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class Result
	{
	}
}
