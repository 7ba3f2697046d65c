/*
 * Plays a result-screen background made of copies of a template object, laid out on a grid and
 * each playing one Animator state. Update first waits out startDelay and then starts a PlayParts
 * coroutine once, or once per emitterRoop seconds. PlayParts places one copy every delayTime
 * seconds and starts each copy's animation partway through when the coroutine is running late. It
 * reuses a ring of at most setCount live copies and afterwards removes the remaining copies one
 * interval at a time. IsDone becomes true only in the single-run mode.
 */
namespace Peltevex.Scenes.Battle.UI
{
	using System.Collections;

	using UnityEngine;

	public class ResultBG : MonoBehaviour
	{
		[SerializeField]
		private GameObject parts;
		[SerializeField]
		private Transform partsRoot;
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private string animName;
		[SerializeField]
		private Vector3 initialPos = Vector2.zero;
		[SerializeField]
		private Vector3 move = Vector2.zero;

		[SerializeField]
		private float rowHeight;
		[SerializeField]
		private int rowMax;
		[SerializeField]
		private int colMax;

		[SerializeField]
		private float animTime = 1.0f;      // アニメ時間
		[SerializeField]
		private float delayTime = 1.0f;     // 生成間隔
		[SerializeField]
		private float emitterRoop = 10.0f;  // エミッタループ
		[SerializeField]
		private float skipTime;             // 無視する時間
		[SerializeField]
		private bool skipTimeOnly;          // 生成間隔が無視時間中のみ間引き処理
		[SerializeField]
		private float startDelay;
		[SerializeField]
		private bool remove = true;

		private int stateHash;
		private bool oneTime;
		private float startTime = 10.0f;
		private bool isDone;

		public bool IsDone { get { return isDone; } }

		void Awake()
		{

		}

		void Start()
		{
			// Starting above emitterRoop makes the first counted frame start a sequence at once,
			// already skipTime seconds in. For example, skipTime 3 and emitterRoop 10 start the
			// counter at 13, which gives PlayParts(3 + deltaTime).
			startTime = skipTime + emitterRoop;
			stateHash = Animator.StringToHash(animName);
			parts.SetActive(false);
			oneTime = false;
			isDone = false;
		}

		IEnumerator PlayParts(float time)
		{
			int idx = 0;
			int rowCount = 0;
			int count = 0;
			Vector3 pos = initialPos;

			// This is the number of copies that can be animating at the same time. For example,
			// animTime 1 and delayTime 0.3 give ceil(3.33) = 4 ring slots.
			int setCount = (int)Mathf.Ceil(animTime / delayTime);
			var gobs = new GameObject[setCount];
			while (count < rowMax * colMax) {

				bool create = true;
				// With skipTimeOnly set, a copy is created only when it is less than one interval
				// late; cells that are further behind are stepped over but left empty.
				if (skipTimeOnly) {
					if (time < delayTime) {
						create = true;
					} else {
						create = false;
					}
				}
				// A copy whose animation would already have ended (time at least
				// setCount*delayTime) is not created at all.
				if (create && time < setCount * delayTime) {
					var pSet = GameObject.Instantiate(parts, partsRoot);
					// The ring slot is reused by the new copy, so the copy that was started
					// setCount cells earlier is destroyed when remove is set.
					if (gobs[idx] != null) {
						if (remove) {
							GameObject.Destroy(gobs[idx]);
						}
						gobs[idx] = null;
					}
					gobs[idx] = pSet;

					pSet.SetActive(true);
					pSet.transform.localScale = Vector3.one;
					pSet.transform.localPosition = pos;
					var pObj = pSet.transform.Find(anim.gameObject.name).gameObject;
					var animat = pObj.GetComponent<Animator>();
					animat.speed = 1.0f / animTime;
					// The animation starts at the normalized point matching the lateness. With
					// animTime 1 and time 0.7, the copy begins 70% through its state.
					animat.Play(stateHash, 0, Mathf.Clamp01(time / animTime));
				}
				++rowCount;
				if (rowCount < rowMax) {
					pos += move;
				} else {
					// After rowMax cells the position returns to the row start, moves by one step
					// in x and moves up by rowHeight for the next row.
					pos -= move * (float)rowMax;
					pos.x += move.x;
					pos.y += rowHeight;
					rowCount = 0;
				}
				++count;
				++idx;
				idx %= setCount;

				// While behind schedule, the lateness is used up one interval at a time with no
				// wait. For example, 0.7 with delayTime 0.3 becomes 0.4, then 0.1, and the
				// coroutine then yields.
				if (delayTime < time) {
					time -= delayTime;
				} else {
					time = 0.0f;
					yield return new WaitForSeconds(delayTime);
					time += Time.deltaTime;
				}
			}
			// Destroyed objects compare equal to null under Unity's operator, so the loop removes
			// one copy per interval until every slot reads null.
			while (System.Array.Exists(gobs, ob => ob != null)) {
				if (remove) {
					GameObject.Destroy(gobs[idx]);
				}
				++idx;
				idx %= setCount;
				yield return new WaitForSeconds(delayTime);
			}
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;
			// Nothing counts toward the emitter until startDelay has run out.
			if (0 < startDelay) {
				startDelay -= deltaTime;
				return;
			}
			startTime += deltaTime;

			// An emitterRoop of zero means a single run; IsDone is set as soon as that run is
			// started.
			if (emitterRoop == 0.0f) {
				if (!oneTime) {
					StartCoroutine(PlayParts(startTime));
					oneTime = true;
				}
				isDone = true;
			} else {
				// If a slow frame overshoots by several periods, several sequences start in that
				// frame, each given its own lateness.
				while (emitterRoop < startTime) {
					StartCoroutine(PlayParts(startTime - emitterRoop));
					startTime -= emitterRoop;
				}
			}
		}

		void OnDestroy()
		{
		}
	}
}
