/*
 * Declares the battle viewer menu class, which has no members.
 */
using UnityEngine;
using Peltevex.Sound;

namespace Peltevex.Scenes.Battle.BattleViewer
{
	public class BattleViewerMenu
	{
	}
}
