/*
 * Plays a scripted benchmark cutscene with several monster models. Create instantiates the prefab
 * and calls Setup, which allocates one slot per name and starts a coroutine per root that loads
 * each model a frame apart. The cutscene animator's EventReceiver then sends packed integer
 * events. The handler installed in Setup splits each event into screen-wipe, camera-target,
 * slot-mask and command parts and routes them to the On* methods. Those methods fire animator
 * triggers, spawn effects and sounds, and queue camera shakes, while Update turns the copied
 * source camera toward the targeted slots each frame. An END event calls onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Benchmark{

	public class ModelView : MonoBehaviour
	{
		/// <summary>
		/// Event values pack fields by bit: the low 4 bits are a slot mask (CHARA_MASK), 0xff0 is a
		/// command, 0xf000 a screen wipe and 0xf0000 a camera mode. For example 0x0203 is ATTACK
		/// for slots 0 and 1, and 0x10004 makes slot 2 the camera target.
		/// </summary>
		private const int APPEAR = 0x0100;
		private const int ATTACK = 0x0200;
		private const int SKILL = 0x0400;
		private const int GOAWAY = 0x0800;
		private const int DAMAGE = 0x0010;
		private const int DEAD = 0x0020;
		private const int DAMAGE_SKILL_THOR = 0x0040;
		private const int DAMAGE_SKILL_CUCHULAINN = 0x0080;
		private const int SCREEN_ANIM = 0x1000;
		private const int SCREEN_ANIM_INTRO = 0x4000;
		private const int CAMERA_TARGET = 0x10000;
		private const int CAMERA_TARGET_SLOW = 0x20000;
		private const int CAMERA_MASK = 0xf0000;
		private const int SCREEN_MASK = 0xf000;
		private const int COMMAND_MASK = 0xff0;
		private const int CHARA_MASK = 0xf;
		/// <summary>
		/// END is -1, so every bit is set; the handler tests for it before applying any mask.
		/// </summary>
		private const int END = (-1);

		[SerializeField] Transform[] trsDevilRootArray = {};
		[SerializeField] Peltevex.Common.Animation.EventReceiver receiver = null;
		[SerializeField] Camera		cameraSrc = null;
		[SerializeField] Camera		cameraDst = null;
		[SerializeField] Transform	cameraShaker = null;
		[SerializeField] Animator	cutsceneAnimator = null;
		/// <summary>
		/// Fraction used to lerp the camera toward its target each frame; UpdateCamera raises it by
		/// 0.05 per frame up to 1.
		/// </summary>
		float		cameraFollowSpeed = 0.1f;
		/// <summary>
		/// Starting length of the current shake, so remaining divided by this gives a blend weight
		/// that falls from 1 to 0.
		/// </summary>
		float		cameraShakeMaxDuration = 1.0f;

		/// <summary>
		/// One entry per name in devils, filled asynchronously by CreateDevil; an entry stays null
		/// until its coroutine has run.
		/// </summary>
		GameObject[] goModel = null;
		string[] devils = null;
		Peltevex.Scenes.Battle.Wipe wipe;
		/// <summary>
		/// Slot bit mask of the models the camera looks at; 0 means no target.
		/// </summary>
		int cameraTarget = 0;
		Peltevex.Game.DevilAttributes[] devilAttributes = null;
		/// <summary>
		/// Seconds of shake left; UpdateCamera counts it down by the frame time.
		/// </summary>
		float cameraShakeDuration = 0;



		public System.Action onFinished;

		/// <summary>
		/// True only once goModel is allocated and no slot in it is still null, that is, after the
		/// CreateDevil coroutines have filled it.
		/// </summary>
		public bool Ready
		{
			get
			{
				if(goModel == null) {
					return false;
				}
				if(Array.Exists(goModel, delegate(GameObject t) { return t == null; })) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Normalized time of the cutscene animator's current state on layer 0: 0 at its start and
		/// 1 at the end of one play.
		/// </summary>
		public float DemoTime
		{
			get { return cutsceneAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime; }
		}

		/// <summary>
		/// Loads the benchmark_model prefab under root through the UI manager, then calls Setup
		/// with the names.
		/// </summary>
		public static ModelView Create(string[] devils, Transform root)
		{
			ModelView view = Peltevex.Sys.UI.Manager.Create<ModelView>("Prefabs/Benchmark/benchmark_model", root, null, null, Layer.UI);

			view.Setup(devils);

			return view;
		}

		void Setup(string[] devils)
		{
			// A null or empty name list returns early, leaving goModel null so Ready stays false
			// and no event handler is installed.
			if(devils == null || devils.Length == 0) {
				return;
			}

			this.devils = devils;
			devilAttributes = new Peltevex.Game.DevilAttributes[devils.Length];
			goModel = new GameObject[devils.Length];
			// Each coroutine waits i+1 frames, so the models are loaded one per frame.
			for(int i=0; i<trsDevilRootArray.Length; i++)
			{
				StartCoroutine(CreateDevil(devils, i));
			}

			// Handles one cutscene event. A single value can carry a screen wipe, a camera change
			// and a command at once, and they are processed in that order.
			receiver.onEvent = delegate(int value)
			{
				if(value == END) {
					if(onFinished != null) {
						onFinished();
					}
					return;
				}
				if((value&SCREEN_MASK) != 0) {
					// Any screen event first destroys a live wipe, so at most one exists at a
					// time.
					if(wipe != null) {
						GameObject.Destroy(wipe.gameObject);
						wipe = null;
					}
					switch(value&SCREEN_MASK) {
					// Plays the wipe in, then out, and destroys it when the out play is done.
					case SCREEN_ANIM:
						wipe = Peltevex.Sys.UI.Manager.Create<Peltevex.Scenes.Battle.Wipe>("Prefabs/Battle/battle_entry_wipe", null, "benchmark", null, Layer.UI);
						wipe.SetOrderInLayer(-1);
						wipe.IsStable = false;
						wipe.Play(true);
						wipe.AddDoneEvent(delegate() {
							wipe.Play(false);
							wipe.AddDoneEvent(delegate() {
								GameObject.Destroy(wipe.gameObject);
								wipe = null;
							});
						});
						break;
					// Plays the wipe in only; it stays until the next screen event destroys it.
					case SCREEN_ANIM_INTRO:
						wipe = Peltevex.Sys.UI.Manager.Create<Peltevex.Scenes.Battle.Wipe>("Prefabs/Battle/battle_entry_wipe", null, "benchmark", null, Layer.UI);
						wipe.SetOrderInLayer(-1);
						wipe.IsStable = false;
						wipe.Play(true);
						break;
					}
				}
				if((value&CAMERA_MASK) != 0) {
					// Exactly CAMERA_TARGET follows at 0.1; any other camera bits, such as
					// CAMERA_TARGET_SLOW, start slower at 0.05.
					if((value&CAMERA_MASK) == CAMERA_TARGET) {
						cameraFollowSpeed = 0.1f;
					}
					else {
						cameraFollowSpeed = 0.05f;
					}
					// The camera target reuses the same slot bits as the command handled below.
					cameraTarget = value&CHARA_MASK;
					ResetCamera();
				}
				int idx = value&CHARA_MASK;
				// Runs the command once for each set slot bit; for example, mask 0x5 runs it for
				// slots 0 and 2.
				for(int i=0; i<trsDevilRootArray.Length; i++) {
					if((idx & (1<<i)) != 0) {
						switch(value&COMMAND_MASK) {
						case APPEAR:
							OnAppear(i);
							break;
						case GOAWAY:
							OnGoAway(i);
							break;
						case ATTACK:
							OnAttack(i);
							break;
						case SKILL:
							OnSkill(i);
							break;
						case DEAD:
							OnDead(i);
							break;
						case DAMAGE:
							OnDamage(i, -1);
							break;
						case DAMAGE_SKILL_THOR:
							OnDamage(i, 0);
							break;
						case DAMAGE_SKILL_CUCHULAINN:
							// Mode 2 only fires the Damage trigger, because OnDamage has no sound
							// or effect branch for it.
							OnDamage(i, 2);
							break;
						}
					}
				}
				// A Thor damage event with no slot bits plays the group hit effect through
				// OnDamage(-1, 0).
				if(idx == 0 && (value&COMMAND_MASK) == DAMAGE_SKILL_THOR) {
					OnDamage(-1, 0);
				}
			};
		}

		/// <summary>
		/// Shows the model at zero scale and hands it to the summon effect as its target. The
		/// effect object is destroyed after its own duration_, and a 0.5 s shake of strength 0.1
		/// starts after 0.4 s.
		/// </summary>
		void OnAppear(int idx)
		{
			if(idx < 0 || idx >= devils.Length) {
				return;
			}

			goModel[idx].SetActive(true);

			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.BTL_DVL_APR_VFX);

			GameObject effObj = Instantiate(LoadEffect("eff_summon_devil"), trsDevilRootArray[idx]) as GameObject;

			Peltevex.Scenes.Battle.EffectSummon eff = effObj.GetComponent<Peltevex.Scenes.Battle.EffectSummon>();
			eff.target = goModel[idx];
			goModel[idx].transform.localScale = Vector3.zero;

			StartCoroutine(DestroyGameObject(effObj, effObj.GetComponent<Peltevex.Game.EffectAttributes>().duration_));
			StartCoroutine(SetCameraShake(0.5f, 0.1f, 0.4f));
		}

		/// <summary>
		/// Plays the summon effect in Reverse mode on the model and deactivates the model once the
		/// effect's duration_ has passed.
		/// </summary>
		void OnGoAway(int idx)
		{
			if(idx < 0 || idx >= devils.Length) {
				return;
			}

			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.BTL_DVL_APR_VFX);

			GameObject effObj = Instantiate(LoadEffect("eff_summon_recall_devil"), trsDevilRootArray[idx]) as GameObject;

			Peltevex.Scenes.Battle.EffectSummon eff = effObj.GetComponent<Peltevex.Scenes.Battle.EffectSummon>();
			eff.target = goModel[idx];
			eff.mode_ = Peltevex.Scenes.Battle.EffectSummon.Mode.Reverse;

			StartCoroutine(DestroyGameObject(effObj, effObj.GetComponent<Peltevex.Game.EffectAttributes>().duration_));
			StartCoroutine(HideGameObject(goModel[idx], effObj.GetComponent<Peltevex.Game.EffectAttributes>().duration_));
			StartCoroutine(SetCameraShake(0.5f, 0.25f, 0.4f));
		}

		/// <summary>
		/// Returns quietly if the slot is out of range or its model is not loaded yet.
		/// </summary>
		void OnAttack(int idx)
		{
			if(idx < 0 || idx >= devils.Length) {
				return;
			}
			if(goModel[idx] == null) {
				return;
			}

			Animator anim = goModel[idx].GetComponentInChildren<Animator>();
			anim.SetTrigger("Attack");
		}

		void OnSkill(int idx)
		{
			if(idx < 0 || idx >= devils.Length) {
				return;
			}
			if(goModel[idx] == null) {
				return;
			}

			Animator anim = goModel[idx].GetComponentInChildren<Animator>();
			anim.SetTrigger("Skill");

			// Only slot 0 gets the gnolnir activation effect and sound, plus a 2 s shake delayed
			// by 1.1 s.
			if(idx == 0) {
				UnityEngine.Object.Instantiate(LoadEffect("eff_skill_gnolnir_activate"), trsDevilRootArray[idx]);
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_BTL_SKL_CMN.GNOLNIR_INVOKE);

				StartCoroutine(SetCameraShake(2.0f, 0.25f, 1.1f));
			}
		}

		/// <summary>
		/// An idx outside 0..devils.Length-1 skips the animation trigger but still runs the mode
		/// branch. Mode -1 plays the normal hit sound. Mode 0 plays the gnolnir hit on one slot, or
		/// the group hit when idx is out of range.
		/// </summary>
		void OnDamage(int idx, int mode)
		{
			if(idx >= 0 && idx < devils.Length) {
				if(goModel[idx] == null) {
					return;
				}
				Animator anim = goModel[idx].GetComponentInChildren<Animator>();
				anim.SetTrigger("Damage");
			}
			if(mode == -1) {
				Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_BTL_SKL_CMN.CMN_HIT_NORMAL);
			} else if(mode == 0) {
				if(idx >= 0 && idx < devils.Length) {
					GameObject go = Instantiate(LoadEffect("eff_skill_gnolnir_hit"), trsDevilRootArray[idx]) as GameObject;
					Peltevex.Game.EffectAttributes eff = go.GetComponent<Peltevex.Game.EffectAttributes>();
					// Shake length, strength and delay come from the hit effect's
					// EffectAttributes.
					StartCoroutine(SetCameraShake(eff.shakeDuration_, eff.shakeStrength_, eff.hitDelay_));
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_BTL_SKL_CMN.GNOLNIR_HIT);
				} else {
					GameObject go = Instantiate(LoadEffect("eff_skill_gnolnir_hit_group")) as GameObject;
					Vector3 pos = Vector3.zero;
					// Sums the roots of every slot after slot 0 and divides by 3; with four roots
					// this gives the centre of slots 1 to 3.
					for(int i=1; i<trsDevilRootArray.Length; i++) {
						pos += trsDevilRootArray[i].position;
					}
					pos /= 3;
					go.transform.position = pos;
					go.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_BTL_SKL_CMN.GNOLNIR_HIT_GROUP);
				}
			}
		}

		/// <summary>
		/// Fires Dead, spawns the boss death effect and hands it the model's skinned meshes;
		/// PlayDeathEffect later hides the model.
		/// </summary>
		void OnDead(int idx)
		{
			if(idx < 0 || idx >= devils.Length) {
				return;
			}
			if(goModel[idx] == null) {
				return;
			}

			Animator anim = goModel[idx].GetComponentInChildren<Animator>();
			anim.SetTrigger("Dead");

			GameObject obj = Instantiate(LoadEffect("eff_dvl_death_boss"), trsDevilRootArray[idx]) as GameObject;
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.BTL_BOSS_DEAD_VFX);
			Peltevex.Scenes.Battle.EffectDeathResurrect deathEff = obj.GetComponent<Peltevex.Scenes.Battle.EffectDeathResurrect>();

			StartCoroutine(PlayDeathEffect(deathEff, goModel[idx]));
			StartCoroutine(DestroyGameObject(obj, deathEff.duration_));
		}

		void UpdateCamera()
		{
			// ※カメラの位置を戦闘から持ってくる
			cameraDst.transform.position = cameraSrc.transform.position;
			cameraDst.transform.rotation = cameraSrc.transform.rotation;

			cameraDst.fieldOfView = cameraSrc.fieldOfView;
			cameraDst.nearClipPlane = cameraSrc.nearClipPlane;
			cameraDst.farClipPlane = cameraSrc.farClipPlane;

			// The rotation was just reset from cameraSrc, so the lerp always starts from the
			// source view, and at a follow value of 1 the camera looks straight at the target. A
			// zero vector, which is returned when no slot is targeted, skips the turn. For
			// example, after a CAMERA_TARGET event the fraction is 0.1 on the first frame, 0.15 on
			// the next, and reaches 1 after 18 frames.
			Vector3 pos = GetCameraTargetPosition();
			if(pos.magnitude > 0) {
				Vector3 look = pos - cameraDst.transform.position;
				Quaternion qtn = Quaternion.LookRotation(look);
				cameraDst.transform.rotation = Quaternion.Lerp(cameraDst.transform.rotation, qtn, cameraFollowSpeed);
			}
			cameraFollowSpeed = Mathf.Min(1.0f, cameraFollowSpeed + 0.05f);
			// The shake multiplies in the cameraShaker's current local rotation, weighted by
			// remaining over max; with 0.25 s left of a 0.5 s shake, the weight is 0.5.
			if(cameraShakeDuration > 0) {
				cameraShakeDuration -= Time.deltaTime;
				Quaternion origin = cameraDst.transform.localRotation;
				float ratio = cameraShakeDuration/cameraShakeMaxDuration;
				cameraDst.transform.localRotation = Quaternion.Lerp(origin, origin*cameraShaker.transform.localRotation, ratio);
			}
		}

		/// <summary>
		/// Averages the cameraTarget_ positions of the targeted slots; for example, mask 0x6 gives
		/// the midpoint of slots 1 and 2. With no bits set it returns Vector3.zero. It needs
		/// devilAttributes filled for those slots.
		/// </summary>
		Vector3 GetCameraTargetPosition()
		{
			Vector3 pos = Vector3.zero;
			int idx = cameraTarget & CHARA_MASK;
			float cnt = 0;
			for(int i=0; i<trsDevilRootArray.Length; i++) {
				if((idx & (1<<i)) != 0) {
					cnt += 1;
					pos += devilAttributes[i].cameraTarget_.position;
				}
			}
			if(cnt > 0) {
				pos /= cnt;
			}
			return pos;
		}

		void ResetCamera()
		{
			Vector3 pos = GetCameraTargetPosition();
			if(pos.magnitude > 0) {
				Vector3 look = pos - cameraDst.transform.position;
				cameraDst.transform.rotation.SetLookRotation(look);
			}
		}

		/// <summary>
		/// Waits idx+1 frames, then loads dvl_mdl_ plus the name under the slot's root, inactive
		/// and on the Default layer until APPEAR. Skinned meshes update offscreen and the animator
		/// always animates, so models keep animating when the camera looks away.
		/// </summary>
		IEnumerator CreateDevil(string[] devils, int idx)
		{
			for(int i=0; i<idx+1; i++) {
				yield return null;
			}

			goModel[idx] = Instantiate(LoadDevil("dvl_mdl_"+devils[idx]), trsDevilRootArray[idx]) as GameObject;
			goModel[idx].SetLayerRecrusively(LayerMask.NameToLayer("Default"));
			goModel[idx].SetActive(false);
			devilAttributes[idx] = goModel[idx].GetComponent<Peltevex.Game.DevilAttributes>();

			foreach(SkinnedMeshRenderer renderer in goModel[idx].GetComponentsInChildren<SkinnedMeshRenderer>()) {
				renderer.updateWhenOffscreen = true;
			}
			goModel[idx].GetComponentInChildren<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
		}

		/// <summary>
		/// Waits, then restarts the shake with duration as both the remaining and the max time, and
		/// sets the shaker animator's Blend to strength. A later shake overrides an earlier one.
		/// </summary>
		IEnumerator SetCameraShake(float duration, float strength, float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			cameraShakeMaxDuration = cameraShakeDuration = duration;
			cameraShaker.GetComponent<Animator>().SetFloat("Blend", strength);
		}

		IEnumerator DestroyGameObject(GameObject obj, float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			GameObject.Destroy(obj);
		}

		IEnumerator HideGameObject(GameObject obj, float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			obj.SetActive(false);
		}

		/// <summary>
		/// Runs the material update for a fixed 10 s, then restores the original materials and
		/// hides the model.
		/// </summary>
		IEnumerator PlayDeathEffect(Peltevex.Scenes.Battle.EffectDeathResurrect deathEff, GameObject go)
		{
			SkinnedMeshRenderer[] renderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
			deathEff.SetMaterials(renderers);

			// The ratio is the elapsed time divided by the duration, so it goes from 0 to 1.
			float startTime = Time.time;
			float endTime = startTime + 10.0f;
			while (Time.time < endTime) {
				deathEff.UpdateMaterial(renderers, ((Time.time - startTime)/10.0f));
				yield return null;
			}
			deathEff.RestoreMaterials(renderers);

			go.SetActive(false);
		}

		/// <summary>
		/// Both loaders read from Resources under the benchmark prefab folders; Resources.Load
		/// returns null for a missing asset.
		/// </summary>
		UnityEngine.Object LoadDevil(string asset)
		{
			return Resources.Load("Prefabs/Benchmark/Devils/"+asset);
		}
		UnityEngine.Object LoadEffect(string asset)
		{
			return Resources.Load("Prefabs/Benchmark/Effects/"+asset);
		}

		void Update()
		{
			UpdateCamera();
		}
	}
}
