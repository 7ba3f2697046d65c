/*
 * Scatters characters over a map area and shows random speech balloons for those tied to
 * activities. SetParam supplies placement limits and activities, and Start builds the characters
 * from them once. Build order runs through PlacePeople for spots, then People records, then a
 * depth-sorted copy, then one TriManView per record. A coroutine picks a random activity person
 * every three to four seconds and replaces that person's balloon. Stop, Restart and DeleteAll
 * pause or resume the balloons and hide or show the characters.
 */
namespace Peltevex.Game.Social {
	using Peltevex.Http.Map;
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;
	using System;
	using static BalloonView;

	public class PeopleView : MonoBehaviour {
		[Serializable]
		public class People {
			public int id;
			public Transform trs;
			public BalloonPosType type;

			[HideInInspector]
			public Vector2 xy;
			[HideInInspector]
			public GameObject go;
			[HideInInspector]
			public TriManView triManView;
			[HideInInspector]
			public SCActivity activity;
			[HideInInspector]
			public TriManView.TriManType triManType;
		}

		/// <summary>
		/// Receives the person id and activity from both character clicks and balloon clicks.
		/// </summary>
		public Action<int, SCActivity> onTriManClick;
		/// <summary>
		/// Extra characters are drawn in the inclusive range peopleMin..peopleMax on top of one per
		/// activity.
		/// </summary>
		[SerializeField]
		int peopleMin = 5;
		[SerializeField]
		int peopleMax = 10;
		/// <summary>
		/// peoples holds records in spot order, peoplesSort holds the same records ordered by y,
		/// and peoplesActivity holds the first entries of peoples, one slot per activity.
		/// </summary>
		People[] peoples = new People[0];
		People[] peoplesSort = new People[0];
		People[] peoplesActivity = new People[0];

		List<BalloonView> balloonList = new List<BalloonView>();

		GameObject canvas_balloon;

		/// <summary>
		/// Set by SetParam; the balloon coroutine waits for it before showing anything.
		/// </summary>
		bool isInit = false;
		PlacePeople.HitParam hitParam_ = null;
		SCActivity[] activityList = null;

		bool isStartBalloon { get; set; }

		/// <summary>
		/// balloonの初期化
		/// </summary>
		void Awake()
		{
			// The balloon canvas is made a sibling rather than a child, so OnDestroy must destroy
			// it explicitly.
			GameObject resource = Resources.Load<GameObject>("Prefabs/Social/canvas_balloon");
			canvas_balloon = UnityEngine.Object.Instantiate(resource);
			canvas_balloon.transform.SetParent(transform.parent);
			canvas_balloon.transform.localScale = Vector3.one;
		}

		void Start()
		{
			InitBalloon();
		}

		void Update()
		{
		}

		public void Setup(Transform root_)
		{
			
		}

		/// <summary>
		/// インスタンスの終了
		/// </summary>
		void OnDestroy()
		{
			if (canvas_balloon != null) {
				Destroy(canvas_balloon.gameObject);
			}
		}

		/// <summary>
		/// マップからfocusしたときの動作
		/// </summary>
		public void Stop()
		{
			StopCoroutineBalloon();
		}

		/// <summary>
		/// マップにfocusしたときの動作
		/// </summary>
		public void Restart(bool ignorePeople, bool canReaction)
		{
			// The coroutine is resumed before the characters reappear. ignorePeople leaves them
			// untouched.
			StartCoroutineBalloon();
			if (!ignorePeople) {
				EnterPeople(canReaction);
			}
		}

		/// <summary>
		/// 吹き出しと紹介者の削除
		/// </summary>
		public void DeleteAll(bool ignorePeople)
		{
			// 吹き出しの削除
			foreach (var b in this.balloonList) {
				// Unity's null check skips balloons that have already destroyed themselves.
				if (b == null)
					continue;
				Destroy(b.gameObject);
			}
			this.balloonList.Clear();

			if (!ignorePeople) {
				LeavePeople();
			}
		}

		/// <summary>
		/// Must run before Start, since InitBalloon reads activityList only once and returns early
		/// while it is null.
		/// </summary>
		public void SetParam(PlacePeople.HitParam hitParam, SCActivity[] activity_list)
		{
			this.isInit = true;
			this.hitParam_ = hitParam;
			activityList = activity_list;
		}

		/// <summary>
		/// targetの人にアイテム生成
		/// </summary>
		/// <param name="rewardArg"></param>
		public void CreateRewardItem(TriManView.RewardArg rewardArg)
		{
			// When no activity person has the index, finish is called at once, so the caller's
			// sequence still completes.
			People find = Array.Find(peoplesActivity, T => T != null && T.id == rewardArg.index);
			if (find != null) {
				find.triManView.CreateRewardItem(rewardArg);
			} else {
				if(rewardArg.finish!=null) {
					rewardArg.finish();
				}
			}
		}

		/// <summary>
		/// 報酬エフェクト演出
		/// </summary>
		/// <param name="canReaction"></param>
		public void UpdateRewordEffect(bool canReaction)
		{
			// The effect is shown only when reactions are allowed and the activity's is_rctn is
			// set.
			foreach (People p in peoplesSort) {
				if (p == null|| p.triManView==null) {
					continue;
				} 
				if(p.activity!=null&& p.triManView != null) {
					p.triManView.SetRewardEffect(canReaction && p.activity.is_rctn);
				}
			}
		}

		/// <summary>
		/// キャラクターの決定と吹き出し会話の初期化
		/// </summary>
		void InitBalloon()
		{
			if (activityList == null) {
				return;
			}

			// For example, with min 5, max 10 and 3 activities, between 8 and 13 characters are
			// placed.
			int friends = UnityEngine.Random.Range(peopleMin, peopleMax + 1);
			int num = friends + activityList.Length;

			// glayf上のキャラクター生成
			SetPeople(num, activityList);

			// balloonランダム発生
			if (isStartBalloon) {
				// A coroutine started by Restart before the characters existed saw an empty
				// peoplesActivity and ended, so it is restarted here.
				StopCoroutineBalloon();
				StartCoroutineBalloon();
			}
		}

		#region balloon
		/// <summary>
		/// 吹き出しアニメーション
		/// </summary>
		/// <returns>The balloon.</returns>
		IEnumerator StartBalloon()
		{
			// Ends immediately when no character has an activity.
			if (peoplesActivity == null || peoplesActivity.Length <= 0) {
				yield break;
			}

			// 初期化を待つ
			while (!this.isInit) {
				yield return new WaitForSeconds(0.1F);
			}

			while (true) {
				if (peoplesActivity == null || peoplesActivity.Length <= 0) {
					yield break;
				}

				// 吹き出し切り替えの間隔
				yield return new WaitForSeconds(UnityEngine.Random.Range(3.0F, 4.0F));

				// 吹き出しの番号取得
				int idx = GetNextBalloon();
				// A negative index means no activity people remain, which ends the loop.
				if (idx < 0) {
					yield break;
				}

				People people = peoplesActivity[idx];
				// Slots past the number of placed spots stay null and are skipped.
				if (people == null)
					continue;
				// Null name or message become empty, which BalloonView then leaves as the prefab's
				// text.
				var msg = people.activity.msg ?? string.Empty;
				var name = people.activity.name ?? string.Empty;
				BalloonView balloon = null;

				// 同じキャラが吹き出し生成していた場合削除
				balloon = this.balloonList.Find(t => t.ID == people.id);
				// Keeps at most one balloon per person by removing that person's previous balloon
				// first.
				if (balloon != null) {
					this.balloonList.Remove(balloon);
					Destroy(balloon.gameObject);
				}

				// 吹き出し生成
				balloon = BalloonView.Create(people.id, name, msg, people.type, people.triManView.BalloonRoots, canvas_balloon.transform);
				// Looks the person up again at click time and reports only ids that belong to
				// activity people.
				balloon.onClick = (_idx) => {
					if (this.onTriManClick != null) {
						People find = Array.Find(peoplesActivity, T => T != null && T.id == _idx);
						if (find != null) {
							this.onTriManClick(_idx, find.activity);
						}
					}
				};

				// Removes this balloon itself, since a newer balloon may carry the same id.
				balloon.onDestroy = (id) => {
					this.balloonList.Remove(balloon);
				};
				this.balloonList.Add(balloon);
			}
		}

		/// <summary>
		/// 吹き出しの番号取得
		/// </summary>
		/// <returns></returns>
		int GetNextBalloon()
		{
			if (peoplesActivity == null || peoplesActivity.Length <= 0) {
				return -1;
			}
			// Integer Random.Range excludes the upper bound, giving 0..Length-1.
			return UnityEngine.Random.Range(0, peoplesActivity.Length);
		}
		#endregion

		/// <summary>
		/// The flag prevents a second concurrent loop. Stopping by name matches the name-based
		/// start.
		/// </summary>
		void StartCoroutineBalloon()
		{
			if (!isStartBalloon) {
				isStartBalloon = true;
				StartCoroutine("StartBalloon");
			}
		}

		void StopCoroutineBalloon()
		{
			if (isStartBalloon) {
				isStartBalloon = false;
				StopCoroutine("StartBalloon");
			}
		}



		/// <summary>
		/// ランダム配置ロジック呼び出し
		/// </summary>
		private void SetPeople(int num, SCActivity[] activity_list)
		{
			// ランダムで配置
			var pp = new PlacePeople();
			pp.SetPeople(num, this.hitParam_);
			var spots = pp.TriManPosList.ToArray();

			// activitiyを詰める
			peoplesActivity = new People[activity_list.Length];
			// Activities are given to spots in order. If there are fewer spots than activities,
			// the extra activities are left out.
			int friend_idx = 0;
			foreach(var spot in spots) {
				if (friend_idx >= activity_list.Length) {
					break;
				}
				spot.activity = activity_list[friend_idx];
				friend_idx++;
			}

			peoples = new People[spots.Length];
			for (int i = 0; i < spots.Length; ++i) {

				var spot = spots[i];
				peoples[i] = new People();
				peoples[i].id = spot.idx;				//識別ID
				peoples[i].type = spot.type;
				peoples[i].activity = spot.activity;
				peoples[i].xy = spot.xy;
				TriManView.TriManType type = TriManView.TriManType.Dummy;
				// リストで設定した順番だけ。
				if (i < peoplesActivity.Length) {
					// Only the first entries, one per activity, become Friend or OtherFriend by
					// is_friend; the rest are Dummy.
					type = peoples[i].activity.is_friend ? TriManView.TriManType.Friend : TriManView.TriManType.OtherFriend;
				}
				peoples[i].triManType = type;
			}

			// 一覧アイテムと同期をとる
			int length = Mathf.Min(peoples.Length, peoplesActivity.Length);
			// peoplesActivity shares the same People objects as peoples, so later assignments such
			// as triManView show up in both.
			Array.Copy(peoples, peoplesActivity, length);

			// オブジェクトの奥行きの為のソートリストの作成
			peoplesSort = new People[spots.Length];
			Array.Copy(peoples, peoplesSort, spots.Length);

			// Sorts by descending y; for example, y values 2 and 5 order the y = 5 person first.
			Array.Sort(peoplesSort, (a, b) => {
				float y_a = a.xy.y;
				float y_b = b.xy.y;
				if (y_b >= y_a) {
					return 1;
				}
				return -1;
			});

			// 奥のキャラを先に生成して、後のキャラを前面にする
			for (int i = 0; i < peoplesSort.Length; ++i) {
				People p = peoplesSort[i];
				string s = string.Format("{0}", i);
				p.go = new GameObject(s);
				p.go.transform.SetParent(transform);
				p.go.transform.localScale = new Vector3(1, 1, 1);
				// The spot's xy sets the world position. The local z is then zeroed, so every
				// character sits on the parent's plane.
				p.go.transform.position = p.xy;
				p.triManView = TriManView.Create(p.triManType, p.go.transform, p.id);
				Vector3 fixZ = p.go.transform.localPosition;
				fixZ.z = 0.0f;
				p.go.transform.localPosition = fixZ;
				// Dummy characters have no matching entry in peoplesActivity, so clicks on them
				// raise nothing.
				p.triManView.onClick = (idx) => {
					if(this.onTriManClick!=null) {
						People find = Array.Find(peoplesActivity, T => T != null && T.id == idx);
						if (find != null) {
							this.onTriManClick(idx, find.activity);
						}
					}
				};
			}

		}

		/// <summary>
		/// 退場演出
		/// </summary>
		private void LeavePeople()
		{
			foreach (People p in peoplesSort) {
				if (p == null|| p.triManView==null) {
					continue;
				}

				// The out animation is triggered and the object is then deactivated straight away.
				p.triManView.OnOut();

				p.triManView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 登場演出
		/// </summary>
		private void EnterPeople(bool canReaction)
		{
			foreach (People p in peoplesSort) {
				if (p == null || p.triManView == null) {
					continue;
				}

				// The object is reactivated before OnEntry so that its animator can run the entry
				// trigger.
				p.triManView.gameObject.SetActive(true);
				p.triManView.OnEntry();

				if (p.activity != null) {
					p.triManView.SetRewardEffect(canReaction && p.activity.is_rctn);
				}
			}
		}
	}
}
