/*
 * Drives the rank-up screen. OnStart builds the background, view, info banner and back button
 * once, then either runs the event-tutorial drama or plays a greeting voice. StartControl wires
 * the view and back-button callbacks and StopControl clears them, so input is live only between
 * those two calls. A rank-up tap stops control and asks Scene to execute the rank-up. OnEndRankup
 * then restarts control and animates the new rank. During the tutorial a second drama follows,
 * after which the scene goes back.
 */
using UnityEngine;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys.Sound;
using Peltevex.Http.Prize;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Society.Rankup {
  /// <summary>
  /// 学舎ランクアップシーンコントロール
  /// </summary>
  public class Control : MonoBehaviour {
    private Scene scene_;
    private Model model_;
    private ButtonBack btnBack_;
    private View view_;
    private Common.UI.Dialog.View dialog_;

    public Control () { }

    /// <summary>
    /// オブジェクト構築完了時に呼ばれます
    /// </summary>
    public void OnInit () { }

    /// <summary>
    /// シーンが準備完了した時に呼ばれます
    /// </summary>
    public void OnStart () {

      Game.MainMenu.Control.Remove();

      // Guards against building the view a second time if OnStart runs again.
      if (view_ == null) {

        Game.Society.BG.Create(true);
        view_ = View.Create(model_.Rank_data, model_.Current_rank, model_.Total_fame);

        InfoView.Create(TALVORA.Text.Manager.GetText("society_rankup_msg"), "society_rankup");
        btnBack_ = ButtonBack.Create(view_.transform);

        if (model_.igt != null) {
          view_.IgtSet();
          Game.Drama.ViewOnDrama.Create(model_.igt, "003", (bool is_skip) => {
            Http.Society.SCSocietyRankup rankupData = null;
            for (int i = 0; i < model_.Rank_data.Length; i++) {
              // The tutorial ranks up to the rank right after the current one. For example,
              // current rank 2 picks the entry with id 3. If no such entry exists, nothing is
              // sent.
              if (model_.Rank_data[i].id == model_.Current_rank + 1) {
                rankupData = model_.Rank_data[i];
                break;
              }
            }
            if (rankupData != null) {
              scene_.ConnectReceive(rankupData, OnEndRankup);
            }
          });
        } else {
          Sys.Sound.Voice.Player.Play(Game.Facility.Serif.CueSheetName, Game.Facility.Serif.GetSocietyRankVoice(), 0);
        }
      }
    }

    /// <summary>
    /// 操作が開始可能になった時に呼ばれます
    /// </summary>
    public void StartControl () {
      btnBack_.onClick = () => { scene_.OnBackScene(); };
      view_.onRankup = (Http.Society.SCSocietyRankup value) => {
        // Handlers are cleared first so that a second tap cannot send a duplicate request. Scene
        // restarts control if the request fails.
        StopControl();
        scene_.ConnectReceive(value, OnEndRankup);
      };
      view_.onClickPrize = (value) => {
        if (value == null) {
          return;
        }
        // Type 1 opens the devil detail scene and types 2 and 3 open the item scene. Any other
        // type is ignored.
        switch (value.type) {
          case 1:
            AddSceneDevil(value);
            break;
          case 2:
          case 3:
            var argument = new ItemSimple.Argument(value, false);
            Sys.Scene.Manager.Add("ItemSimple", argument);
            break;
        }
      };
    }

    /// <summary>
    /// 操作を終了する時に呼ばれます
    /// </summary>
    public void StopControl () {
      view_.onRankup = null;
      view_.onClickPrize = null;
      btnBack_.onClick = null;
    }

    /// <summary>
    /// シーンが終了する時に呼ばれます
    /// </summary>
    public void OnEnd () {}

    /// <summary>
    /// イベントチュートリアル 
    /// </summary>
    public void IgtNext() {
      view_.IgtEnd();
      Game.Drama.ViewOnDrama.Create(model_.igt, "004", IgtEnd);
    }

    /// <summary>
    /// イベントチュートリアル 終了
    /// </summary>
    public void IgtEnd (bool is_skip) {
      scene_.OnBackScene();
    }

    private void OnEndRankup() {
      StartControl();
      Sys.Sound.Voice.Player.Play(Game.Facility.Serif.CueSheetName, Game.Facility.Serif.GetSocietyRankupVoice(), -1);
      view_.Rankup(model_.Current_rank);

      if (model_.igt != null) {
        IgtNext();
      }
    }

    private void AddSceneDevil(SCPrize prize) {

      var dataBd = Context.FindDevil(prize.id);
      if (dataBd == null) {
        return;
      }

      var data = new SCDevil();
      data.createFrom(dataBd);

      int num;
      // If param is not a number, TryParse leaves num at 0, so arc becomes 0.
      int.TryParse(prize.param, out num);
      data.arc = num;

      var attribute = new DevilSimple.Argument(data);
      Sys.Scene.Manager.Add("DevilSimple", attribute);
    }
  }
}
