using Peltevex.Utility.MVC;
using Peltevex.Configuration.DB.TABLE;
using Peltevex.Http.EventMission;
using TALVORA.Lua;

namespace Peltevex.Scenes.EventMission.Reward
{
  public class Model
  {
    /// <summary>
    /// Set by ReceiveArgument before the reward list is requested.
    /// </summary>
    public int evt_id;
    public EventMissionRewardGetResponse response;
  }

  public class Result {
  }
}
