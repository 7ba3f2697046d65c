/*
 * Shows one dungeon map model under gkRoot, either loaded from a devil id by LoadDevilModel or,
 * when isSearchMaterials is set, found among this object's own children by SearchMaterials in
 * Awake. Both paths swap renderer materials for per-object instances kept in materials,
 * materialsEffect and colorsEffect, which LateUpdate updates each frame from devilFade and this
 * transform's position. Animator triggers drive the visible states. SocialBoxResult also starts a
 * coroutine that lowers devilFade, Diappear destroys the object after a delay, and SetRot freezes
 * the animator on a frame chosen by an angle until SocialBoxResult restores its speed.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Art.Particle;
using Peltevex.Utility;
using Peltevex.Http.Devil;
using System.Collections;
using System.Collections.Generic;

using Peltevex.Common;

using Peltevex.Http.Item;
using Peltevex.Game;

namespace Peltevex.Scenes.Dungeon.MapModel
{
	
	public class MapObj : MonoBehaviour
	{
		[SerializeField] Animator anim;
		[SerializeField] Transform gkRoot;
		[SerializeField] private string stayAnimTrigger = "stay";
		[SerializeField] private string disappearAnimTrigger = "disappear";
		/// <summary>
		/// Seconds DestroyWait waits after the disappear trigger before destroying the whole
		/// GameObject.
		/// </summary>
		[SerializeField] float dissappearWait = 2f;
		/// <summary>
		/// Fraction of the remaining horizontal gap gkRoot closes each LateUpdate; 0.1 covers a
		/// tenth per frame.
		/// </summary>
		[SerializeField] float follow = 0.1f;
		/// <summary>
		/// Written to _Fade on the materials and multiplied into the recorded effect colors every
		/// LateUpdate; FadeOutModel ramps it from 1 down to 0.
		/// </summary>
		[SerializeField] float devilFade;
		[SerializeField] Material devilMat;
		[SerializeField] TweenToTarget tweenToTarget;

		[SerializeField]
		bool isSearchMaterials;
		[SerializeField]
		bool isSearchMaterialsEffect;
		Material[] materials;
		[SerializeField] Text tombNameTxt;
		[SerializeField] Text tombNameTxtBk;
		DevilAttributes attribute;
		/// <summary>
		/// Index-aligned with colorsEffect: both are filled in the same loop step, and LateUpdate
		/// relies on matching indices.
		/// </summary>
		Material[] materialsEffect;
		Color[] colorsEffect;

		int propColor;
		int propFade;
		int propCenter;
		int stateWait;
		const float modelHeight = 0.26f;
		void Awake()
		{
			propColor = Shader.PropertyToID("_Color");
			propFade = Shader.PropertyToID("_Fade");
			propCenter = Shader.PropertyToID("_Center");
			stateWait = Animator.StringToHash("animation");

			if (anim == null)
			{
				anim = GetComponent<Animator>();
			}

			if (isSearchMaterials)
			{
				SearchMaterials();
			}
		}
		public void Stay()
		{
			anim.SetTrigger(stayAnimTrigger);
		}

		public void Diappear()
		{
			anim.SetTrigger(disappearAnimTrigger);
			StartCoroutine(DestroyWait());
		}
		/// <summary>
		/// Returns the fade coroutine so a caller can yield on it. Speed is reset to 1 first
		/// because SetRot may have left the animator at speed 0. Result 2 plays jackpot, 1 plays
		/// hit, and any other value plays lose with a longer 2.5 s fade.
		/// </summary>
		public Coroutine SocialBoxResult(int result)
		{
			switch (result)
			{
				case 2:
					anim.speed = 1f;
					anim.SetTrigger("jackpot");
					return StartCoroutine(FadeOutModel(0, 2));
				case 1:
					anim.speed = 1f;
					anim.SetTrigger("hit");
					return StartCoroutine(FadeOutModel(0, 2));
				case 0:
				default:
					anim.speed = 1f;
					anim.SetTrigger("lose");
					return StartCoroutine(FadeOutModel(0, 2.5f));
			}
		}
		public bool IsSocialBoxResultEnd()
		{
			return true;
		}
		public void SetRot(float angle)
		{
			// Only acts while the animator is in the "animation" state; in any other state the
			// angle is ignored.
			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash == stateWait)
			{
				// Maps the angle to a normalized time: -90 gives (-0.25 + 1) % 1 = 0.75, and 450
				// gives 2.25 % 1 = 0.25.
				float at = (angle / 360 + 1) % 1;
				anim.Play(stateWait, 0, at);
				anim.speed = 0;
			}
		}
		IEnumerator FadeOutModel(float wait, float duration)
		{
			yield return new WaitForSeconds(wait);
			var time = 0f;
			while (time < duration)
			{
				// Linear ramp: with duration 2, at time 0.5 the fade is 1 - 0.25 = 0.75; after the
				// loop it is pinned to exactly 0.
				devilFade = 1f - (time / duration);
				time += Time.deltaTime;
				yield return null;
			}
			devilFade = 0;
		}

		public void SocialBattleEffect()
		{
			anim.SetTrigger("battle");
		}
		public void SetName(string name)
		{
			tombNameTxt.text = name;
			tombNameTxtBk.text = name;
		}
		public void LoadDevilModelDebug(float unit_len, Vector3 eulerAngle)
        {
		}

		public void LoadDevilModel(int devil_id, float unit_len, Vector3 eulerAngle)
		{
			if (devil_id != 0)
			{

				
				var scdv_bd = Context.FindDevil(devil_id);
				var path = Static.GetDevilModelPath(scdv_bd.img);
				var go = TALVORA.Ab.Manager.LoadAsset(path) as GameObject;
				var model = Object.Instantiate(go, gkRoot, false);
				attribute = model.GetComponent<DevilAttributes>();

				// Height estimate from the model's radius plus the camera target's world y; e.g.
				// radius 0.2 and y 0.32 give 0.52, above 0.26, so the scale becomes 0.26 / 0.52 =
				// 0.5.
				float cameraYPos = attribute.radius_ + attribute.cameraTarget_.position.y;
				if (cameraYPos > modelHeight)
				{
					model.transform.localScale = Vector3.one * modelHeight/ cameraYPos;
				}
				attribute.OnCreateInDungeon(unit_len, eulerAngle);
				tweenToTarget.target = attribute.chest_;
				attribute.InitEffectScale();
				ChangeMaterials(model, out materials,out materialsEffect, out colorsEffect);
			}
		}
		IEnumerator DestroyWait()
		{
			yield return new WaitForSeconds(dissappearWait);
			Destroy(this.gameObject);
		}
		/// <summary>
		/// Replaces each renderer's material list. Materials with null or "Default..." names are
		/// dropped from the list. The model's standard shader is swapped for an instance using
		/// devilMat's shader, which will receive the fade values. All other materials are replaced
		/// by instances, and their _Color is recorded so that fading can scale it.
		/// </summary>
		void ChangeMaterials(GameObject mdl, out Material[] matsDevil, out Material[] matsEff, out Color[] colsEff)
		{
			var renderers = mdl.GetComponentsInChildren<Renderer>();
			var matsDevList = new List<Material>();
            var matsEffList = new List<Material>();
            var colsEffList = new List<Color>();
            var linList = new List<Material>();
			foreach (var render in renderers)
			{
				linList.Clear();
                foreach (var mat in render.sharedMaterials)
				{
					if (mat == null) 
					{
						continue;
					}

                    if (mat.name.StartsWith("Default")) 
					{
                        continue;
					}
					if (mat.shader.name == "SGN/Peltevex/StandardLowLinear")
					{
						var instancedMat = Object.Instantiate(mat);
						instancedMat.shader = devilMat.shader;
						
						// _SrcBloom is 1 only when the source material's RenderType tag is exactly
						// "BloomStandard"; a missing or different tag gives 0.
						var bloomType = mat.GetTag("RenderType",false, null);
						float fbloom = 1;
						if (bloomType == null || bloomType !="BloomStandard" ) 
						{
							fbloom = 0;
						}
						instancedMat.SetFloat("_SrcBloom", fbloom);
						
						// The source's _Mode float is cast to a blend mode and reapplied so the
						// new shader keeps the same transparency setup.
						var mode = mat.GetFloat("_Mode");
						var blendMode = (ObjectUtil.BlendMode)((int)mode);
						ObjectUtil.SetupMaterialWithBlendMode(instancedMat, blendMode);
						instancedMat.SetOverrideTag("RenderType", "BloomStandardGK");
						instancedMat.SetColor("_EdgeColor", devilMat.GetColor("_EdgeColor"));

						instancedMat.SetVector("_Width", devilMat.GetVector("_Width"));
						instancedMat.SetFloat("_ZOffset",devilMat.GetFloat("_ZOffset"));
						ObjectUtil.SetMaterialKeywords(instancedMat, ObjectUtil.WorkflowMode.Metallic);
						matsDevList.Add(instancedMat);
						linList.Add(instancedMat);

					}
					else
					{
						var instancedMat = Object.Instantiate(mat);
						linList.Add(instancedMat);
						// These are instances, so fading their color in LateUpdate changes only
						// this model.
						matsEffList.Add(instancedMat);
						colsEffList.Add(mat.GetColor(propColor));
					}
				}
				render.materials = linList.ToArray();
			}
			matsDevil = matsDevList.ToArray();
			matsEff = matsEffList.ToArray();
			colsEff = colsEffList.ToArray();
		}

		/// <summary>
		/// Unlike ChangeMaterials, keeps each renderer's slot layout: null slots stay null and
		/// materials with other shaders stay shared. GKSymbol-shader materials are instanced for
		/// fading, and effect or dark-zone shader materials are instanced with their _Color
		/// recorded.
		/// </summary>
		void SearchMaterials()
		{
			var renderers = GetComponentsInChildren<Renderer>();
			var matsDevList = new List<Material>();
			var matsEffList =  new List<Material>();
			var colsEffList = new List<Color>();
			foreach (var render in renderers)
			{
				var linList = new List<Material>();
				foreach (var mat in render.sharedMaterials)
				{
					if (mat == null)
					{
						linList.Add(null);
						continue;
					}
					if (mat.shader.name == "SGN/Peltevex/StandardLowLinear_GKSymbol")
					{
						var instancedMat = Object.Instantiate(mat);
						matsDevList.Add(instancedMat);
						linList.Add(instancedMat);
					}
					else if (mat.shader.name == "SGN/Peltevex/Effect/Y Effect Uber" || mat.shader.name == "SGN/Peltevex/BG/DarkZone")
					{
						var instancedMat = Object.Instantiate(mat);
						matsEffList.Add(instancedMat);
						colsEffList.Add(mat.GetColor(propColor));
						linList.Add(instancedMat);
					}
					else
					{
						linList.Add(mat);
					}
				}
				render.materials = linList.ToArray();
			}
			materials = matsDevList.ToArray();
			// With isSearchMaterialsEffect off, the effect arrays are left as they were and
			// LateUpdate skips color fading while they are null.
			if (isSearchMaterialsEffect)
			{
				materialsEffect = matsEffList.ToArray();
				colorsEffect = colsEffList.ToArray();
			}
		}

		void LateUpdate()
		{
			if(attribute != null)
            {
				
				Vector3 modelPos = gkRoot.localPosition;
				// Targets gkRoot's world position minus the chest's world position and moves a
				// follow fraction of the way there. The y is then restored so only the horizontal
				// placement drifts.
				modelPos = Vector3.Lerp(gkRoot.localPosition, (gkRoot.position - attribute.chest_.position), follow);
				modelPos.y = gkRoot.localPosition.y;
				gkRoot.localPosition = modelPos;
            }
			if (materials != null)
			{
				foreach (var mat in materials)
				{
					mat.SetFloat(propFade, devilFade);
					mat.SetVector(propCenter, transform.position);
				}
			}
			if (materialsEffect != null)
			{
				for (int i = 0; i < materialsEffect.Length; i++)
				{
					// Scales each recorded original color by devilFade, so a fade of 0 brings
					// every component, alpha included, to zero.
					materialsEffect[i].SetColor(propColor, colorsEffect[i] * devilFade);
				}
			}

		}
	}
}
