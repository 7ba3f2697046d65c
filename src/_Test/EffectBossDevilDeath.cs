/*
 * Declares an empty MonoBehaviour that defines no members of its own.
 */
using UnityEngine;

using Peltevex.Scenes.Battle;
using Peltevex.Game;


namespace Peltevex._Test
{
	public class EffectBossDevilDeath : MonoBehaviour 
	{

	}

}
