/*
 * Runs the cooperative turn in which supporting users appear one by one and each contributes
 * damage. The ShowUsersDamage coroutine creates a GkPlayerInfoView per user under that user's root
 * and links the view's move event to the root's entry trigger. It links the root's end event to a
 * GKCoopDamage call on view3D, and spaces users by a random interval. It then waits for every end
 * event, plus EndWaitTime, and applies the whole coop damage itself if no call reported the last
 * hit. HideUsers destroys the created views and needs ShowUsersDamage to have filled
 * gkSupportUsers_ first.
 */
using System;
using System.Collections;
using TALVORA;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Battle;
using Peltevex.Scenes.Battle.Effect;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI {
	//--------------------------------------------------------------------------
	//	GkCoopTurnView
	//--------------------------------------------------------------------------

	/// <summary>
	/// GkCoopTurnView.
	/// </summary>
	public class GkCoopTurnView : Base<GkCoopTurnView> {
		[SerializeField]
		private GkCoopTrunEvent animEvent;

		[SerializeField]
		private Transform[] userRoots;
		[SerializeField]
		private Animator[] userAnimators;

		[SerializeField]    private float minUserInterval_ = 0.25f;
		[SerializeField]    private float maxUserInterval_ = 0.25f;
		[SerializeField]    private float endWaitTime_ = 1.50f;

		[SerializeField]
		private Text txtCoop_;

		[SerializeField]
		private Text txtTurn_;

		public System.Action onUserAnimationBegin{
			set{
				animEvent.onUserAnimationBeginAction = value;
			}
		}

		public float MinUserInterval {
			get { return minUserInterval_; }
		}
		
		public float MaxUserInterval {
			get { return maxUserInterval_; }
		}
		
		public float EndWaitTime {
			get { return endWaitTime_; }
		}

		public float UserInterval {
			// The interval is random between min and max; both default to 0.25, so it is fixed
			// unless the prefab sets them apart.
			get { return RandomWELL.Range(minUserInterval_, maxUserInterval_); }
		}

		public static string PrefabName() {
			return "gk_coopturn";
		}

		public void Show() {
			gameObject.SetActive(true);
			// The handler is reassigned on every Show, replacing any earlier one.
			animEvent.onUserAnimationEntryStartAction = ()=>{
				BattleCommon.Singleton<GameManager>.Instance.Sound.PlaySE(Sound.SE_SYS_CMN.BTL_KYOUTOU_TURN_IN);
			};
		}

		public void Hide() {
			gameObject.SetActive(false);
		}

        public Transform GetUserRoot(int index)
        {
			// Each user index must be within userRoots, with one root per user slot.
			return userRoots[index];
        }

		public void StartMove(int index){
			userAnimators[index].SetTrigger("entry");
		}

		public GkPlayerInfoRootEvent GetRootEvent(int index){
			// The animator's object must carry a GkPlayerInfoRootEvent, whose onEnd drives the
			// damage count below.
			return userAnimators[index].gameObject.GetComponent<GkPlayerInfoRootEvent>();
		}

        public IEnumerator ShowUsersDamage(Coop coop, Peltevex.Scenes.Battle.View view3D)
        {
			
			var backUps = coop.GetUsers();
			// With no users, the coroutine ends at once and leaves gkSupportUsers_ untouched.
			if(backUps == null){
				yield break;
			}

                        
            gkSupportUsers_ = new GkPlayerInfoView[backUps.Length];
            // indices is the identity mapping, so user i takes slot i, and there must be no more
            // users than roots and animators.
            int[] indices = new int[backUps.Length];
            for (int i = 0; i < backUps.Length; ++i) {
                indices[i] = i;
            }
            // Each root's onEnd decrements this counter, and the coroutine does not finish until
            // it reaches zero.
            gkAttackCount_ = backUps.Length;
            var atkMax = backUps.Length;
			bool isLastDamage = false;

            for (int i = 0; i < backUps.Length; ++i) {
                var index = indices[i];
                var backUp = backUps[i];

                var trns = GetUserRoot(index);
                gkSupportUsers_[i] = GkPlayerInfoView.Create(trns, backUp);
				gkSupportUsers_[i].SetIndex(index);
				gkSupportUsers_[i].OnStartMove = (int ii)=>{
					StartMove(ii);
				};
				GetRootEvent(index).onEnd = ()=>{
					// isEnd is true only for the first end event, while the next argument is true
					// only for the last. With 3 users, the first call passes (false, true) and the
					// third passes (true, false).
					var isEnd = gkAttackCount_==atkMax;
					--gkAttackCount_;
					// A true result from any call marks the damage as already applied, which skips
					// the fallback at the end.
					if(view3D.GKCoopDamage(coop,gkAttackCount_ == 0,isEnd)){
						isLastDamage = true;
					}
				};
                float time = UserInterval;
                while (time > 0.0f) {
                    // These waits use scaled deltaTime, so they stretch or shrink with the time
                    // scale.
                    time -= Time.deltaTime;
                    yield return null;
                }
            }
            while (gkAttackCount_ > 0) {
                yield return null;
            }
            float lastWaitTime = EndWaitTime;
            while (lastWaitTime > 0.0f) {
                lastWaitTime -= Time.deltaTime;
                yield return null;
            }
			if(!isLastDamage){
				// The fallback applies the whole coop damage in one step: it is negated for incHP
				// and narrowed to int.
				ModelDevil target = coop.GetTarget();
				long damage = -coop.GetDamage();
				target.incHP((int)damage,false);
				view3D.updateUnit(target,null,true);
			}
        }
		// サポーター関係
		public IEnumerator HideUsers() {
			// Views are destroyed in reverse order, about 0.1 s of scaled time apart.
			for (int i = gkSupportUsers_.Length-1; i >= 0; --i) {
				GameObject.Destroy(gkSupportUsers_[i].gameObject);
				float time = 0;
				while (time < 0.1f){
					time += Time.deltaTime;
					yield return null;
				}
			}
        	gkSupportUsers_ = null;
		}

		protected override void Setup() {
			gameObject.SetActive(false);
			txtCoop_.text = TALVORA.Text.Manager.GetText("battle_joint_struggle");
			txtTurn_.text = TALVORA.Text.Manager.GetText("battle_joint_struggle_sub");
		}

		private GkPlayerInfoView[] gkSupportUsers_;
		private int gkAttackCount_;
	}
}
