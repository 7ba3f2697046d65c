/*
 * Fills one opponent row of the PvP fight list from an SCOpponent: player, devils, tier icon, coin
 * reward and the point cost on the battle button. The button reports the opponent through
 * onClickBattle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using CommonStatic = Peltevex.Common.Static;

using SCDevil = Peltevex.Http.Devil.SCDevil;
using SCLog = Peltevex.Http.Pvp.SCLog;
using Peltevex.Game.Pvp;
using Peltevex.Http.Pvp;
using Peltevex;
using Peltevex.Http.Devil;
using Peltevex.Common;

namespace Peltevex.Scenes.Pvp
{
	public class ItemPvpView : ItemBaseView {
		
		[SerializeField]
		private Transform trsIconTier;
		[SerializeField]
		private TextWithRawImage txtRewardValue;
		[SerializeField]
		private Button btn;
		[SerializeField]
		private TextWithRawImage txtBtnValue;
		
		public Action<SCOpponent> onClickBattle;
		
		private IconTierView iconTierView;

		new public static GameObject Instantiate()
		{
			var prefab = Resources.Load("Prefabs/Pvp/pvp_fight_item");
			var go = Instantiate(prefab) as GameObject;
			return go;
		}
		
		public void Setup(SCOpponent opponent, Pvp.Model model)
		{
			base.SetupPlayer(new SetupPlayerParam(opponent.user.name, opponent.user.lv, opponent.user.smn_id));
			base.SetupDevils(new SetupDevilsParam(opponent.devils));
			
			// The previous tier icon is destroyed before a new one is made, so Refresh does not
			// stack icons under trsIconTier.
			if(null != iconTierView){
				DestroyObject(iconTierView.gameObject);
				iconTierView = null;
			}
			iconTierView = IconTierView.Create(opponent.tier, opponent.ranking_point, this.trsIconTier, true);
			
			SetupResourceItem(txtRewardValue, "item_ic_warresult", opponent.reward_pvp_coin);
			
			// Listeners are cleared first, so repeated Setup calls leave one handler, bound to the
			// latest opponent.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() => {
				if(null != onClickBattle){
					onClickBattle(opponent);
				}
			});
			
			SetupResourceItem(txtBtnValue, "item_ic_pp", opponent.use_point);
			
			// The bonus comes from the model's opponent data, not from this row's opponent.
			base.SetupEventBonus(model.Opponent.event_bonus);
			
			anim.SetTrigger("entry");
		}

		public void Refresh(SCOpponent opponent, Pvp.Model model)
		{
			this.Setup(opponent, model);
		}
	}
}
