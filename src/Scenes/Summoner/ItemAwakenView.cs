/*
 * Shows one step of a summoner's awakening conditions as a list item. Create instantiates the
 * prefab and hands the whole condition array plus an index to Setup. Setup uses the item's numeric
 * type to show exactly one of the three sections (request, mission or quest) and fills it from the
 * item's numeric status. Go and Get buttons forward the condition to the onGoQuest or onGoSociety
 * callbacks, which the owner assigns after creation. The entry animation then plays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound;
using Peltevex.Sys;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.Summoner
{
    public class ItemAwakenView : MonoBehaviour
    {
        public Action<SCSummonerAwakenInfo> onGoQuest;
        public Action<SCSummonerAwakenInfo> onGoSociety;

        /// <summary>
        /// Optional; when it is unset, PlayAnim does nothing.
        /// </summary>
        [SerializeField] private Animator anim;

        [SerializeField] private Transform trsNextArrow; //次の条件解放矢印

        [SerializeField] private Transform trsRequestRoot;
        [SerializeField] private Text txtRequestDesc;
        [SerializeField] private Text trsRequestClear;
        [SerializeField] private Transform trsRequestLock;

        [SerializeField] private Transform trsMissionRoot;
        [SerializeField] private Text txtMissionDesc;
        [SerializeField] private Text txtMissionProgress;
        [SerializeField] private Button btnMissionGo;
        [SerializeField] private Button btnMissionGet;
        [SerializeField] private Text trsMissionClear;
        [SerializeField] private Transform trsMissionLock;

        [SerializeField] private Transform trsQuestRoot;
        [SerializeField] private Text txtQuestDesc;
        [SerializeField] private Button btnQuestGo;
        [SerializeField] private Transform trsQuestClear;
        [SerializeField] private Transform trsQuestLock;

        /// <summary>
        /// Status values arrive as ints and are compared by position: Progress 0, Achieved 1,
        /// Received 2, Lock 3.
        /// </summary>
        public enum States
        {
            Progress, //進行中
            Achieved, //達成済
            Received, //受領済
            Lock,     //ロック
            MAX,
        }

        /// <summary>
        /// Matches the numeric type field of each condition; NONE or any unknown value hides all
        /// three sections.
        /// </summary>
        private enum InfoType
        {
            NONE = 0,
            Request = 1,
            Mission = 2,
            Quest = 3,
        }

        /// <summary>
        /// The listener callbacks read onGoQuest and onGoSociety only when clicked, so assigning
        /// them after Create still works.
        /// </summary>
        public static ItemAwakenView Create(SCSummonerAwakenInfo[] param, int index, Transform root)
        {
            var obj = Peltevex.Sys.UI.Manager.Create<ItemAwakenView>("Prefabs/Summoner/summoner_awaken_list_item", root);
            obj.Setup(param, index);

            return obj;
        }

        private void Setup(SCSummonerAwakenInfo[] param, int index)
        {
            SCSummonerAwakenInfo answer = param[index];
            // The arrow to the next condition shows on every item except the last: with 3
            // conditions, index 2 hides it.
            bool arrowNext = index < param.Length - 1;

            if (trsNextArrow != null)
            {
                trsNextArrow.gameObject.SetActive(arrowNext);
            }

            // Exactly one root is activated for a known type; for an unknown type all three stay
            // hidden and no section is filled, but the animation still plays.
            trsRequestRoot.gameObject.SetActive(answer.type == (int)InfoType.Request);
            trsMissionRoot.gameObject.SetActive(answer.type == (int)InfoType.Mission);
            trsQuestRoot.gameObject.SetActive(answer.type == (int)InfoType.Quest);

            switch (answer.type)
            {
                case (int)InfoType.Request:
                    {
                        SetupRequest(answer);
                        break;
                    }

                case (int)InfoType.Mission:
                    {
                        SetupMission(answer);
                        break;
                    }

                case (int)InfoType.Quest:
                    {
                        SetupQuest(answer);
                        break;
                    }
            }

            PlayAnim();
        }

        /// <summary>
        /// A request has no buttons. Achieved and Received both show the clear marker. The lock
        /// overlay shows for every status except Progress.
        /// </summary>
        private void SetupRequest(SCSummonerAwakenInfo awakenInfo)
        {
            if (txtRequestDesc != null)
            {
                txtRequestDesc.text = awakenInfo.desc;
            }

            if (trsRequestClear != null)
            {
                bool isActive = awakenInfo.status == (int)States.Achieved || awakenInfo.status == (int)States.Received;
                trsRequestClear.gameObject.SetActive(isActive);
            }

            if (trsRequestLock != null)
            {
                bool isActive = awakenInfo.status == (int)States.Lock || awakenInfo.status == (int)States.Achieved || awakenInfo.status == (int)States.Received;
                trsRequestLock.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Unlike a request, a mission shows its clear marker only once Received. Go appears only
        /// during Progress, and Get only once Achieved; both buttons invoke onGoSociety.
        /// </summary>
        private void SetupMission(SCSummonerAwakenInfo awakenInfo)
        {
            if (txtMissionDesc != null)
            {
                txtMissionDesc.text = awakenInfo.desc;
            }

            if (trsMissionClear != null)
            {
                bool active = awakenInfo.status == (int)States.Received;
                trsMissionClear.gameObject.SetActive(active);
            }

            if (trsMissionLock != null)
            {
                bool active = awakenInfo.status == (int)States.Lock || awakenInfo.status == (int)States.Received;
                trsMissionLock.gameObject.SetActive(active);
            }

            if (txtMissionProgress != null)
            {
                int numer = awakenInfo.numer;
                int denom = awakenInfo.denom;
                // The progress text is built from the localized format with numer and denom, for
                // example 3 and 10 for three of ten.
                txtMissionProgress.text = TALVORA.Text.Manager.GetText("summoner_info_awaken_progress", numer, denom);
            }

            if (btnMissionGo != null)
            {
                bool isActive = false;

                if (awakenInfo.status == (int)States.Progress)
                {
                    isActive = true;
                }

                btnMissionGo.gameObject.SetActive(isActive);

                if (isActive)
                {
                    // Existing listeners are removed first, so the button carries exactly one
                    // handler for this condition.
                    btnMissionGo.onClick.RemoveAllListeners();
                    btnMissionGo.onClick.AddListener(() =>
                    {
                        if (onGoSociety != null)
                        {
                            onGoSociety(awakenInfo);
                        }
                    });
                }
            }

            if (btnMissionGet != null)
            {
                bool isActive = false;

                if (awakenInfo.status == (int)States.Achieved)
                {
                    isActive = true;
                }

                btnMissionGet.gameObject.SetActive(isActive);

                if (isActive)
                {
                    btnMissionGet.onClick.RemoveAllListeners();
                    btnMissionGet.onClick.AddListener(() =>
                    {
                        if (onGoSociety != null)
                        {
                            onGoSociety(awakenInfo);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Clear and lock follow the same status rules as a mission. The Go button also needs
        /// nonzero dungeon and quest ids, so a Progress quest with either id at 0 shows no button.
        /// </summary>
        private void SetupQuest(SCSummonerAwakenInfo awakenInfo)
        {
            if (txtQuestDesc != null)
            {
                txtQuestDesc.text = awakenInfo.desc;
            }

            if (trsQuestClear != null)
            {
                bool active = awakenInfo.status == (int)States.Received;
                trsQuestClear.gameObject.SetActive(active);
            }

            if (trsQuestLock != null)
            {
                bool active = awakenInfo.status == (int)States.Lock || awakenInfo.status == (int)States.Received;
                trsQuestLock.gameObject.SetActive(active);
            }

            if (btnQuestGo != null)
            {
                bool isActive = false;

                if (awakenInfo.dungeon_id != 0 && awakenInfo.quest_id != 0 && awakenInfo.status == (int)States.Progress)
                {
                    isActive = true;
                }

                btnQuestGo.gameObject.SetActive(isActive);

                if (isActive)
                {
                    btnQuestGo.onClick.RemoveAllListeners();
                    btnQuestGo.onClick.AddListener(() =>
                    {
                        if (onGoQuest != null)
                        {
                            onGoQuest(awakenInfo);
                        }
                    });
                }
            }
        }

        private void PlayAnim()
        {
            if (anim == null)
            {
                return;
            }

            anim.SetTrigger("entry");
        }
    }
}
