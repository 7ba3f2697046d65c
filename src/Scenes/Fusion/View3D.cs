/*
 * Plays the 3D fusion cutscene. Fusion and MultiFusion choose a mode, enable the gimmick slots it
 * uses, start the camera animation and list model paths with the result last. FusionMain loads and
 * places each model, schedules the inspector-configured animations, fades and effects as
 * coroutines, and dims the background until the camera reaches its end state or 11 seconds pass.
 * SkipFusion jumps to the end state, EndFusion eases the camera rig offset, and OnFinish destroys
 * the models and restores the scene. Each LateUpdate copies the animated source camera onto the
 * rendering camera, and in the end state it turns and zooms toward the result model.
 */
using Ionic.Zlib;
using TALVORA.Ab;
using TALVORA.uGUI;
using System;
using System.Collections;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Http.Facility;
using Peltevex.Sound;
using Peltevex.Sys;
using Peltevex.Sys.Sound;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using static Peltevex.Game.Gimmick;

namespace Peltevex.Scenes.Fusion {

	/// <summary>
	/// FusionSeparatedのメインエフェクト再生スクリプト。
	/// </summary>
	public class View3D : MonoBehaviour {

		/// <summary>
		/// Serializable so the per-mode fade arrays can be edited in the inspector. FusionMain
		/// treats index as a position in the slot array it receives, not as a raw gimmicks index.
		/// </summary>
		[Serializable]
		private class FadePair {

			/// <summary>
			/// 「gimmicks」要素指定
			/// </summary>
			public int index;
			/// <summary>
			/// フェード開始秒数
			/// </summary>
			public float time;
			/// <summary>
			/// フェードアウトとインを選ぶ
			/// </summary>
			public OnOff mode;
		}
		
		private enum OnOff {

			ON,
			OFF
		}
		
		/// <summary>
		/// Set by Fusion or MultiFusion and read by SkipFusion to pick effects and ingredient
		/// slots. Before any fusion it holds Double, the first value.
		/// </summary>
		private enum Mode {

			Double,
			Multi3,
			Multi4
		}
		

		/// <summary>
		/// FusionMain schedules only the effects with isSkip false, and SkipFusion re-enables only
		/// those with isSkip true, each after its own time.
		/// </summary>
		[Serializable]
		private class EffectPair {

			/// <summary>
			/// Effectを出し始める秒数
			/// </summary>
			public float time;
			/// <summary>
			/// スキップ時に再生するか
			/// </summary>
			public bool isSkip;
			/// <summary>
			/// Effect実行オブジェクト
			/// </summary>
			public GameObject effect;
		}
		

		[SerializeField]private Animator camera_anim;

		/// <summary>
		/// スクリーンキャプチャ用のカメラ
		/// </summary>
		[SerializeField]private Camera src_camera;
		/// <summary>
		/// アニメーションの製作環境に依存するカメラ
		/// </summary>
		[SerializeField]private Camera camera;
		/// <summary>
		/// Slot layout used by the index arrays below: slots 0 to 3 hold ingredients (a two-item
		/// fusion uses 1 and 2), and slot 4 holds the result.
		/// </summary>
		[SerializeField]private Gimmick[] gimmicks;
		[SerializeField]private View3D.GimmickPair[] gimmick_double;
		[SerializeField]private View3D.FadePair[] devil_double;
		[SerializeField]private View3D.EffectPair[] effect_double;
		[SerializeField]private View3D.GimmickPair[] gimmick_multi_3;
		[SerializeField]private View3D.FadePair[] devil_multi_3;
		[SerializeField]private View3D.EffectPair[] effect_multi_3;
		[SerializeField]private View3D.GimmickPair[] gimmick_multi_4;
		[SerializeField]private View3D.FadePair[] devil_multi_4;
		[SerializeField]private View3D.EffectPair[] effect_multi_4;
		[SerializeField]private Renderer[] fadeMeshes;
		/// <summary>
		/// フェイドに掛かる秒数
		/// </summary>
		[SerializeField]private float fadeToDark = 2f;
		/// <summary>
		/// フェイドの終着値
		/// </summary>
		[SerializeField]private float fadeScale = 0.5f;
		/// <summary>
		/// カメラが対象に追従する強さ
		/// </summary>
		[SerializeField]private float camera_follow_strength = 0.1f;
		/// <summary>
		/// 最後のアニメ終了から終着点まで
		/// </summary>
		[SerializeField]private float end_camera_duration;
		/// <summary>
		/// 変形Easing
		/// </summary>
		[SerializeField]private AnimationCurve end_camera_curve;
		/// <summary>
		/// Local offset of the camera rig that EndFusion moves to and leaves in place.
		/// </summary>
		[SerializeField]private Vector3 end_camera_offset = Vector3.zero;
		[SerializeField]private float zoom_center = 0.5f;
		[SerializeField]private float zoom_scale = 10f;
		[SerializeField]public float rimLightParam = 1f;
		[SerializeField]public float giDiffuseScaleParam = 1f;
		/// <summary>
		/// One entry per model path, in the same order, so the last entry is the result that
		/// UpdateCamera follows. It is null before the first fusion and after OnFinish.
		/// </summary>
		private GameObject[] devilObjs = null;
		private View3D.Mode mode;
		/// <summary>
		/// Original _SelfIllumination of each fade mesh, so each fade multiplies the source value
		/// instead of compounding earlier fades.
		/// </summary>
		private float[] selfIllminations = null;
		private int endStateHash;
		/// <summary>
		/// While true, the next follow frame snaps rotation and zoom instead of easing toward them.
		/// </summary>
		private bool resetCamera = false;
		private float prevZoom = 0f;

		/// <summary>
		/// Skip在り
		/// </summary>
		public void SkipFusion() {
			// Stops coroutines started on this component, so pending EnableEffect and
			// AnimateGimmick calls from FusionMain cannot fire after the skip.
			StopAllCoroutines();

			camera_anim.transform.localPosition = Vector3.zero;
			camera_anim.ResetTrigger("multi_3");
			camera_anim.ResetTrigger("multi_4");
			camera_anim.ResetTrigger("double");

			// モード別のエフェクトのリストと再生する悪魔Gimmickを指定
			View3D.EffectPair[] eps = null;
			int[] devIndex = null;
			// devIndex lists the ingredient slots of the current mode. Slot 4, the result, is
			// handled separately below.
			switch (mode) {
			case View3D.Mode.Double:
				eps = effect_double;
				devIndex = new int[]{ 1, 2 };
				break;
			case View3D.Mode.Multi3:
				eps = effect_multi_3;
				devIndex = new int[]{ 0, 1, 2 };
				break;
			case View3D.Mode.Multi4:
				eps = effect_multi_4;
				devIndex = new int[]{ 0, 1, 2, 3 };
				break;
			}

			UpdateBGFade(fadeScale);
			// 掛かっている演出をけす
			foreach (View3D.EffectPair pair in eps) {
				pair.effect.SetActive(false);
				// Effects marked isSkip start again after their own time, counted from the skip.
				if (pair.isSkip) {
					StartCoroutine(EnableEffect(pair.effect, pair.time));
				}
			}

			// Gimmickさばき
			foreach (int i in devIndex) {
				gimmicks[i].ResetFade();
				gimmicks[i].HideDevil(0f, 0f);
				gimmicks[i].PlayAnim(Gimmick.Anim.Skip);
			}
			// The result slot is reset and its model shown, while the ingredient slots above are
			// hidden at once and put into their Skip animation.
			gimmicks[4].ResetFade();
			gimmicks[4].ShowDevil(0.5f, 0f);

			camera_anim.SetTrigger("skip");
			// The camera snaps to the result on the next follow frame rather than easing from
			// where the skipped animation left it.
			resetCamera = true;
			
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.STOP_ANM_SE);
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.FSN_EXEC_ANM02);
			Sys.Vibrator.Player.Stop();
		}

		/// <summary>
		/// ２合成時の表現コルーチン。時間流れまくる仕様。
		/// </summary>
		public IEnumerator Fusion(int a, int b, int res) {
			mode = View3D.Mode.Double;
			// All slots are enabled first, then 0 and 3 are turned off, leaving 1, 2 and 4 for the
			// two ingredients and the result in the order of index below.
			for (int i = 0; i < gimmicks.Length; i++) {
				gimmicks[i].gameObject.SetActive(true);
			}
			
			gimmicks[0].gameObject.SetActive(false);
			gimmicks[3].gameObject.SetActive(false);
			
			camera_anim.transform.localPosition = Vector3.zero;
			camera_anim.SetTrigger("double");
			camera_anim.speed = 1f;

			string[] mdls = new string[] {
				DevilFilePath(a),
				DevilFilePath(b),
				DevilFilePath(res)
			};
			int[] index = new int[] {
				1,
				2,
				4
			};			

			yield return FusionMain(index, mdls, effect_double, gimmick_double, devil_double);
		}
		
		/// <summary>
		/// ３合成か４合成のときのこーちん
		/// </summary>
		public IEnumerator MultiFusion(int res, int[] ingrs) {
			int ingredCount = ingrs.Length;
			// Exactly three ingredients selects Multi3, and any other count selects Multi4 and the
			// four-ingredient arrays. The camera trigger name is built from the count, for example
			// "multi_3".
			mode = (ingredCount == 3) ? View3D.Mode.Multi3 : View3D.Mode.Multi4;
			
			for (int i = 0; i < gimmicks.Length; i++) {
				gimmicks[i].gameObject.SetActive(true);
			}
			if (ingredCount == 3) {
				gimmicks[3].gameObject.SetActive(false);
			}
			
			camera_anim.transform.localPosition = Vector3.zero;
			camera_anim.SetTrigger("multi_" + ingredCount);
			camera_anim.speed = 1f;

			string[] mdls = new string[ingrs.Length + 1];
			for (int i = 0; i < ingrs.Length; i++) {
				mdls[i] = DevilFilePath(ingrs[i]);
			}
			// The result goes last, matching slot 4 at the end of both index arrays.
			mdls[mdls.Length-1] = DevilFilePath(res);

			int[] indexThree = new int[] {
				0, 1, 2, 4
			};
			int[] index_4 = new int[] {
				0, 1, 2, 3, 4
			};

			int[] index = ingredCount == 3 ? indexThree : index_4;
			View3D.GimmickPair[] gimmick_multi = (ingredCount == 3) ? gimmick_multi_3 : gimmick_multi_4;
			View3D.FadePair[] devil_multi = (ingredCount == 3) ? devil_multi_3 : devil_multi_4;
			View3D.EffectPair[] effect_multi = (ingredCount == 3) ? effect_multi_3 : effect_multi_4;
			
			yield return FusionMain(index, mdls, effect_multi, gimmick_multi, devil_multi);
		}

		private IEnumerator FusionMain(int[] index, string[] mdls, EffectPair[] effectPairs, GimmickPair[] gimmickPairs, FadePair[] fadePairs) {
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.FSN_EXEC_ANM01);
			// Clears the effects of every mode, so effects left active by an earlier fusion of
			// another mode do not show.
			HideAllEffects();

			// 演出ケースに応じたデビル３Dモデルを取り寄せ指定したガジェットに設置
			devilObjs = new GameObject[mdls.Length];
			for (int i = 0; i < mdls.Length; i++) {
				GameObject source = LoadDevil(mdls[i]);
				// A missing asset leaves a null entry in devilObjs; UpdateCamera skips a null
				// last entry.
				if (source == null) {
					continue;
				}
				// With worldPositionStays false, the model keeps its prefab local transform under
				// the slot's devilPos.
				GameObject devObj = GameObject.Instantiate(source, gimmicks[index[i]].devilPos, false);
				devilObjs[i] = devObj;
				
				SetRimScale(devObj);

				DevilAttributes atts = devObj.GetComponent<DevilAttributes>();
				if (atts != null) {
					atts.InitEffectScale();
				}
				
				gimmicks[index[i]].ChangeMaterials(devObj);
				gimmicks[index[i]].UpdateMaterials(0f);
			}

			
			// 時間指定して挙動変更
			foreach (View3D.GimmickPair m in gimmickPairs) {
				// m.index is a position in index, so in a two-item fusion m.index 2 addresses
				// gimmicks[4]. The Y rotation of the slot's parent applies at once; only the
				// animation waits for m.time.
				gimmicks[index[m.index]].transform.parent.rotation = Quaternion.Euler(0f, m.yRot, 0f);
				StartCoroutine(AnimateGimmick(index[m.index], m.time, m.anim));
				
				// Every pair also schedules the Skip animation at 8 seconds, and AnimateGimmick
				// vibrates for a wait of 8 seconds, so each pair causes one vibration at that
				// point.
				StartCoroutine(AnimateGimmick(index[m.index], 8f, Gimmick.Anim.Skip));
			}

			foreach (View3D.FadePair m in fadePairs) {
				gimmicks[index[m.index]].gameObject.SetActive(true);
				gimmicks[index[m.index]].FadeDevil(0.5f, m.time, m.mode == View3D.OnOff.ON);
			}

			foreach (View3D.EffectPair m in effectPairs) {
				if (!m.isSkip) {
					StartCoroutine(EnableEffect(m.effect, m.time));
				}
			}
			
			// 時間変化
			float endTime = Time.time + 11f;
			while (Time.time < endTime) {
				// This reduces to (fadeToDark - elapsed) / fadeToDark. With fadeToDark 2 and
				// fadeScale 0.5, after 1 second fade is 0.5 and the multiplier 0.75, and the
				// multiplier reaches 0.5 at 2 seconds and stays there.
				float fade = Mathf.Clamp01((endTime - Time.time - 11f + fadeToDark) / fadeToDark);
				UpdateBGFade(fade * fadeScale + (1f - fadeScale));
				
				// The loop ends early once layer 0 of the camera animator is in
				// fusion_camera_double_03, the same state UpdateCamera follows in. resetCamera is
				// then set so that following starts with a snap.
				if (camera_anim.GetCurrentAnimatorStateInfo(0).IsName("fusion_camera_double_03")) {
					break;
				}
				yield return null;
			}
			resetCamera = true;
		}

		private void HideAllEffects() {
			foreach (View3D.EffectPair m in effect_double) {
				m.effect.SetActive(false);
			}
			foreach (View3D.EffectPair m in effect_multi_3) {
				m.effect.SetActive(false);
			}
			foreach (View3D.EffectPair m in effect_multi_4) {
				m.effect.SetActive(false);
			}
		}

		/// <summary>
		/// Fusion終わったらいまのポジから終着点までの移動
		/// </summary>
		public IEnumerator EndFusion(float wait) {
			if (wait > 0f) {
				yield return new WaitForSeconds(wait);
			}
			
			float endTime = Time.time + end_camera_duration;
			while (Time.time < endTime) {
				// The curve input runs from 1 down to 0 over end_camera_duration, and a lerper of
				// 1 means Vector3.zero. With a linear curve, the offset moves from zero to
				// end_camera_offset. A duration of 0 skips the loop and only sets the final
				// offset.
				float lerper = end_camera_curve.Evaluate((endTime - Time.time) / end_camera_duration);
				camera_anim.transform.localPosition = Vector3.Lerp(end_camera_offset, Vector3.zero, lerper);
				yield return null;
			}
			camera_anim.transform.localPosition = end_camera_offset;
		}

		public void OnFinish() {
			// Destroying the models and clearing the array stops UpdateCamera from following them.
			// The lines below restore the camera trigger, full background brightness and a zero
			// rig offset.
			if (devilObjs != null) {
				for (int i = 0; i < devilObjs.Length; i++) {
					UnityEngine.Object.Destroy(devilObjs[i]);
				}
				devilObjs = null;
			}
			foreach (Gimmick gimmick in gimmicks) {
				if (gimmick != null) {
					gimmick.ResetFade();
				}
			}
			camera_anim.SetTrigger("init");
			UpdateBGFade(1f);
			camera_anim.transform.localPosition = Vector3.zero;
		}
		
		private void Awake() {
			if (fadeMeshes != null) {
				// Reading .material gives each renderer its own material instance, which
				// UpdateBGFade later writes to.
				selfIllminations = new float[fadeMeshes.Length];
				for (int i = 0; i < fadeMeshes.Length; i++) {
					selfIllminations[i] = fadeMeshes[i].material.GetFloat("_SelfIllumination");
				}
			}

			// カメラ位置調整に要するアニメーション終端のハッシュ
			endStateHash = Animator.StringToHash("fusion_camera_double_03");
		}
		
		private void OnDestroy() {
		}

		private void OnDisable() {
			StopAllCoroutines();
			HideAllEffects();			
		}
		
		private void UpdateBGFade(float fade) {
			if (fadeMeshes != null) {
				for (int i = 0; i < fadeMeshes.Length; i++) {
					fadeMeshes[i].material.SetFloat("_SelfIllumination", fade * selfIllminations[i]);
				}
			}
		}
		
		#region アニメーションイベント
		
		/// <summary>
		/// Animation event handler: 0 requests a snap on the next follow frame, and any other
		/// number does nothing.
		/// </summary>
		private void ReceiveEvent(int num) {
			if (num == 0) {
				resetCamera = true;
			}
		}

		#endregion
		
		private float ZoomFactor(Vector3 pos1, Vector3 pos2) {
			// Example: a value of 1.5 with zoom_center 0.5 and zoom_scale 10 gives (1.5 - 0.5) *
			// 10 = 10 degrees added to the field of view.
			return ((pos1 - pos2).magnitude - zoom_center) * zoom_scale;
		}

		private float ZoomFactor(float radius) {
			return (radius - zoom_center) * zoom_scale;
		}

		private void UpdateCamera() {
			bool skipUpdate = false;
			// Following happens only while the camera animator is in fusion_camera_double_03 and
			// the result model exists and is active. Otherwise the source camera is copied
			// unchanged below.
			if (camera_anim.GetCurrentAnimatorStateInfo(0).shortNameHash == endStateHash && devilObjs != null) {
				GameObject followTarget = devilObjs[devilObjs.Length - 1];
				if (followTarget != null && followTarget.activeSelf) {
					DevilAttributes devAtt = followTarget.GetComponent<DevilAttributes>();

					// Aim vector from the source camera to the model's camera target, shifted by
					// the rig's local offset set by EndFusion.
					Vector3 vec = devAtt.cameraTarget_.position - src_camera.transform.position + camera_anim.transform.localPosition;
					Quaternion nextRotation;
					float nextZoom = prevZoom;
					if (resetCamera) {
						nextRotation = Quaternion.LookRotation(vec);
						nextZoom = ZoomFactor(devAtt.radius_);
						// A zoom above 90 is replaced by 0 for this frame, and resetCamera stays
						// set so the snap is tried again next frame. For example, a radius of 10.5
						// with the defaults gives 100.
						if (nextZoom > 90f) {
							nextZoom = 0f;
						} else {
							resetCamera = false;
						}
					} else {
						// Each frame moves a camera_follow_strength fraction of the way toward the
						// target rotation and zoom, 10% with the default 0.1, so the motion slows
						// as it closes in.
						nextRotation = Quaternion.Lerp(camera.transform.rotation, Quaternion.LookRotation(vec), camera_follow_strength);
						nextZoom = Mathf.Lerp(prevZoom, ZoomFactor(devAtt.radius_), camera_follow_strength);
					}
					camera.transform.position = src_camera.transform.position;
					camera.transform.rotation = nextRotation;
					camera.fieldOfView = src_camera.fieldOfView + nextZoom;
					prevZoom = nextZoom;
					skipUpdate = true;
				}
			}
			if (!skipUpdate) {
				camera.transform.position = src_camera.transform.position;
				camera.transform.rotation = src_camera.transform.rotation;
				camera.fieldOfView = src_camera.fieldOfView;
			}
		}

		private IEnumerator EnableEffect(GameObject eff, float wait) {
			yield return new WaitForSeconds(wait);
			eff.SetActive(true);
		}
		
		private IEnumerator AnimateGimmick(int index, float wait, Gimmick.Anim mode) {
			yield return new WaitForSeconds(wait);
			gimmicks[index].PlayAnim(mode);
			if (Mathf.Abs(wait - 8f) < 0.01f) {
				Sys.Vibrator.Player.Play(1f, 0.3f);
			}
		}

		/// <summary>
		/// Inspector-set step for FusionMain: index is a position in its slot array, time delays
		/// the animation, and yRot sets the slot parent's Y rotation immediately.
		/// </summary>
		[Serializable]
		private class GimmickPair {

			public int index;
			public float time;
			public Gimmick.Anim anim;
			public float yRot;
		}
		
		#region マテリアルのRimLightスケールの設定

		private void SetRimScale(GameObject obj) {
			if (obj == null) {
				return;
			}
			Renderer[] rendArr = obj.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rendArr) {
				// Renderer.materials returns per-renderer instances, so changing them and
				// assigning the array back affects only this model, and only materials that have
				// the property are written.
				Material[] mats = r.materials;
				foreach (Material m in mats) {
					if (m.HasProperty("_RimEffectScale")) {
						m.SetFloat("_RimEffectScale", rimLightParam);
					}
					if (m.HasProperty("_GIDiffuseScale")) {
						m.SetFloat("_GIDiffuseScale", giDiffuseScaleParam);
					}
				}
				r.materials = mats;
			}
		}

		#endregion
		
		#region GameObject<3D Model>の生成
		public string DevilFilePath(int id) {
			var t = Common.Context.FindDevil(id);
			return $"dvl_mdl_{t.img}.prefab";
		}

		public GameObject LoadDevil(string mdlPath) {
			object obj = TALVORA.Ab.Manager.LoadAsset(mdlPath);
			// The as cast yields null when the loaded object is not a GameObject, and FusionMain
			// skips that entry.
			return obj as GameObject;
		}
		#endregion

		/// <summary>
		/// LateUpdate runs after the Animator has moved the source camera this frame, so the copy
		/// uses the current pose.
		/// </summary>
		public void LateUpdate() {
			UpdateCamera();
		}
	}
}
