/*
 * Carries the event ID for the event shop scene.
 */
using UnityEngine;
namespace Peltevex.Scenes.EventMission.Shop
{
  public class Argument
  {
    public int evt_id;
    
    public Argument(int evt_id) {
      this.evt_id = evt_id;
    }
  }
}
