/*
 * Forwards the scene lifecycle to Control and bridges arguments and results. ReceiveArgument sets
 * the devil list to order sort, descending, race filter, and copies the argument's data into
 * result_, so going back hands those back with only the helper changed by a successful tap. On end
 * the current focus index is written back into the argument.
 */
namespace Peltevex.Scenes.HelperSelect
{
  public class Scene : Common.Scene.Base
  {
    // 操作系統
    private Control control_;

    // モデル
    private Model model_;

    // 結果
    private Result result_;

    // 初期化処理
    public override void OnInitScene()
    {
      control_.OnInit();
    }

    // 開始処理
    public override void OnStartScene()
    {
      control_.OnStart();
    }

    // 操作開始
    public override void OnStartControl()
    {
      enableBack = true;
      control_.StartControl();
    }

    // 操作停止
    public override void OnStopControl()
    {
      enableBack = false;
      control_.StopControl();
    }

    public override void OnEndScene()
    {
      // フォーカス位置を引数に保存
      var arg = attr.arg as Argument;
      if (arg != null)
      {
        arg.focus = model_.focusIndex;
      }
      control_.OnEnd();
    }

    protected override void OnOverrideDestroyScene()
    {
      // 背景
      Game.Party.BG.Remove();
      TALVORA.uGUI.Manager.ClearGroup("devil_list");
    }

    public override void OnBackScene()
    {
      base.OnBackScene();
    }

    public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
    {
      if (string.IsNullOrEmpty(sceneId))
      {
        // 結果を持って戻る
        Sys.Scene.Manager.Back(result_, null);
      }
      else
      {
        // 指定先へ移動
        Sys.Scene.Manager.Change(sceneId, attr);
      }
    }

    public void OnAddScene(string sceneId, object arg = null)
    {
      // 指定Sceneを加算
      Sys.Scene.Manager.Add(sceneId, arg, null);
    }

    // ここから引数・結果受け取り系処理
    private void ReceiveArgument(string prevSceneId, Argument arg)
    {
      model_.Initialize(
        "HelperSelect",
        Game.DevilList.Model.Sort.Order,
        Game.DevilList.Model.Order.Descend,
        Game.DevilList.Model.Filter.Race);
      model_.Desc = arg.msg;
      model_.focusIndex = arg.focus;

      result_.summoners = arg.summoners;
      result_.parties = arg.parties;
      result_.helper = arg.helper;
    }

    // ソート・フィルターから戻ってきたとき
    private void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res)
    {
      // The sort result's ints are cast to the devil list enums, and only filterIndex1 is used for
      // the filter.
      model_.SortIndex = (Game.DevilList.Model.Sort)res.sortIndex;
      model_.FilterType = (Game.DevilList.Model.Filter)res.filterType;
      model_.FilterIndex = res.filterIndex1;
      model_.SetOrder(res.ascend);
      model_.SortAndFilter();
    }
  }
}
