/*
 * Makes a renderer under a StencilMask draw only inside or only outside the mask. In Start it uses
 * the serialized mask or the nearest one up the hierarchy. That mask calls back into Setup with
 * its reference value and cut flag. Setup clones the renderer's material and sets the stencil
 * compare. The renderer's sorting order is then copied from the enclosing Canvas.
 */
using UnityEngine;


namespace Peltevex.Common.UI
{
    public class StencilMaskItem : MonoBehaviour
    {
        /// <summary>
        /// Values of the stencil compare function: Equal draws only where the mask wrote its value,
        /// and NotEqual draws everywhere else.
        /// </summary>
        private const int Equal = 3;
        private const int NotEqual = 6;

        [SerializeField] private StencilMask stencilMask_;

        public void Setup(int stencilRef, bool isCut)
        {
            var renderer = GetComponent<Renderer>();
            if (renderer == null) {
                return;
            }
            var material = GameObject.Instantiate(renderer.material);
            if (material == null) {
                return;
            }
            if (material.HasProperty("_Stencil")) {
                material.SetInt("_Stencil", stencilRef);
            }
            if (material.HasProperty("_StencilComp")) {
                // isCut true means pixels covered by the mask are dropped, and the rest are drawn.
                if (isCut) {
                    material.SetInt("_StencilComp", NotEqual);
                }
                else {
                    material.SetInt("_StencilComp", Equal);
                }
            }
            renderer.material = material;
        }


        #region Unity内部のメソッド
        void Start()
        {
            if (stencilMask_ == null) {
                stencilMask_ = transform.GetComponentInParent<StencilMask>();
            }
            if (stencilMask_ != null) {
                stencilMask_.ItemSetup(this);
            }

            SetUpOrderInLayer();
        }

        private void SetUpOrderInLayer()
        {
            var canvas = GetComponentInParent<Canvas>();
            if (canvas == null) {
                return;
            }
            var renderer = GetComponent<Renderer>();
            if (renderer == null) {
                return;
            }
            // Copies the canvas sorting order, so the renderer sorts at the same level as the UI
            // it sits in.
            renderer.sortingOrder = canvas.sortingOrder;
        }
        #endregion

    }
}
