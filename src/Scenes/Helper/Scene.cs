/*
 * Runs a helper-list screen for a quest. Initialization asks the control to init, then requests
 * the quest's helpers and loads them into the model, going back to the title screen on a null
 * response. The start and control hooks return early while connect_ reports an error, so no BGM,
 * view start or input is set up then. Results from other scenes feed back into the model: a sort
 * result re-sorts it, a party result stores the chosen helper and another result clears the
 * selection flag. View builds a recycled scroll list with an empty first slot and forwards each
 * item's taps to its public actions.
 */
using TALVORA.uGUI;
using System;
using TALVORA.Http;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Friend;
using Peltevex.Http.Party;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.BattleQuestParty;
using Peltevex.Scenes.SortFilter;
using Peltevex.Utility.MVC;
using GameSortFilter = Peltevex.Game.SortFilter;

namespace Peltevex.Scenes.Helper
{
  public class Scene : Common.Scene.Base
  {
    // 操作系統
    private Control control_;

    // モデル
    private Model model_;
    private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

    // 通信系
    private Connect connect_ = new Connect();

    // 初期化処理
    public override void OnInitScene()
    {
      control_.OnInit();
      // Connect reads model_.Quest.id, so the quest must already be set on the model
      // (ReceiveArgument sets it) before this runs.
      Connect();
    }

    // 開始処理
    public override void OnStartScene()
    {
      if (connect_.error) return;
      Sys.Sound.BGM.Player.DownloadAndPlay("bgm_map");
      control_.OnStart();
    }

    // 操作開始
    public override void OnStartControl()
    {
      if (connect_.error) return;
      enableBack = true;
      control_.StartControl();
    }

    // 操作停止
    public override void OnStopControl()
    {
      if (connect_.error) return;
      enableBack = false;
      control_.StopControl();
    }

    public override void OnEndScene()
    {
      control_.OnEnd();
    }


    protected override void OnOverrideDestroyScene()
    {
      // 背景
      Game.Party.BG.Remove();
      Game.Chat.Control.Close();
      // Clears the uGUI group "helper", the same group View.Create places its prefab in.
      TALVORA.uGUI.Manager.ClearGroup("helper");
    }


    public override void OnBackScene()
    {
      base.OnBackScene();
    }

    public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
    {
      if (string.IsNullOrEmpty(sceneId))
      {
        // 戻る
        Sys.Scene.Manager.Back();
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
      model_.Dungeon = arg.dungeon;
      model_.AreaName = arg.areaName;
      model_.Quest = arg.quest;
    }

    // ソート・フィルターから戻ってきたとき
    private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
    {
      // The sort result carries a plain int, cast here to the helper model's sort enum before the
      // order is set and the list re-sorted.
      model_.SortIndex = (Peltevex.Game.Helper.Model.Sort)res.sortIndex;
      model_.SetOrder(res.ascend);
      model_.SortExec();
    }
    private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.BattleQuestParty.Result res)
    {
      model_.selectedHelper = res.helper;
    }

    private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Result.Result res)
    {
      model_.is_selected = false;
    }


    // ここから通信処理群
    private void Connect()
    {
      addProgress(ProgressID_Connect);
      connect_.RequestHelper(model_.Quest.id, (_res) =>
      {
        if (_res != null)
        {
          model_.Initialize(_res.helpers, _res.helper_max);
          model_.igt = _res.igt;
        }
        else
        {
          Common.Static.ReturnTitle();
        }
        // The progress entry is marked done on both the success and the failure path, so the one
        // registered above never stays open.
        setDoneProgress(ProgressID_Connect, true);
      });
    }
  }


  public class View : Peltevex.Utility.MVC.View
  {
    public Action onSort;
    public Action<SCHelper> onClickHelper;
    public Action<SCHelper> onDevil;
    public Action<SCFriend> onFriend;


    [SerializeField]
    private UnityEngine.UI.Text txtNum;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private ReuseScroll rscr;
    [SerializeField]
    private Transform trsSortButtonRoot;


    private GameSortFilter.Button sortFilterButton;
    private ItemTopView npcItemView; 


    // View作成
    public static View Create(SCHelper[] helpers, int helperMax, SCHelper selected, string sortName, bool ascend)
    {
      var view = Sys.UI.Manager.Create<View>("Prefabs/Helper/helper_ui", null, "helper");
      view.Setup(helpers, helperMax, selected, sortName, ascend);
      return view;
    }

    public void ChangeSort(string sortName)
    {
      sortFilterButton.ChangeSort(sortName);
    }



    public void SetupHelper(SCHelper[] helpers, int helperMax, SCHelper selected)
    {
      rscr.Clear();

      // The list is copied so the inserted empty slot does not touch the caller's array; list
      // index i then holds helpers[i-1].
      var helperList = new System.Collections.Generic.List<SCHelper>( helpers );

      // 空文字インサート
      helperList.Insert(0, null);

      // Callbacks are rebound each time a pooled item is started or refreshed, so a reused object
      // always forwards to these actions; slot 1, the first real helper, is also kept for the
      // tutorial tag.
      Action<int, ItemTopView> _setupItem = (idx, view) =>
      {
        if(idx == 1)
        {
          npcItemView = view;
        }

        view.onClick = (_helper) =>
        {
          onClickHelper?.Invoke(_helper);
        };
        view.onClickDevil = view.onLongPressDevil = (_helper) =>
        {
          onDevil?.Invoke(_helper);
        };
        view.onFriend = (_friend) =>
        {
          onFriend?.Invoke(_friend);
        };
      };

      rscr.onStartItem = (idx, go) =>
      {
        // 配列外アクセス回避
        if (idx >= helperList.Count)
        {
          return;
        }

        var view = go.GetComponent<ItemTopView>();
        view.Setup(helperList[idx]);
        _setupItem(idx, view);
      };
      rscr.onUpdateItem = (idx, go) =>
      {
        // 配列外アクセス回避
        if (idx >= helperList.Count)
        {
          return;
        }

        var view = go.GetComponent<ItemTopView>();
        view.Refresh(helperList[idx]);
        _setupItem(idx, view);
      };

      var listIndex = 0;
      if (selected != null)
      {
        // フレンドIDらからリストのインデックスを検索する
        listIndex = helperList.FindIndex(t => ( t != null && t.friend != null && t.friend.user_id == selected.friend.user_id ));
        if (listIndex < 0)
        {
          listIndex = 0;
        }
      }

      // The count includes the empty slot: five helpers give six scroll entries.
      rscr.Setup(helperList.Count, listIndex);

      // The shown count uses helpers.Length, which leaves out the empty slot, e.g. 5 of helperMax.
      txtNum.text = TALVORA.Text.Manager.GetText("game_num_slash_max", helpers.Length, helperMax);
    }
    // チュートリアルノードのタグ設定
    public void TutorialHelperSet(bool isSet)
    {
      if(npcItemView != null && npcItemView.TutorialNode != null)
      {
        // Tags the slot-1 item's tutorial node only while isSet is true and resets it to Untagged
        // otherwise; nothing happens before that slot has been built.
        npcItemView.TutorialNode.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
      } 
    }

    private void Setup(SCHelper[] helpers, int helperMax, SCHelper selected, string sortName, bool ascend)
    {
      // ソートフィルターボタンつくる
      sortFilterButton = GameSortFilter.Button.Create(trsSortButtonRoot, sortName, true);
      sortFilterButton.onClickFilter = () =>
      {
        if (onSort != null)
        {
          onSort();
        }
      };
      sortFilterButton.ChangeSort(sortName);

      SetupHelper(helpers, helperMax, selected);
      anim.SetTrigger("entry");
    }
  }
}
