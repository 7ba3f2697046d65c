/*
 * Runs the event reward scene lifecycle. Init sends the reward list request and prepares the
 * control, and the later start, control and end steps return early if that request set the error
 * flag. The received argument supplies the event ID. Destroying the scene clears the reward UI
 * group, the background and the chat.
 */
using UnityEngine;
using Peltevex.Common.Scene;
using Http = Peltevex.Http;
using TALVORA.Http.Status;
using Peltevex.Http.EventMission;

namespace Peltevex.Scenes.EventMission.Reward
{
  public class Scene : Peltevex.Common.Scene.Base
  {
    private Control control_;
    private Model model_;
    private Result result_;

    // progressID.
    private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
    // connect.
    private Connect connect_ = new Connect();

    // Use this for initialization.
    public override void OnInitScene () {
      // 通信
      this.Connect();

      this.control_.OnInit();
    }

    public override void OnInitSceneWait() {}

    public override void OnStartScene () {
      // The flag is set by the reward list callback when its result code is not NONE, so a failed
      // fetch skips BGM and screen setup.
      if(this.connect_.error) return;

      Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home");

      this.control_.OnStart();
    }

    public override void OnStartSceneWait() {}

    public override void OnStartControl() {
      if (this.connect_.error) return;

      this.enableBack = true;
      this.control_.StartControl();
    }

    public override void OnStopControl() {
      if (this.connect_.error) return;

      this.enableBack = false;
      this.control_.StopControl();
    }

    public override void OnPrepareEndScene (bool isNextAddScene)
    {
    }
    
    public override void OnPrepareEndSceneWait() {}
    
    public override void OnEndScene () {
      if (this.connect_.error) return;

      this.control_.OnEnd();
    }

    protected override void OnOverrideDestroyScene() {
      TALVORA.uGUI.Manager.ClearGroup("eventmission_reward");
      Peltevex.Game.EventMission.BGView.Remove();
      Peltevex.Game.Chat.Control.Close();
    }

    public override void OnBackScene()
    {
      base.OnBackScene();
    }

    public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
    {
      // With a null or empty scene ID the scene goes back, passing the empty result. Otherwise it
      // changes to the given scene with its attribute.
      if (string.IsNullOrEmpty(sceneId))
      {
        Peltevex.Sys.Scene.Manager.Back(this.result_);
      }
      else
      {
        Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
      }
    }

    public void OnAddScene(string sceneId, object arg)
    {
      Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
    }

    private void ReceiveArgument(string prevSceneId, Argument arg)
    {
      this.model_.evt_id = arg.evt_id;
    }

    private void Connect() {
      // The progress entry is registered before the request and marked done inside the callback on
      // both branches.
      this.addProgress(ProgressID_Connect);
			this.connect_.RequestEventMissionRewardGet(this.model_.evt_id, (_res, res_code)=>{
				if(_res != null) { // レスポンスが正常に帰ってきた時
					this.model_.response = _res;
				} else { // 404.
          Peltevex.Game.EventMission.BGView.Remove();
					Peltevex.Common.Static.ReturnTitle();
				}
        this.setDoneProgress(ProgressID_Connect, true);
			});
    }
  }
}
