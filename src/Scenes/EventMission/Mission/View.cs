/*
 * Builds the event mission list screen. Create loads the prefab and runs Setup, which asks the
 * model for finished and unfinished missions and adds one HeadlineView per non-empty list under
 * the content transform. Refresh clears that content before rebuilding it. Each headline's receive
 * and jump events are forwarded to this view's own onReceive and onJump.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Utility;

namespace Peltevex.Scenes.EventMission.Mission {
  public class View : Peltevex.Utility.MVC.View {
    public Action<int> onReceive;
    public Action<Peltevex.Http.Game.SCTransition> onJump;

    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Transform trsContent;
    [SerializeField]
    private GameObject goNoItem;

    public static View Create(Model model) {
      View v = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/EventMission/Mission/evemt_mission_ui", null, "eventmission_mission");
      v.Setup(model);
      return v;
    }
    
    public void Refresh(Model model) {
      ObjectUtil.clearChildren(trsContent);
      Setup(model);
    }
    
    private void Setup(Model model) {
      List<Peltevex.Http.EventMission.SCMission> finished_list;
      List<Peltevex.Http.EventMission.SCMission> unfinished_list;
      model.GetMission(out finished_list, out unfinished_list);
      if(finished_list.Count > 0) {
        var finished_view = HeadlineView.Create(model, finished_list, true, trsContent);
        // The lambda reads onReceive only when it fires, so a handler assigned after Create still
        // gets the event.
        finished_view.onReceive = (id)=>{ if(onReceive != null) onReceive(id); };
        finished_view.onJump = (trns)=>{ if(onJump != null) onJump(trns); };
      } 
      if(unfinished_list.Count > 0) {
        var unfinished_view = HeadlineView.Create(model, unfinished_list, false, trsContent);
        unfinished_view.onReceive = (id)=>{ if(onReceive != null) onReceive(id); };
        unfinished_view.onJump = (trns)=>{ if(onJump != null) onJump(trns); };
      }
      // The empty marker is shown only when both lists are empty, and is hidden again after a
      // refresh that finds missions.
      var is_noitem = (finished_list.Count == 0) && (unfinished_list.Count == 0);
      if(goNoItem != null) goNoItem.SetActive(is_noitem);    
        
      
      // The entry animation replays on every Setup, including each Refresh.
      anim.SetTrigger("entry");
    }
  }
}
