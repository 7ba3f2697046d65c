/*
 * Plays a summon effect on a target object: the target's scale grows from nothing to full size in
 * Normal mode, or shrinks away in Reverse mode, while the colors of the target's particle
 * materials fade with it. Setting target records the starting scale, optionally pins setToChest to
 * the target's body point, and swaps the particle materials for copies whose original colors are
 * stored in one flat array. Update then plays a fixed timeline: a delay, a short blend driven by
 * curves, a hold, and self-destruction once TimeTotal is reached. Disabling the object snaps to
 * the end state, and OnDestroy puts the original materials back.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
	public class EffectSummon : MonoBehaviour
	{
		public enum Mode
		{
			Normal,
			Reverse,
		}
		/// <summary>
		/// The blend runs from TimeDelay to TimeDelay + TimeSummon, that is from 0.3 s to 0.5 s;
		/// the hold lasts from then until TimeTotal.
		/// </summary>
		public const float TimeDelay = 0.3f;
		public const float TimeSummon = 0.2f;
		public float TimeTotal = 3.5f;

		public AnimationCurve curveXZ_;
		public AnimationCurve curveY_;
		public AnimationCurve curveEffect_;
		public Mode mode_;

		public GameObject setToChest;

		GameObject target_;
		float time_ = 0.0f;
		ParticleSystem[] particleSystems_ = null;
		Animator[] animators_ = null;
		Color[] effectColors_ = null;
		Material[][] effectMaterialBackup_ = null;
		ParticleSystemRenderer[] effectRenderers_ = null;

		public float cameraShakeDuration = 0.5f;
		public float cameraShakeStrength = 0.1f;
		public float cameraShakeDelayTime = 0.4f;

		float defaultScale_ = 1f;
		public GameObject target
		{
			get
			{
				return target_;
			}
			set
			{
				target_ = value;
				if (setToChest != null)
				{
					var lp = setToChest.AddComponent<LinkPosition>();

					var ironTransform	= Peltevex.Game.DevilAttributes.find( target_, Peltevex.Game.Battle.Effect.BODY );
					lp.Init( ironTransform, setToChest.transform );
				}

				// Only the x scale is stored, and the curves scale this one value on all three
				// axes.
				defaultScale_ = value.transform.localScale.x;
				if (mode_ == Mode.Normal)
				{
					value.transform.localScale = Vector3.zero;
				}

				// This must run after target_ is set, since BackupEffectColors reads the target
				// through the property getter.
				BackupEffectColors();
			}
		}

		void Start()
		{
			particleSystems_		= GetComponentsInChildren<ParticleSystem>();
			animators_				= GetComponentsInChildren<Animator>();
			if( curveEffect_ == null )
			{
				// Without its own effect curve, the color fade follows the XZ scale curve.
				curveEffect_ = curveXZ_;
			}
		}

		void Update()
		{
			if( null != target_ )
			{
				switch (mode_)
				{
					case Mode.Normal:
						if( time_ < TimeDelay )
						{
							// A tiny non-zero scale is used while waiting, instead of the zero set
							// when the target was assigned.
							target_.transform.localScale = new Vector3( 0.001f, 0.001f, 0.001f );
							FadeEffectColors( 0.0f );
						}
						else if( time_ < (TimeDelay + TimeSummon) )
						{
							// The blend time is mapped to 0..1; for example time_ = 0.4 gives (0.4
							// - 0.3) / 0.2 = 0.5, which is then fed to each curve.
							var t	= ( time_ - TimeDelay ) / TimeSummon;
							var valXZ	= curveXZ_.Evaluate( t );
							var valY	= curveY_.Evaluate( t );
							target_.transform.localScale = new Vector3( valXZ, valY, valXZ ) * defaultScale_;

							FadeEffectColors( curveEffect_.Evaluate( t ) );
						}
						else if( (TimeDelay + TimeSummon) <= time_ && time_ < TimeTotal )
						{
							// The stages are checked in time order, so the first part of this
							// condition always holds here.
							target_.transform.localScale = new Vector3( defaultScale_, defaultScale_, defaultScale_ );
							FadeEffectColors( 1.0f );
						}
						else if( TimeTotal <= time_ )
						{
							target_.transform.localScale = new Vector3( defaultScale_, defaultScale_, defaultScale_ );
							FadeEffectColors( 1.0f );
							// The final scale and color are written on the same frame the object
							// is destroyed, so the target is left in its finished state.
							Destroy( gameObject );
						}
						break;
					// Reverse runs the same timeline from full size to zero; the shrink itself
					// comes from the curves, which are read with the same t as in Normal.
					case Mode.Reverse:
						if( time_ < TimeDelay )
						{
							target_.transform.localScale = new Vector3( defaultScale_, defaultScale_, defaultScale_ );
							FadeEffectColors( 1.0f );
						}
						else if( time_ < (TimeDelay + TimeSummon) )
						{
							var t	= (time_ - TimeDelay) / TimeSummon;
							var valXZ	= curveXZ_.Evaluate( t );
							var valY	= curveY_.Evaluate( t );
							target_.transform.localScale = new Vector3( valXZ, valY, valXZ ) * defaultScale_;

							FadeEffectColors( curveEffect_.Evaluate( t ) );
						}
						else if( (TimeDelay + TimeSummon) <= time_ && time_ < TimeTotal )
						{
							target_.transform.localScale = new Vector3( 0.0f, 0.0f, 0.0f );
							FadeEffectColors( 0.0f );
						}
						else if( TimeTotal <= time_ )
						{
							target_.transform.localScale = new Vector3( 0.0f, 0.0f, 0.0f );
							FadeEffectColors( 0.0f );
							Destroy( gameObject );
						}
						break;
				}

				// Time advances after the switch, so the first frame is evaluated at zero.
				time_ += Time.deltaTime;
			}
		}

		void OnDisable()
		{
			if( null != target_ )
			{
				switch (mode_)
				{
					case Mode.Normal:
						target_.transform.localScale = new Vector3( defaultScale_, defaultScale_, defaultScale_ );
						break;
					case Mode.Reverse:
						target_.transform.localScale = Vector3.zero;
						break;
				}
				FadeEffectColors( 1.0f );
			}
			// Disabling cuts the effect short: the target takes its end scale and full color, then
			// this object is destroyed, which leads to OnDestroy and the material restore.
			Destroy( gameObject );
		}

		void OnDestroy()
		{
			RestoreMaterial();
		}

		void updateParticleSystems( float time )
		{
			if (particleSystems_ != null)
			{
				foreach (var ps in particleSystems_)
				{
					// Each system is simulated to the given time, and animators are set to the
					// matching share of TimeTotal; for example time 1.75 with TimeTotal 3.5 gives
					// a normalized time of 0.5.
					ps.Simulate(time, true);
				}
			}
			if (animators_ != null)
			{
				foreach (var animator in animators_)
				{
					animator.Play("eff_summon_devil_cylinder", 0, time / TimeTotal);
				}
			}
		}

		void BackupEffectColors()
		{
			if( target == null )
			{
				return;
			}

			// Only particle renderers under the target take part in the color fade.
			effectRenderers_	= target.GetComponentsInChildren<ParticleSystemRenderer>();
			if( effectRenderers_.Length <= 0 )
			{
				return;
			}

			//	マテリアル数カウント
			{
				int numMaterial = 0;
				foreach( ParticleSystemRenderer particle in effectRenderers_ )
				{
					// The count includes null slots, so the color array can be longer than the
					// number of colors actually stored.
					numMaterial += particle.sharedMaterials.Length;
				}

				effectColors_	= new Color[numMaterial];
				effectMaterialBackup_	= new Material[effectRenderers_.Length][];
			}

			{
				int nm		= 0;
				for( int np = 0; np < effectRenderers_.Length; ++np )
				{
					// The original shared arrays are kept per renderer for RestoreMaterial.
					effectMaterialBackup_[np]	= effectRenderers_[np].sharedMaterials;

					Material[] mats = new Material[effectRenderers_[np].sharedMaterials.Length];
					for( int nMaterial = 0; nMaterial < effectRenderers_[np].sharedMaterials.Length; ++nMaterial )
					{
						if( effectRenderers_[np].sharedMaterials[nMaterial] != null )
						{
							// Each non-null material is replaced by its own copy, and its color is
							// stored at the next flat index; null slots stay null in the new
							// array.
							mats[nMaterial]	= Instantiate( effectRenderers_[np].sharedMaterials[nMaterial] );

							effectColors_[nm]	= mats[nMaterial].color;
							++nm;
							if( nm >= effectColors_.Length )
							{
								break;
							}
						}
					}

					// After this, the renderer's shared materials are these copies, so
					// FadeEffectColors can write to them without changing the original assets.
					effectRenderers_[np].materials	= mats;
				}
			}
		}

		void RestoreMaterial()
		{
			if( effectMaterialBackup_ == null )
			{
				return;
			}
			if( effectRenderers_ == null )
			{
				return;
			}

			for( int n = 0; n < effectRenderers_.Length; ++n )
			{
				if( effectMaterialBackup_[n] != null && effectRenderers_[n] != null )
				{
					// These are the copies made in BackupEffectColors, destroyed before the
					// originals go back on.
					foreach( Material mat in effectRenderers_[n].sharedMaterials )
					{
						Destroy( mat );
					}

					effectRenderers_[n].materials	= effectMaterialBackup_[n];
				}
			}

			effectMaterialBackup_	= null;
			effectRenderers_		= null;
			effectColors_			= null;

			// Clearing target_ makes Update and OnDisable skip all of their work from then on.
			target_					= null;
		}

		void FadeEffectColors( float fade )
		{
			if( effectColors_ == null )
			{
				return;
			}
			int n	= 0;
			// The walk follows the same renderer and slot order as BackupEffectColors, so the flat
			// index lines up with the stored colors.
			for( int nr = 0; nr < effectRenderers_.Length; ++nr )
			{
				for( int nm = 0; nm < effectRenderers_[nr].sharedMaterials.Length; ++nm )
				{
					if( effectRenderers_[nr].sharedMaterials[nm] != null )
					{
						// The whole color, alpha included, is scaled; for example a stored color
						// of (1, 0.8, 0.6, 1) with fade 0.5 gives (0.5, 0.4, 0.3, 0.5).
						effectRenderers_[nr].sharedMaterials[nm].color	= effectColors_[n] * fade;
						++n;
						if( n >= effectColors_.Length )
						{
							break;
						}
					}
				}
			}
		}
	}
}
