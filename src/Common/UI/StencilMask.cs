/*
 * Turns the Graphic components on its object into stencil writers and gives the same reference
 * value and cut flag to renderers under it. In Awake, each Graphic gets its own instantiated copy
 * of the material. Each copy gets the reference value, a Replace stencil operation and a color
 * mask. StencilMaskItem components call ItemSetup later to get matching read settings.
 * SetColorMask is public, so other materials can be made drawn or invisible with the same
 * isDrawMask_ flag.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Peltevex.Common.UI
{
    public class StencilMask : MonoBehaviour
    {
        [SerializeField] private Material material_;
        [SerializeField] private bool isCut_;
        /// <summary>
        /// Reference value written to the stencil buffer and passed to every item, so writer and
        /// readers always agree on it.
        /// </summary>
        [SerializeField] private int stencilRef_ = 128;
        [SerializeField] private bool isDrawMask_ = true; // 描画するかどうか

        // ----------------------------------------------
        // SpriteでStencilを使用する際はStencilMaskItemを使用する
        public void ItemSetup(StencilMaskItem item)
        {
            item.Setup(stencilRef_, isCut_);
        }
        // ----------------------------------------------

        public void ItemSetup(Peltevex.Game.Chara.ReplaceMaterial item)
        {
            item.StencilSetup(stencilRef_, isCut_);
        }

        // ----------------------------------------------
        // マスクの描画設定（use on ChangeTab )
        // ----------------------------------------------
        public void SetColorMask(Material mat) {
            if ( mat.HasProperty("_ColorMask") ) {
                if (isDrawMask_) {
                    // 15 enables all four color channels. The 0 below writes none, so the mask
                    // shape only touches the stencil and stays invisible.
                    mat.SetInt("_ColorMask", 15);
                }
                else {
                    mat.SetInt("_ColorMask", 0);
                }
            }
        }
       // ----------------------------------------------

        private void Setup()
        {
            var images = GetComponents<Graphic>();
            for (int i = 0, imax = images.Length; i < imax; ++i) {
                // The first Graphic's material is stored in material_ and reused as the template
                // for every later Graphic, so all copies come from one source.
                if (material_ == null) {
                    material_ = images[i].material;
                }
                if (material_ == null) {
                    return;
                }
                // Instantiating gives each Graphic its own copy, so setting stencil values here
                // leaves the shared material asset unchanged.
                var mat = GameObject.Instantiate(material_);
                SetupMaterial(mat);
                images[i].material = mat;
            }
        }


        private void SetupMaterial(Material mat)
        {
            if (mat.HasProperty("_Stencil")) {
                mat.SetInt("_Stencil", stencilRef_);
            }
            if (mat.HasProperty("_StencilOp")) {
                // The copy is written with Replace so it stores the reference value.
                mat.SetInt("_StencilOp", (int)UnityEngine.Rendering.StencilOp.Replace);
            }
            SetColorMask(mat);
        }

        public void Awake()
        {
            Setup();
        }

    }
}
