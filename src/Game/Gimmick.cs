/*
 * Controls how a model appears and disappears through shader parameters. ChangeMaterials replaces
 * the model's renderer materials with copies on devilMat's shader and keeps them in materials,
 * while other materials and their original colors go to materialsEffect and colorsEffect. Until it
 * has run, the update methods find no materials or model and do nothing. UpdateMaterials sets a
 * fade value on the copies and scales the other colors by it, and UpdateMaterialsClose
 * interpolates a width vector and the model's scale and position. Show, Hide and Close are
 * coroutines that step those values in 30 increments; ShowDevil, HideDevil, FadeDevil and
 * CloseDevil start them, and ResetFade stops them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Peltevex.Utility;
using TALVORA.uGUI;

namespace Peltevex.Game
{
    public class Gimmick : MonoBehaviour
    {
        [SerializeField]
        Animator anim;

        [SerializeField]
        Material devilMat;

        /// <summary>
        /// Width vectors for the devilMat-shader copies: UpdateMaterialsClose lerps from minWidth
        /// at close fade 0 to maxWidth at close fade 1.
        /// </summary>
        [SerializeField]
        Vector4 minWidth = Vector4.zero;

        [SerializeField]
        Vector4 maxWidth = Vector4.zero;

        /// <summary>
        /// Duration and delay used by CloseDevil, so a close runs for closeWait plus closeDuration
        /// seconds in total.
        /// </summary>
        [SerializeField]
        float closeDuration;

        [SerializeField]
        float closeWait;

        /// <summary>
        /// Model scale at close fade 0; close fade 1 restores Vector3.one.
        /// </summary>
        [SerializeField]
        Vector3 closeScale = Vector3.zero;

        public enum Anim
        {
            Init,
            Start,
            StartMulti,
            Skip
        }

        public Transform devilPos;

        /// <summary>
        /// Model local position at close fade 0. It is only ever zero here, so UpdateMaterialsClose
        /// always puts the model at its local origin.
        /// </summary>
        Vector3 closePos = Vector3.zero;

        /// <summary>
        /// Shader property ids cached in Awake; ChangeMaterials and the update methods read them,
        /// so Awake has to have run first.
        /// </summary>
        int propColor;

        int propFade;

        int propCenter;

        int propWidth;

        /// <summary>
        /// Copies made by ChangeMaterials that carry the fade, center and width parameters.
        /// </summary>
        Material[] materials;

        /// <summary>
        /// Materials left in place by ChangeMaterials, index-aligned with colorsEffect, which holds
        /// each one's original _Color.
        /// </summary>
        Material[] materialsEffect;

        Color[] colorsEffect;

        GameObject model;

        public void ShowDevil(float duration, float wait)
        {
            // Zero duration jumps straight to fully shown, including the close values, which the
            // Show coroutine never touches; any other duration animates only the fade.
            if (duration == 0f)
            {
                UpdateMaterials(1f);
                UpdateMaterialsClose(1f);
            }
            else
            {
                StartCoroutine(Show(duration, wait));
            }
        }

        public void HideDevil(float duration, float wait)
        {
            // Zero duration hides at once, which also deactivates the model.
            if (duration == 0f)
            {
                UpdateMaterials(0f);
            }
            else
            {
                StartCoroutine(Hide(duration, wait));
            }
        }

        public void CloseDevil()
        {
            // Each call starts another coroutine without stopping earlier ones.
            StartCoroutine(Close(closeDuration, closeWait));
        }

        public void FadeDevil(float duration, float wait, bool isShow)
        {
            // Branches exactly as ShowDevil when isShow is true and as HideDevil when it is false.
            if (isShow)
            {
                if (duration == 0f)
                {
                    UpdateMaterials(1f);
                    UpdateMaterialsClose(1f);
                }
                else
                {
                    StartCoroutine(Show(duration, wait));
                }
            }
            else if (duration == 0f)
            {
                UpdateMaterials(0f);
            }
            else
            {
                StartCoroutine(Hide(duration, wait));
            }
        }

        public void ResetFade()
        {
            // Stops every coroutine on this component, Close included, leaving the materials at
            // whatever step they had reached.
            StopAllCoroutines();
        }

        public void PlayAnim(Anim mode)
        {
            // Start and StartMulti also begin the close animation with their trigger; Init and any
            // other value only set a trigger.
            if (mode == Anim.Init)
            {
                anim.SetTrigger("init");
            }
            else if (mode == Anim.Start)
            {
                anim.SetTrigger("anim");
                CloseDevil();
            }
            else if (mode == Anim.StartMulti)
            {
                anim.SetTrigger("anim_multi");
                CloseDevil();
            }
            else
            {
                anim.SetTrigger("skip");
            }
        }

        /// <summary>
        /// マテリアルを一括で差し替える
        /// </summary>
        public void ChangeMaterials(GameObject mdl)
        {
            // Walks every renderer under mdl. Materials whose name starts with Default are left
            // out of the renderer's new list. Those on the StandardLowLinear shader are copied
            // onto devilMat's shader, keeping the source blend mode and a bloom flag and taking
            // devilMat's edge color, width and z offset. All others stay as they are and are
            // recorded for color fading.
            var renderers = mdl.GetComponentsInChildren<Renderer>();
            var mats = new List<Material>();
            var matsEffect = new List<Material>();
            var colsEffect = new List<Color>();
            var city = new List<Material>();
            foreach (var renderer in renderers)
            {
                // city collects one renderer's new material list and is emptied for each renderer.
                city.Clear();
                foreach (var material in renderer.sharedMaterials)
                {
                    if (material.name.StartsWith("Default"))
                    {
                        continue;
                    }
                    if (material.shader.name == "SGN/Peltevex/StandardLowLinear")
                    {
                        var newMat = Object.Instantiate(material);
                        newMat.shader = devilMat.shader;

                        var src = material.GetTag("RenderType", false);
                        // 1 when the source RenderType tag is BloomStandard, otherwise 0; the copy
                        // is then retagged BloomStandardGK.
                        float srcBloom = (src != null && src == "BloomStandard") ? 1 : 0;
                        newMat.SetFloat("_SrcBloom", srcBloom);
                        
                        float srcMode = material.GetFloat("_Mode");
                        // The source _Mode float is truncated to an int and cast to the blend mode
                        // enum, so 1.0 selects the member whose value is 1.
                        ObjectUtil.SetupMaterialWithBlendMode(newMat, (ObjectUtil.BlendMode)(int)srcMode);
                        
                        newMat.SetOverrideTag("RenderType", "BloomStandardGK");

                        newMat.SetColor("_EdgeColor", devilMat.GetColor("_EdgeColor"));
                        newMat.SetVector("_Width", devilMat.GetVector("_Width"));
                        newMat.SetFloat("_ZOffset", devilMat.GetFloat("_ZOffset"));
                        ObjectUtil.SetMaterialKeywords(newMat, ObjectUtil.WorkflowMode.Metallic);
                        mats.Add(newMat);

                        city.Add(newMat);
                        newMat.SetVector(propCenter, transform.position);
                    }
                    else
                    {
                        city.Add(material);
                        matsEffect.Add(material);
                        colsEffect.Add(material.GetColor(propColor));
                    }
                }
                renderer.materials = city.ToArray();
            }
            materials = mats.ToArray();
            materialsEffect = matsEffect.ToArray();
            colorsEffect = colsEffect.ToArray();
            model = mdl;
            // Resets the close position and the model's effect scale so the new model starts from
            // its uncollapsed state.
            closePos = Vector3.zero;
            var attr = model.GetComponent<DevilAttributes>();
            if (attr != null)
            {
                attr.InitEffectScale();
            }
        }

        public void UpdateMaterials(float devilFade)
        {
            if (model != null)
            {
                // Only exactly 0 deactivates the model; any other value, however small, keeps it
                // active.
                if (devilFade == 0f)
                {
                    model.SetActive(false);
                }
                else
                {
                    model.SetActive(true);
                }
            }

            if(materials != null)
            {

                foreach (var mat in materials)
                {
                    mat.SetFloat(propFade, devilFade);
                    mat.SetVector(propCenter, transform.position);
                }
            }

            if(materialsEffect != null)
            {
                for (var i = 0; i < materialsEffect.Length; i++)
                {
                    // Example: an original color (1, 0.5, 0.5, 1) at fade 0.5 becomes (0.5, 0.25,
                    // 0.25, 0.5), so alpha fades along with the color.
                    materialsEffect[i].SetColor(propColor, colorsEffect[i] * devilFade);
                }
            }
        }

        public void UpdateMaterialsClose(float devilFade)
        {
            if(materials != null)
            {
                // Only the first three components of the interpolated width reach the shader,
                // because the Vector3 step sets the fourth to 0.
                Vector3 width = Vector4.Lerp(minWidth, maxWidth, devilFade);
                foreach (var mat in materials)
                {
                    mat.SetVector(propWidth, width);
                }
            }

            if(model != null)
            {
                // Example: with closeScale zero, close fade 0.5 gives a scale of 0.5 on each axis.
                model.transform.localScale = Vector3.Lerp(closeScale, Vector3.one, devilFade);
                model.transform.localPosition = Vector3.Lerp(closePos, Vector3.zero, devilFade);
            }
        }

        /// <summary>
        /// The fade moves in 30 steps of 1/30 each, waiting duration/30 between steps, so it spans
        /// the whole duration and ends at 0.
        /// </summary>
        System.Collections.IEnumerator Hide(float duration, float wait)
        {
            // The delay comes before the first step, so a Hide lasts wait plus duration seconds.
            yield return new WaitForSeconds(wait);
            var fade = 1f;
            for (var i = 0; i < 30; ++i)
            {
                UpdateMaterials(fade);
                yield return new WaitForSeconds(duration / 30f);
                fade = Mathf.Max(0f, fade - 1f / 30f);
            }
            UpdateMaterials(0f);
        }

        System.Collections.IEnumerator Show(float duration, float wait)
        {
            // Mirrors Hide: after the delay, fade rises by 1/30 per step from 0 and reaches 29/30
            // on the last pass, then a final call sets exactly 1.
            yield return new WaitForSeconds(wait);
            var fade = 0f;
            for (var i = 0; i < 30; ++i)
            {
                UpdateMaterials(fade);
                yield return new WaitForSeconds(duration / 30f);
                fade = Mathf.Min(1f, fade + 1f / 30f);
            }
            UpdateMaterials(1f);
        }

        System.Collections.IEnumerator Close(float duration, float wait)
        {
            // Uses the same 30-step timing as Hide but drives UpdateMaterialsClose, moving width
            // and scale toward their close values instead of changing the fade.
            yield return new WaitForSeconds(wait);
            var fade = 1f;
            for (var i = 0; i < 30; ++i)
            {
                UpdateMaterialsClose(fade);
                yield return new WaitForSeconds(duration / 30f);
                fade = Mathf.Max(0f, fade - 1f / 30f);
            }
            UpdateMaterialsClose(0f);
        }

        void Awake()
        {
            propColor = Shader.PropertyToID("_Color");
            propFade = Shader.PropertyToID("_Fade");
            propCenter = Shader.PropertyToID("_Center");
            propWidth = Shader.PropertyToID("_Width");
        }
    }
}
