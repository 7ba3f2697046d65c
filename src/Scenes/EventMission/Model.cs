/*
 * State shared by the event mission top scene and its control. EventType tells which sub-scene a
 * top button opens.
 */
using UnityEngine;
using Peltevex.Utility.MVC;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission {
  public class Model {
    public enum EventType {
      Mission = 0,
      Shop,
      Reward,
    }

    public bool isAnimEntry = true;
    public bool isNeedRequestEventMission;
    public int evt_id;
    public EventMissionResponse response;
    public int play_drama_index;
  }
  public class Result {
  }
}
