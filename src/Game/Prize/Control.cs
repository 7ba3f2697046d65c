/*
 * Wraps a prize View and relays its click and long press to the onClick and onLongPress fields,
 * together with Index, while enabled. The constructor installs default handlers that open a detail
 * scene: a devil view for devil prizes and an item view for anything else. Callers may replace
 * those handlers. Disable silences both events and turns off the long-press display.
 */
using UnityEngine;

namespace Peltevex.Game.Prize {
  /// <summary>
  /// Viewを扱うことで面倒な処理をまとめて請け負う。
  /// </summary>
  public class Control {
    public System.Action<Http.Prize.SCPrize, int> onClick = null;
    public System.Action<Http.Prize.SCPrize, int> onLongPress = null;

    private View view_;
    private bool enabled;

    public Control(Http.Prize.SCPrize prize, Transform parent, string group, bool isAnim = true, bool nameDisp = false, bool is_write_free = false,string ext=""){
      view_ = View.Create (prize, parent, group,isAnim,nameDisp,true,-1, is_write_free,ext);
      // The handlers and the enabled flag are read on each event, so swapping them later takes
      // effect at once.
      view_.onClick = (_prize) => {
        if (onClick != null && enabled) {
          onClick(_prize, Index);
        }
      };
      view_.onLongPress = (_prize) => {
        if (onLongPress != null && enabled) {
          onLongPress(_prize, Index);
        }
      };
      SetDefaultOnClick();
      SetDefaultOnLongPress();
      Enable ();
    }

    public int Index { get; set; }

    public void Enable(){
      enabled = true;
      // The long-press display follows whether a long-press handler is set at this moment, so call
      // Enable again after changing onLongPress.
      view_.IsLongPressView = (onLongPress != null);
    }

    public void Disable(){
      enabled = false;
      view_.IsLongPressView = false;
    }

    public void SetDefaultOnClick(){
      onClick = OnDefaultClick;
    }
    public void SetDefaultOnLongPress(){
      onLongPress = OnDefaultClick;
    }

    public void Entry(){
      view_.Entry ();
    }

    public void Out(){
      view_.Out ();
    }

    public View GetView () {
      return view_;
    }
    //=================================================================
    // Private methods.
    //=================================================================
    void OnDefaultClick (Http.Prize.SCPrize prize, int index) {
      if(prize.type == (int)Http.Prize.Type.Devil) {
        AddSceneDevil (prize, index);
        return;
      }

      Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
    }

    void AddSceneDevil (Http.Prize.SCPrize prize, int index) {
      Http.Devil.SCDevil devil=Utility.GetDevil(prize);
      // A prize whose devil is missing from master data opens nothing.
      if(devil == null) {
        return;
      }

      Peltevex.Sys.Scene.Manager.Add("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument (devil, false, false, 0, false, false, false, false, false));
    }
  }
}
