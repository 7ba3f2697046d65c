/*
 * Fills one row of the PvP battle log from an SCLog: opponent, devils, win or loss, time since the
 * battle, coin reward and a revenge button. Refresh runs Setup again on the same row, so listeners
 * are cleared before being added. Clicks go out through onClickBattle and onClickChallengedParty
 * with the log entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;

using SCLog = Peltevex.Http.Pvp.SCLog;


namespace Peltevex.Scenes.Pvp
{
	public class ItemLogView : ItemBaseView {
		
		[SerializeField]
		private Transform txtResultSuccessRoot;
		[SerializeField]
		private Transform txtResultFailureRoot;
		[SerializeField]
		private UnityEngine.UI.Text txtResultLog;
		[SerializeField]
		private TextWithRawImage txtRewardValue;
		[SerializeField]
		private TextWithRawImage txtRewardValue2;
		
		[SerializeField]
		private Button btn;
		[SerializeField]
		private TextWithRawImage txtBtnValue;
		
		[SerializeField]
		private UnityEngine.UI.Text trsRevengeImpossible;
		[SerializeField]
		private UnityEngine.UI.Text trsRevengeSuccess;
		[SerializeField]
		private UnityEngine.UI.Text trsRevengeFailure;
		
		[SerializeField]
		private Button btnChallengedParty;
		
		public Action<SCLog> onClickBattle;
		public Action<SCLog> onClickChallengedParty;
		
		private bool isLock;

		/// <summary>
		/// Hides Object.Instantiate. The inner call takes one argument, so it resolves to Unity's
		/// Instantiate, copies the pvp_log prefab, and yields null if the copy is not a GameObject.
		/// </summary>
		new public static GameObject Instantiate()
		{
			var prefab = Resources.Load("Prefabs/Pvp/pvp_log");
			var go = Instantiate(prefab) as GameObject;
			return go;
		}
		
		public void Setup(SCLog log, Pvp.Model model)
		{
			isLock = false;
			
			base.SetupPlayer(new SetupPlayerParam(log.user.name, log.user.lv, log.user.smn_id));
			base.SetupDevils(new SetupPvpDevilsParam(log.user.usr_id, log.devils));
			
			// A result of 1 shows the success mark and 0 the failure mark; any other value shows
			// neither.
			txtResultSuccessRoot.gameObject.SetActive(1 == log.result);
			txtResultFailureRoot.gameObject.SetActive(0 == log.result);
			
			var resultTime = GetStringElapsedTime(log.result_time);
			txtResultLog.text = resultTime;
			
			SetupResourceItem(txtRewardValue, "item_ic_warresult", log.reward_pvp_coin);
			// string.Empty with 0 gets past the null check in SetupResourceItem, so the second
			// reward counter is hidden.
			SetupResourceItem(txtRewardValue2, string.Empty, 0);
			
			var isEnableBtn = false;
			// Revenge is offered only when revenge is 0. Otherwise the button is not interactable
			// and the row plays lock_entry. Values 1, 2 and 3 show the failure, success and
			// impossible labels.
			if(0 == log.revenge){
				isEnableBtn = true;
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() => {
					if(null != onClickBattle){
						onClickBattle(log);
					}
				});
				SetupResourceItem(txtBtnValue, "item_ic_pp", log.use_point);
			}
			else{
				isLock = true;
			}
			btn.interactable = isEnableBtn;
			
			btnChallengedParty.onClick.RemoveAllListeners();
			btnChallengedParty.onClick.AddListener(() => {
				if(null != onClickChallengedParty){
					onClickChallengedParty(log);
				}
			});
			
			trsRevengeImpossible.gameObject.SetActive(3 == log.revenge);
			trsRevengeSuccess.gameObject.SetActive(2 == log.revenge);
			trsRevengeFailure.gameObject.SetActive(1 == log.revenge);
			
			base.SetupEventBonus(model.Log.event_bonus);
			
			if(isLock){
				anim.SetTrigger("lock_entry");
			}
			else{
				anim.SetTrigger("entry");
			}
		}

		public void Refresh(SCLog log, Pvp.Model model)
		{
			this.Setup(log, model);
		}
	}
}
