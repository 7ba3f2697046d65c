/*
 * Turns a quality level into a shader LOD cap and collects materials by shader name. initialize
 * writes the cap into Shader.globalMaximumLOD, which applies to every shader.
 * findMaterialsByShaderName walks the renderers under a root and gathers each distinct shared
 * material whose shader name matches exactly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Utility
{
/// <summary>
/// 画質設定ごとのシェーダー切り替え.
/// </summary>
public static class ShaderSet
{
	/// <summary>
	/// 画質. 値が大きいほど高画質. 保存値(PrefKey.GraphicsQuality)はこの数値.
	/// </summary>
	public enum GraphicsQualityLevel
	{
		Unknown = -1,
		Lowest = 0,
		Low = 1,
		Normal = 2,
		High = 3,
	}

	/// <summary>
	/// 同じシェーダーを使うマテリアルの集まり.
	/// </summary>
	public class MaterialSet
	{
		public readonly List<Material> materials = new List<Material>();
	}

	// シェーダーLOD上限. Lowest, Low, Normal, High の順.
	private static readonly int[] MaximumLOD = { 150, 200, 300, 600 };

	private static GraphicsQualityLevel level_ = GraphicsQualityLevel.Unknown;

	public static void initialize(GraphicsQualityLevel level)
	{
		// Unknown keeps the current setting.
		if (GraphicsQualityLevel.Unknown == level)
		{
			return;
		}
		level_ = level;
		// The enum value is the index. Normal (2), for example, allows SubShaders up to LOD 300.
		Shader.globalMaximumLOD = MaximumLOD[(int)level_];
	}

	/// <summary>
	/// root以下のレンダラーから、shaderNameのシェーダーを使うマテリアルを重複なく集める.
	/// </summary>
	public static MaterialSet findMaterialsByShaderName(GameObject root, string shaderName)
	{
		MaterialSet set = new MaterialSet();
		if (null == root)
		{
			return set;
		}
		foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
		{
			// sharedMaterials reads the shared assets without creating per-renderer copies.
			foreach (Material material in renderer.sharedMaterials)
			{
				// Contains removes duplicates when several renderers share one material.
				if (null != material && null != material.shader && material.shader.name == shaderName && !set.materials.Contains(material))
				{
					set.materials.Add(material);
				}
			}
		}
		return set;
	}
}
}
