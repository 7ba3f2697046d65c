/*
 * Fills one reward row: the required item count, and a prize icon built from the first prize. It
 * also picks which of the complete overlay, stamp and claim button are shown, using the reward
 * state and whether the event is in its period. The claim button passes this row's reward out
 * through onGet.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.EventMission;
using Peltevex.Utility;

namespace Peltevex.Scenes.EventMission.Reward
{
  public class ItemView : MonoBehaviour
  {
    /// <summary>
    /// 列の一行ごとの View.
    /// </summary>
    
    public Action<SCReward> onGet;

    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Transform trsPrize;
    [SerializeField]
    private Text txtCollectValue;   
    [SerializeField]
    private Transform trsGet;
    [SerializeField]
    private Button btnGet;

    [SerializeField]
    private Transform trsComplete;
    [SerializeField]
    private Transform trsCompleteStamp;

    public void Setup(Model model, SCReward reward) {
      if(reward == null) return;
      
      // 必要数.
      if(txtCollectValue != null) txtCollectValue.text = reward.need_event_item.ToString();
      // アイテム.
      if(trsPrize != null) {
        ObjectUtil.clearChildren(trsPrize);
        var prz = new Peltevex.Game.Prize.Control(reward.prizes[0], trsPrize, "eventmission_reward", true, false, false);
      }

      bool is_complete = false;
      bool is_get = false;
      // The stamp stays on unless an in-progress reward falls inside the event period. A state not
      // listed below keeps all defaults, so only the stamp is shown.
      bool is_completeStamp = true; 
      
      switch(reward.state) { // 0.未達成 1.表示中 2.報酬受け取り済み 3.終了
      case Peltevex.Server.Define.Game.EVENT_POINT_REWARD_STATE_PROGRESS:
        if(Peltevex.Game.EventMission.Utility.IsPeriod(model.evt_id)){
          is_complete = true;
          is_completeStamp = false;
        }
        break;
      
      case Peltevex.Server.Define.Game.EVENT_POINT_REWARD_STATE_ACHIEVED:
        is_get = true;
        break;

      case Peltevex.Server.Define.Game.EVENT_POINT_REWARD_STATE_RECEIVED:
        is_complete = true;
        is_completeStamp = true;
        break;
      }

      if(trsComplete != null) trsComplete.gameObject.SetActive(is_complete);
      if(trsCompleteStamp != null) trsCompleteStamp.gameObject.SetActive(is_completeStamp);  

      if(trsGet != null) trsGet.gameObject.SetActive(is_get);
      // Old listeners are removed first, so a reused row fires only once and only for its current
      // reward.
      btnGet.onClick.RemoveAllListeners();
      btnGet.onClick.AddListener(()=>{ if(onGet != null) onGet(reward); });
      
      anim.SetTrigger("entry");
    }
  }
}
