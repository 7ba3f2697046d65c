/*
 * Exposes a particle system and a target Transform from the Inspector; Target can be reassigned at
 * runtime, while Particle is read-only.
 */
using UnityEngine;
using Peltevex.Sys.UI;

namespace Peltevex.Game.PlayerInfo
{
	public class EffectCollectionView : MonoBehaviour
	{
		[SerializeField] private	ParticleSystem	particle	= null;
		[SerializeField] private	Transform		target		= null;

		// Property.
		public ParticleSystem Particle
		{
			get { return particle; }
		}
		public Transform Target
		{
			get { return target; }
			set { target = value; }
		}
	}
}
