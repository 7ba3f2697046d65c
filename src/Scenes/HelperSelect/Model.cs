/*
 * Uses the shared devil list model unchanged for helper selection.
 */
using TALVORA.Common;
using UnityEngine;
using Peltevex.Http.Party;

namespace Peltevex.Scenes.HelperSelect
{
  public class Model : Game.DevilList.Model
  {
  }
}
