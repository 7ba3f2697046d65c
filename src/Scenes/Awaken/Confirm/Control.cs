/*
 * Drives the awaken confirm scene for its Scene class. It builds the view on the first start,
 * starts the tutorial drama when asked, and wires the view's buttons while control is active,
 * clearing them on stop. Pressing yes adds the DoAwaken scene with the same devil, scroll and
 * tutorial data. The devil and item detail scenes open on top of it, and coming back from them
 * leaves the view as it was.
 */
using UnityEngine;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Drama;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Awaken.Confirm {
  public class Control : MonoBehaviour {
    private Scene scene_;
    private View view_;
    private ButtonBack  btnBack_;
    private GameObject awaken_ui = null;

    public void OnInit() {
    }
    /// <summary>
    /// nextSceneId is the last scene this scene added; ItemSimple and DevilSimple are overlays, so
    /// coming back from them needs no restart.
    /// </summary>
    public void OnStart(string nextSceneId) {
      if (view_ == null) {
        view_ = View.Create(scene_.argument.devil, scene_.argument.hasScrollNum, scene_.argument.useScroll);
        btnBack_ = ButtonBack.Create(view_.transform);
      } else {
        switch (nextSceneId) {
        case "ItemSimple":
        case "DevilSimple":
          break;
        default:
          view_.GetComponent<Canvas>().enabled = true;
          view_.Restart();
          break;
        }
      }

      var igt = scene_.argument.igt;
      if (scene_.argument.isTutorial && igt != null) {
        int index = 0;
        //draw the others tutorial.
        view_.OnDramaStart(index);

        ViewOnDrama.End();
        // Tap and end events from drama "003" go back to the view, where a tap on the yes button's
        // tag presses that button.
        ViewOnDrama.Create(igt, "003", delegate (bool is_skip) {
          OnTutorialEnd(index);
        }, delegate (string _tag) {
          OnTutorialTap(index, _tag);
        });
      }
    }
    public void StartControl() {
      btnBack_.onClick = delegate() {
        scene_.OnBackScene();
      };
      // The first call looks up the object tagged fusion_ui and keeps it; later calls only turn
      // its canvas back on, which OnEnd turned off.
      if (awaken_ui == null) awaken_ui = GameObject.FindWithTag("fusion_ui");
      else awaken_ui.GetComponent<Canvas>().enabled = true;

      view_.onClickYes   = delegate () {
        var arg = new Peltevex.Scenes.Awaken.DoAwaken.Argument(scene_.argument.devil, scene_.argument.useScroll, scene_.argument.isTutorial, scene_.argument.igt);
        scene_.OnAddScene("Awaken.DoAwaken", arg);
        awaken_ui.GetComponent<Scenes.Awaken.View>().Rscr.Clear();	// レアリティフレームを消す
        // Clears every handler so none of them fires again while DoAwaken runs.
        StopControl();
      };
      view_.onClickNo    = delegate () {
        scene_.OnBackScene();
      };
      view_.onLongPressDevil = OnLongPressDevil;
      view_.onClickItem      = OnClickItem;
    }
    public void StopControl() {
      btnBack_.onClick       = null;
      view_.onClickYes       = null;
      view_.onClickNo        = null;
      view_.onLongPressDevil = null;
      view_.onClickItem      = null;
    }
    /// <summary>
    /// Hides the view and the fusion_ui canvas, except when the next scene is one of the detail
    /// overlays.
    /// </summary>
    public void OnEnd(string nextSceneId) {
      switch (nextSceneId) {
      case "ItemSimple":
      case "DevilSimple":
        break;
      default:
        view_.End();
        view_.GetComponent<Canvas>().enabled = false;
        if (awaken_ui != null) awaken_ui.GetComponent<Canvas>().enabled = false;
        break;
      }
    }

    private void OnLongPressDevil(Http.Devil.SCDevil devil) {
      scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil, false));
    }
    private void OnClickItem(Http.Prize.SCPrize prize) {
      scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false));
    }

    private void OnTutorialTap(int index, string tag) {
      view_.InvokeDramaTap(index, tag);
    }
    private void OnTutorialEnd(int index) {
      view_.OnDramaEnd(index);
    }
  }
}
