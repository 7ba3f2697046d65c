/*
 * Shows the reward screen: the collected item total, the event item icon and name, and a recycling
 * scroll list of reward rows. The scroll calls _setup for each row it starts or updates, which
 * fills an ItemView from the stored model and forwards its claim through onGet. Refresh swaps in
 * the new model and refreshes the scroll; the total text is set only in Setup.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SCTrns = Peltevex.Http.Game.SCTransition;
using SCProductItem = Peltevex.Http.Shop.SCProductItem;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission.Reward {
  public class View : Peltevex.Utility.MVC.View {
    public Action<SCReward> onGet;

    [SerializeField]
    private Animator			anim;
    [SerializeField]
    private Text			txtItemName;
    [SerializeField]
    private RawImage 		rimgItem;
    [SerializeField]
    private Text			txtTotalValue;
    [SerializeField]
    private ReuseScroll		rscr;
    
    private Model				model_;
    
    public static View Create(Model model) {
      View v = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/EventMission/Reward/event_collection_ui", null, "eventmission_reward");
      v.Setup(model);
      return v;
    }
    
    public void Refresh(Model model) {
      model_ = model;
      rscr.Refresh();
    }
    
    private void Setup(Model model) {
      model_ = model;
      
      // 収集済みアイテム数.
      if(txtTotalValue != null) txtTotalValue.text = model.response.total_event_item.ToString();
      // イベント報酬獲得用アイテム.
      Game.EventMission.Utility.LoadItemIcon(rimgItem, model.evt_id);
      txtItemName.text = Game.EventMission.Utility.GetItemName(model.evt_id);
      // 獲得ラインナップ.
      SetupList();
      
      anim.SetTrigger("entry");
    }
  
    private void SetupList() {
      rscr.Clear();
      rscr.onStartItem = _setup;
      rscr.onUpdateItem = _setup;
      // The list opens on the index chosen by GetFocusIndex.
      rscr.Setup(model_.response.rewards.Length, GetFocusIndex());
    }
    
    private void _setup(int idx, GameObject go) {
      // Row indexes beyond the reward array are ignored.
      if(idx >= model_.response.rewards.Length)
        return;

      ItemView view = go.GetComponent<ItemView>();
      view.Setup(model_, model_.response.rewards[idx]);
      view.onGet = (reward)=>{ if(onGet != null) onGet(reward); };
    }

    /// <summary>
    /// Walks the rewards in order, skipping nulls, and keeps the last index that is both within the
    /// collected total and already received. It stops at the first reward that fails either test.
    /// For example, needs of 10, 20 and 50 with a total of 30, the first two received, gives 1. No
    /// rewards, or an unreceived first reward, gives 0.
    /// </summary>
    private int GetFocusIndex() {
      long total_event_item = model_.response.total_event_item;
      SCReward[] rewards = model_.response.rewards;
      int focus_idx = 0;
      for(int i = 0; i < rewards.Length; i++) {
        SCReward reward = rewards[i];
        if(null == reward) {
          continue;
        }
        if(reward.need_event_item > total_event_item) {
          break;
        }
        if(reward.state != Peltevex.Server.Define.Game.EVENT_POINT_REWARD_STATE_RECEIVED) {
          break;
        }
        focus_idx = i;
      }
      return focus_idx;
    }
  }
}
