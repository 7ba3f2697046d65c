/*
 * Gives a MeshRenderer its own copies of its materials so stencil settings can change per object.
 * It can also swap every slot to copies of one replacement material that keep each original's
 * textures, and later restore the previous set. materialClone_ is the set applied to the renderer,
 * and materialDefault_ holds the set to restore while a swap is active. materialCloneTemp_ is a
 * shortened copy used when the renderer has fewer slots than there are clones. Init runs lazily,
 * finds a StencilMask in the parents and calls its ItemSetup. Change and Restore call ItemSetup
 * again and reapply the materials at once.
 */
namespace Peltevex.Game.Chara
{
	using UnityEngine;

	public class ReplaceMaterial : MonoBehaviour
	{
		/// <summary>
		/// These values match Unity's CompareFunction values for Equal and NotEqual.
		/// </summary>
		private enum StencilType
		{
			Equal = 3,
			NotEqual = 6
		}

		[SerializeField]
		private Common.UI.StencilMask stencilMask_;

		private MeshRenderer renderer_;

		[SerializeField]
		private Material materialForReplace;

		private Material[] materialClone_;

		private Material[] materialCloneTemp_;

		private Material[] materialDefault_;

		bool isInit;

		/// <summary>
		/// The current clones become the set to restore, and any earlier restore set is destroyed.
		/// After two calls, RestoreMaterial returns to the first replacement set, not to the
		/// originals.
		/// </summary>
		public void ChangeMaterial()
		{
			Init();

			var render = GetComponent<MeshRenderer>();

			if (materialClone_ != null)
			{
				DeleteMaterialRefs(ref materialDefault_, true);
				materialDefault_ = materialClone_;
			}
			else
			{
				materialDefault_ = render.sharedMaterials;
			}

			var materials = new Material[materialDefault_.Length];

			for (var idx = 0; idx < materialDefault_.Length; ++idx)
			{
				Material m = null;

				if (materialForReplace == null)
				{
					m = GameObject.Instantiate(materialDefault_[idx]) as Material;
				}
				else
				{
					m = GameObject.Instantiate(materialForReplace) as Material;
				}

				// Copying the main texture and _MainTexA keeps each slot's images when the
				// replacement material is used.
				m.mainTexture = materialDefault_[idx].mainTexture;

				m.SetTexture("_MainTexA", materialDefault_[idx].GetTexture("_MainTexA"));
				materials[idx] = m;
			}
			materialClone_ = materials;
			// The shortened array only references clones, so it is cleared without being
			// destroyed. This makes OnWillRenderObject rebuild it from the new clones.
			DeleteMaterialRefs(ref materialCloneTemp_, false);
			if (stencilMask_ != null)
			{
				stencilMask_.ItemSetup(this);
			}
			OnWillRenderObject();
		}

		public void RestoreMaterial()
		{
			if (materialDefault_ != null)
			{
				DeleteMaterialRefs(ref materialClone_, true);
				materialClone_ = materialDefault_;
				DeleteMaterialRefs(ref materialCloneTemp_, false);
				materialDefault_ = null;
			}
			if (stencilMask_ != null)
			{
				stencilMask_.ItemSetup(this);
			}
			OnWillRenderObject();
		}

		/// <summary>
		/// A cut makes each clone draw only where the stencil value differs from stencilRef.
		/// Otherwise each clone draws only where the value equals stencilRef.
		/// </summary>
		public void StencilSetup(int stencilRef, bool isCut)
		{
			foreach (var mats in materialClone_)
			{
				if (mats.HasProperty("_Stencil"))
				{
					mats.SetInt("_Stencil", (int)stencilRef);
				}

				if (mats.HasProperty("_StencilComp"))
				{
					if (isCut)
					{
						mats.SetInt("_StencilComp", (int)StencilType.NotEqual);
					}
					else
					{
						mats.SetInt("_StencilComp", (int)StencilType.Equal);
					}
				}
			}
		}

		/// <summary>
		/// mats is passed by ref, so the caller's field is set to null. Destroying the materials is
		/// optional because some arrays only borrow them.
		/// </summary>
		void DeleteMaterialRefs(ref Material[] mats, bool destroy = false)
		{
			if (mats == null)
			{
				return;
			}

			for (var idx = 0; idx < mats.Length; ++idx)
			{
				if (destroy)
				{
					DestroyImmediate(mats[idx], true);
				}

				mats[idx] = null;
			}

			mats = null;
		}

		void Init()
		{
			if (isInit)
			{
				return;
			}

			renderer_ = GetComponent<MeshRenderer>();

			// If there is no MeshRenderer, isInit stays false, so every later call tries again.
			if (renderer_ != null)
			{
				var materials = new Material[renderer_.sharedMaterials.Length];
				for (var i = 0; i < materials.Length; ++i)
				{
					materials[i] = GameObject.Instantiate(renderer_.sharedMaterials[i]) as Material;
				}

				DeleteMaterialRefs(ref materialClone_, true);
				materialClone_ = materials;

				if (stencilMask_ == null)
				{
					stencilMask_ = transform.GetComponentInParent<Common.UI.StencilMask>();
				}
				if (stencilMask_ != null)
				{
					stencilMask_.ItemSetup(this);
				}
				isInit = true;
			}
		}

		// Use this for initialization
		void Start()
		{
			Init();
		}

		void OnWillRenderObject()
		{
			Init();

			if (renderer_ != null && renderer_.sharedMaterials != this.materialCloneTemp_)
			{
				// Example: with three clones but only two renderer slots, the shortened copy holds
				// the first two clones. It is rebuilt only when the slot count changes.
				if (renderer_.sharedMaterials.Length >= materialClone_.Length)
				{
					renderer_.materials = this.materialClone_;
				}
				else
				{
					if (materialCloneTemp_ != null)
					{
						if (materialCloneTemp_.Length != renderer_.sharedMaterials.Length)
						{
							CreateMaterialList();
						}
					}
					else
					{
						CreateMaterialList();
					}

					renderer_.materials = materialCloneTemp_;
				}
			}
		}

		void CreateMaterialList()
		{
			DeleteMaterialRefs(ref materialCloneTemp_, false);
			this.materialCloneTemp_ = new Material[renderer_.sharedMaterials.Length];
			System.Array.Copy(this.materialClone_, 0, this.materialCloneTemp_, 0, materialCloneTemp_.Length);
		}

		void OnDestroy()
		{
			DeleteMaterialRefs(ref materialClone_, true);
			DeleteMaterialRefs(ref materialCloneTemp_, true);
			DeleteMaterialRefs(ref materialDefault_, true);
		}
	}
}
