/*
 * Drives the event reward screen. OnStart builds the background, main menu, chat, view, info text
 * and back button once, and StartControl and StopControl wire or clear the back button and claim
 * handlers. Claiming a reward stops input and sends the claim request. On success it copies the
 * new rewards and item total into the model, then refreshes the view.
 */
using UnityEngine;
using Peltevex.Http.EventMission;
using Peltevex.Game;

namespace Peltevex.Scenes.EventMission.Reward
{
  public class Control : MonoBehaviour
  {
    private Scene scene_;
    private Model model_;
    private View view_;
    
    private Peltevex.Common.UI.ButtonBack btnBack_;
    
    private Connect connect_ = new Connect();

    // Use this for initialization
    public void OnInit() {
      Peltevex.Game.EventMission.BGView.NotRemoveOnce();
    }
    public void OnStart() {
      if(view_ == null) {
        Peltevex.Game.EventMission.BGView.Create(Game.EventMission.Utility.GetEventResourceBGName(model_.evt_id));
        Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.None);
        Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);
        
        view_ = View.Create(model_);
        Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("event_mission_reward_info"), "eventmission_reward");
        btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
      }
    }

    public void StartControl() {
      Peltevex.Game.MainMenu.Control.Start();
      Peltevex.Game.Chat.Control.EnableControl();

      btnBack_.onClick = ()=>{ scene_.OnBackScene(); };
      view_.onGet = (reward)=>{
        // 重複を避ける為
        this.StopControl();
				this.connect_.RequestEventMissionRewardExec(reward.id, (_res, res_code)=>{
					// An error code restores input and leaves the model untouched. A null response
					// without an error code removes the background and returns to the title.
					if(res_code > TALVORA.Http.Status.ErrorFlag.NONE) {
            this.StartControl();
						return;
					}
					if(_res != null && res_code == TALVORA.Http.Status.ErrorFlag.NONE) { // レスポンスが正常に帰ってきた時
            this.StartControl();

            // モデルデータを書き換え
            model_.response.rewards = _res.rewards;
            model_.response.total_event_item = _res.total_event_item;
            new Peltevex.Common.UI.Dialog.Control(string.Empty, _res.dialog_msg, null, null, 
                                                Peltevex.Common.UI.Dialog.Size.Auto, Peltevex.Common.UI.Dialog.Button.Close);
            
            // ビュー更新
            view_.Refresh(model_);
					} else { // 404.
            Peltevex.Game.EventMission.BGView.Remove();
						Peltevex.Common.Static.ReturnTitle();
					}
				});
      };
    }
    public void StopControl() {
      Peltevex.Game.MainMenu.Control.Stop();
      Peltevex.Game.Chat.Control.DisableControl();

      btnBack_.onClick = null;
      view_.onGet = null;
    }

    public void OnEnd() {

    }
  }
}
