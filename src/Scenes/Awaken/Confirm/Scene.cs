/*
 * Connects the scene manager's lifecycle calls to Control and records the id of the last scene it
 * added, so Control can tell whether the next scene is a detail overlay.
 */
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Awaken.Confirm {
  public class Scene : Peltevex.Common.Scene.Base {
    public Argument argument;
    private Control control_;
    /// <summary>
    /// Empty until OnAddScene runs; Control treats any id other than the two overlay ids as a full
    /// scene change.
    /// </summary>
    private string add_scene = string.Empty;

    public override void OnInitScene() {
      control_.OnInit();
    }
    public override void OnStartScene() {
      control_.OnStart(add_scene);
    }
    public override void OnStartControl() {
      this.enableBack = true;
      control_.StartControl();
    }
    public override void OnStopControl() {
      this.enableBack = false;
      control_.StopControl();
    }
    public override void OnEndScene() {
      control_.OnEnd(add_scene);
    }
    protected override void OnOverrideDestroyScene() {
      // Drops the UI objects created in the awaken_confirm group, which the confirm view and its
      // cost button use.
      TALVORA.uGUI.Manager.ClearGroup("awaken_confirm");
    }

    public override void OnBackScene() {
      base.OnBackScene();
    }
    public void OnAddScene(string sceneId, object arg = null) {
      add_scene = sceneId;
      Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
    }

    protected override void ReceiveArgument(string prevSceneId, object _arg) {
      base.ReceiveArgument(prevSceneId, _arg);
      // The argument must be a Confirm Argument; any other type throws InvalidCastException.
      argument = (Argument)_arg;
    }
  }
}
