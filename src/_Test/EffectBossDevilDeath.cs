using UnityEngine;

using Peltevex.Scenes.Battle;
using Led.Delegate;
using Peltevex.Game;
using Led.Event;


namespace Peltevex._Test
{
	/// <summary>
	/// Empty component. It has no behaviour.
	/// </summary>
	public class EffectBossDevilDeath : MonoBehaviour 
	{

	}

}
