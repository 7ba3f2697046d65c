using UnityEngine;

namespace Peltevex.Scenes.Battle
{
	public class EffectStatus : MonoBehaviour
	{

		[SerializeField] private bool useScaleShapeRadius = false;
		[SerializeField] private float scaleShapeRadius = 0;

		[SerializeField] private bool useScaleStartSize = false;
		[SerializeField] private float scaleStartSize = 0;


		public void InitParticle(
			Peltevex.Game.DevilAttributes att )
		{
			if( att == null )
			{
				return;
			}

			var pss = GetComponentsInChildren<ParticleSystem>();

			// 0.1引いているのはモーションが行使や大技と違って終わり切りになっているモーションがないので、思ったより小さくなるので調整
			var sizeScale = Mathf.Max(0, att.radius_ - 0.1f) * this.scaleStartSize + 1; 
			var radiusScale = Mathf.Max(0, att.radius_ - 0.1f) * this.scaleShapeRadius + 1;

			// Sizes scale in place, so calling this twice on the same object applies the scale
			// twice.
			foreach (var ps in pss)
			{
				if (useScaleStartSize)
				{
					var main = ps.main;
					// The curve constants and curve multiplier are scaled once, covering every
					// MinMaxCurve mode; the module multipliers are the same values.
					main.startSize		= ScaleCurve( main.startSize, sizeScale );
					main.startSizeX		= ScaleCurve( main.startSizeX, sizeScale );
					main.startSizeY		= ScaleCurve( main.startSizeY, sizeScale );
					main.startSizeZ		= ScaleCurve( main.startSizeZ, sizeScale );
				}

				if (useScaleShapeRadius)
				{
					var shape = ps.shape;
					shape.radius *= radiusScale;
				}
			}
		}

		private ParticleSystem.MinMaxCurve ScaleCurve( ParticleSystem.MinMaxCurve curve, float scale )
		{
			curve.constantMax		*= scale;
			curve.constantMin		*= scale;
			curve.curveMultiplier	*= scale;
			return curve;
		}
	}
}
