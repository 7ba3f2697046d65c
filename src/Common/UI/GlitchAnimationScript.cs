/*
 * Drives a glitch shader on a UI Graphic from inspector fields. Awake caches the shader property
 * ids and gives the Graphic its own copy of the material. When the current material is not a
 * Glitch shader, it uses a new material built from the shader field instead, then pushes the
 * values. Update pushes every field again each frame, so changes from animation or the inspector
 * show at once. A value is written only when the material has that property, so a shader without
 * it ignores it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Common.UI {
	[RequireComponent(typeof(Graphic))]
	public class GlitchAnimationScript : MonoBehaviour
	{
		/// <summary>
		/// This substring is looked for in the current shader's name to decide whether the material
		/// can be copied as it is.
		/// </summary>
		private const string shaderName = "Glitch";

		/// <summary> グリッチエフェクトシェーダ </summary>
		public Shader shader;
		/// <summary> 合成する色 </summary>
		public Color color;
		/// <summary> カラーの強さ </summary>
		[Range(0f, 1f)]
		public float alpha;
		/// <summary> UオフセットＵＶ移動走査線で使用 </summary>
		public float offsetU;
		/// <summary> VオフセットＵＶ移動走査線で使用 </summary>
		public float offsetV;
		/// <summary> 回転（degree）走査線で使用 </summary>
		public float rotation;
		/// <summary> スケール（回転の支点に作用） </summary>
		public float scale;
		/// <summary> ピクセルグリッチの強さ </summary>
		[Range(0f, 1f)]
		public float pixelGlitchInt;
		/// <summary> ピクセルグリッチの細かさ </summary>
		[Range(0f, 10f)]
		public float pixelGlitchWidth;
		/// <summary> ピクセルグリッチのアニメ具合 </summary>
		[Range(0f, 1f)]
		public float pixelGlitchAnim;
		/// <summary> ピクセルグリッチの移動方向 １で左右ランダム、０で左右均等、-1　で左右揃える </summary>
		[Range(-1f, 1f)]
		public float pixelGlitchDir;
		/// <summary> 離れたピクセルグリッチ移動量を回転で追加 </summary>
		public float pixelGlitchRot;

		/// <summary> 色を色相をずらして半透明加色合成（エフェクトの重ね合わせの効果） </summary>
		public float colorPhaseInt;
		/// <summary> 色を色相をずらして半透明加色合成の色相をずらす方向と強さ </summary>
		public Vector4 colorPhaseDir;

		/// <summary> 走査線強度 </summary>
		public float scanline;

		/// <summary> 走査線移動スピード </summary>
		[Range(0f, 1000f)]
		public float scanlineSpd;

		/// <summary>　ＵＶピクセル化数（Ｕ方向） </summary>
		[Range(4f,4096f)]
		public float pixelCountU;
		/// <summary>　ＵＶピクセル化数（Ｖ方向） </summary>
		[Range(4f, 4096f)]
		public float pixelCountV;

		private Graphic myImage;
		/// <summary>
		/// Assigned in Awake; updateShaderProperties writes into it every frame, so it must exist
		/// before the first Update.
		/// </summary>
		private Material materialInstance;

		private int PropertyIDColor;
		private int PropertyIDAlpha;
		private int PropertyIDOffsetU;
		private int PropertyIDOffsetV;
		private int PropertyIDRotation;
		private int PropertyIDScale;
		private int PropertyIDPixelGlitchInt;
		private int PropertyIDPixelGlitchWidth;
		private int PropertyIDPixelGlitchAnim;
		private int PropertyIDPixelGlitchDir;
		private int PropertyIDColorPhaseInt;
		private int PropertyIDColorPhaseDir;
		private int PropertyIDScanline;
		private int PropertyIDScanlineSpd;
		private int PropertyIDPixelCountU;
		private int PropertyIDPixelCountV;

		/// <summary>
		/// This must run before any updateShaderProperties call, since every write uses these ids;
		/// Awake calls it first.
		/// </summary>
		void initializeShaderPropertyID() {
			PropertyIDColor = Shader.PropertyToID("_Color");
			PropertyIDAlpha = Shader.PropertyToID("_Alpha");
			PropertyIDOffsetU = Shader.PropertyToID("_OffsetU");
			PropertyIDOffsetV = Shader.PropertyToID("_OffsetV");
			PropertyIDRotation = Shader.PropertyToID("_Rotation");
			PropertyIDScale = Shader.PropertyToID("_Scale");
			PropertyIDPixelGlitchInt = Shader.PropertyToID("_PixelGlitchIntensity");
			PropertyIDPixelGlitchWidth = Shader.PropertyToID("_PixelGlitchWidth");
			PropertyIDPixelGlitchAnim = Shader.PropertyToID("_PixelGlitchAnim");
			PropertyIDPixelGlitchDir = Shader.PropertyToID("_PixelGlitchDir");
			PropertyIDColorPhaseInt = Shader.PropertyToID("_ColorPhaseInt");
			PropertyIDColorPhaseDir = Shader.PropertyToID("_ColorPhaseDir");
			PropertyIDScanline = Shader.PropertyToID("_Scanline");
			PropertyIDScanlineSpd = Shader.PropertyToID("_ScanlineSpd");
			PropertyIDPixelCountU = Shader.PropertyToID("_PixelCountU");
			PropertyIDPixelCountV = Shader.PropertyToID("_PixelCountV");
		}

		void updateShaderProperties() {
			if(materialInstance.HasProperty(PropertyIDColor))
				materialInstance.SetColor(PropertyIDColor, color);

			if(materialInstance.HasProperty(PropertyIDAlpha))
				materialInstance.SetFloat(PropertyIDAlpha, alpha);
			
			if(materialInstance.HasProperty(PropertyIDOffsetU))
				materialInstance.SetFloat(PropertyIDOffsetU, offsetU);
			
			if(materialInstance.HasProperty(PropertyIDOffsetV))
				materialInstance.SetFloat(PropertyIDOffsetV, offsetV);
			
			if(materialInstance.HasProperty(PropertyIDRotation))
				materialInstance.SetFloat(PropertyIDRotation, rotation);
			
			if(materialInstance.HasProperty(PropertyIDScale))
				materialInstance.SetFloat(PropertyIDScale, scale);
			
			if(materialInstance.HasProperty(PropertyIDPixelGlitchInt))
				materialInstance.SetFloat(PropertyIDPixelGlitchInt, pixelGlitchInt);
			
			if(materialInstance.HasProperty(PropertyIDPixelGlitchWidth))
				materialInstance.SetFloat(PropertyIDPixelGlitchWidth, pixelGlitchWidth);
			
			if(materialInstance.HasProperty(PropertyIDPixelGlitchAnim))
				materialInstance.SetFloat(PropertyIDPixelGlitchAnim, pixelGlitchAnim);
			
			if(materialInstance.HasProperty(PropertyIDPixelGlitchDir))
				materialInstance.SetFloat(PropertyIDPixelGlitchDir, pixelGlitchDir);
			
			if(materialInstance.HasProperty(PropertyIDColorPhaseInt))
				materialInstance.SetFloat(PropertyIDColorPhaseInt, colorPhaseInt);
			
			if(materialInstance.HasProperty(PropertyIDColorPhaseDir))
				materialInstance.SetVector(PropertyIDColorPhaseDir, colorPhaseDir);
			
			if(materialInstance.HasProperty(PropertyIDScanline))
				materialInstance.SetFloat(PropertyIDScanline, scanline);
			
			if(materialInstance.HasProperty(PropertyIDScanlineSpd))
				materialInstance.SetFloat(PropertyIDScanlineSpd, scanlineSpd);
			
			if(materialInstance.HasProperty(PropertyIDPixelCountU))
				materialInstance.SetFloat(PropertyIDPixelCountU, pixelCountU);

			if(materialInstance.HasProperty(PropertyIDPixelCountV))
				materialInstance.SetFloat(PropertyIDPixelCountV, pixelCountV);
		}

		void Awake() {
			initializeShaderPropertyID();
			myImage = GetComponent<Graphic>();
			// 再生中のmaterialの内容をいじると参照しているUIすべてに影響が出てしまい思った通りにならないので、
			// インスタンス化して内容はスクリプトから書き換えるスタイルで。
			materialInstance = Instantiate(myImage.material); // 実行時かエディタ実行時だけ実行される。プレハブには影響しない。
			if (!myImage.material.shader.name.Contains(shaderName)) {
				// In this fallback the material copy made just above is replaced, so the shader
				// field must be set whenever the Graphic starts with a non-glitch material.
				materialInstance = new Material(shader);
			}
			myImage.material = materialInstance;
			// Values are pushed here so the first rendered frame already uses them.
			updateShaderProperties();
		}

		void Update() {
			// Resending every frame lets animated fields take effect without any change notice.
			updateShaderProperties();

		}
	}
}
