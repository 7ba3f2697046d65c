/*
 * Battle-screen toast whose items each carry one string, handed to the item when the toast base
 * initializes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
namespace Peltevex.Scenes.Battle.UI
{
  /**
   * @desc バトル画面でのInfo
   **/
  public class BattleInfo : Toast<BattleInfo, BattleInfoItem, string>
  {
    protected override void initialize(ref BattleInfoItem item, string text)
    {
      item.initialize(text);
    }
  }
}
