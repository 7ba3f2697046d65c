/*
 * Builds one mission row: the title, the prize icons, a progress gauge, and one of the go, get or
 * complete panels picked by mission.state. The go button reports the mission's transition through
 * onJump, and the get button reports its id through onReceive. Both handlers read the callbacks at
 * click time. A null mission leaves the prefab unconfigured.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA;
using TALVORA.Text;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class ItemView : MonoBehaviour
	{
		public Action<int> onReceive = null;//報酬受け取り
		public Action<Http.Game.SCTransition> onJump = null;
		[SerializeField] private Animator anim = null;
		[SerializeField] private Transform trsPrizeRoot = null;
		[SerializeField] private Text txtTitle = null;
		[SerializeField] private Image imgGauge = null;
		[SerializeField] private Text txtGauge = null;
		[SerializeField] private Transform trsGo = null;
		[SerializeField] private Button btnGo = null;
		[SerializeField] private Transform trsGet = null;
		[SerializeField] private Button btnGet = null;
		[SerializeField] private Transform trsComplete = null;
		[SerializeField] private Transform trsCompleteStamp = null;

		public static ItemView Create(Model model, Http.EventMission.SCMission mission, bool isDaily, Transform parent)
		{
			string path = (isDaily) ? "Prefabs/EventMission/Mission/event_daily_mission_item" : "Prefabs/EventMission/Mission/event_special_mission_item";
			ItemView missionV = Sys.UI.Manager.Create<ItemView>(path, parent);
			missionV.Setup(model, mission, isDaily);
			return missionV;
		}
		private void Setup(Model model, Http.EventMission.SCMission mission, bool isDaily)
		{
			if (mission == null)
			{
				return;
			}
			if (txtTitle != null)
			{
				txtTitle.text = mission.title;
			}

			{
				Game.Prize.Control pctrl = new Game.Prize.Control(mission.prize, trsPrizeRoot, "eventmission_mission");
			}

			// State 0 shows go only when there is a transition, 1 shows get, and 2 shows complete.
			// Any other state shows none of them.
			trsGo.gameObject.SetActive((mission.state == 0 && mission.trns != null));
			trsGet.gameObject.SetActive((mission.state == 1));
			trsComplete.gameObject.SetActive((mission.state == 2));
			if (mission.state == 0)
			{
				// When IsPeriod holds for the event, a state 0 row also shows the complete panel,
				// but without its stamp.
				if (Game.EventMission.Utility.IsPeriod(model.evt_id))
				{
					trsComplete.gameObject.SetActive(true);
					trsCompleteStamp.gameObject.SetActive(false);
				}
			}

			// Listeners are cleared before adding, so each button fires only one handler.
			btnGo.onClick.RemoveAllListeners();
			btnGo.onClick.AddListener(() =>
			{
				if (onJump != null)
				{
					onJump(mission.trns);
				}
			});
			btnGet.onClick.RemoveAllListeners();
			btnGet.onClick.AddListener(() =>
			{
				if (onReceive != null)
				{
					onReceive(mission.id);
				}
			});

			if (txtGauge != null)
			{
				txtGauge.text = Manager.GetText("game_num_slash_max", mission.numer, mission.denom);
			}
			if (imgGauge != null)
			{
				float num = 0;
				// A zero denominator leaves the gauge empty; otherwise 3 of 10 fills 0.3 of it.
				if (mission.denom != 0)
				{
					num = (float)mission.numer / (float)mission.denom;
				}
				imgGauge.fillAmount = num;
			}

			if (anim != null)
			{
				anim.SetTrigger("entry");
			}
		}
	}
}
