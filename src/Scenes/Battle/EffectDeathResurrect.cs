/*
 * Swaps a boss model's materials for per-renderer copies while it dies and comes back, drives them
 * from curves over time, and puts the originals back afterwards. SetMaterials records every
 * non-null shared material in one flat array, in renderer order, and assigns replacements chosen
 * by material_, materialForEffect_ and the original shader. UpdateMaterial is then called with a
 * time value to push fade, color and bloom values. RestoreMaterials walks the same renderers in
 * the same order to hand the recorded materials back. The renderers passed to each call must be
 * the same array in the same order, or the wrong originals land on the wrong slots.
 */
using System.Linq;
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// ボスが死んで復活するときのエフェクト処理
	/// </summary>
	public class EffectDeathResurrect : MonoBehaviour
	{
		/// <summary>
		/// The property IDs are shared by every instance and looked up once; -1 marks them as not
		/// yet resolved, and InitID only checks this first one.
		/// </summary>
		static int propertyIDColor = -1;
		static int propertyIDBloomStrength = -1;
		static int propertyIDFade = -1;

		public AnimationCurve colorCurve_;
		public AnimationCurve alphaCurve_;
		public AnimationCurve effectCurve_;
		public float duration_;
		public Material material_;
		public Material materialForEffect_;

		Material[] prevMaterials;
		public void UpdateMaterial(Renderer[] renderers, float t)
		{
			float bloom = colorCurve_.Evaluate(t);
			float alpha = alphaCurve_.Evaluate(t);
			float effect = effectCurve_.Evaluate(t);

			// Alpha goes into every channel of the color, and SetColor only reads its alpha; the
			// effect curve value likewise fills all four channels of the color used on materials
			// without a fade property.
			SetColor(renderers, new Color(alpha, alpha, alpha, alpha), bloom, new Color(effect, effect, effect, effect));
		}

		void InitID()
		{
			if (propertyIDColor < 0)
			{
				propertyIDColor = Shader.PropertyToID("_Color");
				propertyIDBloomStrength = Shader.PropertyToID("_BloomStrength");
				propertyIDFade = Shader.PropertyToID("_Fade");
			}
		}

		void SetColor(Renderer[] renderers, Color color, float strength, Color effectColor)
		{
			if (renderers == null) { return; }

			InitID();
			foreach (var renderer in renderers)
			{
				// Reading renderer.materials gives the renderer's own material instances, so these
				// writes do not touch shared assets.
				if (renderer == null || renderer.materials == null) { continue; }
				foreach (var material in renderer.materials)
				{
					if (material == null) { continue; }
					// Materials that have a fade property get 1 minus alpha, so alpha 0.25 gives
					// fade 0.75; all others get the effect color on their color property instead.
					if (material.HasProperty(propertyIDFade))
					{
						// 0.0f --- 1.0f
						material.SetFloat(propertyIDFade, 1.0f - color.a);
					}
					else
					{
						material.SetColor(propertyIDColor, effectColor);
					}
					if (material.HasProperty(propertyIDBloomStrength))
					{
						material.SetFloat(propertyIDBloomStrength, strength);
					}
				}
			}
		}

		public void SetMaterials(Renderer[] renderers)
		{
			if (renderers == null) { return; }

			// バックアップするマテリアル数を算出
			int numMaterials = 0;
			foreach (var renderer in renderers)
			{
				if (renderer == null) { continue; }
				foreach (var material in renderer.sharedMaterials)
				{
					if (material == null) { continue; }
					++numMaterials;
				}
			}
			// With no material to record, the renderers are left untouched and prevMaterials keeps
			// any earlier backup.
			if (numMaterials == 0) { return; }


			// マテリアルのバックアップ
			prevMaterials = new Material[numMaterials];
			numMaterials = 0;
			foreach (var renderer in renderers)
			{
				if (renderer == null) { continue; }

				// パーティクル
				bool particle = renderer.GetType() == typeof(ParticleSystemRenderer);

				var source = new System.Collections.Generic.List<Material>();

				for (int i = 0; i < renderer.sharedMaterials.Length; ++i)
				{
					// Null slots are skipped both here and in the counting pass, so the flat index
					// stays in step, and the new material array has no entry for them, which makes
					// it shorter than the original.
					if (renderer.sharedMaterials[i] == null) { continue; }

					prevMaterials[numMaterials] = renderer.sharedMaterials[i];

					if (material_ != null)
					{
						// Only when material_ uses the shader named here are the originals
						// converted rather than replaced. Materials on the standard shader named
						// below are cloned onto material_'s shader and take several properties
						// from material_; every other material is cloned as it is.
						if (material_.shader.name == "LANVANIA/Peltevex/StandardLowLinear_BossDead")
						{
							if( prevMaterials[numMaterials].shader.name == "LANVANIA/Peltevex/StandardLowLinear" )
							{
								//	エフェクトならシェーダを変更
								Material mat = GameObject.Instantiate(prevMaterials[numMaterials]);
								mat.shader = material_.shader;
								Material org = prevMaterials[numMaterials];
								string rendertype = org.GetTag("RenderType", false);
								// _SrcBloom stays 1 only when the original carries the RenderType
								// tag checked below; otherwise it is set to 0.
								float sbloom = 1.0f;
								if( rendertype != null && rendertype == "BloomStandard" )
								{
									//	もともとの値優先
								}
								else
								{
									//	なければ変更したい値を採用
									sbloom = 0.0f;
								}
								mat.SetFloat	("_SrcBloom"			, sbloom);
								float _Mode = org.GetFloat( "_Mode" );
								// The original's blend mode is kept by casting its stored _Mode
								// value to the utility's blend-mode enum.
								Peltevex.Utility.ObjectUtil.SetupMaterialWithBlendMode( mat, (Peltevex.Utility.ObjectUtil.BlendMode)(int)_Mode );
								mat.SetOverrideTag("RenderType"			, "BloomStandardD");
								mat.SetTexture	("_DeadTex"				, material_.GetTexture	("_DeadTex"));
								mat.SetColor	("_LuminanceColor"		, material_.GetColor	("_LuminanceColor"));
								mat.SetFloat	("_LuminanceStrength"	, material_.GetFloat	("_LuminanceStrength"));
								mat.SetVector	("_UVScrollMultiSpeed1"	, material_.GetVector	("_UVScrollMultiSpeed1"));
								mat.SetVector	("_UVScrollMultiSpeed2"	, material_.GetVector	("_UVScrollMultiSpeed2"));
								mat.SetTexture	("_UVScrollMultiMask"	, material_.GetTexture	("_UVScrollMultiMask"));
								mat.SetColor	("_BloomColor"			, material_.GetColor	("_BloomColor"));
								mat.SetFloat	("_BloomScale"			, material_.GetFloat	("_BloomScale"));
								mat.SetFloat	("_Fade"				, material_.GetFloat	("_Fade"));
								mat.SetFloat	("_ClipOffset"			, material_.GetFloat	("_ClipOffset"));
								Peltevex.Utility.ObjectUtil.SetMaterialKeywords( mat, Peltevex.Utility.ObjectUtil.WorkflowMode.Metallic );
								source.Add(mat);
							}
							else
							{
								//	エフェクトマテリアルとして複製
								source.Add(GameObject.Instantiate(prevMaterials[numMaterials]));
							}
						}
						else
						{
							// With any other shader on material_, every slot is replaced by a copy
							// of it, except particle renderers, which prefer materialForEffect_
							// when one is set.
							if (particle)
							{
								if (materialForEffect_ != null)
								{
									//	パーティクル専用のマテリアルが設定してあればそちらを採用する
									source.Add(GameObject.Instantiate(materialForEffect_));
								}
								else
								{
									//	設定していなければ通常のマテリアル
									source.Add(GameObject.Instantiate(material_));
								}
							}
							else
							{
								//	その他のマテリアルを変更
								source.Add(GameObject.Instantiate(material_));
							}
						}
					}
					else if( prevMaterials[numMaterials].shader.name == "LANVANIA/Peltevex/StandardLowLinear" )
					{
						//	変更をやめただけ
						Material mat = GameObject.Instantiate(prevMaterials[numMaterials]);
						// With no material_, standard-shader materials are cloned and switched to
						// the fade blend mode, and all others are cloned unchanged.
						Peltevex.Utility.ObjectUtil.SetupMaterialWithBlendMode( mat, Peltevex.Utility.ObjectUtil.BlendMode.Fade );
						source.Add(mat);
					}
					else
					{
						//	変更をやめただけ
						Material mat = GameObject.Instantiate(prevMaterials[numMaterials]);
						source.Add(mat);
					}
					++numMaterials;
				}

				// Assigning the new list gives each renderer a fresh array, so the next call reads
				// these copies as its shared materials.
				renderer.materials = source.ToArray();
			}

			// As with the boss aura, only the first non-null skinned mesh gets its parent's scale
			// undone and becomes the emitter shape for child particle systems.
			foreach (var mesh in renderers.OfType<SkinnedMeshRenderer>())
			{
				if (mesh != null)
				{
					// エフェクトシステムの実体と親にサイズを補正
					float rescale = 1f / mesh.transform.parent.localScale.x;
					mesh.transform.localScale = Vector3.one * rescale;

					// スキンメッシュエミッターの書き換え
					foreach (var sys in base.GetComponentsInChildren<ParticleSystem>())
					{
						var shapes = sys.shape;
						if (shapes.shapeType == ParticleSystemShapeType.SkinnedMeshRenderer)
						{
							shapes.skinnedMeshRenderer = mesh;
						}
					}
					break;
				}
			}
		}

		public void RestoreMaterials(Renderer[] renderers)
		{
			if (prevMaterials == null) { return; }

			if (renderers == null) { return; }

			// バックアップしていたマテリアル数を算出
			int numMaterials = 0;
			foreach (var renderer in renderers)
			{
				if (renderer == null) { continue; }
				foreach (var material in renderer.sharedMaterials)
				{
					if (material == null) { continue; }
					++numMaterials;
				}
			}
			// The current count equals the recorded count after SetMaterials, since null slots
			// were dropped; more materials than were recorded means this is not the same set, and
			// nothing is restored.
			if (numMaterials > prevMaterials.Length) { return; }

			// マテリアルの復元
			numMaterials = 0;
			foreach (var renderer in renderers)
			{
				if (renderer == null) { continue; }

				var source = new System.Collections.Generic.List<Material>();

				for (int i = 0; i < renderer.sharedMaterials.Length; ++i)
				{
					if (renderer.sharedMaterials[i] == null) { continue; }
					// This guard stops the flat index from running past the recorded array.
					if (numMaterials >= prevMaterials.Length) { continue; }
					source.Add(prevMaterials[numMaterials]);
					++numMaterials;
				}

				renderer.materials = source.ToArray();
			}
		}
	}
}
