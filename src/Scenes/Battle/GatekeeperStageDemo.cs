/*
 * Plays the gatekeeper stage demo: it fades stage materials in or out through a shader value,
 * swaps stage materials for their paired versions, and supplies the camera pose each frame.
 * EncountGatekeeper, KnockdownGatekeeper and TimeoutGatekeeper set an animator trigger and start a
 * fade. SummonGatekeeper, DisplayPlayerDevil and ReplaceMaterials run callbacks and change camera
 * or material state. UpdateCamera reads an animated transform, can aim at the gatekeeper's head
 * and, after DisplayPlayerDevil, blends toward the end pose until IsEnd reports true. Update
 * advances the fade on fadeMaterials, which stay untouched until ReplaceMaterials has filled them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Peltevex.Game;

namespace Peltevex
{
    namespace Scenes.Battle
    {

        public class GatekeeperStageDemo : MonoBehaviour
        {
            enum FadeMode
            {
                None = 0,
                FadeIn = 1,
                FadeOut = 2,
            }

            enum ReplaceMode
            {
                ToDestination = 0,
                ToSource = 1
            }

            [Serializable]
            public struct MaterialPair
            {
                public Material source;
                public Material destination;
            }


            /// <summary>
            /// Callbacks invoked by SummonGatekeeper, DisplayPlayerDevil and ReplaceMaterials
            /// respectively; each may be null.
            /// </summary>
            public System.Action summonGkTriger;
            public System.Action displayPlayerDevil;
            public System.Action battleStart;

            /// <summary>
            /// The end pose the camera blends toward once DisplayPlayerDevil starts the end blend.
            /// </summary>
            public Vector3 cameraEndPosition;
            public Quaternion cameraEndRotation;
            public float cameraEndFov;



            /// <summary>
            /// Pairs are matched by material name. ToDestination swaps source for destination and
            /// collects the destinations for fading; ToSource swaps back.
            /// </summary>
            [SerializeField]
            MaterialPair[] replaceMaterials;

            [SerializeField]
            Animator animator;

            [SerializeField]
            Transform cameraTransform;

            [SerializeField]
            AnimationCurve fadeCurve;

            /// <summary>
            /// Overwritten by EncountGatekeeper (4 s) and by KnockdownGatekeeper and
            /// TimeoutGatekeeper (1 s).
            /// </summary>
            [SerializeField]
            float fadeTime;
            float currentFadeTime;

            /// <summary>
            /// The property ID of _DimensionValue, cached in Awake and written to every fade
            /// material.
            /// </summary>
            int fadeParam;

            MeshRenderer[] renderers;

            FadeMode fadeMode = FadeMode.None;
            Material[] fadeMaterials;

            Transform gkCameraTarget;
            /// <summary>
            /// Moves at cameraLerpValue per second and is clamped to the range 0 to 1 each frame.
            /// </summary>
            float cameraInterestToGK = 0.0f;
            float cameraLerpValue = 0.0f;
            float cameraEndLerpValue = 0.0f;
            /// <summary>
            /// The length of the end blend in seconds; IsEnd reports true once the blend time
            /// reaches it.
            /// </summary>
            float cameraEndLerpValueMax = 1.68f;
            bool cameraEndLerp = false;

            /// <summary>
            /// Starts a 4 s fade-in from 0 and cancels any end camera blend.
            /// </summary>
            public void EncountGatekeeper()
            {
                animator.SetTrigger("entry");
                fadeMode = FadeMode.FadeIn;
                currentFadeTime = 0.0f;
                fadeTime = 4.0f;
                cameraEndLerp = false;
            }

            /// <summary>
            /// Plays the knockdown sound and trigger, then fades out over 1 s; TimeoutGatekeeper
            /// does the same with its own sound and trigger.
            /// </summary>
            public void KnockdownGatekeeper()
            {
                // 擬音
                GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
                gameManager.Sound.PlaySE(Sound.SE_SYS_CMN.GD_GK_DEAD_VFX);    // ゴ・・ンって感じの

                animator.SetTrigger("knockdown");
                fadeMode = FadeMode.FadeOut;
                currentFadeTime = 0.0f;
                fadeTime = 1.0f;
                cameraEndLerp = false;
            }

            public void TimeoutGatekeeper()
            {
                // 擬音
                GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
                gameManager.Sound.PlaySE(Sound.SE_SYS_CMN.GD_GK_FINISH_ANM01);    // ドゴーン！って感じの

                animator.SetTrigger("timeout");
                fadeMode = FadeMode.FadeOut;
                currentFadeTime = 0.0f;
                fadeTime = 1.0f;
                cameraEndLerp = false;
            }

            /// <summary>
            /// The animated cameraTransform supplies the position, the rotation and, through
            /// localScale.x, the field of view. When a gatekeeper head is set, viewCamera is moved
            /// to that position and turned to face the head, and the result replaces rot. During
            /// the end blend, each value is blended toward the end pose by the curved weight.
            /// </summary>
            public void UpdateCamera(Camera viewCamera, out Vector3 pos, out Quaternion rot, out float fov)
            {
                pos = cameraTransform.localPosition;
                rot = cameraTransform.localRotation;
                fov = cameraTransform.localScale.x;

                if (gkCameraTarget != null)
                {
                    viewCamera.transform.localPosition = pos;
                    Quaternion to = Quaternion.LookRotation(gkCameraTarget.position - viewCamera.transform.position);
                    viewCamera.transform.rotation = to;

                    rot = viewCamera.transform.localRotation;
                }

                if (cameraEndLerp == true)
                {
                    cameraEndLerpValue += Time.deltaTime;
                    if (cameraEndLerpValue > cameraEndLerpValueMax)
                    {
                        cameraEndLerpValue = cameraEndLerpValueMax;
                    }

                    // lv feeds the curve with t, so the blend weight follows the curve forwards
                    // over 1.68 s; at 0.84 s it samples the curve at 0.5.
                    var lv = (float)cameraEndLerpValue/cameraEndLerpValueMax;
                    lv = this.fadeCurve.Evaluate(lv);

                    pos = Vector3.Lerp(pos, cameraEndPosition, lv);
                    rot = Quaternion.Lerp(rot, cameraEndRotation, lv);
                    fov = Mathf.Lerp(fov, cameraEndFov, lv);
                }
            }
            /// <summary>
            /// True only after DisplayPlayerDevil has started the end blend and 1.68 s of it have
            /// passed; any later encounter, knockdown or timeout resets it to false.
            /// </summary>
            public bool IsEnd()
            {
                if (cameraEndLerp == true && cameraEndLerpValue >= cameraEndLerpValueMax)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Uses the head_ transform of the model's DevilAttributes as the look-at target for
            /// UpdateCamera.
            /// </summary>
            public void SetGKModel(GameObject gkModel)
            {
                gkCameraTarget = gkModel.GetComponent<DevilAttributes>().head_;
            }

            private void SummonGatekeeper()
            {
                if (summonGkTriger != null)
                {
                    summonGkTriger();
                }
                // At 2 per second, cameraInterestToGK climbs from 0 to 1 in 0.5 s.
                cameraLerpValue = 2.0f;
            }

            private void DisplayPlayerDevil()
            {
                if (displayPlayerDevil != null)
                {
                    displayPlayerDevil();
                }
                // At -1 per second, cameraInterestToGK falls from 1 to 0 in 1 s; the end blend
                // restarts from zero.
                cameraLerpValue = -1;
                cameraEndLerpValue = 0.0f;
                cameraEndLerp = true;
            }

            /// <summary>
            /// Renderers are fetched here if Start has not cached them yet. Each slot's material
            /// name is cut at its first space, so "stone (Instance)" compares as "stone", then
            /// checked against the pairs, with the first match winning; unmatched slots keep their
            /// material. Only ToDestination adds to the fade list, one entry per replaced slot, so
            /// ToSource leaves fadeMaterials empty and later fades change nothing. battleStart runs
            /// after all renderers are updated.
            /// </summary>
            private void ReplaceMaterials(ReplaceMode mode)
            {
                if (renderers == null)
                {
                    renderers = GetComponentsInChildren<MeshRenderer>();
                }

                List<Material> materialsList = new List<Material>();

                for (int r = 0; r < renderers.Length; ++r)
                {
                    var targetRenderers = new List<Material>();

                    for (int i = 0; i < renderers[r].sharedMaterials.Length; ++i)
                    {
                        var isExecReplace = false;

                        for (int j = 0; j < replaceMaterials.Length; ++j)
                        {
                            // マテリアル名に空白が入る（3Dツール側依存かも）のでそれを除去する
                            var materialName = renderers[r].sharedMaterials[i].name;
                            if (materialName.Contains(" "))
                            {
                                materialName = materialName.Split(' ')[0];
                            }

                            if (mode == ReplaceMode.ToDestination)
                            {
                                if (materialName.Equals(replaceMaterials[j].source.name))
                                {
                                    targetRenderers.Add(replaceMaterials[j].destination);
                                    materialsList.Add(replaceMaterials[j].destination);
                                    isExecReplace = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (materialName.Equals(replaceMaterials[j].destination.name))
                                {
                                    targetRenderers.Add(replaceMaterials[j].source);
                                    isExecReplace = true;
                                    break;
                                }
                            }
                        }

                        if(!isExecReplace)
                        {
                            targetRenderers.Add(renderers[r].sharedMaterials[i]);
                        }
                    }

                    // Assigning .sharedMaterials keeps the assets; fades are applied to
                    // the shared destination assets in fadeMaterials.
                    renderers[r].sharedMaterials = targetRenderers.ToArray();
                }

                fadeMaterials = materialsList.ToArray();

                if (battleStart != null)
                {
                    battleStart();
                }
            }

            void Awake()
            {
                // Caching the ID lets Update set the value every frame without a string lookup.
                fadeParam = Shader.PropertyToID("_DimensionValue");
            }

            void Start()
            {
                renderers = GetComponentsInChildren<MeshRenderer>();

                cameraInterestToGK = 0.0f;
                cameraLerpValue = 0.0f;
            }

            void Update()
            {
                // Clamping to fadeTime means a finished fade keeps writing its final value each
                // frame.
                currentFadeTime += Time.deltaTime;
                if (currentFadeTime > fadeTime)
                {
                    currentFadeTime = fadeTime;
                }

                if (fadeMode != FadeMode.None)
                {
                    var percentage = 0.0f;
                    // A fade-in samples the curve forward and a fade-out samples it backward: 2 s
                    // into a 4 s fade-in reads the curve at 0.5, and 0.25 s into a 1 s fade-out
                    // reads it at 0.75.
                    if (fadeMode == FadeMode.FadeIn)
                    {
                        percentage = fadeCurve.Evaluate(currentFadeTime / fadeTime);
                    }
                    else
                    {
                        percentage = fadeCurve.Evaluate(1.0f - (currentFadeTime / fadeTime));
                    }

                    if (fadeMaterials != null)
                    {
                        for (int i = 0; i < fadeMaterials.Length; i++)
                        {
                            fadeMaterials[i].SetFloat(fadeParam, percentage);
                        }
                    }
                }

                cameraInterestToGK = Mathf.Clamp01(cameraInterestToGK + cameraLerpValue * Time.deltaTime);
            }
        }
    }
}
