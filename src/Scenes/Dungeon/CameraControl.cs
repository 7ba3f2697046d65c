/*
 * Drives the dungeon camera rig, with pos_trn carrying its position and rot_trn its rotation.
 * SetCam jumps straight to a pose. MoveTo records the current pose as the start and yields to
 * CamMove, which eases toward the target pose and switches trail particles and the lightning mover
 * at the midpoint. The encounter methods play a sound, activate an effect object and wait a given
 * time. DamageEffect shakes the position and then restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TALVORA.Common;
using TALVORA.Http;
using Facebook.Unity;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Dungeon
		{
			//-----------------------------------------------------
			//         カメラ制御
			//-----------------------------------------------------
			public class CameraControl : MonoBehaviour
			{
				// カメラをのっける再生機構
				[SerializeField] private Transform pos_trn;
				[SerializeField] private Transform rot_trn;

				// コンテクストエフェクト
				[SerializeField] private GameObject darkEffect;
				[SerializeField] private GameObject damageEffect;
				[SerializeField] private GameObject encountEffect;
				[SerializeField] private GameObject bossEncountEffect;
				[SerializeField] private GameObject socialEncountEffect;
				[SerializeField] private GameObject raidEncountEffect;
				[SerializeField] private Transform shake_trans;

				[SerializeField] private Transform lightning_root;
				[SerializeField] private Transform lightning_mover;
				[SerializeField] private Transform[] trail_eff;
				[SerializeField] private ParticleSystem[] trail_paritcles;

				public float cam_bump_rate = 0.1f;

				[SerializeField] private float shake_t = 0.5f;
				[SerializeField] private float shake_scale = 0.005f;
				[SerializeField] private float lightning_move_len = 1f;


				// カメラデフォルト
				private Vector3 moveTo = Vector3.zero;
				private Vector3 moveFrom = Vector3.zero;
				private Quaternion rotTo = Quaternion.identity;
				private Quaternion rotFrom = Quaternion.identity;

				bool cameraactive = true;

				public enum Ease{
					InOut = 0,	//sin関数
					Damp,
				}

				public Transform CameraTransform {get{ return rot_trn;}}

				/// <summary>
				/// Records the previous pose in moveFrom and rotFrom, as MoveTo does, but applies
				/// the new pose in the same frame with no easing.
				/// </summary>
				public void SetCam(Vector3 _moveTo, Quaternion _rotTo)
				{
					moveFrom = pos_trn.position;
					moveTo = _moveTo;
					rotFrom = rot_trn.rotation;
					rotTo = _rotTo;
					pos_trn.position = moveTo;
					rot_trn.rotation = rotTo;
				}

				public IEnumerator MoveTo(Vector3 _moveTo, Quaternion _rotTo, float move_rate, float from_rate, Ease ease = Ease.InOut)
				{
					moveFrom = pos_trn.position;
					moveTo = _moveTo;
					rotFrom = rot_trn.rotation;
					rotTo = _rotTo;

					yield return CamMove(ease, move_rate, from_rate);
				}

				public IEnumerator BattleEffect(float wait)
				{
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_ENC_ENEMY);
					encountEffect.SetActive(true);
					yield return new WaitForSeconds(wait);
				}

				public IEnumerator SocialBattleEffect(MapModel.MapObj soul, float wait)
				{
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_ENC_BOSS);
					soul.SocialBattleEffect();
					socialEncountEffect.SetActive(true);
					yield return new WaitForSeconds(wait);
				}

				public IEnumerator BossBattleEffect(float wait)
				{
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_ENC_BOSS);
					bossEncountEffect.SetActive(true);
					yield return new WaitForSeconds(wait);
				}

				public IEnumerator RaidBattleEffect(float wait)
				{
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_ENC_BOSS);
					raidEncountEffect.SetActive(true);
					yield return new WaitForSeconds(wait);
				}

				public IEnumerator DamageEffect()
				{
					damageEffect.SetActive(true);
					var init_pos = pos_trn.position;

					// For shake_t seconds the position is the start point plus shake_trans's local
					// position scaled by shake_scale, so a local offset of (2,0,0) at 0.005 gives
					// 0.01. Afterwards the exact start point is restored.
					float t = Time.time + shake_t;

					while(Time.time < t)
					{
						var npos = init_pos + (shake_trans.localPosition * shake_scale);
						pos_trn.position = npos;
						yield return null;
					}

					pos_trn.position = init_pos;
					damageEffect.SetActive(false);
				}

				public void CameraVisible(bool flag)
				{
					// The guard skips repeated calls with the same flag. darkEffect is shown while
					// the camera is marked inactive.
					if(cameraactive != flag)
					{
						cameraactive = flag;
						darkEffect.SetActive(!flag);
					}
				}

				public IEnumerator VanishEffect()
				{
					yield return null;
				}

				public void SetTrailEffect(Dungeon.Direction dir, bool on=true)
				{
					if(on)
					{
						switch(dir)
						{
						case Dungeon.Direction.East : trail_eff[1].gameObject.SetActive(true) ; trail_eff[1].localRotation = Quaternion.Euler(new Vector3(0f,  90f, 0f)); break;
						case Dungeon.Direction.North: trail_eff[0].gameObject.SetActive(true) ; trail_eff[0].localRotation = Quaternion.Euler(new Vector3(0f,   0f, 0f)); break;
						case Dungeon.Direction.South: trail_eff[0].gameObject.SetActive(true) ; trail_eff[0].localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f)); break;
						case Dungeon.Direction.West : trail_eff[1].gameObject.SetActive(true) ; trail_eff[1].localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f)); break;
						}
					}
					else
					{
						switch(dir)
						{
						case Dungeon.Direction.East :
						case Dungeon.Direction.West : trail_eff[1].gameObject.SetActive(false); break;

						case Dungeon.Direction.North:
						case Dungeon.Direction.South: trail_eff[0].gameObject.SetActive(false); break;
						}
					}
				}

				IEnumerator CamMove(CameraControl.Ease ease, float move_rate, float from_rate)
				{
					// The move counts as a turn only when yaw changes by more than 10 degrees.
					// Only then does the lightning mover get a new random x offset within plus or
					// minus lightning_move_len.
					var is_rot = Mathf.Abs(rotFrom.eulerAngles.y - rotTo.eulerAngles.y) > 10f;

					Vector3 localPos = lightning_root.localPosition;
					Quaternion localRot = lightning_root.localRotation;
					Vector3 eff_pos = lightning_root.position;
					Quaternion eff_rot = lightning_root.rotation;
					Vector3 eff_mov = lightning_mover.localPosition;

					// The rig is briefly placed at the destination so the lightning values there
					// can be read, then returned to the start below. Both steps happen in this
					// frame, before any yield.
					pos_trn.position = moveTo;
					rot_trn.rotation = rotTo;
					Vector3 nxt_pos = lightning_root.position;
					Quaternion nxt_rot = lightning_root.rotation;
					Vector3 nxt_mov;
					if(is_rot)
					{
						nxt_mov = new Vector3(UnityEngine.Random.Range(-lightning_move_len, lightning_move_len), 0f, 0f);
					}
					else
					{
						nxt_mov = lightning_mover.localPosition;
					}

					pos_trn.position = moveFrom;
					rot_trn.rotation = rotFrom;

					// Trail particles stay stopped during the first half of the move and are
					// restarted from the midpoint.
					foreach(var eff in trail_paritcles)
					{
						eff.Stop();
					}

					// from_rate lets the move begin partway. A value of 1 or more skips the loop,
					// and the rig just snaps to the target at the end.
					for(float t = from_rate ; t < 1f ; )
					{
						switch(ease)
						{
						case Ease.InOut :
							{
								// Cosine ease, ut = (1 - cos(t·π)) / 2. So t=0.5 gives 0.5 and
								// t=0.25 gives about 0.146, slow at both ends.
								float ut = -Mathf.Cos(t * Mathf.PI) + 1.0f;
								ut = ut / 2.0f;
								pos_trn.position = Vector3.Lerp(moveFrom, moveTo, Mathf.Clamp01(ut));
								rot_trn.rotation = Quaternion.Lerp(rotFrom, rotTo, Mathf.Clamp01(ut));
							}
							break;
						case Ease.Damp :
							// Damp lerps from the current pose by t itself, so each frame closes a
							// growing share of the remaining distance.
							pos_trn.position = Vector3.Lerp(pos_trn.position, moveTo, t);
							rot_trn.rotation = Quaternion.Lerp(rot_trn.rotation, rotTo, t);
							break;
						}

						// move_rate is the time in seconds for t to run from 0 to 1. For example,
						// 0.5 at 60 fps adds about 0.033 per frame.
						t += Time.deltaTime / move_rate;

						// Once t reaches 0.5 this runs on every later frame, setting the mover
						// offset again and calling Play on each trail particle system again.
						if(t >= 0.5)
						{
							lightning_mover.localPosition = nxt_mov;
							foreach(var eff in trail_paritcles)
							{
								eff.Play();
							}
						}
						yield return null;
					}

					// The last loop frame can stop short of 1, so the exact target pose is set
					// after the loop.
					pos_trn.position = moveTo;
					rot_trn.rotation = rotTo;
				}
			}
		}
	}
}
