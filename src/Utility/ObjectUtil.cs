/*
 * Static helpers for Unity objects: ref-based destroy-and-null calls, transform and parenting
 * shortcuts, a child search, bundle and Resources loading, delegate-based array search, and
 * material setup. Shader property IDs are cached in static fields that initializeShaderPropertyID
 * fills once. SetupMaterialWithBlendMode writes the BlendMode ordinal into _Mode, so setMaterials
 * can record each material's previous mode by reading it back and restoreMaterials can reapply it
 * in the same order. TouchPolling keeps the last input event as a status code that callers poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TALVORA.Ab;
using TALVORA.Common;
using TALVORA.Http;

namespace Peltevex.Utility
{
/// <summary>
/// ゲームオブジェクト（便利セット
/// </summary>
public static class ObjectUtil
{
	/// <summary>
	/// Starts at -1 so initializeShaderPropertyID can tell the IDs have not been looked up; the
	/// other IDs stay 0 until that call.
	/// </summary>
	public static int PropertyIDColor = -1;
	public static int PropertyIDMainTex;
	public static int PropertyIDCutoff;
	public static int PropertyIDGlossiness;
	public static int PropertyIDMetallic;
	public static int PropertyIDMetallicGlossMap;
	public static int PropertyIDBumpScale;
	public static int PropertyIDBumpMap;
	public static int PropertyIDOcclusionStrength;
	public static int PropertyIDOcclusionMap;
	public static int PropertyIDEmissionColor;
	public static int PropertyIDEmissionMap;
	public static int PropertyIDDetailMask;
	public static int PropertyIDDetailAlbedoMap;
	public static int PropertyIDDetailNormalMapScale;
	public static int PropertyIDDetailNormalMap;
	public static int PropertyIDUVSec;
	public static int PropertyIDLightProbeScale;
	public static int PropertyIDMode;
	public static int PropertyIDSrcBlend;
	public static int PropertyIDDstBlend;
	public static int PropertyIDZWrite;

	public enum WorkflowMode
	{
		Specular,
		Metallic,
		Dielectric,
	}

	/// <summary>
	/// Each ordinal, 0 to 5, is what SetupMaterialWithBlendMode stores in _Mode and what
	/// setMaterials and restoreMaterials cast back, so reordering values changes how existing
	/// materials are read.
	/// </summary>
	public enum BlendMode
	{
		Opaque,
		Cutout,
		Fade,
		Transparent,
		TransparentZWrite,
		OpaqueScroll,
	}

	public const string Name_RenderType = "RenderType";
	public const string Keyword_AlphaTestOn = "_ALPHATEST_ON";
	public const string Keyword_AlphaBlendOn = "_ALPHABLEND_ON";
	public const string Keyword_AlphaPremultiplyOn = "_ALPHAPREMULTIPLY_ON";
	public const string Keyword_Illuyankas = "_ILLUYANKAS";

	//値の交換
	public static void swap<T>(ref T lhs, ref T rhs)
	{
		var tmp = lhs;
		lhs = rhs;
		rhs = tmp;
	}

	//リクエストの削除
	public static void destroyRequest<T>(ref T request) where T : Request
	{
		// Calls Exit and then nulls the caller's variable through ref, so a second call with the
		// same variable does nothing.
		if(null != request)
		{
			request.Exit();
			request = null;
		}
	}

	//シンプルなシーンの削除
	public static void destroyMode(ref Mode mode)
	{
		if(null != mode)
		{
			mode.term();
			mode = null;
		}
	}

	//ゲームオブジェクトの削除
	public static void destroyObject(ref GameObject gob)
	{
		// Unity defers Object.Destroy to the end of the frame, but the variable is nulled at once,
		// so later code sees null even while the object still exists.
		if(null != gob)
		{
			UnityEngine.Object.Destroy(gob);
			gob = null;
		}
	}

	//コンポーネントを持つゲームオブジェクトの削除
	public static void destroyObject<T>(ref T component) where T : MonoBehaviour
	{
		// Destroys the whole GameObject that owns the component, not only the component.
		if(null != component)
		{
			UnityEngine.Object.Destroy(component.gameObject);
			component = null;
		}
	}

	//娘ノードの削除
	public static void clearChildren(Transform root)
	{
		// Destroy is deferred, so the children stay in place while the loop walks root.
		foreach(Transform child in root){
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	//ワールド座標をスクリーン座標に変換する
	public static Vector3 worldToScreenPoint(Camera camera, Vector3 position)
	{
		// Scales from the camera's pixel size to the full screen size and truncates to whole
		// pixels. With a camera half the screen width, x 100 becomes 200.
		var screenPosition = camera.WorldToScreenPoint(position);
		screenPosition.x = (int)(screenPosition.x * ((float)Screen.width / (float)camera.pixelWidth));
		screenPosition.y = (int)(screenPosition.y * ((float)Screen.height / (float)camera.pixelHeight));

		var vpPosition = camera.WorldToViewportPoint(position);
		vpPosition.x *= Screen.width;
		vpPosition.y *= Screen.height;
		return screenPosition;
	}

	/// <summary>
	/// バンドル情報が存在すれば、リクエストします.
	/// </summary>
	public static bool requestIfExist(string path)
	{
		// False for a null or empty path and when the manager has no data for it; true tells only
		// that Load was called.
		if(string.IsNullOrEmpty(path))
		{
			return false;
		}
		var bd = TALVORA.Ab.Manager.GetData(path);
		if(null == bd)
		{
			return false;
		}
		TALVORA.Ab.Manager.Load(bd);
		return true;
	}
	
	/// <summary>
	/// バンドルが作成されていたら、アンロードします.
	/// </summary>
	public static bool unloadIfNotNull(string path)
	{
		// Returns true for any non-empty path, whether or not a bundle was loaded for it.
		if(string.IsNullOrEmpty(path))
		{
			return false;
		}
		TALVORA.Ab.Manager.Unload(path);
		return true;
	}

	public static IEnumerator createAsync(string path
		, Transform root = null
		, string group = null
		, string name = null
		, TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.UI
	)
	{
		// Polls once per frame until the Resources load is done, then yields whatever
		// Peltevex.Sys.UI.Manager.Create returns for the loaded asset.
		var request = Resources.LoadAsync(path);
		while(false == request.isDone)
		{
			yield return null;
		}
		
		yield return Peltevex.Sys.UI.Manager.Create(request.asset, root, group, name, layer);
	}
	
	/// <summary>
	/// 配列に追加する.
	/// </summary>
	public static void push<T>(ref T[] array, T x)
	{
		// Copies the whole array on every call; array must not be null. Pushing 3 onto {1, 2}
		// gives {1, 2, 3}.
		Array.Resize(ref array, array.Length+1);
		array[array.Length-1] = x;
	}

	//Animationにそのパラメータ名がある？
	public static bool hasParameter(string name, GameObject obj)
	{
		if(null == obj)
		{
			return false;
		}
		// GetComponentInChildren also checks obj itself, so the first Animator on obj or below is
		// searched; names must match exactly, including case.
		var anim = obj.GetComponentInChildren<Animator>();
		if(null == anim)
		{
			return false;
		}
		var num = anim.parameterCount;
		for(int i = 0; i < num; ++i)
		{
			if(name == anim.parameters[i].name)
			{
				return true;
			}
		}
		return false;
	}

	public static void initializeShaderPropertyID()
	{
		// Only the first call, while PropertyIDColor still holds -1, looks the names up; later
		// calls return here.
		if(0 <= PropertyIDColor)
		{
			return;
		}

		PropertyIDColor = Shader.PropertyToID("_Color");
		PropertyIDMainTex = Shader.PropertyToID("_MainTex");
		PropertyIDCutoff = Shader.PropertyToID("_Cutoff");
		PropertyIDGlossiness = Shader.PropertyToID("_Glossiness");
		PropertyIDMetallic = Shader.PropertyToID("_Metallic");
		PropertyIDMetallicGlossMap = Shader.PropertyToID("_MetallicGlossMap");
		PropertyIDBumpScale = Shader.PropertyToID("_BumpScale");
		PropertyIDBumpMap = Shader.PropertyToID("_BumpMap");
		PropertyIDOcclusionStrength = Shader.PropertyToID("_OcclusionStrength");
		PropertyIDOcclusionMap = Shader.PropertyToID("_OcclusionMap");
		PropertyIDEmissionColor = Shader.PropertyToID("_EmissionColor");
		PropertyIDEmissionMap = Shader.PropertyToID("_EmissionMap");
		PropertyIDDetailMask = Shader.PropertyToID("_DetailMask");
		PropertyIDDetailAlbedoMap = Shader.PropertyToID("_DetailAlbedoMap");
		PropertyIDDetailNormalMapScale = Shader.PropertyToID("_DetailNormalMapScale");
		PropertyIDDetailNormalMap = Shader.PropertyToID("_DetailNormalMap");
		PropertyIDUVSec = Shader.PropertyToID("_UVSec");
		PropertyIDMode = Shader.PropertyToID("_Mode");
		PropertyIDSrcBlend = Shader.PropertyToID("_SrcBlend");
		PropertyIDDstBlend = Shader.PropertyToID("_DstBlend");
		PropertyIDZWrite = Shader.PropertyToID("_ZWrite");
	}

	public static bool ShouldEmissionBeEnabled(Color color)
	{
		// True when the brightest channel exceeds the small threshold; black (0, 0, 0) gives
		// false, which turns the emission keyword off.
		return color.maxColorComponent > 0.00039215686f;
	}

	public static void SetupMaterialWithBlendMode(Material material, BlendMode blendMode)
	{
		initializeShaderPropertyID();

		// Each case writes its ordinal to _Mode and sets blend factors, depth write and keywords;
		// a value outside these cases changes nothing.
		switch(blendMode)
		{
			case BlendMode.Opaque:
				material.SetFloat(PropertyIDMode, 0);
				material.SetOverrideTag(Name_RenderType, string.Empty);
				material.SetInt(PropertyIDSrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
				material.SetInt(PropertyIDDstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
				material.SetInt(PropertyIDZWrite, 1);
				material.DisableKeyword(Keyword_AlphaTestOn);
				material.DisableKeyword(Keyword_AlphaBlendOn);
				material.DisableKeyword(Keyword_AlphaPremultiplyOn);
				material.DisableKeyword(Keyword_Illuyankas);
				// A render queue of -1 makes the material use its shader's queue; the alpha modes
				// pin it to 2470 instead.
				material.renderQueue = -1;
				break;

			case BlendMode.Cutout:
				material.SetFloat(PropertyIDMode, 1);
				material.SetOverrideTag(Name_RenderType, "TransparentCutout");
				material.SetInt(PropertyIDSrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
				material.SetInt(PropertyIDDstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
				material.SetInt(PropertyIDZWrite, 1);
				material.EnableKeyword(Keyword_AlphaTestOn);
				material.DisableKeyword(Keyword_AlphaBlendOn);
				material.DisableKeyword(Keyword_AlphaPremultiplyOn);
				material.DisableKeyword(Keyword_Illuyankas);
				material.renderQueue = 2470;
				break;

			// Fade blends by source alpha, while Transparent and TransparentZWrite use One and
			// OneMinusSrcAlpha with the premultiply keyword, which expects colors already
			// multiplied by alpha.
			case BlendMode.Fade:
				material.SetFloat(PropertyIDMode, 2);
				material.SetOverrideTag(Name_RenderType, "TransparentCutout");
				material.SetInt(PropertyIDSrcBlend, (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
				material.SetInt(PropertyIDDstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				material.SetInt(PropertyIDZWrite, 1);
				material.EnableKeyword(Keyword_AlphaTestOn);
				material.EnableKeyword(Keyword_AlphaBlendOn);
				material.DisableKeyword(Keyword_AlphaPremultiplyOn);
				material.DisableKeyword(Keyword_Illuyankas);
				material.renderQueue = 2470;
				break;

			case BlendMode.Transparent:
				material.SetFloat(PropertyIDMode, 3);
				material.SetOverrideTag(Name_RenderType, "Transparent");
				material.SetInt(PropertyIDSrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
				material.SetInt(PropertyIDDstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				material.SetInt(PropertyIDZWrite, 0);
				material.DisableKeyword(Keyword_AlphaTestOn);
				material.DisableKeyword(Keyword_AlphaBlendOn);
				material.EnableKeyword(Keyword_AlphaPremultiplyOn);
				material.DisableKeyword(Keyword_Illuyankas);
				material.renderQueue = 2470;
				break;

			case BlendMode.TransparentZWrite:
				material.SetFloat(PropertyIDMode, 4);
				material.SetOverrideTag(Name_RenderType, "Transparent");
				material.SetInt(PropertyIDSrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
				material.SetInt(PropertyIDDstBlend, (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				material.SetInt(PropertyIDZWrite, 1);
				material.DisableKeyword(Keyword_AlphaTestOn);
				material.DisableKeyword(Keyword_AlphaBlendOn);
				material.EnableKeyword(Keyword_AlphaPremultiplyOn);
				material.DisableKeyword(Keyword_Illuyankas);
				material.renderQueue = 2470;
				break;

			case BlendMode.OpaqueScroll:
				material.SetFloat(PropertyIDMode, 5);
				material.SetOverrideTag(Name_RenderType, string.Empty);
				material.SetInt(PropertyIDSrcBlend, (int)UnityEngine.Rendering.BlendMode.One);
				material.SetInt(PropertyIDDstBlend, (int)UnityEngine.Rendering.BlendMode.Zero);
				material.SetInt(PropertyIDZWrite, 1);
				material.DisableKeyword(Keyword_AlphaTestOn);
				material.DisableKeyword(Keyword_AlphaBlendOn);
				material.DisableKeyword(Keyword_AlphaPremultiplyOn);
				material.EnableKeyword(Keyword_Illuyankas);
				material.renderQueue = -1;
				break;
		}
	}

	public static void SetMaterialKeywords(Material material, WorkflowMode workflowMode)
	{
	    // A Texture converts to bool through UnityEngine.Object, true when assigned, so _NORMALMAP
	    // is on if either normal map slot is filled.
	    SetKeyword(material, "_NORMALMAP", material.GetTexture("_BumpMap") || material.GetTexture("_DetailNormalMap"));
	    if (workflowMode == WorkflowMode.Specular)
	    	SetKeyword(material, "_SPECGLOSSMAP", material.GetTexture("_SpecGlossMap"));
	    else if (workflowMode == WorkflowMode.Metallic)
	    	SetKeyword(material, "_METALLICGLOSSOCCLUSIONMAP", material.GetTexture("_MetallicGlossOcclusionMap"));

	    bool shouldEmissionBeEnabled = ShouldEmissionBeEnabled(material.GetColor("_EmissionColor"));
	    SetKeyword(material, "_EMISSION", shouldEmissionBeEnabled);

	    // Setup lightmap emissive flags
	    MaterialGlobalIlluminationFlags flags = material.globalIlluminationFlags;
	    // Only materials already flagged for realtime or baked emission are touched:
	    // EmissiveIsBlack is cleared, then set again when the emission color is black.
	    if ((flags & (MaterialGlobalIlluminationFlags.RealtimeEmissive | MaterialGlobalIlluminationFlags.BakedEmissive)) != 0)
		{
	        flags &= ~MaterialGlobalIlluminationFlags.EmissiveIsBlack;
	        if (!shouldEmissionBeEnabled)
	            flags |= MaterialGlobalIlluminationFlags.EmissiveIsBlack;

	        material.globalIlluminationFlags = flags;
	    }
	}

	public static void SetKeyword(Material material, string keyword, bool state)
	{
	    if (state)
	        material.EnableKeyword (keyword);
	    else
	        material.DisableKeyword (keyword);
	}

	public static ShaderSet.MaterialSet findStageMaterials(string stageName)
	{
		// Finds a root-level object named after the stage, so stage "forest" gives "/forest_set",
		// and passes it with the StandardUnlit shader name to ShaderSet.findMaterialsByShaderName.
		var setGob = GameObject.Find(SharedStringBuilder.@get().AppendFormat("/{0}_set", stageName).ToString());
		return ShaderSet.findMaterialsByShaderName(setGob, "SGN/Peltevex/StandardUnlit");
	}

	public static BlendMode[] setMaterials(Renderer[] renderers, BlendMode mode)
	{
		if(null == renderers)
		{
			return null;
		}

		initializeShaderPropertyID();

		// The first pass sizes the result; the second walks renderer.materials, which Unity
		// returns as per-renderer instances, so changes do not reach shared material assets.
		var count = 0;
		foreach(var renderer in renderers)
		{
			count += renderer.sharedMaterials.Length;
		}
		var blendModes = new BlendMode[count];
		count = 0;
		foreach(var renderer in renderers)
		{
			foreach(var material in renderer.materials)
			{
				// A material without _Mode counts as Opaque; the float is cast back, so 3.0 reads
				// as Transparent.
				var bm = material.HasProperty(PropertyIDMode) ? (BlendMode)material.GetFloat(PropertyIDMode) : BlendMode.Opaque;
				if("SGN/Peltevex/StandardLowLinear" != material.shader.name
				&& "SGN/Peltevex/StandardSpecular" != material.shader.name)
				{
					// Materials with other shaders are left unchanged and recorded with their own
					// mode, so restoreMaterials leaves them as they are.
					blendModes[count] = bm;
				}
				else
				{
					// The recorded value is the mode before this call, which restoreMaterials puts
					// back.
					SetupMaterialWithBlendMode(material, mode);
					blendModes[count] = bm;
				}
				++count;
			}
		}
		// Entries follow renderer order, then material order within each renderer.
		return blendModes;
	}

	public static void restoreMaterials(Renderer[] renderers, BlendMode[] blendModes)
	{
		if(null == renderers)
		{
			return;
		}

		initializeShaderPropertyID();

		var count = 0;
		foreach(var renderer in renderers)
		{
			foreach(var material in renderer.materials)
			{
				var mode = material.HasProperty(PropertyIDMode) ? (BlendMode)material.GetFloat(PropertyIDMode) : BlendMode.Opaque;
				// blendModes must come from setMaterials on the same renderers in the same order;
				// a material already in its recorded mode is skipped and not rewritten.
				if(mode != blendModes[count])
				{
					SetupMaterialWithBlendMode(material, blendModes[count]);
				}
				++count;
			}
		}
	}

	public static void setColor(Renderer[] renderers, Color color)
	{
		if(null == renderers)
		{
			return;
		}

		initializeShaderPropertyID();

		foreach(var renderer in renderers)
		{
			foreach(var material in renderer.materials)
			{
				material.SetColor(PropertyIDColor, color);
			}
		}
	}

	public static Transform findChildNodeByName(Transform node, string name)
	{
		// Checks every direct child before descending, then recurses child by child, so with
		// children A (holding "x") and C named "x", C is returned; null if nothing matches.
		for(var i = 0; i < node.childCount; ++i)
		{
			var child = node.GetChild(i);
			if(child.name == name)
			{
				return child;
			}
		}
	
		for(var i = 0; i < node.childCount; ++i)
		{
			var n = findChildNodeByName(node.GetChild(i), name);
			if(null != n)
			{
				return n;
			}
		}
		return null;
	}

	public static void setLocalPositionX(Transform trans, float x)
	{
		// localPosition returns a struct copy, so it is changed and assigned back; setting
		// trans.localPosition.x directly does not compile.
		var pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}

	public static void setLocalPositionY(Transform trans, float y)
	{
		var pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	public static void setLocalPositionZ(Transform trans, float z)
	{
		var pos = trans.localPosition;
		pos.z = z;
		trans.localPosition = pos;
	}

	public static void setIdentify(Transform trans)
	{
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
	}

	public static void setParentIdentify(Transform trans, Transform parent)
	{
		// SetParent by default keeps the world pose, so scale, position and rotation are reset
		// afterward to sit exactly at parent.
		trans.SetParent(parent);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
	}

	public static void setParentIdentifyTR(Transform trans, Transform parent)
	{
		trans.SetParent(parent);
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
	}

	public static void setParentIdentify(RectTransform rectTrans, Transform parent)
	{
		// Zero offsets stretch the rect over its anchors' area in the parent; localPosition is not
		// reset, unlike the Transform overload.
		rectTrans.SetParent(parent);
		rectTrans.localScale = Vector3.one;
		rectTrans.localRotation = Quaternion.identity;
		rectTrans.offsetMin = Vector2.zero;
		rectTrans.offsetMax = Vector2.zero;
	}

	public static void setParent(RectTransform rectTransform,  Transform parent)
	{
		// SetParent with false keeps local values; anchoredPosition and sizeDelta are saved first
		// and written back so the layout relative to the new parent is kept.
		var pos = rectTransform.anchoredPosition;
		var size = rectTransform.sizeDelta;

		rectTransform.SetParent(parent, false);

		rectTransform.anchoredPosition = pos;
		rectTransform.sizeDelta = size;
	}

	public static void destroyChildren(Transform trn)
	{
		// The index loop works because Destroy is deferred, so childCount and child order stay the
		// same during the loop.
		for(var i = 0; i < trn.childCount; ++i)
		{
			GameObject.Destroy(trn.GetChild(i).gameObject);
		}
	}

	//パーティクルシステムのスケール変更
	public static void setParticleSystemScale(Transform transform, float scale)
	{
		// Scales the root transform, then the lengthScale of stretched particle renderers as well:
		// with scale 2, lengthScale 1.5 becomes 3.
		transform.localScale *= scale;

		var prss = transform.GetComponentsInChildren<ParticleSystemRenderer>();

		if(null == prss)
		{
			return;
		}

		foreach(var prs in prss)
		{
			if(ParticleSystemRenderMode.Stretch == prs.renderMode)
			{
				prs.lengthScale *= scale;
			}
		} 
	}

	// 値の一致するものだけの添字を取得する.
	// @retval -1 見つからない.
	public delegate bool Match<T>(T value);
	public static int select<T, U>(T[] values, U initValue, Match<T, U> match) where U : struct
	{
		// Returns the last index whose match returns true; cond is passed by ref and kept between
		// calls, so match can hold a running best. With {3, 7, 5}, initValue 0 and a match that
		// stores value when value > cond: cond becomes 3, then 7, 5 fails, result 1. No match
		// gives -1.
		int ret = -1;
		var cond = initValue;
		for(int i = 0; i < values.Length; ++i)
		{
			if(match(values[i], ref cond))
			{
				ret = i;
			}
		}
		return ret;
	}
	public delegate bool Match<T, U>(T value, ref U condition);

	// 値の一致するものの個数.
	public static int count<T>(T[] values, Match<T> match)
	{
		// values must not be null; an empty array gives 0.
		int count = 0;
		for(int i = 0; i < values.Length; ++i)
		{
			if(match(values[i]))
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// Holds only the last event: each handler overwrites status_, so a touch after a close hides
	/// the close. Status 0, set by begin, makes every Is property false.
	/// </summary>
	public class TouchPolling
	{
		public const int Status_Touched = 1;
		public const int Status_Close = 2;
		public const int Status_Closed = 3;
		public const int Status_Button0 = 4;
		public const int Status_Button1 = 5;
		
		private int status_;

		public TouchPolling()
		{}
		
		public void begin()
		{
			// Resets before registering so an earlier event is not read as new; end unregisters
			// the same onTouch.
			status_ = 0;
			TALVORA.Touch.Manager.RegisterTap(onTouch);
		}

		public void end()
		{
			TALVORA.Touch.Manager.UnRegisterTap(onTouch);
		}
		
		public bool IsTouched
		{
			get
			{
				return Status_Touched == status_;
			}
		}
		
		public bool IsClose
		{
			get
			{
				return Status_Close == status_;
			}
		}

		public bool IsClosed
		{
			get
			{
				return Status_Closed == status_;
			}
		}

		public bool IsClick0
		{
			get
			{
				return Status_Button0 == status_;
			}
		}

		public bool IsClick1
		{
			get
			{
				return Status_Button1 == status_;
			}
		}

		public void onTouch(TALVORA.Touch.Info info)
		{
			status_ = Status_Touched;
		}

		public void onClose()
		{
			status_ = Status_Close;
		}

		public void onClosed(int idx)
		{
			status_ = Status_Closed;
		}

		public void onClick0()
		{
			status_ = Status_Button0;
		}
	}

	/// <summary>
	/// 閉じるボタンを生成します.
	/// </summary>
	public static Peltevex.Common.UI.Dialog.Button createButtonClose(System.Action onClick)
	{
		var ret = Peltevex.Common.UI.Dialog.Button.Close;
		ret.onClick = onClick;
		return ret;
	}

	/// <summary>
	/// 引数をobjectの配列にして渡してくれます.
	/// @note int型はintオブジェクトにコンバートするみたい.
	/// </summary>
	public static object toArrayObject(params object[] arguments)
	{
		// params packs the arguments into a new object[], boxing value types such as int; a single
		// object[] argument is handed back as that same array.
		return arguments;
	}
}

}
