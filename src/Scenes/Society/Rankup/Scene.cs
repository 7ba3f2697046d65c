/*
 * Runs the rank-up scene's lifecycle. OnInitScene registers progress entries for the server
 * request and the asset download, and each callback marks its own entry done. The start and
 * control hooks return early when the last request failed; otherwise they forward to Control.
 * ConnectReceive executes a rank-up, updates the model and the player's rank name, then calls back
 * into Control. On failure it restarts control instead.
 */
using UnityEngine;
using System.Collections.Generic;
using Peltevex.Http.Society;


namespace Peltevex.Scenes.Society.Rankup {
  /// <summary>
  /// 学舎ランクアップシーンのシーン処理
  /// </summary>
  public class Scene : Common.Scene.Base{
    /// <summary>
    /// Progress keys are hashes of fixed names, one key per pending load.
    /// </summary>
    private readonly uint ProgressID_Connect = calcHash("connect");
    private readonly uint ProgressID_Ab      = calcHash("ab");

    private Control   control_;
    private Model     model_;
    private Result    result_;

    private Connect connect_ = new Connect();

    /// <summary>
    /// シーン遷移が完了した時に呼ばれます
    /// </summary>
    public override void OnInitScene () {

      // Registered before the request starts, so the request cannot be marked complete before it
      // is registered.
      addProgress(ProgressID_Connect);

      control_.OnInit();
      this.Connect();
      LoadAB();
    }

    /// <summary>
    /// リソースの読込完了時に呼ばれます
    /// </summary>
    public override void OnStartScene () {
      // Skips setup when the last answered request failed.
      if (connect_.error) {
        return;
      }
      Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");
      Sys.Sound.Voice.Player.AddCueSheet(Game.Facility.Serif.CueSheetName);
      control_.OnStart();
    }

    /// <summary>
    /// 操作が開始可能になった時に呼ばれます
    /// </summary>
    public override void OnStartControl () {
      if (connect_.error) {
        return;
      }
      enableBack = true;
      control_.StartControl();
    }

    /// <summary>
    /// 操作終了の指示が来た時に呼ばれます
    /// </summary>
    public override void OnStopControl () {
      if (connect_.error) {
        return;
      }
      enableBack = false;
      control_.StopControl();
    }

    /// <summary>
    /// 終了指示が来た時に呼ばれます
    /// </summary>
    public override void OnEndScene () {
      control_.OnEnd();
    }

    /// <summary>
    /// シーンが終了するときに呼ばれます
    /// </summary>
    protected override void OnOverrideDestroyScene () {
      // Releases the background, the voice cue sheet and every UI object created in the
      // society_rankup group.
      Game.Society.BG.Remove();
      Sys.Sound.Voice.Player.RemoveCueSheet(Game.Facility.Serif.CueSheetName);
      TALVORA.uGUI.Manager.ClearGroup("society_rankup");
    }

    /// <summary>
    /// 戻る指示が来た時に呼ばれます
    /// </summary>
    public override void OnBackScene () {
      Sys.Scene.Manager.Back(result_);
    }

    /// <summary>
    /// [Control]次画面に遷移する
    /// </summary>
    public void OnNextScene (string sceneId = null, Sys.Scene.Attribute attr = null) {
      // A null or empty id goes back to the previous scene with result_.
      if (string.IsNullOrEmpty(sceneId)) {
        Sys.Scene.Manager.Back(result_);
      }
      else {
        Sys.Scene.Manager.Change(sceneId, attr);
      }
    }

    // 通信　エラー時は操作を再開
    public void ConnectReceive(SCSocietyRankup rankup_data, System.Action onEndRankup) {
      connect_.RequestSocietyRankupExec((_res) => {
        // A null response means the request failed. Control was stopped before the request was
        // sent, so it is restarted here to let the player try again.
        if (_res != null) {
          model_.InitializeExec(_res);

          if (onEndRankup != null) {
            // The player profile and the rank_name text variable are updated only when a callback
            // was supplied.
            Game.PlayerInfo.Model.User.rnk = rankup_data.short_name;
            Game.PlayerInfo.Model.User.rnknm = rankup_data.name;
            TALVORA.Text.Manager.SetSystemData("rank_name", Game.PlayerInfo.Model.User.rnknm);
            onEndRankup();
          }
        } else {
          control_.StartControl();
        }
      });
    }

    /// <summary>
    /// 引数受け渡し
    /// </summary>
    private void ReceiveArgument (string prevSceneId, Argument arg) {
      model_.igt = arg.igt;
    }

    private void Connect() {
      connect_.RequestSocietyRankup((_res) => {
        if (_res != null) {
          model_.Initialize(_res);
        }
        else {
          // Without the rank table the scene cannot be shown, so it returns to the title.
          Common.Static.ReturnTitle();
        }
        // Marked done on failure as well as success.
        setDoneProgress(ProgressID_Connect);
      });
    }

    /// <summary>
    /// AssetBundle DL
    /// </summary>
    private void LoadAB () {
      addProgress(ProgressID_Ab);
      TALVORA.Ab.Manager.Download(Game.Facility.Serif.GetData());

      // The asset bundle progress entry is marked done whatever the value of _success.
      Common.AbInitLoader.Setup(
        (_success) => {
          setDoneProgress(ProgressID_Ab);
        });
    }
  }
}
