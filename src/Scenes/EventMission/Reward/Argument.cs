/*
 * Carries the event ID that the reward scene copies into its model.
 */
using UnityEngine;
namespace Peltevex.Scenes.EventMission.Reward
{
  public class Argument
  {
    public int evt_id;
    
    public Argument(int evt_id) {
      this.evt_id = evt_id;
    }
  }
}
