/*
 * Holds the event ID and fetched reward response for the reward screen. Result carries nothing
 * back to the previous scene.
 */
using Peltevex.Utility.MVC;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission.Reward
{
  public class Model
  {
    public int evt_id;
    public EventMissionRewardGetResponse response;
  }

  public class Result {
  }
}
