/*
 * Plays the 3D buildup cutscenes: enhance, awaken, skill point, skill learn and evolve. Each
 * public entry coroutine plays a sound, starts vibration, records the mode and sets an animator
 * trigger. It then runs BuildupMain, which loads and instantiates the devil model, queues fades
 * and effect timings, and dims the background over the cutscene length. LateUpdate copies
 * src_camera onto the rendering camera every frame; once resetCamera or isEndCut is set, it also
 * turns and zooms toward the model's camera target. Skip cancels pending effects and jumps to the
 * skipped state, and each *End method calls Reset to return everything to idle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Peltevex.Common.Animation;
using Peltevex.Game;
using Peltevex.Sys;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sound;
using Peltevex.Sys.Vibrator;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Buildup
{
    /// <summary>
    /// 3D View Layout.
    /// </summary>
    public class View3D : MonoBehaviour
    {
        /// <summary>
        /// マジコンエンハンス演出時間
        /// </summary>
        private const float VIBRATOR_TIME_ENHANCE = 4.9f;

        /// <summary>
        /// 悪魔召喚演出時間
        /// </summary>
        private const float VIBRATOR_TIME_AWAKEN = 6.1f;

        /// <summary>
        /// スキル習得演出時間
        /// </summary>
        private const float VIBRATOR_TIME_LEARN = 5.6f;

        /// <summary>
        /// スキルポイント取得演出時間
        /// </summary>
        private const float VIBRATOR_TIME_SKILLPOINT = 5.6f;

        /// <summary>
        ///進化演出時間
        /// </summary>
        private const float VIBRATOR_TIME_EVOLVE = 7.3f;

        /// <summary>
        /// Supplies the model's spawn parent (devilPos) and the material, fade and visibility calls
        /// used by BuildupMain and Skip.
        /// </summary>
        [SerializeField]
        private Gimmick gimmick;
        /// <summary>
        /// Receives the string triggers for each cutscene; its transform's local position is the
        /// offset that EndBuildup animates and UpdateCamera adds into the aim direction.
        /// </summary>
        [SerializeField]
        private Animator camera_anim;
        /// <summary>
        /// Animated source camera whose position is copied every frame onto camera; its rotation
        /// and field of view are the base that UpdateCamera blends from.
        /// </summary>
        [SerializeField]
        private Camera src_camera;
        /// <summary>
        /// The camera that UpdateCamera writes to each frame.
        /// </summary>
        [SerializeField]
        private Camera camera;
        /// <summary>
        /// Per-mode timing tables: FadePair entries go to gimmick.FadeDevil, and EffectPair entries
        /// schedule effect objects; each entry coroutine passes its own pair of tables to
        /// BuildupMain.
        /// </summary>
        [SerializeField]
        private FadePair[]    devil_enhance;
        [SerializeField]
        private EffectPair[]  effect_enhance;
        [SerializeField]
        private FadePair[]    devil_awaken;
        [SerializeField]
        private EffectPair[]  effect_awaken;
        [SerializeField]
        private FadePair[]  devil_skillpoint;
        [SerializeField]
        private EffectPair[] effect_skillpoint;
        [SerializeField]
        private FadePair[] devil_skilllearn;
        [SerializeField]
        private EffectPair[] effect_skilllearn;
        [SerializeField]
        private FadePair[] devil_evolve;
        [SerializeField]
        private EffectPair[] effect_evolve;
        /// <summary>
        /// Background renderers whose _SelfIllumination is scaled by UpdateBGFade relative to the
        /// value captured in Awake.
        /// </summary>
        [SerializeField]
        private Renderer[]      fadeMeshes;

        /// <summary>
        /// Fraction passed to Quaternion.Lerp each frame while following; at 0.1 the aim moves
        /// roughly a tenth of the way toward the target per frame.
        /// </summary>
        [SerializeField]
        private float camera_follow_strength = 0.1f;
        /// <summary>
        /// Written to _RimEffectScale on every material of a newly loaded model that has that
        /// property.
        /// </summary>
        [SerializeField]
        public float rimLightParam = 1.0f;
        /// <summary>
        /// Written to _GIDiffuseScale on every material of a newly loaded model that has that
        /// property.
        /// </summary>
        [SerializeField]
        public float giDiffuseScaleParam = 1.0f;

        /// <summary>
        /// Seconds that BuildupMain keeps its background fade loop running for each mode, unless
        /// skip ends it sooner.
        /// </summary>
        [SerializeField]
        private float cutscene_enhance    = 2f;
        [SerializeField]
        private float cutscene_awaken     = 2f;
        [SerializeField]
        private float cutscene_skillpoint = 2f;
        [SerializeField]
        private float cutscene_skilllearn = 2f;
        [SerializeField]
        private float cutscene_evolve     = 2f;

        /// <summary>
        /// Seconds over which the background dims from full brightness at the start of BuildupMain.
        /// </summary>
        [SerializeField]
        private float fadeToDark          = 2f;
        /// <summary>
        /// Share of self-illumination removed by the dim; at 0.5 the background ends at half its
        /// original brightness.
        /// </summary>
        [SerializeField]
        private float fadeScale           = 0.5f;

        /// <summary>
        /// Local position that camera_anim's transform reaches at the end of EndBuildup.
        /// </summary>
        [SerializeField]
        private Vector3 end_camera_offset = Vector3.zero;
        /// <summary>
        /// Length of EndBuildup's move and of the rotation and zoom blend in UpdateCamera; it is
        /// expected to be positive because UpdateCamera divides by it.
        /// </summary>
        [SerializeField]
        private float end_camera_duration;
        /// <summary>
        /// Maps normalised time to a blend weight, both in EndBuildup and in UpdateCamera's
        /// rotation and zoom blend.
        /// </summary>
        [SerializeField]
        private AnimationCurve end_camera_curve;
        /// <summary>
        /// Chest-to-head bone distance at which ZoomFactor returns zero.
        /// </summary>
        [SerializeField]
        private float zoom_center = 0.5f;
        /// <summary>
        /// Field-of-view degrees added per unit of bone distance beyond zoom_center.
        /// </summary>
        [SerializeField]
        private float zoom_scale  = 10f;

        /// <summary>
        /// The model currently on screen; it is replaced in BuildupMain and destroyed in Reset.
        /// </summary>
        private GameObject devilObj;
        /// <summary>
        /// Set by each entry coroutine before BuildupMain, so that Skip replays the right effect
        /// table.
        /// </summary>
        private Mode mode;
        /// <summary>
        /// Original _SelfIllumination of each fadeMeshes entry, in the same order, captured in
        /// Awake.
        /// </summary>
        private float[] selfIllminations;
        /// <summary>
        /// Set by Skip or by animation event 0; the next UpdateCamera consumes it to aim straight
        /// at the model and start the end-cut blend.
        /// </summary>
        private bool resetCamera = false;
        /// <summary>
        /// Seconds since the end-cut blend began, capped at end_camera_duration.
        /// </summary>
        private float endCutLerpTime = 0;
        /// <summary>
        /// Keeps UpdateCamera following the model after a reset; BuildupMain and Reset clear it.
        /// </summary>
        private bool isEndCut = false;

        /// <summary>
        /// Set by Skip to end BuildupMain's fade loop early.
        /// </summary>
        private bool skip = false;

        /// <summary>
        /// Delayed normal-run effect coroutines from BuildupMain, kept so that Skip can stop them
        /// before they activate.
        /// </summary>
        private readonly List<Coroutine> pendingEffects = new List<Coroutine>();

        enum Mode
        {
            Enhance,
            Awaken,
            SkillPoint,
            SkillLearn,
            Evolve,
        }

        /// <summary>
        /// Converted to the boolean passed to gimmick.FadeDevil (true for ON).
        /// </summary>
        private enum OnOff
        {
            ON,
            OFF,
        }

        /// <summary>
        /// One scheduled model fade: time is passed to FadeDevil, together with a fixed 0.5 as its
        /// first argument.
        /// </summary>
        [Serializable]
        private class FadePair
        {
            public float time;
            public OnOff mode;
        }

        /// <summary>
        /// One effect object plus a delay in seconds; isSkip false means it plays in the normal
        /// run, and true means it is scheduled only by Skip.
        /// </summary>
        [Serializable]
        private class EffectPair
        {
            public float time;
            public bool isSkip;
            public GameObject effect;
        }
        /// <summary>
        /// Skip 
        /// </summary>
        public void Skip()
        {
            // Stops the vibration started by the entry coroutine, whose length was sized for the
            // full cutscene.
            Sys.Vibrator.Player.Stop();

            // Clears every trigger that may still be queued, so only "skip" drives the animator.
            string[] triggers = new string[]
            {
                "idle",
                "enhance",
                "awaken",
                "skill_point",
                "skill_learn",
                "evolve",
            };
            foreach (string trigger in triggers)
            {
                camera_anim.ResetTrigger(trigger);
            }

            // The five cases cover every Mode value, so effects is the current cutscene's table.
            EffectPair[] effects = null;
            switch (mode)
            {
                case Mode.Enhance:
                    effects = effect_enhance;
                    break;
                case Mode.Awaken:
                    effects = effect_awaken;
                    break;
                case Mode.Evolve:
                    effects = effect_evolve;
                    break;
                case Mode.SkillLearn:
                    effects = effect_skilllearn;
                    break;
                case Mode.SkillPoint:
                    effects = effect_skillpoint;
                    break;
            }
            // Jumps straight to the dimmed background level instead of waiting for the fade.
            UpdateBGFade(fadeScale);

            // Stops delayed normal-run effects so that none of them turns on after the skip.
            foreach (var pending in pendingEffects)
            {
                if (pending != null)
                {
                    StopCoroutine(pending);
                }
            }
            pendingEffects.Clear();

            // Hides this mode's effects and then schedules only the isSkip ones with their delays;
            // these coroutines are not added to pendingEffects, so only Reset's StopAllCoroutines
            // cancels them.
            foreach (var effect in effects)
            {
                effect.effect.SetActive(false);
                if (effect.isSkip)
                {
                    StartCoroutine(EnableEffect(effect.effect, effect.time));
                }
            }
            // Clears gimmick fades and calls ShowDevil with both arguments at zero, then fires the
            // animator's skip state.
            gimmick.ResetFade();
            gimmick.ShowDevil(0f, 0f);
            camera_anim.SetTrigger("skip");
            // resetCamera makes the next LateUpdate start the end-cut aim; skip ends BuildupMain's
            // loop when it next resumes.
            resetCamera = true;
            skip = true;
        }

        /// <summary>
        /// Shared body of all five cutscenes. It clears the camera offset and flags, hides every
        /// effect, then loads the model for devilId and instantiates it under gimmick.devilPos,
        /// replacing any previous model. Next it applies the rim and material settings, queues the
        /// fades and normal-run effects, and dims the background over duration seconds or until
        /// skip is set. If the prefab fails to load, it stops before any model is created.
        /// </summary>
        IEnumerator BuildupMain(int devilId, EffectPair[] effectPairs, FadePair[] fadePairs, float duration)
        {
            // Cancels any offset left by a previous EndBuildup.
            camera_anim.transform.localPosition = Vector3.zero;

            isEndCut = false;
            skip = false;

            HideAllEffects();

            string mdl = DevilFilePath(devilId);
            GameObject prefab = LoadDevil(mdl);
            if (prefab == null)
            {
                yield break;
            }
            // Passing false keeps the prefab's local transform relative to devilPos instead of
            // preserving its world position.
            GameObject unit = GameObject.Instantiate(prefab, gimmick.devilPos, false) as GameObject;
            // The old model is deactivated before Destroy so that it vanishes this frame; Destroy
            // itself only takes effect at the end of the frame.
            if (devilObj != null)
            {
                devilObj.SetActive(false);
                GameObject.Destroy(devilObj);
                devilObj = null;
            }
            devilObj = unit;

            //リムライトのスケール調整用
            SetRimScale(unit);

            // Hands the new model to gimmick for material setup and starts its materials at the
            // zero state before the fades are queued.
            gimmick.ChangeMaterials(unit);
            gimmick.UpdateMaterials(0f);
            foreach (var fadePair in fadePairs)
            {
                gimmick.FadeDevil(0.5f, fadePair.time, fadePair.mode == OnOff.ON);
            }
            // Only normal-run effects are scheduled here, and each handle is stored so that Skip
            // can cancel it.
            foreach (var effectPair in effectPairs)
            {
                if (!effectPair.isSkip)
                {
                    pendingEffects.Add(StartCoroutine(EnableEffect(effectPair.effect, effectPair.time)));
                }
            }

            float endTime = Time.time + duration;
            // Runs until duration seconds of scaled time have passed, or until the first resume
            // after Skip sets skip.
            while (Time.time < endTime && skip == false)
            {
                // t falls from 1 to 0 over the first fadeToDark seconds and then stays at 0, so
                // the fade goes from 1 down to 1 - fadeScale. For example, with duration 2,
                // fadeToDark 2 and fadeScale 0.5, after 1 s t is 0.5 and the fade is 0.75.
                float t = Mathf.Clamp01((endTime - Time.time - duration + fadeToDark) / fadeToDark);
                UpdateBGFade(t * fadeScale + (1f - fadeScale));
                yield return null;
            }
            // After a skip, the background is left at fadeScale.
            if (skip)
            {
                UpdateBGFade(fadeScale);
            }
        }

        /// <summary>
        /// Closing camera move: after an optional wait, it moves camera_anim's local position
        /// toward end_camera_offset over end_camera_duration. t runs from 1 down to 0 and feeds
        /// Lerp(end_camera_offset, zero, curve(t)), so with an identity curve the position starts
        /// at zero and ends at the full offset; with duration 2 and 0.5 s elapsed, t is 0.75.
        /// </summary>
        public IEnumerator EndBuildup(float wait)
        {
            if (wait > 0f)
            {
                yield return new WaitForSeconds(wait);
            }
            float endTime = Time.time + end_camera_duration;
            while (Time.time < endTime)
            {
                float t = ((endTime - Time.time) / end_camera_duration);
                float value = end_camera_curve.Evaluate(t);
                camera_anim.transform.localPosition = Vector3.Lerp(end_camera_offset, Vector3.zero, value);
                yield return null;
            }
            // Final snap in case the last frame stopped short of t = 0; with a zero duration the
            // loop never runs and only this line applies.
            camera_anim.transform.localPosition = end_camera_offset;
        }

        /// <summary>
        /// Returns the view to idle. StopAllCoroutines cancels every coroutine on this behaviour,
        /// including BuildupMain, EndBuildup and isSkip effects, so pendingEffects is cleared of
        /// stale handles. Then the model is destroyed, the animator is sent to idle, the background
        /// gets full brightness and all effects are hidden.
        /// </summary>
        private void Reset()
        {
            StopAllCoroutines();
            pendingEffects.Clear();
            if (devilObj != null)
            {
                devilObj.SetActive(false);
                Destroy(devilObj);
                devilObj = null;
            }

            camera_anim.SetTrigger("idle");
            UpdateBGFade(1f);
            camera_anim.transform.localPosition = Vector3.zero;
            isEndCut = false;
            skip = false;
            HideAllEffects();
        }

        /// <summary>
        /// Deactivates every effect object in all five tables, so that no effect carries over from
        /// one cutscene into the next.
        /// </summary>
        private void HideAllEffects()
        {
            foreach (var effect in effect_enhance)
            {
                effect.effect.SetActive(false);
            }
            foreach (var effect in effect_awaken)
            {
                effect.effect.SetActive(false);
            }
            foreach (var effect in effect_skillpoint)
            {
                effect.effect.SetActive(false);
            }
            foreach (var effect in effect_skilllearn)
            {
                effect.effect.SetActive(false);
            }
            foreach (var effect in effect_evolve)
            {
                effect.effect.SetActive(false);
            }
        }

        /// <summary>
        /// Captures each background mesh's original self-illumination for UpdateBGFade and routes
        /// animator events to ReceiveEvent. Reading .material gives each renderer its own material
        /// instance, so later SetFloat calls affect only these renderers.
        /// </summary>
        private void Awake()
        {
            if (fadeMeshes != null)
            {
                selfIllminations = new float[fadeMeshes.Length];
                for (int i = 0; i < fadeMeshes.Length; i++)
                {
                    selfIllminations[i] = fadeMeshes[i].material.GetFloat("_SelfIllumination");
                }
            }
            EventReceiver eventReceiver = camera_anim.GetComponent<EventReceiver>();
            if (eventReceiver != null)
            {
                eventReceiver.onEvent = ReceiveEvent;
            }
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Sets each background mesh's self-illumination to fade times its Awake value (1 restores
        /// it, 0.5 halves it), indexing selfIllminations in step with fadeMeshes.
        /// </summary>
        private void UpdateBGFade(float fade)
        {
            if (fadeMeshes != null)
            {
                for (int i = 0; i < fadeMeshes.Length; i++)
                {
                    fadeMeshes[i].material.SetFloat("_SelfIllumination", fade * selfIllminations[i]);
                }
            }
        }

        /// <summary>
        /// Only event 0 acts, by restarting the end-cut aim on the next LateUpdate; all other
        /// numbers are ignored.
        /// </summary>
        private void ReceiveEvent(int num)
        {
            //0が死の咆哮開始、1が召喚開始
            if (num == 0)
            {
                resetCamera = true;
            }
        }

        /// <summary>
        /// Turns bone distance into a field-of-view change: with zoom_center 0.5 and zoom_scale 10,
        /// a distance of 0.8 gives (0.8 - 0.5) * 10 = 3 degrees wider, and a distance of 0.3 gives
        /// -2 degrees, narrowing the view.
        /// </summary>
        private float ZoomFactor(Vector3 pos1, Vector3 pos2)
        {
            float dist = (pos1 - pos2).magnitude;
            return (dist - zoom_center) * zoom_scale;
        }

        /// <summary>
        /// In the normal state, camera mirrors src_camera exactly. Once resetCamera or isEndCut is
        /// set and a model exists, position still mirrors src_camera, but rotation and field of
        /// view blend toward aiming at the model's camera target plus the ZoomFactor change, with
        /// the weight growing along end_camera_curve over end_camera_duration.
        /// </summary>
        private void UpdateCamera()
        {
            if (isEndCut || resetCamera)
            {
                if (devilObj != null)
                {
                    // The model prefab is expected to carry DevilAttributes with chest_, head_ and
                    // cameraTarget_ assigned.
                    DevilAttributes atr = devilObj.GetComponent<DevilAttributes>();

                    //カメラのズーム調節
                    float zoom = ZoomFactor(atr.chest_.position, atr.head_.position);

                    //カメラの方向調整
                    var offset = atr.cameraTarget_.position - src_camera.transform.position + camera_anim.transform.localPosition;
                    Quaternion targetRot;

                    // The first frame after a reset aims straight at the target and restarts the
                    // blend timer. Later frames ease from the camera's current rotation toward the
                    // target by camera_follow_strength, so the aim trails a moving model.
                    if (resetCamera)
                    {
                        targetRot = Quaternion.LookRotation(offset);
                        resetCamera = false;
                        endCutLerpTime = 0;
                        isEndCut = true;
                    }
                    else
                    {
                        Quaternion followRot = Quaternion.LookRotation(offset);
                        targetRot = Quaternion.Lerp(camera.transform.rotation, followRot, camera_follow_strength);
                    }

                    //位置を常にsrc_cameraに追従させ、回転はスムージングさせる
                    endCutLerpTime = Mathf.Min(end_camera_duration, endCutLerpTime + Time.deltaTime);
                    // Blend weight: with end_camera_duration 1 and 0.25 s since the reset, the
                    // curve is read at 0.25, and from 1 s onward it stays at curve(1).
                    var rotateLerp = end_camera_curve.Evaluate(endCutLerpTime / end_camera_duration);


                    camera.transform.position = src_camera.transform.position;
                    camera.transform.rotation = Quaternion.Lerp(src_camera.transform.rotation, targetRot, rotateLerp);

                    // Field of view blends by the same weight, from the source value to the source
                    // value plus zoom.
                    camera.fieldOfView = Mathf.Lerp(src_camera.fieldOfView, src_camera.fieldOfView + zoom, rotateLerp);
                }
                else
                {
                    // With no model to aim at, the source camera is copied unchanged.
                    camera.transform.position = src_camera.transform.position;
                    camera.transform.rotation = src_camera.transform.rotation;
                    camera.fieldOfView = src_camera.fieldOfView;
                }
            }
            else
            {
                camera.transform.position = src_camera.transform.position;
                camera.transform.rotation = src_camera.transform.rotation;
                camera.fieldOfView = src_camera.fieldOfView;
            }
        }

        /// <summary>
        /// Activates eff after wait seconds of scaled time; if the coroutine is stopped first, the
        /// effect stays hidden.
        /// </summary>
        private IEnumerator EnableEffect(GameObject eff, float wait)
        {
            yield return new WaitForSeconds(wait);
            eff.SetActive(true);
        }

        /// <summary>
        /// エンハンススキップ 
        /// </summary>
        public void SkipEnhance()
        {
            // Plays the stop sound and this cutscene's closing sound, then skips.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_EAT_NRM_ANM02);
            Skip();

        }

        /// <summary>
        /// スキルポイントスキップ 
        /// </summary>
        public void SkipSkillPoint()
        {
            // Uses the same closing sound as SkipLearn.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_LEARN_ANM02);
            Skip();
        }

        /// <summary>
        /// スキル習得スキップ 
        /// </summary>
        public void SkipLearn()
        {
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_LEARN_ANM02);
            Skip();
        }

        /// <summary>
        /// 悪魔召喚スキップ 
        /// </summary>
        public void SkipAwaken()
        {
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_AWAKEN_ANM02);
            Skip();
        }

        /// <summary>
        /// 進化演出スキップ 
        /// </summary>
        public void SkipEvolve()
        {
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_EVOLVE_ANM02);
            Skip();
        }

        /// <summary>
        /// Enhance 演出１
        /// </summary>
        public IEnumerator Enhance(SCDevil devil, bool success)
        {
            // Enhance entry: the vibration length matches the cutscene, and mode is set before
            // BuildupMain so that a Skip during it picks the right table. Yielding BuildupMain
            // runs it as a nested coroutine, so the caller resumes when the fade loop ends.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_EAT_NRM_ANM01);
            Sys.Vibrator.Player.Play(VIBRATOR_TIME_ENHANCE, 0.3f);
            mode = Mode.Enhance;
            camera_anim.SetTrigger("enhance");
            yield return BuildupMain(devil.id, effect_enhance, devil_enhance, cutscene_enhance);
        }

        /// <summary>
        /// Enhance 演出最終段
        /// </summary>
        public void EnhanceEnd()
        {
            // Call this only once the cutscene and any EndBuildup are finished, because Reset's
            // StopAllCoroutines cancels them.
            Reset();
        }

        /// <summary>
        /// SkillPoint 演出１
        /// </summary>
        public IEnumerator SkillPoint(SCDevil devil)
        {
            // Same sequence as Enhance, using the skill point tables and trigger.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_LEARN_ANM01);
            Sys.Vibrator.Player.Play(VIBRATOR_TIME_SKILLPOINT, 0.3f);
            mode = Mode.SkillPoint;
            camera_anim.SetTrigger("skill_point");
            yield return BuildupMain(devil.id, effect_skillpoint, devil_skillpoint, cutscene_skillpoint);
        }

        /// <summary>
        /// SkillPoint 演出最終段
        /// </summary>
        public void SkillPointEnd()
        {
            Reset();
        }

        /// <summary>
        /// SkillLearn 演出１
        /// </summary>
        public IEnumerator Learn(SCDevil devil)
        {
            // Same sequence as Enhance, using the skill learn tables and trigger.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_LEARN_ANM01);
            Sys.Vibrator.Player.Play(VIBRATOR_TIME_LEARN, 0.3f);
            mode = Mode.SkillLearn;
            camera_anim.SetTrigger("skill_learn");
            yield return BuildupMain(devil.id, effect_skilllearn, devil_skilllearn, cutscene_skilllearn);
        }

        /// <summary>
        /// SkillLearn 演出最終段
        /// </summary>
        public void LearnEnd()
        {
            Reset();
        }

        /// <summary>
        /// Awaken 演出１
        /// </summary>
        public IEnumerator Awaken(SCDevil devil)
        {
            // Same sequence as Enhance, using the awaken tables and trigger.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_AWAKEN_ANM01);
            Sys.Vibrator.Player.Play(VIBRATOR_TIME_AWAKEN, 0.3f);
            mode = Mode.Awaken;
            camera_anim.SetTrigger("awaken");
            yield return BuildupMain(devil.id, effect_awaken, devil_awaken, cutscene_awaken);
        }

        /// <summary>
        /// Awaken 演出最終段
        /// </summary>
        public void AwakenEnd()
        {
            Reset();
        }

        /// <summary>
        /// Evolve 演出１
        /// </summary>
        public IEnumerator Evolve(SCDevil devil)
        {
            // Same sequence as Enhance, using the evolve tables and trigger.
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.BUP_EVOLVE_ANM01);
            Sys.Vibrator.Player.Play(VIBRATOR_TIME_EVOLVE, 0.3f);
            mode = Mode.Evolve;
            camera_anim.SetTrigger("evolve");
            yield return BuildupMain(devil.id, effect_evolve, devil_evolve, cutscene_evolve);
        }

        /// <summary>
        /// Evolve 演出最終段
        /// </summary>
        public void EvolveEnd()
        {
            Reset();
        }

        /// <summary>
        /// 外部からファイルパスを参照する場合use.
        /// </summary>
        public string DevilFilePath(int id)
        {
            // Builds the asset name dvl_mdl_<img>.prefab from the img field of the devil record
            // found for id.
            return "dvl_mdl_" + Peltevex.Common.Context.FindDevil(id).img + ".prefab";
        }

        public GameObject LoadDevil(string mdlPath)
        {
            // The as cast yields null when the asset is missing or is not a GameObject, and
            // BuildupMain stops on null.
            return TALVORA.Ab.Manager.LoadAsset(mdlPath) as GameObject;
        }

        /// <summary>
        /// Writes rimLightParam and giDiffuseScaleParam to every material under obj that declares
        /// the matching property, leaving other materials alone. Reading .materials returns a copy
        /// of the array, so it is assigned back to apply the edits to each renderer.
        /// </summary>
        private void SetRimScale(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }

            //muscleを切った後はsubMeshを使用していないので、materialsのみに
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {

                var materials = renderers[i].materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    if (materials[j].HasProperty("_RimEffectScale"))
                    {
                        materials[j].SetFloat("_RimEffectScale", rimLightParam);
                    }

                    if (materials[j].HasProperty("_GIDiffuseScale"))
                    {
                        materials[j].SetFloat("_GIDiffuseScale", giDiffuseScaleParam);
                    }
                }
                renderers[i].materials = materials;
            }
        }    

        /// <summary>
        /// Runs after the animator has posed src_camera for this frame, so the copy uses the
        /// current pose.
        /// </summary>
        public void LateUpdate()
        {
            UpdateCamera();
        }
    }

}//namespace Peltevex.Scenes.Buildup
