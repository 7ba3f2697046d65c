/*
 * Shows the player's symbol: summoner icon, rank badge and level progress. It forwards taps and
 * long presses to the onClick and onLongPress fields. Create instantiates the prefab and Refresh
 * reruns the same setup with tapping enabled. Both end by playing the entry animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.PlayerInfo{
  /// <summary>
  /// ユーザーレベルをアイコンで表示する用
  /// </summary>
  public class SymbolView : MonoBehaviour {

    [SerializeField] private RawImage rimgIcon = null;
    [SerializeField] private Transform trsUserLv = null;
    [SerializeField] private Transform trsRank = null;
    [SerializeField] private Animator anim = null;
    [SerializeField] private Peltevex.Common.UI.LongPressEventWithSE evt = null;
    [SerializeField] private Transform trsCenter = null;
    [SerializeField] private CanvasGroup cvs_group = null;

    public System.Action onClick = null;
    public System.Action onLongPress = null;
    /// <summary>
    /// When is_tap is false, the canvas group stops blocking raycasts, so the symbol ignores
    /// touches.
    /// </summary>
    public static SymbolView Create(int smnId, string rank, int nxtLvExp, int nowLvExp, int exp, int lv , Transform root , bool isLongPressView = false, bool is_tap = true){
      var retval = Sys.UI.Manager.Create<SymbolView>("Prefabs/Common/UI/player_symbol",root);
      retval.Setup(smnId,rank,nxtLvExp,nowLvExp,exp,lv,isLongPressView,is_tap);
      return retval;
    }

    public void Refresh(int smnId, string rank, int nxtLvExp, int nowLvExp, int exp, int lv , bool isLongPressView = false){
      // Always passes true for is_tap, so a refresh turns touches back on even if they were off at
      // creation.
      Setup(smnId,rank,nxtLvExp,nowLvExp,exp,lv,isLongPressView,true);
    }

    public void OnEntry () {
      // Rebind resets the animator to its default state so the entry trigger plays from the start.
      anim.Rebind();
      anim.SetTrigger("entry");

    }

    public void OnOut () {
      anim.SetTrigger("out");
    }

    public Transform GetCenter () {
      return trsCenter;
    }

    /// <summary>
    /// Each call replaces the rank badge and the level view; the listeners are added only once.
    /// </summary>
    void Setup(int smnId, string rank, int nxtLvExp, int nowLvExp, int exp, int lv, bool isLongPressView, bool is_tap){
      var smn = Common.Context.FindSummoner(smnId);
      // When the summoner id is unknown, the icon request is skipped and the previous image stays.
      if( smn!= null ){
        var url = Common.Static.GetImageFilePath(Common.Static.Icon.SummonerIcon,smn.img);
        Common.UI.ImageLoader.Request(rimgIcon,url);
      }

      if( rankView != null ) Destroy(rankView.gameObject);
      rankView = RankSymbolView.Create(rank,trsRank,true);

      // Experience is shown relative to the start of the current level: with nowLvExp 100,
      // nxtLvExp 250 and exp 160, ExpView gets 60 out of 150.
      var powerMaxLvExp = nxtLvExp - nowLvExp;
      var powerLvExp = exp - nowLvExp;
      if( expView != null ) Destroy(expView.gameObject);
      expView = ExpView.Create(lv,trsUserLv,powerLvExp,powerMaxLvExp);

      evt.isLongPressView = isLongPressView;
      if (!listenersAdded) {
        listenersAdded = true;
        // The lambdas read onClick and onLongPress when they fire, so callers can assign or
        // replace them after Create.
        evt.onClick.AddListener (()=> {
          if( onClick != null) {
            onClick ();
          }
        });

        evt.onLongPress.AddListener (()=> {
          if (onLongPress != null) {
            onLongPress ();
          }
        });
      }

      cvs_group.blocksRaycasts = is_tap;

      anim.SetTrigger("entry");
    }

    private bool listenersAdded = false;
    private RankSymbolView rankView = null;
    private ExpView expView = null;
  }
}
