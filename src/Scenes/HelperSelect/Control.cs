/*
 * Drives the helper-select screen over the shared devil list. The first OnStart builds the
 * background, list view, info text and back button; a later one only refreshes the sort label,
 * filter state and list on the existing view. StartControl binds the view and back button
 * callbacks and StopControl clears them, so StartControl needs OnStart to have run. Tapping a
 * devil sends a helper-set request and, on success, stores its uniq in the result and goes back
 * with it; long-pressing opens the devil detail screen.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using System;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Scenes.Result;
using Peltevex.Sys.Scene;
using Peltevex.Utility.MVC;
using Peltevex.Game;
using Peltevex.Game.DevilList;

namespace Peltevex.Scenes.HelperSelect
{
  public class Control : MonoBehaviour
  {
    private Scene scene_;
    private Model model_;
    private Result result_;

    private Game.DevilList.View view_;

    private Game.Party.Connect connect_ = new Game.Party.Connect();

    private Common.UI.ButtonBack btnBack_;

    public void OnInit()
    {
    }
    public void OnStart()
    {
      // メインメニュー生成
      Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.Party);

      if (view_ == null)
      {
        // 背景作成
        Game.Party.BG.Create();

        // ビュー作成
        view_ = Game.DevilList.View.Create(
          model_.Devils,
          Model.DevilNum,
          Model.DevilMax,
          0,
          model_.SortIndex,
          model_.SortName,
          model_.FilterIndex,
          model_.IsAscend,
          model_.focusIndex);

        Peltevex.Common.UI.InfoView.Create(model_.Desc, "devil_list");

        // 戻るボタン
        btnBack_ = Common.UI.ButtonBack.Create(view_.transform);
      }
      else
      {
        // sortNameをViewに渡して更新
        view_.ChangeSort(model_.SortName);
        view_.EnableFilter(model_.EnableFilter);

        view_.SetupDevil(
          model_.Devils,
          Model.DevilNum,
          Model.DevilMax,
          0,
          model_.SortIndex,
          0);
      }
    }
    public void StartControl()
    {
      // ボタンコールバック登録

      // 閉じるボタン
      btnBack_.onClick = () =>
      {
        scene_.OnBackScene();
      };

      view_.onSort = () =>
      {
        var arg = SortFilter.Argument.Create(
          model_.sortItems,
          (int)model_.SortIndex,
          model_.IsAscend,
          (int)model_.FilterType,
          false,
          model_.FilterIndex,
          model_.filterItems1, model_.filterTab1, model_.FilterIndex,
          model_.filterItems2, model_.filterTab2, model_.FilterIndex,
          model_.filterItems3, model_.filterTab3, model_.FilterIndex,
          model_.filterItems4, model_.filterTab4,
          model_.filterMsg, 0, 0, null);

        // The sort/filter screen is added on top rather than replacing this one.
        scene_.OnAddScene("SortFilter", arg);
      };

      // タッチ系
      view_.onClick = (devil) =>
      {
        // Input is stopped while the request runs; only the failure path turns it back on, since
        // success leaves the scene.
        scene_.OnStopControl();

        connect_.RequestHelperSet(devil.uniq, (res) =>
        {
          if (res != null)
          {
            result_.helper = devil.uniq;
            scene_.OnNextScene();
          }
          else
          {
            scene_.OnStartControl();
          }
        });
      };


      // タッチ系
      view_.onLongPress = (devil) =>
      {
        // 押したデビルのIndex検索してフォーカス
        var index = Array.FindIndex(model_.Devils, t => (t == devil));
        // Matches by reference; with no match the index is -1 and the saved focus stays as it was.
        if (index >= 0)
        {
          model_.focusIndex = index;
        }

        // 詳細へ
        var next_attr = Sys.Scene.Attribute.Backable;
        // The detail screen gets the chosen uniq plus every uniq in the list.
        next_attr.arg = new Scenes.Devil.Argument(devil.uniq, model_.DevilUniqIds);
        scene_.OnNextScene("Devil", next_attr);
      };
    }
    public void StopControl()
    {

      // 閉じるボタン
      btnBack_.onClick = null;
      view_.onSort = null;

      view_.onClick = null;
      view_.onLongPress = null;
    }

    public void OnEnd()
    {
    }
  }
}
