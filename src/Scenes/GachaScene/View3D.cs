/*
 * Plays the 3D summon cut scene for a drawn devil and lets it be skipped or reset. EntryIntroPart
 * and EntryMainPart pick an archetype from the devil and start PlayCutScene. PlayCutScene fires
 * the summon triggers and runs CutSceneMain, which loads and places the model, schedules devil
 * fades and effect objects, and dims the background meshes over time. Skip and SkipOfTenTimes stop
 * every running coroutine and switch to their own effect and fade schedules. LateUpdate copies the
 * animated source camera onto the render camera, and while the camera animator is in its end state
 * it turns and zooms toward the devil instead.
 */
using UnityEngine;
using System.Collections;

namespace Peltevex.Scenes.GachaScene
{
	/// <summary>
	/// 3Dで表示する場面
	/// </summary>
	public class View3D : MonoBehaviour
	{
		/// <summary>
		/// Event numbers sent by the animation EventReceiver; Setup routes 1 to onIntroPartFinish
		/// and 2 to onMainPartFinish, and any other number is ignored.
		/// </summary>
		private const int INTRO_PART_FINISH_EVENT_NUM = 1;
		private const int MAIN_PART_FINISH_EVENT_NUM = 2;

		public System.Action onIntroPartFinish;
		public System.Action onMainPartFinish;

		/// <summary>
		/// Lerp factor applied on each LateUpdate while tracking the devil; at 0.1 the camera
		/// closes a tenth of the remaining rotation and zoom gap per frame.
		/// </summary>
		[SerializeField] float camera_follow_strength = 0.1F;
		/// <summary>
		/// SetRimScale writes this to _RimEffectScale, and giDiffuseScaleParam to _GIDiffuseScale,
		/// on each devil material that has those properties.
		/// </summary>
		[SerializeField] public float rimLightParam = 1.0f;
		[SerializeField] public float giDiffuseScaleParam = 1.0f;

		[SerializeField] private Common.Animation.EventReceiver animEvent;
		[SerializeField] private Game.Gimmick gimmick;
		[SerializeField] private Animator gimmick_anim;
		[SerializeField] private Animator camera_anim;

		[SerializeField] private float cutsceneTime = 2.0f;
		[SerializeField] private float fadeToDark = 2.0f;
		/// <summary>
		/// Share of background self-illumination removed by the end of the fade; at 0.5 the meshes
		/// end at half their base value.
		/// </summary>
		[SerializeField] private float fadeScale = 0.5f;

		[SerializeField] private Camera src_camera;
		[SerializeField] private Camera camera;

		/// <summary>
		/// Each value is one step above the matching devil.arc because 0 is kept for All, which
		/// marks effects that play for any archetype.
		/// </summary>
		public enum ArcheType
		{
			All = 0,
			Basic = 1,
			Str = 2,
			Int = 3,
			Dex = 4,
			Con = 5
		};

		/// <summary>
		/// Archetype of the current devil, overwritten by PlayCutScene; an effect entry plays only
		/// when its mode equals this or is All.
		/// </summary>
		[SerializeField]
		private ArcheType mode = ArcheType.Basic;

		private enum SkipMode
		{
			None,
			Skip,
			SkipOfTenTimes
		};

		private enum OnOff
		{
			ON,
			OFF
		};

		[System.Serializable]
		private struct FadePair
		{
			public float time;
			public OnOff mode;
		};

		// レア排出用タイプ
		private enum RareMode
		{
			/// <summary>
			/// All entries ignore rarity; Rare entries need isRare; RareIncludedInTenTimes entries
			/// need isRareIncluded and are checked only in CutSceneMain.
			/// </summary>
			All,
			Rare,
			RareIncludedInTenTimes
		};

		// 演出を表示するタイプ
		// ex. Skipの場合、カットインはカットインで用意しているので不要などの場合
		
		[System.Serializable]
		private struct EffectPair
		{
			public float time;
			public ArcheType mode;
			public SkipMode skipMode;
			public RareMode rareMode;     
			public GameObject effect;
		};
		/// <summary>
		/// Each entry's time and ON/OFF become the second and third arguments of gimmick.FadeDevil:
		/// devilFade in the normal cut scene, devilFadeTenTimes in SkipOfTenTimes.
		/// </summary>
		[SerializeField] private FadePair[] devilFade;
		[SerializeField] private FadePair[] devilFadeTenTimes;
		[SerializeField] private EffectPair[] effectTimings;

		[SerializeField] private Renderer[] fadeMeshes;

		[SerializeField] private Vector3 end_camera_offset;
		[SerializeField] private float end_camera_duration;
		[SerializeField] private AnimationCurve end_camera_curve;

		[SerializeField] private float zoom_center = 0.5F;
		[SerializeField] private float zoom_scale = 10.0F;
		[SerializeField] private float resetCameraTime;

		// スキップ時のパラメータ
		[SerializeField] private float resetCameraTimeForSkip;			// スキップ単発
		[SerializeField] private float resetCameraTimeForSkipTen;		// スキップ10連時の初回

		private GameObject devilObj = null;
		/// <summary>
		/// Base _SelfIllumination per fadeMeshes entry, read once in Awake, so UpdateBGFade scales
		/// from the original value instead of compounding.
		/// </summary>
		private float[] selfIllminations = null;
		/// <summary>
		/// UpdateCamera tracks the devil only while layer 0 of the camera animator is in the
		/// summon_03 state.
		/// </summary>
		private int endStateHash;
		/// <summary>
		/// Set by the ResetCamera coroutine after its delay; the next tracked frame snaps straight
		/// to the devil and clears it.
		/// </summary>
		private bool resetCamera;

		private bool isRare;				// レア排出かどうか
		private bool isRareIncluded;		// 演出を最初に追加するかどうか
		/// <summary>
		/// Zoom from the last tracked frame, used as the lerp start for the next; set to 0 when no
		/// devil exists.
		/// </summary>
		private float prevZoom;

		public void Setup()
		{
			animEvent.onEvent = (int d) => {
				if(onIntroPartFinish != null && d == INTRO_PART_FINISH_EVENT_NUM) {
					onIntroPartFinish ();
				}else if(onMainPartFinish != null && d == MAIN_PART_FINISH_EVENT_NUM) {
					onMainPartFinish ();
				}
			};
		}

		// 演出前半
		public void EntryIntroPart(Http.Devil.SCDevil devil, bool isRare_ = false, bool isRareIncluded_ = false){
			// isRareIncluded is set only here, so EntryMainPart keeps the value from the intro
			// call.
			isRare = isRare_;
			isRareIncluded = isRareIncluded_;
			StartCoroutine(PlayCutScene(devil, (int)GetArcheType(devil)));
		}

		// 演出後半
		public void EntryMainPart(Http.Devil.SCDevil devil, bool isRare_ = false){
			isRare = isRare_;
			StartCoroutine(PlayCutScene(devil, (int)GetArcheType(devil)));
			// StartCoroutine runs PlayCutScene up to its first yield, so mode is set and the
			// summon triggers fire before SkipOfTenTimes stops all coroutines and applies the
			// ten-pull skip state.
			SkipOfTenTimes();
		}

		private ArcheType GetArcheType(Http.Devil.SCDevil devil)
		{
			// arc 0 to 4 maps one step up; for example arc 2 gives Int (3). A null devil or any
			// other arc gives Basic.
			if (devil == null) { return ArcheType.Basic; }
			switch(devil.arc) {
			case 0:
				return ArcheType.Basic;
			case 1:
				return ArcheType.Str;
			case 2:
				return ArcheType.Int;
			case 3:
				return ArcheType.Dex;
			case 4:
				return ArcheType.Con;
			default:
				return ArcheType.Basic;
			};
		}

		public void SkipOfTenTimes()
		{
			// Cancels the running cut scene, pending effect enables and any pending ResetCamera
			// before the skip schedule starts.
			StopAllCoroutines();
			HideAllEffects();
			// The background jumps straight to fadeScale times its base illumination instead of
			// fading.
			UpdateBGFade(fadeScale);
			foreach (EffectPair e in effectTimings)
			{
				e.effect.SetActive(false);
				// Only entries made for the ten-pull skip play here; Rare entries also need
				// isRare, and isRareIncluded is not checked.
				if(e.skipMode != SkipMode.SkipOfTenTimes){ continue; }
                if(!isRare && e.rareMode == RareMode.Rare){ continue; }
				if (e.mode == mode || e.mode == ArcheType.All)
				{
					StartCoroutine(EnableEffect(e.effect, e.time));
				}
			}

			gimmick.ResetFade();
			foreach (FadePair obj in devilFadeTenTimes)
			{
				// 悪魔をスキップ10連時にフェードイン
				gimmick.FadeDevil(0.5f, obj.time, (obj.mode == OnOff.ON));
			}

			// カメラアニメーション
			camera_anim.SetTrigger("skip10ren");
			// ギミックアニメーション
			gimmick_anim.SetTrigger("skip");

			// Cleared so the camera does not snap until the skip-specific delay has passed.
			resetCamera = false;
			StartCoroutine(ResetCamera(resetCameraTimeForSkipTen));
		}

		public void Skip()
		{
			StopAllCoroutines();
			HideAllEffects();
			UpdateBGFade(fadeScale);
			foreach (EffectPair e in effectTimings)
			{
				e.effect.SetActive(false);
				if(e.skipMode != SkipMode.Skip){ continue; }
                if(!isRare && e.rareMode == RareMode.Rare){ continue; }
				if (e.mode == mode || e.mode == ArcheType.All)
				{
					StartCoroutine(EnableEffect(e.effect, e.time));
				}
			}

			gimmick.ResetFade();
			// The single skip shows the devil at once instead of following a fade schedule.
			gimmick.ShowDevil(0f, 0f);

			// カメラアニメーション
			camera_anim.SetTrigger("skip");
			// ギミックアニメーション
			gimmick_anim.SetTrigger("skip");


			resetCamera = false;
			StartCoroutine(ResetCamera(resetCameraTimeForSkip));
		}

		/// <summary>
		/// カットシーン再生メイン
		/// </summary>
		/// <param name="devilId">Devil identifier.</param>
		/// <param name="effectPairs">Effect pairs.</param>
		/// <param name="fadePairs">Fade pairs.</param>
		/// <param name="duration">Duration.</param>
		IEnumerator CutSceneMain(int devilId, EffectPair[] effectPairs, FadePair[] fadePairs, float duration)
		{
			// Starts from a clean state: camera offset zeroed, no pending snap and every effect
			// hidden.
			camera_anim.transform.localPosition = Vector3.zero;
			resetCamera = false;
			HideAllEffects();
			// PlayCutScene passes -1 for a null devil, so no model is loaded, but fades, effects
			// and the background dim still run.
			if (devilId > 0)
			{
				var path = DevilFilePath (devilId);
				var mdl = LoadDevil (path);
				// When the asset is missing or not a GameObject the coroutine ends here, so no
				// fades, effects or camera reset get scheduled.
				if (mdl == null) { yield break; }

				var prefab = (GameObject)GameObject.Instantiate (mdl, gimmick.devilPos, false);
				devilObj = prefab;

				// Rim調整スキンを使う場合
				SetRimScale(prefab);
				gimmick.ChangeMaterials (prefab);
				gimmick.UpdateMaterials (0f);
				gimmick.ResetFade ();
			}

			foreach (FadePair obj in fadePairs)
			{
				gimmick.FadeDevil(0.5f, obj.time, (obj.mode == OnOff.ON));
			}

			foreach (EffectPair e in effectPairs)
			{
				// Entries with a skip mode belong to the skip paths. Example: with isRare false,
				// isRareIncluded true and mode Str, an entry (None, RareIncludedInTenTimes, Str)
				// plays but (None, Rare, All) does not.
				if(e.skipMode != SkipMode.None){ continue; }
				if(!isRareIncluded && e.rareMode == RareMode.RareIncludedInTenTimes){ continue; }
                if(!isRare && e.rareMode == RareMode.Rare){ continue; }
				if (e.mode == mode || e.mode == ArcheType.All)
				{
					StartCoroutine(EnableEffect(e.effect, e.time));
				}
			}

			StartCoroutine(ResetCamera(resetCameraTime));

			float end_time = Time.time + duration;
			while (Time.time < end_time)
			{
				// This equals 1 minus elapsed/fadeToDark, clamped. With fadeToDark 2 and fadeScale
				// 0.5, at 1 second fade is 0.5 and the background is at 0.75 of its base; from 2
				// seconds on it stays at 0.5 until duration ends.
				float fade = Mathf.Clamp01((end_time - Time.time - duration + fadeToDark) / fadeToDark);
				UpdateBGFade(fade * fadeScale + 1.0f - fadeScale);
				yield return null;
			}
		}

		public IEnumerator EndCutScene(float wait)
		{
			yield break;
		}

		public void Reset()
		{
			// SetActive(false) hides the model at once, since Destroy only takes effect at the end
			// of the frame.
			if (devilObj != null)
			{
				devilObj.SetActive(false);
				GameObject.Destroy(devilObj);
				devilObj = null;
			}
			camera_anim.SetTrigger("init");
			gimmick_anim.SetTrigger("init");
			// 1 restores every fade mesh to the self-illumination read in Awake.
			UpdateBGFade(1);
			camera_anim.transform.localPosition = Vector3.zero;
			StopAllCoroutines();
			HideAllEffects();
		}

		private void HideAllEffects()
		{
			foreach (EffectPair e in effectTimings)
			{
				e.effect.SetActive(false);
			}
		}

		private IEnumerator ResetCamera(float wait)
		{
			yield return new WaitForSeconds(wait);
			resetCamera = true;
		}

		private void Awake()
		{
			if (fadeMeshes != null)
			{
				// Renderer.material gives each renderer its own material instance, so the
				// instances read here are the ones UpdateBGFade later writes.
				selfIllminations = new float[fadeMeshes.Length];
				for (int i = 0; i < fadeMeshes.Length; i++)
				{
					selfIllminations[i] = fadeMeshes[i].material.GetFloat("_SelfIllumination");
				}
			}
			endStateHash = Animator.StringToHash("summon_03");
		}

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

		private float ZoomFactor(Vector3 pos1, Vector3 pos2)
		{
			// Example: a chest-to-head distance of 0.7 with center 0.5 and scale 10 adds 2 to the
			// field of view.
			return ((pos1 - pos2).magnitude - zoom_center) * zoom_scale;
		}

		private void UpdateCamera()
		{
			if (camera_anim.GetCurrentAnimatorStateInfo(0).shortNameHash == endStateHash)
			{
				if (devilObj != null)
				{
					var devil = devilObj.GetComponent<Game.DevilAttributes>();
					// Direction from the source camera to the devil's camera target, shifted by
					// the camera animator's local offset.
					var look_target = devil.cameraTarget_.position - src_camera.transform.position +
					                 camera_anim.transform.localPosition;

					Quaternion rotation;
					var zoom = prevZoom;
					if (resetCamera)
					{
						rotation = Quaternion.LookRotation(look_target);
						zoom = ZoomFactor(devil.chest_.position, devil.head_.position);
						resetCamera = false;
					}else
					{
						rotation = Quaternion.Lerp(camera.transform.rotation, Quaternion.LookRotation(look_target), camera_follow_strength);
						zoom = Mathf.Lerp(prevZoom, ZoomFactor(devil.chest_.position, devil.head_.position), camera_follow_strength);
					}

					// Position always comes from the source camera; only rotation and field of
					// view follow the devil.
					camera.transform.position = src_camera.transform.position;
					camera.transform.rotation= rotation;
					camera.fieldOfView = src_camera.fieldOfView + zoom;

					prevZoom = zoom;
				}
				else
				{
					camera.transform.position = src_camera.transform.position;
					camera.transform.rotation= src_camera.transform.rotation;
					camera.fieldOfView = src_camera.fieldOfView;
					prevZoom = 0.0f;
				}
			}
			else
			{
				// Outside the end state the render camera mirrors the source camera, and prevZoom
				// keeps its last value.
				camera.transform.position = src_camera.transform.position;
				camera.transform.rotation= src_camera.transform.rotation;
				camera.fieldOfView = src_camera.fieldOfView;
			}
		}

		/// <summary>
		/// If StopAllCoroutines runs before the wait ends, the effect stays hidden.
		/// </summary>
		System.Collections.IEnumerator EnableEffect(GameObject eff, float wait) {
			yield return new WaitForSeconds(wait);
			eff.SetActive(true);
		}

		public System.Collections.IEnumerator PlayCutScene(Http.Devil.SCDevil devil, int archeType)
		{
			this.mode = (ArcheType)archeType;
			camera_anim.SetTrigger ("summon");
			gimmick_anim.SetTrigger ("summon");
			int id = -1;
			if (devil != null) { id = devil.id; }
			// Waits for CutSceneMain, which ends after cutsceneTime seconds, or at once when the
			// model fails to load.
			yield return CutSceneMain (id, effectTimings, devilFade, cutsceneTime);
		}


		#region Util

		/// <summary>
		/// 悪魔モデルパスを取得
		/// 形式　dvl_mdl_XXXX
		/// </summary>
		/// <returns>The file path.</returns>
		/// <param name="id">Identifier.</param>
		public string DevilFilePath(int id){
			// Looks up the devil by id and builds the name from its img field, as
			// dvl_mdl_<img>.prefab.
			var modelPath = "dvl_mdl_" + Common.Context.FindDevil (id).img + ".prefab";
			return modelPath;
		}


		/// <summary>
		/// 悪魔モデルを読み込む
		/// </summary>
		/// <param name="mdlPath">モデルパス</param>
		/// <returns>The devil model.</returns>
		public GameObject LoadDevil(string mdlPath){
			var dl = TALVORA.Ab.Manager.LoadAsset (mdlPath);
			// as gives null for an asset that is not a GameObject, which CutSceneMain treats as a
			// failed load.
			return dl as GameObject;
		}

		private void SetRimScale(GameObject obj)
		{
			if (obj == null) 
			{ 
				return; 
			}
			Renderer[] renderers = obj.GetComponentsInChildren<Renderer> ();
			foreach (var r in renderers) {
				// Renderer.materials returns copies, so the edited array has to be assigned back
				// to take effect.
				Material[] materials = r.materials;
				foreach (var m in materials) {
					if (m.HasProperty ("_RimEffectScale")) {
						m.SetFloat ("_RimEffectScale", rimLightParam);
					}
					if (m.HasProperty ("_GIDiffuseScale")) {
						m.SetFloat ("_GIDiffuseScale", giDiffuseScaleParam);
					}
				}
				r.materials = materials;
			}
		}

		#endregion

		#region Event

		/// <summary>
		/// LateUpdate runs after the animators update, so the source camera's pose for this frame
		/// is the one copied.
		/// </summary>
		public void LateUpdate()
		{
			UpdateCamera();
		}

		#endregion
	}
}
