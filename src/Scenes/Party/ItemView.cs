/*
 * Shows one party row: the summoner's portrait, name, handle and level, the party's devil icons,
 * leader controls, and lock and limit markers. Create instantiates the row under root and fills it
 * from a Model.Party. Tapping the row raises onClick, and tapping the non-leader button raises
 * onClickLeader with the summoner id. OnEntry and OnOut play the row's animation together with
 * each devil icon's.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.Party;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.Party
{
	public class ItemView : MonoBehaviour
	{
        [SerializeField] private RawImage smnIcon;
		[SerializeField] private Animator anim;
		[SerializeField] private Transform[] devilRoot;
        [SerializeField] private Text summonerName;
        [SerializeField] private Text summonerHN;
        [SerializeField] private GameObject go_smn_awk;
		[SerializeField] private Text levelNum;
        [SerializeField] private GameObject leader;
		[SerializeField] private Button unleader;
		[SerializeField] private Button btn;
        [SerializeField] private GameObject goLock;
        [SerializeField] private Transform trsPartyTutorialNode;
        [SerializeField] private GameObject goLimit;

        public Action onClick;
        public Action<int> onClickLeader;
        public Action<Text> onSetHandleName;

		private IconSView[] devilView;
		private Model.Party party;
        public Model.Party Party{ get{ return this.party; } }
        public Transform TutorialPartyNode { get { return this.trsPartyTutorialNode; } }
        // チュートリアルで参照します
        public GameObject TutorialLeaderNode { get { return leader; } }
        public GameObject TutorialUnleaderNode { get { return unleader.gameObject; } }
        public static ItemView Create(Model.Party party, Transform root)
        {
            ItemView view = Peltevex.Sys.UI.Manager.Create<ItemView>("Prefabs/Party/party_item", root);
            view.Setup(party);
            return view;
        }

        void Setup(Model.Party party)
        {
			this.party = party;
            // Summoner details come from the shared context by id; if none is found, portrait,
            // name and handle keep the prefab's values.
            var smn = Peltevex.Common.Context.FindSummoner(party.summoner.id);
            if (smn != null)
            {
                Peltevex.Common.UI.ImageLoader.Request(this.smnIcon, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.SummonerBustup, smn.img));
                this.summonerName.text = smn.name;
                this.summonerHN.text = smn.HN;
                if ( this.onSetHandleName != null ) {
                    this.onSetHandleName(this.summonerHN);
                }
            }
            this.go_smn_awk.SetActive( party.summoner.is_awaken );
			// Listeners are cleared first so that calling Setup again does not stack click
			// handlers.
			this.btn.onClick.RemoveAllListeners();
			this.btn.onClick.AddListener(() =>
			{
				if (this.onClick != null)
				{
					this.onClick();
				}
			});
			this.levelNum.text = party.summoner.level.ToString();
			// Only the first data entry's devils are shown, and devilRoot needs at least as many
			// slots as there are devils.
			SCDevil[] devils = party.data[0].devils;
            this.devilView = new IconSView[devils.Length];
            for (var i = 0; i < devils.Length; i++)
            {
                this.devilView[i] = IconSView.Create(devils[i], this.devilRoot[i]);
                // Icons take no raycasts, so taps over them reach the row's button.
                this.devilView[i].IsRaycastTarget = false;
            }
            this.SetLeader(party.isLeader);
            // isGd shows goLock and isLimit shows goLimit.
            goLock.SetActive(party.isGd);
            goLimit.SetActive(party.isLimit);
			this.OnEntry();
        }

        /// <summary>
        /// Shows either the leader marker or the button to become leader, never both.
        /// </summary>
        public void SetLeader(bool value) {
            this.leader.SetActive(value);
            this.unleader.gameObject.SetActive(!value);

            if (!value) {
                // Reset before adding so repeated SetLeader(false) calls leave a single listener;
                // with true the old listener stays, but its button is hidden.
                this.unleader.onClick.RemoveAllListeners();
                this.unleader.onClick.AddListener(() =>
			    {
				    if (this.onClickLeader != null)
				    {
					    this.onClickLeader(this.party.summoner.id);
				    }
			    });
            }
        }

		public void OnEntry()
		{
			this.anim.SetTrigger("entry");
			foreach (var view in this.devilView)
			{
				view.OnEntry();
			}
		}

		public void OnOut()
		{
			this.anim.SetTrigger("out");
			foreach (var view in this.devilView)
			{
				view.OnOut();
			}			
		}
	}
}
