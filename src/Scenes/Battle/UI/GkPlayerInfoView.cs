/*
 * Shows one supporting user during the cooperative turn, filled from SCGateKeeperSupport through
 * PlayerInfo. Its event component's move notification is passed on with the slot index given to
 * SetIndex. GkCoopTurnView uses that index to fire the slot's entry animation.
 */
using System;
using Peltevex.Http.Battle;
using Peltevex.Utility;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using Peltevex.Http;
using Peltevex.Scenes.Battle.Effect;

namespace Peltevex.Scenes.Battle.UI
{
    public class GkPlayerInfoView : Base<GkPlayerInfoView, SCGateKeeperSupport>
    {
        [SerializeField]
        private PlayerInfo playerInfo_;

        [SerializeField]
        private GKPlayerInfoEvent event_;

        private int mIndex;

        public Action<int> OnStartMove
        {
            set
            {
                // The lambda reads mIndex when the event fires, not when the setter runs, so it
                // uses the latest SetIndex value.
                event_.onStartMove = () =>
                {
                    value(mIndex);
                };
            }
        }

        public static string PrefabName()
        {
            return "gk_coopturn_user";
        }

		public void SetIndex(int index){
			mIndex = index;
		}

		protected override void Setup(SCGateKeeperSupport support)
		{
			playerInfo_.set(support);
		}

		void Awake() {
        }
        void Start () {
		}
		
		void Update () {
		
		}
        void OnDestroy() {
        }
    }
}
