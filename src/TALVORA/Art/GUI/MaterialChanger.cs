/*
 * Swaps the materials of every Graphic under this object, inactive ones included, while the
 * component is enabled, and swaps them back when it is disabled. Awake replaces each configured
 * pair with fresh copies and tints each replacement with color before OnEnable makes the first
 * swap. Depending on mode, a graphic is matched by its shader name or by its material name. After
 * each swap, a parent AlphaMask, if found, is applied again while the object is active in the
 * hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;

namespace TALVORA.Art.GUI {
	[AddComponentMenu("UI/Effects/Material Changer")]
	public class MaterialChanger : MonoBehaviour {

		#region define

		public enum Mode {
			ReplaceByShaderName,
			ReplaceByMaterialName
		};

		[Serializable]
		public struct MaterialPair {
			public Material original;
			public Material replacement;

			public MaterialPair(Material m1, Material m2) {
				original = m1;
				replacement = m2;
			}
		}
			
		#endregion

		/// <summary>
		/// The parent AlphaMask, searched for on the first refresh; while none is found the search
		/// runs on every refresh.
		/// </summary>
		AlphaMask alphaMask;

		public Mode mode;
		public MaterialPair[] materials;
		public Color color = Color.white;

		void RefreshAlphaMask() {
			if(alphaMask == null) {
				alphaMask = GetComponentInParent<AlphaMask>();
			}

			if( alphaMask != null && gameObject.activeInHierarchy ) {
				alphaMask.Apply(gameObject);
			}
		}

		void Awake() {
			MaterialInstantiate();
		}

		void OnEnable() {
			ReplaceMaterials(true);
			RefreshAlphaMask();
		}

		void OnDisable() {
			ReplaceMaterials(false);
			RefreshAlphaMask();
		}

		void ReplaceMaterials(bool useReplacement) {
			if (mode == Mode.ReplaceByShaderName) {
				ReplaceMaterialsByShaderName(useReplacement);
			} else {
				ReplaceMaterialsByMaterialName(useReplacement);
			}
		}

		void ReplaceMaterialsByShaderName(bool useReplacement) {
			string shaderName;
			bool dirty = false;

			Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
			for(int i = 0; i < graphics.Length; i++) {
				dirty = false;

				// Stripping "Hidden/" lets a graphic whose shader is "Hidden/UI/Default" match a
				// pair whose shader is "UI/Default".
				shaderName = graphics[i].material.shader.name.Replace("Hidden/", string.Empty);
				// Every pair is checked against the name taken before the loop, so when several
				// pairs match, the last match sets the material.
				for (int j = 0; j < materials.Length; j++) {
					Material before, after;

					if (useReplacement) {
						before = materials[j].original;
						after = materials[j].replacement;
					} else {
						before = materials[j].replacement;
						after = materials[j].original;
					}

					// With no "before" material, the pair matches when the graphic's default
					// material has the same shader, so unset originals are replaced.
					if (before == null) {
						// original未設定は入れ替え
						if (graphics[i].defaultMaterial.shader.name == shaderName) {
							graphics[i].material = after;
							dirty = true;
						}
					} else if (before.shader.name == shaderName) {
						graphics[i].material = after;
						dirty = true;
					}
				}

				if (dirty) {
					graphics[i].SetMaterialDirty();
				}
			}
		}

		void ReplaceMaterialsByMaterialName(bool useReplacement) {
			string materialName;
			bool dirty = false;

			Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
			for (int i = 0; i < graphics.Length; i++) {
				dirty = false;

				// "(Clone)" is stripped so that instanced materials compare equal to the copies
				// made in Awake, whose names were stripped the same way.
				materialName = graphics[i].material.name.Replace("(Clone)", string.Empty);
				for (int j = 0; j < materials.Length; j++) {
					Material before, after;

					if (useReplacement) {
						before = materials[j].original;
						after = materials[j].replacement;
					} else {
						before = materials[j].replacement;
						after = materials[j].original;
					}

					if (before == null) {
						// original未設定は入れ替え
						if (graphics[i].defaultMaterial.name == materialName)	// NOTE: defaultMaterialは(Instance)なし
						  {
							graphics[i].material = after;
							dirty = true;
						}
					} else if (before.name == materialName)
					  {
						graphics[i].material = after;
						dirty = true;
					}
				}

				if (dirty) {
					graphics[i].SetMaterialDirty();
				}
			}
		}

		void MaterialInstantiate() {
			for (int i=0, iMax = materials.Length; i < iMax; i++) {
				var before = GetNewMaterial(materials[i].original);
				var after =  GetNewMaterial(materials[i].replacement);
				// Every replacement must be set: a null replacement comes back from GetNewMaterial
				// as null and this line throws.
				after.color = color;
				// The pairs now hold the copies, so later swaps put these copies on the graphics
				// rather than the shared assets.
				materials[i] = new MaterialPair(before, after);
			}

		}

		Material GetNewMaterial(Material mat) {
			if (mat != null) {
				var newMat = Instantiate<Material>(mat);
				// Removing "(Clone)" keeps the copy's name equal to its source, which name
				// matching relies on.
				newMat.name = newMat.name.Replace("(Clone)", string.Empty);
				return newMat;
			}
			return null;
		}
	}
}
