/*
 * Builds and drives the facility screen's UI, which includes building buttons, their badges,
 * resource pickup icons, tutorial target tags, event badges and ticker, the report, secret quest
 * and AR buttons, and the character display. Create loads the prefab and runs Setup once; Setup
 * keeps the Model, and later lookups read model_.Facilities from it, so that model is the shared
 * state for clicks, TakeResource and the resource checks. Update polls each resource icon about
 * every two seconds and shows an icon when the server status reports something to collect.
 * TakeResource then hides the icon again, and a later poll can show it once more. The other public
 * methods are called from outside to set badges, callbacks and tutorial tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.AR;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Event;
using Peltevex.Http.Event;
using Peltevex.Http.Facility;
using Peltevex.Utility;

namespace Peltevex.Scenes.Facility
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// A resource pickup icon set up in the inspector. The id is matched against the server's
        /// SCFacility.id through an int cast. isDisp is false while the icon is hidden or has just
        /// been collected.
        /// </summary>
        [Serializable]
        public class ResourceFacility {
            public BuildingType id;
            [SerializeField] public Transform trs = null;
            [SerializeField] public Animator anim = null;
            [SerializeField] public Transform trsMax = null;
            [SerializeField] public Text txtNum = null;
            [HideInInspector] public bool isDisp = false; // 表示中か.
        }

        /// <summary>
        /// These numeric values must equal the facility ids the server sends, because every lookup
        /// compares (int)id with SCFacility.id.
        /// </summary>
        public enum BuildingType
        {
            GACHA = 1,
            BUILDUP = 2,
            FUSION = 3,
            SOCIETY = 4,
            PICTURES = 5,
            SHOP = 6,
            MACCA = 7,
            MAGNETITE = 8,
            BLEND = 9,
            GEM = 10,
            DISPATCH = 11,
            DAILY = 12,
        };

        /// <summary>
        /// A building button set up in the inspector. trs is the object that gets hidden when the
        /// server reports the facility as not open, and badge is toggled by UpdateBadge.
        /// </summary>
        [Serializable]
        public class Facility {
            public BuildingType id;
            [SerializeField] public Transform trs = null;
            [SerializeField] public Button btn = null;
            [SerializeField] public Text text = null;
            [SerializeField] public Transform badge = null;
        }

        private const float countUpTime = 0.8f;
        /// <summary>
        /// This starts just below the 2.0 interval so the first resource check runs after about 0.1
        /// seconds instead of a full two seconds. For example, 1.9 plus about six frames of 0.0167
        /// reaches 2.0.
        /// </summary>
        private float collectionIntervalCount = 1.9f;
        private const float collectionInterval = 2.0f;

        [SerializeField] private Button ArButoon = null;
        [SerializeField] private Animator anim = null;
        [SerializeField] private Facility[] facs = null;
        [SerializeField] private ResourceFacility[] resourceFacs = null;
        [SerializeField] private Transform resourceRoot = null;
        [SerializeField] private GameObject tutorialPos = null;
        [SerializeField] private GameObject tutorialUgPos = null;
        [SerializeField] private GameObject tutorialResourceCollect = null;
        [SerializeField] private GameObject tutorialSummonArrow = null;
        [SerializeField] private CharasView charasView = null;
        [SerializeField] private Transform trsEvBdgBuildup = null;
        [SerializeField] private Transform trsEvTicker = null;
        [SerializeField] private Transform trsMissionOrder = null;
        public Transform TrsMissionOrder => trsMissionOrder;
        [SerializeField] private Transform trsMissionDaily = null;
        public Transform TrsMissionDaily => trsMissionDaily;
        [SerializeField] private Transform trsEventMission = null;
        public Transform TrsEventMission => trsEventMission;
        [SerializeField] private Transform trsSecretQuest = null;
        [SerializeField] private Button btnReport = null;

        private Model model_;
        private ButtonSecretQuest buttonSecretQuest = null;

        /// <summary>
        /// These callbacks are assigned by the owner of the view. Each one is checked for null
        /// before it is invoked, so leaving one unset just makes that button do nothing.
        /// </summary>
        public Action<SCFacility> onFacility = null;
        public Action<SCFacility> onFacilityResource = null;
        public Action onTutorialUgTest = null;
        public Action onClickReport = null;
        public Action onClickAR = null;
        public Action onButtonSecretQuest = null;

        /// <summary>
        /// Setup returns early when scFacs is null, and in that case model_ stays unset and later
        /// lookups through it will fail.
        /// </summary>
        public static View Create(SCFacility[] scFacs, Model model) {
            var ret = Sys.UI.Manager.Create<View>("Prefabs/Facility/facility_ui", null, "facility");
            ret.Setup(scFacs, model);
            return ret;
        }

        /// <summary>
        /// Plays the collect animation and shows the collected value only while the icon is
        /// displayed. It then clears isDisp, so a later Update poll can show the icon again if the
        /// facility's status is not None. Nothing happens when the id is in neither resourceFacs
        /// nor model_.Facilities.
        /// </summary>
        public void TakeResource(SCFacility scFac, int value)
        {
            var resource = Array.Find(resourceFacs, (T) => T != null && (int)T.id == scFac.id);
            var fac = Array.Find(model_.Facilities, (T) => T != null && T.id == scFac.id);
            if (fac != null && resource != null)
            {
                if (resource.isDisp)
                {
                    resource.anim.SetTrigger("touch");
                    if (resource.txtNum != null)
                    {
                        resource.txtNum.text = value.ToString();
                    }
                    resource.isDisp = false;
                    Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.FCL_RES_GET);
                }
            }
        }

        // リソース獲得演出時の飛び先を取得する.
        public Transform GetResourceIconPos(BuildingType id) {
            var resource = Array.Find(resourceFacs, (ResourceFacility T) => T.id == id);
            if (resource != null) {
                return resource.trs;
            }
            return null;
        }

        public Transform GetResourceRoot() {
            return resourceRoot;
        }

        public void UpdateBadge(SCFacility[] scFacs) {
            foreach (var item in scFacs) {
                UpdateBadge(item);
            }
        }
        /// <summary>
        /// Facilities whose id is not among the buttons are ignored. For resource facilities the
        /// server's is_badge flag is replaced by IsBadgeForResourceFacility.
        /// </summary>
        public void UpdateBadge(SCFacility scFac)
        {
            var fac = Array.Find(facs, (T) => (int)T.id == scFac.id);
            if (fac != null)
            {
                // リソース施設のみ個別の判定が必要.
                var enable = scFac.is_badge;
                if (scFac.IsResourceFacility())
                {
                    enable = scFac.IsBadgeForResourceFacility();
                }
                if (fac.badge != null)
                {
                    fac.badge.gameObject.SetActive(enable);
                }
            }
        }

        // 秘伝クエストボタン吹き出しを表示.
        public void ToggleSecretQuestButtonBalloon() {
            if (buttonSecretQuest != null) {
                buttonSecretQuest.ToggleBalloon();
            }
        }

        public void TutorialSet() {
            // Tutorial code appears to locate its targets by these tag strings. The other setters
            // write "Untagged" to clear a target.
            tutorialPos.tag = "tutorial_tgt_node_0";
        }
        public void TutorialUgSet(bool isSet) {
            tutorialUgPos.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
        }
        public void TutorialResourceCollectSet(bool isSet) {
            // The collect node becomes tutorial target 0 and the MACCA icon becomes target 1. That
            // icon must exist in resourceFacs, because resource is dereferenced without a check.
            tutorialResourceCollect.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            var resource = Array.Find(resourceFacs, (T) => T != null && T.id == BuildingType.MACCA);
            resource.trs.tag = (isSet) ? "tutorial_tgt_node_1" : "Untagged";
        }
        public void TutorialSummonerAwakenSet(bool isSet) {
            var facility = Array.Find(facs, (Facility T) => T.id == BuildingType.SOCIETY);
            if (facility != null)
            {
                facility.btn.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            }
        }
        public void TutorialGachaSet(bool isSet) {
            if (tutorialSummonArrow != null) {
                tutorialSummonArrow.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            }
        }
        // 絵馬所のタグをセット
        public void TutorialPictures(bool isSet) {
            var facility = Array.Find(facs, (Facility T) => T.id == BuildingType.PICTURES);
            if (facility != null)
            {
                facility.btn.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            }
        }
        // 星環のタグをセット
        public void TutorialFusion(bool isSet) {
            var facility = Array.Find(facs, (Facility T) => T.id == BuildingType.FUSION);
            if (facility != null)
            {
                facility.btn.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            }
        }
        // 練成の家のタグをセット
        public void TutorialBuildup(bool isSet) {
            var facility = Array.Find(facs, (Facility T) => T.id == BuildingType.BUILDUP);
            if (facility != null)
            {
                facility.btn.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            }
        }
        // 霊器解放のタグをセット.
        public void TutorialEvolve(bool isSet) {
            var facility = Array.Find(facs, (Facility T) => T.id == BuildingType.BUILDUP);
            if (facility != null)
            {
                facility.btn.tag = (isSet) ? "tutorial_tgt_node_0" : "Untagged";
            }
        }

        /// <summary>
        /// Wires up each button that matches a server entry, then the report button, characters,
        /// event badges and ticker, badges, the secret quest button and AR. It ends by starting the
        /// entry animation.
        /// </summary>
        private void Setup(SCFacility[] scFacs, Model model) {
            if (scFacs == null) {
                return;
            }
            model_ = model;

            // Loops over every server entry and then searches the buttons by id.
            for (int i = 0; i < scFacs.Length; ++i)
            {
                var scFac = scFacs[i];
                var fac = Array.Find(facs, t => (int)t.id == scFac.id);
                if (fac == null)
                {
                    continue;
                }
                // Clearing first means a repeated Setup on the same buttons leaves one handler
                // instead of stacking duplicates.
                fac.btn.onClick.RemoveAllListeners();
                fac.btn.onClick.AddListener(() => {
                    // The entry is looked up again at click time, so the handler uses the model's
                    // current facility data and not the scFac snapshot taken during Setup.
                    var target = Array.Find(model_.Facilities, t => t.id == scFac.id);
                    if (target != null && onFacility != null) {
                        onFacility(target);
                    }
                });
                if (fac.text != null) {
                    fac.text.text = scFac.name;
                }
                // A facility that is not open has its whole object hidden, but its button listener
                // is still registered.
                if (!scFac.is_open)
                {
                    fac.trs.gameObject.SetActive(false);
                }
            }

            if(btnReport != null)
            {
                // When the report dialog function is locked, the button is hidden and gets no
                // listener.
                var isLock = Context.IsLock(Define.AppFunction.ReportDialog);
                if (isLock)
                {
                    btnReport.gameObject.SetActive(false);
                }
                else
                {
                    btnReport.onClick.RemoveAllListeners();
                    btnReport.onClick.AddListener(() =>
                    {
                        if(onClickReport != null)
                        {
                            onClickReport();
                        }
                    });
                }
            }

            charasView.HideShadow();
            // Characters are set up only when model_.Igt is null and the player is not in the
            // tutorial. Their shadow is hidden either way.
            if (model_.Igt == null && !model_.Is_tutorial) {
                charasView.Setup(model_.Charas, model_.Words);
            }

            var scbds = Context.GetOpenEvent(TALVORA.Common.Time.Manager.clientTime);
            // The badge and the ticker are created only when at least one event is open at the
            // client time.
            if (scbds != null && scbds.Length > 0) {
                BadgeView.CreateWithId(trsEvBdgBuildup, scbds, new int[] { 10, 11 }, -1);
                var tickerView = TickerView.CreateWithEvent(trsEvTicker, scbds);
                tickerView.Play(0);
            }

            UpdateBadge(scFacs);

            if (model_.IsSecretQuest && trsSecretQuest != null) {
                buttonSecretQuest = ButtonSecretQuest.Create(trsSecretQuest);
                buttonSecretQuest.onClick = () => {
                    if (onButtonSecretQuest != null) {
                        onButtonSecretQuest();
                    }
                };
            }

            // AR support is reported through a callback. The button stays in its prefab state
            // unless support is confirmed and AR is not disabled through Static.isDisableAR.
            ARController.isSupported(isSupported => {
                if (isSupported && !Static.isDisableAR) {
                    ArButoon.gameObject.SetActive(true);
                    ArButoon.onClick.AddListener(() => {
                        if (onClickAR != null) {
                            onClickAR();
                        }
                    });
                }
            });
            // Entry waits one frame after Setup before it fires the "entry" trigger.
            StartCoroutine(Entry());
        }

        private IEnumerator Entry() {
            yield return null;
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Shows a hidden icon, with the pop sound and an empty count, once the server status is
        /// anything other than None. An icon that is already shown is left alone. The Max marker is
        /// refreshed on every check, whatever isDisp is.
        /// </summary>
        private void CheckResourceFac(ResourceFacility resource) {
            if (resource == null) {
                return;
            }

            var scbase = Array.Find(model_.Facilities, (SCFacility T) => T != null && T.id == (int)resource.id);
            if (scbase != null) {
                var status = scbase.GetResourceStatus();
                bool isDisp = resource.isDisp;

                // 表示状態でなければ.
                if (isDisp == false && status != SCFacility.ResourceStatus.None) {
                    // 表示する.
                    resource.trs.gameObject.SetActive(true);
                    resource.anim.SetTrigger("entry");
                    if (resource.txtNum != null) {
                        resource.txtNum.text = string.Empty;
                    }
                    resource.isDisp = true;
                    Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.FCL_RES_POP);
                }

                // Max表記.
                resource.trsMax.gameObject.SetActive(status == SCFacility.ResourceStatus.Max);
            }
        }

        private void Awake() {
        }

        private void Update() {
            collectionIntervalCount += Time.deltaTime;
            if (collectionIntervalCount >= collectionInterval) {
                // Taking the modulo keeps any overshoot, so the polling rhythm stays steady. For
                // example, 2.05 becomes 0.05 and the next check comes about 1.95 seconds later.
                collectionIntervalCount %= collectionInterval;
                foreach (var resource in resourceFacs) {
                    this.CheckResourceFac(resource);
                }
            }
        }
    }
}
