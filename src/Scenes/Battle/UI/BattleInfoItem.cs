/*
 * Toast item that shows one line of text; initialize copies the string into its assigned Text.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Battle.UI
{
  public class BattleInfoItem : ToastItem<BattleInfoItem>
  {
    public Text text_ = null;

    public void initialize(string text)
    {
      this.text_.text = text;
    }
  }
}
