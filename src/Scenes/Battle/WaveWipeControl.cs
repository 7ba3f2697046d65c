/*
 * Shows a devil model inside a wipe effect. A camera renders the model into a RenderTexture, and a
 * RawImage displays that texture. The model's materials are swapped for wipe versions, and the
 * camera turns toward the devil's neck as the devil animation plays. Init sizes the texture and
 * must run before Entry, which reads devilAnimator through SetUpDevil, so SetDivilModel should be
 * called first when a unit's own animator is wanted. Awake runs Init and then Entry, Update steers
 * the camera every frame, and an animator event hides the wipe and destroys the unit.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game;
using System;
using Peltevex.Common.Animation;
using Peltevex.Scenes.Battle.UI.AnimEvent;

namespace Peltevex.Scenes.Battle
{
	public class WaveWipeControl : MonoBehaviour 
	{
		public Animator devilAnimator;
		public Material devilMaterial;
		public Transform cameraTransform;
		public AnimationCurve cameraCurve;
		public RawImage rawImage;

		[SerializeField] Animator mAnimator;

		[SerializeField] Transform mModelRoot;

		[SerializeField] WipeWave animWaveWipe_;

		// 初回更新時にセットしておくデーモンのスキンメッシュ
		SkinnedMeshRenderer skin;

		// 初回更新時にセットしておくデーモンのステータス
		DevilAttributes attribute;

		// 初期状態のカメラの向き
		Quaternion startRotation;

		// カメラの回転にかかる時間
		public float cameraRotSmooth = 3f;

		/**	RenderTextureの縦横サイズの割合 */
		public float renderTexScale = 0.75f;

		GameObject mUnit;

		RenderTexture mRenderTexture;

		public void Init()
		{
			// Falls back from R8 to ARGB4444 to Default, keeping the first format the device
			// reports as supported.
			RenderTextureFormat format = RenderTextureFormat.R8;
			if (!SystemInfo.SupportsRenderTextureFormat(format))
			{
				format = RenderTextureFormat.ARGB4444;
				if(!SystemInfo.SupportsRenderTextureFormat(format))
				{
					format = RenderTextureFormat.Default;
				}
			}

			// On a 1920x1080 screen with the default scale of 0.75, this gives 1440x810, which the
			// copy-texture clamp below may shrink further.
			int width = Mathf.RoundToInt(Screen.width * renderTexScale);
			int height = Mathf.RoundToInt(Screen.height * renderTexScale);

			// デプスなしだと乗算マスク（DarkGlow）の処理が壊れる
			Texture copyTexture = Shader.GetGlobalTexture("_ScreenCopyTexture");
			if(copyTexture != null)
			{
				width = Mathf.Min(copyTexture.width, width);
				height = Mathf.Min(copyTexture.height, height);
			}

			// Releases any texture left by an earlier Init, so calling Init again replaces it
			// rather than leaving it allocated.
			ReleaseRenderTexture();
			RenderTexture texture = new RenderTexture(width, height, 16);
			mRenderTexture = texture;
			texture.format = format;

			cameraTransform.GetComponent<Camera>().targetTexture = texture;
			rawImage.texture = texture;

			RectTransform imageRectTransform = rawImage.GetComponent<RectTransform>();
			RectTransform renderRectTransform = GetComponentInParent<Canvas>().rootCanvas.GetComponent<RectTransform>();
			// Stretches the RawImage to the root canvas size so the scaled-down texture fills the
			// whole canvas.
			imageRectTransform.sizeDelta = renderRectTransform.sizeDelta;
		}

		public void SetDivilModel(GameObject unit)
		{
			unit.transform.SetParent(mModelRoot);
			unit.transform.localPosition = Vector3.zero;
			unit.transform.localScale = Vector3.one;
			unit.transform.localRotation = Quaternion.identity;

			// Only objects that carry a Renderer get the layer; other objects in the hierarchy
			// keep theirs.
			SetLayer(unit, 12);

			mUnit = unit;
		}

		public void Entry(System.Action fadeInFinish = null)
		{
			gameObject.SetActive(true);

			if(mUnit != null)
			{
				// Without a unit, the serialized devilAnimator is used as is, and SetUpDevil below
				// requires it to be set.
				devilAnimator = mUnit.GetComponentInChildren<Animator>();
			}

			SetOnFadeInFinish(fadeInFinish);

			// 悪魔の初期化
			SetUpDevil();

			startRotation = GetCameraTarget(skin, attribute);
			cameraTransform.rotation = startRotation;

			// Each Entry replaces this handler, and any event from the receiver hides the wipe and
			// destroys the unit.
			mAnimator.gameObject.GetComponent<EventReceiver>().onEvent = (_)=>{
				Inactive();
			};

			mAnimator.SetTrigger("entry");
		}

		/**
		フェードインが終わったら呼ばれる
		*/
		public void SetOnFadeInFinish(System.Action action)
		{
			// Replaces any earlier callback; the wrapper lets a null action be passed.
			animWaveWipe_.FadeInFinish = () => 
			{
				if(action != null) action();
			};
		}

		public void Inactive()
		{
			if(mUnit != null)
			{
				Destroy(mUnit);
				mUnit = null;
			}

			gameObject.SetActive(false);
		}

		private void SetLayer(GameObject go, int layer)
		{
			Renderer[] rendererArray = go.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in rendererArray)
			{
				renderer.gameObject.layer = layer;
			}
		}

		/**
		波紋のデーモン演出の初期化
		*/ 
		private void SetUpDevil()
		{
			// 悪魔のスキンメッシュを取得しておく
			skin = devilAnimator.GetComponentInChildren<SkinnedMeshRenderer>();
			skin.updateWhenOffscreen = true;

			// 悪魔のステータスを取得しておく
			attribute = devilAnimator.GetComponentInParent<DevilAttributes>();

			// スキンメッシュのマテリアルをワイプ用のマテリアルに差し替える
			Material[] skinMaterials = new Material[skin.sharedMaterials.Length];
			for(int i = 0; i < skinMaterials.Length; i++)
			{
				// Each slot gets its own copy of devilMaterial, so the shared wipe material itself
				// is left unchanged; source slots that are null stay null.
				Material mat = Instantiate(devilMaterial);
				if(skin.sharedMaterials[i] != null)
				{
					if(skin.sharedMaterials[i].HasProperty("_BumpMap"))
					{
						mat.SetTexture("_BumpMap", skin.sharedMaterials[i].GetTexture("_BumpMap"));
					}
					if(skin.sharedMaterials[i].HasProperty("_MainTex"))
					{
						mat.SetTexture("_MainTex", skin.sharedMaterials[i].GetTexture("_MainTex"));
					}
					if(skin.sharedMaterials[i].HasProperty("_Cutoff"))
					{
						mat.SetFloat("_Cutoff", 0.01f);
					}
					skinMaterials[i] = mat;
				}
				else
				{
					skinMaterials[i] = null;
				}
			}
			skin.materials = skinMaterials;

			// パーティクルエフェクト
			ParticleSystemRenderer[] particleRendereres = devilAnimator.GetComponentsInChildren<ParticleSystemRenderer>();
			foreach(ParticleSystemRenderer particleRenderer in particleRendereres)
			{
				// With hideEffectInWipe_ set, each particle renderer is disabled instead of
				// restyled.
				if(attribute.hideEffectInWipe_)
				{
					particleRenderer.enabled = false;
					continue;
				}
				Material[] materials = new Material[particleRenderer.sharedMaterials.Length];
				for(int i = 0; i < materials.Length; i++)
				{
					if(particleRenderer.sharedMaterials[i] != null)
					{
						// Each particle material is copied and switched to additive One/One
						// blending, with depth offset, soft particles and depth writing turned off
						// and the luminance colour set to white.
						Material mat = Instantiate(particleRenderer.sharedMaterials[i]);
						mat.DisableKeyword("LUMINANCE_COLOR_OFF");
						mat.DisableKeyword("LERP_COLOR_ON");
						mat.EnableKeyword("LUMINANCE_COLOR_ON");
						mat.DisableKeyword("BLEND_BASIC");
						mat.DisableKeyword("BLEND_PREMULTI");
						mat.EnableKeyword("BLEND_ADD");
						mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
						mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
						mat.DisableKeyword("ZOFFSET_ON");
						mat.EnableKeyword("ZOFFSET_OFF");
						mat.DisableKeyword("SOFTPARTICLES_ON");
						if(mat.HasProperty("_LuminanceColor"))
						{
							mat.SetColor("_LuminanceColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
						}
						if(mat.HasProperty("_ZWrite"))
						{
							mat.EnableKeyword("ZWRITE_OFF");
						}
						mat.SetInt("_ZWrite", 0);
						
						
						materials[i] = mat;
					}
					else
					{
						materials[i] = null;
					}
				}
				particleRenderer.materials = materials;
				particleRenderer.maxParticleSize = 10.0f;
				
			}
			
			// 大きさを調節する
			float scale = Mathf.Min(1.5f, 0.16f / attribute.radius_) * attribute.wipeScaleOffset_;
			attribute.gameObject.transform.localScale = Vector3.one * scale;
			attribute.InitEffectScale();


		}

		private void SetAnimatorTrigger(string trigger)
		{
			devilAnimator.SetTrigger(trigger);
		}

		/**
		デーモンのスキンメッシュ（メッシュのオブジェクト）とデーモンの攻撃情報（ダメージを与える時間帯とか）を指定すると、
		カメラの角度の補正に必要な分の首から胸あたりの位置を計算して、カメラの向きを返す
		*/ 
		private Quaternion GetCameraTarget(SkinnedMeshRenderer skin, DevilAttributes att)
		{
			// 悪魔の体の真ん中くらいを取得
			Vector3 neck_stamp = att.GetCameraTargetPosition();

			// 視点の調整（真ん中より少し上の首に向けるために補正を加える）
			neck_stamp += att.wipeCameraTargetOffset_;

			// カメラを目標点に向ける
			neck_stamp -= cameraTransform.position;
			// The direction runs from the camera's position at the time of the call to the
			// adjusted target, so the result depends on where the camera currently is.
			return Quaternion.LookRotation(neck_stamp);
		}

		void Awake()
		{
			Init();
			Entry();
		}

		void Update()
		{
			// アニメーションの再生状況をカーブの評価値に反映
			float animTime = devilAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

			// The curve is sampled at the normalized time of the devil's base-layer state, and its
			// value blends from the starting rotation at 0 toward the live target at 1. The target
			// is recomputed every frame, so it follows the moving neck.
			Quaternion camera_target = Quaternion.Slerp(startRotation, GetCameraTarget(skin, attribute), cameraCurve.Evaluate(animTime));
			// Eases the camera toward that blend. At 60 fps with timeScale 1 and cameraRotSmooth
			// 3, it covers about 5% of the remaining angle per frame, and it stops turning when
			// timeScale is 0.
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, camera_target, Time.deltaTime * Time.timeScale * cameraRotSmooth);
		}

		void OnDestroy()
		{
			ReleaseRenderTexture();
		}

		private void ReleaseRenderTexture()
		{
			if(mRenderTexture != null)
			{
				// Release frees the texture's memory and Destroy removes the object; clearing the
				// field makes a second call do nothing.
				mRenderTexture.Release();
				Destroy(mRenderTexture);
				mRenderTexture = null;
			}
		}
	}   
}
