/*
 * Quest list scene: hooks its lifecycle to Control, loads Model from the incoming argument, and
 * moves between scenes through the scene manager.
 */
using TALVORA.uGUI;

using Tutorial = Peltevex.Game.Tutorial;
using Http = Peltevex.Http;

namespace Peltevex.Scenes.Map.QuestList {
public class Scene : Common.Scene.Base{

    private Control control_ = null;
	
    private Model model_ = null;
	
    private Result result_ = null;
	
    public override void OnInitScene()
    {
        control_.OnInit();
    }
	
    public override void OnStartScene()
    {
        control_.OnStart();
    }
	
    public override void OnStartControl()
    {
        // The back key is live only while input is, matching StartControl and StopControl.
        enableBack = true;
        control_.StartControl();
    }
	
    public override void OnStopControl()
    {
        enableBack = false;
        control_.StopControl();
    }
	
    public override void OnEndScene()
    {
        control_.OnEnd();
    }
	
    protected override void OnOverrideDestroyScene()
    {
        // Removes the UI tagged "quest_list", which OnStart uses for the info view and the reward
        // dialog.
        Manager.ClearGroup("quest_list");
    }

    public override void OnBackScene()
    {
        // Going back returns no tutorial and sets the shared area argument's character quest index
        // to -1, so a later visit starts in normal mode.
        result_.tutorial_data = null;
        model_.argArea.chara_quest_idx = -1;
        Sys.Scene.Manager.Back(result_);
    }

    /// <summary>
    /// 次シーンへ
    /// </summary>
    /// <param name="sceneId"></param>
    /// <param name="attr"></param>
    public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
    {
        // An empty or null id means going back with the result rather than changing scene.
        if(string.IsNullOrEmpty(sceneId))
        {
            Sys.Scene.Manager.Back(result_);
        }else
        {
            Sys.Scene.Manager.Change(sceneId, attr);
        }
    }
	
	/// <summary>
    /// 子シーンとして、別シーンを起動する
    /// </summary>
    /// <param name="sceneId"></param>
    /// <param name="arg"></param>
    public void OnAddScene(string sceneId, object arg = null)
    {
        // Opens the scene on top of this one, so the quest list stays underneath.
        Sys.Scene.Manager.Add(sceneId, arg);
    }

    /// <summary>
    /// Copies every field of the incoming argument into the model before OnStart reads it.
    /// </summary>
    private void ReceiveArgument(string prevSceneId, Argument arg)
    {
        model_.Initialize(
            arg.dungeon,
            arg.areaName,
            arg.questID,
            arg.argArea,
            arg.quickStoryQuest,
            arg.igt,
            arg.igt_quest,
            arg.clear_reward,
            arg.offer,
            arg.gacha_data,
            arg.gacha_data_next,
            arg.opn_smn_mission,
            arg.opn_smn_quest,
            arg.force_level
        );
    }

    /// <summary>
    /// 結果を受け取る
    /// </summary>
    /// <param name="prevSceneId"></param>
    /// <param name="resultSceneId"></param>
    /// <param name="res"></param>
    private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Map.Open.Result res)
    {
        // Drops the first-clear reward held by the model when a result comes back.
        model_.Clear_reward = null;
    }
}
}
