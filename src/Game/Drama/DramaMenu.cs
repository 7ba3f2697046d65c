/*
 * Runs the drama screen's corner buttons. Create loads the prefab, and Setup wires each button to
 * a public callback that the owner assigns afterwards. An Animator holds the state of the button
 * cluster, and PushBtnAnim chooses a trigger from that state. Auto mode plays the out trigger,
 * shows the stop-auto button when the animation event fires, and turns off raycasts on the menu
 * button until auto is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Common.Animation;

namespace Peltevex.Game.Drama
{
  /// <summary>
  /// ステージドラマ画面：右上右下にある機能ボタン
  /// </summary>
  public class DramaMenu : MonoBehaviour
  {
    public System.Action onClickMenu;     // ステージメニュー表示
    public System.Action onClickLog;      // ログ表示
    public System.Action onClickAuto;     // オート開始
    public System.Action onClickSkip;     // スキップ開始
    public System.Action onClickStopAuto; // オート停止
    //
    [SerializeField] private Animator anim;
    [SerializeField] private EventReceiver ev_anim;
    //
    [SerializeField] private Button buttonMenu_;
    [SerializeField] private Button buttonLog_;
    [SerializeField] private Button buttonAuto_;
    [SerializeField] private Button buttonSkip_;
    [SerializeField] private Button buttonStopAuto_;
    //
    private bool is_init_auto = false;

    public static DramaMenu Create(Transform trs, bool is_init_auto)
    {
      // Setup runs before the caller can assign any callback, so each click handler checks its
      // callback for null when it is clicked.
      var ret = Sys.UI.Manager.Create<DramaMenu>("Prefabs/Drama/drama_menu_btn", trs, null, null, Layer.UI, false);

      ret.Setup(is_init_auto);

      return ret;
    }

    public void EnableButtonSkip(bool enable)
    {
      buttonSkip_.interactable = enable;
    }


    public void Open()
    {
      PushBtnAnim(true);
    }


    public void Close()
    {
      PushBtnAnim(false);
    }


    private void Setup(bool is_init_auto)
    {
      this.is_init_auto = is_init_auto;

      buttonMenu_.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
      {
        if (null != onClickMenu)
        {
          // メニューパネル表示
          this.onClickMenu();
        }
      }));

      buttonAuto_.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
      {
        PushBtnAnim();
        anim.SetTrigger("out");
        //
        buttonMenu_.gameObject.GetComponent<Image>().raycastTarget = false; // drama backを操作させる
        // The handler is assigned rather than added, so pressing Auto again replaces it instead of
        // stacking handlers.
        ev_anim.onEvent = (int i) =>
        {
          buttonStopAuto_.gameObject.SetActive(true);
        };
        //
        if (null != onClickAuto)
        {
          // オートに入る
          onClickAuto();
        }
      }));

      buttonLog_.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
      {
        PushBtnAnim();
        //
        if (null != onClickLog)
        {
          // ログに入る
          this.onClickLog();
        }
      }));

      buttonSkip_.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
      {
        PushBtnAnim();
        if (null != onClickSkip)
        {
          // スキップに入る
          this.onClickSkip();
        }
      }));

      buttonStopAuto_.onClick.AddListener(new UnityEngine.Events.UnityAction(() =>
      {
        // Clearing the handler first keeps a late animation event from showing the stop button
        // again after it is hidden below.
        ev_anim.onEvent = null;
        buttonMenu_.gameObject.GetComponent<Image>().raycastTarget = true;
        //
        if (this.is_init_auto == true)
        {
          // 初回オート表示時はアニメーションスキップ
          this.is_init_auto = false;
        }
        else
        {
          // 初期状態に巻き戻して通知を戻す
          anim.Rebind();
        }
        // Setup skips the entry trigger in auto mode, so the first stop only clears the flag.
        // Later stops call Rebind first so that entry plays from the initial state.
        anim.SetTrigger("entry");
        buttonStopAuto_.gameObject.SetActive(false);
        if (null != onClickStopAuto)
        {
          // オートを止める
          this.onClickStopAuto();
        }
      }));

      // In auto mode the stop button shows at once and menu raycasts stay off. Otherwise entry
      // plays immediately.
      buttonStopAuto_.gameObject.SetActive(is_init_auto);
      if (is_init_auto == true)
      {
        buttonMenu_.gameObject.GetComponent<Image>().raycastTarget = false;
      }
      else
      {
        buttonMenu_.gameObject.GetComponent<Image>().raycastTarget = true;
        anim.SetTrigger("entry");
      }
    }


    private void PushBtnAnim(bool is_open = false)
    {
      // In the normal state only an open request fires "preseed", and a close does nothing. From
      // any other state, "close_preseed" fires whatever is_open is.
      if (anim.GetCurrentAnimatorStateInfo(0).IsName("drama_menu_button_normal"))
      {
        // 通常
        if (is_open == true)
        {
          // 開く
          anim.SetTrigger("preseed");
        }
      }
      else
      {
        anim.SetTrigger("close_preseed");
      }
    }

  }
}
