/*
 * Presents one rank row in the rank-up list and plays its promotion animation. Setup compares the
 * row's rank id with the player's current rank. Higher ranks show the required fame, the first
 * prize and a dimmed symbol. The rank right after the current one also gets the rank-up button.
 * The current rank and lower ranks show a lit symbol. SetupList builds a row for the first time,
 * and Refresh rebuilds it using stay triggers. RankupAnim enters the Anim state, OnTouch can skip
 * the animation, and onEndAnim reports when it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Http.Society;
using Peltevex.Http.Prize;
using Peltevex.Game.Prize;
using Peltevex.Sys.Sound;
using View = Peltevex.Scenes.Society.Rankup.View;
using PlayerInfo = Peltevex.Game.PlayerInfo;
using SE = Peltevex.Sys.Sound.SE;

namespace Peltevex.Scenes.Society.Rankup {
  public class ItemView : MonoBehaviour {

    public System.Action<SCSocietyRankup, ItemView> onRankup;
    public System.Action onEndAnim;
    public System.Action<SCPrize> onClickPrize;

    [SerializeField] private Animator      anim;
    [SerializeField] private GameObject        not_rankup_item;
    [SerializeField] private GameObject        can_rankup_item;
    [SerializeField] private GameObject        now_rank_item;
    [SerializeField] private GameObject        now_rank_frame;
    [SerializeField] private GameObject        symbol_particle;
    [SerializeField] private GameObject        go_need_fame;
    [SerializeField] private Transform         symbol_root;
    [SerializeField] private Transform         upgrade_symbol_root;
    [SerializeField] private Transform         gauge_root;
    [SerializeField] private GameObject        upgrade_text;
    [SerializeField] private GameObject        upgrade_desc_text;
    [SerializeField] private Text              rank_name;
    [SerializeField] private TextWithRawImage   reward;
    [SerializeField] private Transform         prize_root;
    [SerializeField] private Transform         devil_root;
    [SerializeField] private Button            btn_rankup;
    [SerializeField] private TextWithRawImage   need_fame;

    /// <summary>
    /// Holds the row data from the last Setup. Rank_id and the rank-up button callback both read
    /// it.
    /// </summary>
    private SCSocietyRankup rank_data;
    private Game.Prize.View prize_view;
    private Mode mode_;
    private GaugeView gauge;

    /// <summary>
    /// Lit and dimmed rank symbols. Each Setup destroys the previous symbols before creating new
    /// ones.
    /// </summary>
    private PlayerInfo.RankSymbolView   ic_on;
    private PlayerInfo.RankSymbolView   ic_off;

    private enum State {
      None = 0,
      Anim,
    }

    /// <summary>
    /// ランクID
    /// </summary>
    public int Rank_id { get { return rank_data.id; } }

    /// <summary>
    /// アイテムをセットアップする
    /// </summary>
    public void SetupList(SCSocietyRankup rank_data, int next_rank_fame, int now_fame, int current_rank, bool is_end) {
      // Canvases are registered only here, so Refresh reuses the ones already registered.
      Setup(rank_data, next_rank_fame, now_fame, current_rank, is_end, false);

      // キャンバス初期化
      Sys.UI.Manager.AddCanvases(GetComponentsInChildren<Canvas>(true));
      // LowestUI is added only if the prefab lacks it, so repeated calls do not stack components.
      var lowestUI = GetComponent<Sys.UI.LowestUI>();
      if (lowestUI == null) {
        lowestUI = this.gameObject.AddComponent<Sys.UI.LowestUI>();
      }
    }

    /// <summary>
    /// アイテムをリフレッシュする
    /// </summary>
    public void Refresh(SCSocietyRankup rank_data, int next_rank_fame, int now_fame, int current_rank, bool is_end) {
      Setup(rank_data, next_rank_fame, now_fame, current_rank, is_end, true);

    }

    // アイテム更新のアニメを再生する
    public void RankupAnim() {
      upgrade_text.SetActive(true);
      upgrade_desc_text.SetActive(true);
      upgrade_symbol_root.gameObject.SetActive(true);
      ic_on = PlayerInfo.RankSymbolView.Create(rank_data.short_name, upgrade_symbol_root, true);
      anim.SetTrigger("entry_rankup");
      // Marks the row as animating until OnTouch or the end check sets the state back to None.
      mode_.set(State.Anim);
      SE.Player.Play(Sound.SE_SYS_CMN.SCT_GET_MSN_RWD);
    }

    // アニメを飛ばす
    public void OnTouch() {
      // Skipping applies only while the animator is in one of the states CheckAnim lists.
      // Otherwise the touch does nothing.
      if (CheckAnim()) {
        anim.Play("society_rankup_base_item_rankup_stay", 0, 292);
        onEndAnim?.Invoke();
        mode_.set(State.None);
      }
    }

    // アニメが終わって次の状態に移行する
    public void UpdateRankupItem() {
      SetUpdatedItem();
    }

    // IGT　用
    public void IgtSet() {
      btn_rankup.gameObject.tag = "tutorial_tgt_node_1";
    }

    public void IgtEnd() {
      btn_rankup.gameObject.tag = "Untagged";
    }

    private void Setup(SCSocietyRankup rank_data, int next_rank_fame, int now_fame, int current_rank, bool is_end, bool is_ref) {
      this.rank_data = rank_data;
      rank_name.text = rank_data.name;

      // Required fame is shown only for ranks above the current one.
      if (rank_data.id > current_rank) {
        go_need_fame.SetActive(true);
        TextManager.SetText(need_fame, "game_icon_num", "item_ic_fame", rank_data.need_fame.ToString());        
      }
      else {
        go_need_fame.SetActive(false);
        need_fame.text = string.Empty;
      }
      upgrade_text.SetActive(false);
      upgrade_desc_text.SetActive(false);

      // The earlier prize view is destroyed first so that Refresh never leaves two prize icons.
      if (prize_view != null) {
        Destroy(prize_view.gameObject);
        prize_view = null;
      }

      reward.text = string.Empty;
      // Only the first prize is shown, and only for ranks not yet reached. A null or empty prize
      // list leaves the reward text blank.
      if (rank_data.id > current_rank && rank_data.prizes != null && rank_data.prizes.Length > 0) {
        string free = null;
        string paid = null;
        string devil = null;
        if (Common.Context.PrizeToString(rank_data.prizes[0], out free, out paid, out devil)) {
          reward.text = free;
        }

        var view_root = prize_root;
        // Prize type 1 is placed under devil_root, which matches the devil branch in Control.
        if (rank_data.prizes[0].type == 1) {
          view_root = devil_root;
        }

        prize_view = Game.Prize.View.Create(rank_data.prizes[0], view_root, null, true, false, true);
        // Both tap and long press forward to onClickPrize, which Control routes by prize type.
        prize_view.onClick = (value) => { onClickPrize?.Invoke(value); };
        prize_view.onLongPress = (value) => { onClickPrize?.Invoke(value); };

      }

      if (gauge != null) {
        Destroy(gauge.gameObject);
      }
      //fame無し時は表示しない
      if(next_rank_fame != -1 && rank_data.need_fame < now_fame){
        // The gauge appears only when the next rank's fame is not -1 and the current fame exceeds
        // this rank's requirement.
        gauge = GaugeView.Create(gauge_root, rank_data.need_fame, next_rank_fame, now_fame, is_end);
      }

      // Only the rank right after the current one gets a rank-up button. Every other row hides it.
      if (rank_data.id == current_rank + 1) {
        SetNextItem(rank_data.need_fame, now_fame);
      }
      else {
        btn_rankup.gameObject.SetActive(false);
      }

      now_rank_item.gameObject.SetActive(rank_data.id == current_rank);
      now_rank_frame.gameObject.SetActive(rank_data.id == current_rank);

      if (ic_on != null) {
        Destroy(ic_on.gameObject);
        ic_on = null;
      }
      if (ic_off != null) {
        Destroy(ic_off.gameObject);
        ic_off = null;
      }
      anim.ResetTrigger("entry_on");
      anim.ResetTrigger("entry_off");

      // Unreached ranks are split by fame: below need_fame shows the not-yet panel, otherwise the
      // can-rank-up panel. For example, need 500 with 480 fame shows not-yet.
      if (rank_data.id > current_rank) {
        ic_off = PlayerInfo.RankSymbolView.Create(rank_data.short_name, symbol_root, false);
        if (now_fame < rank_data.need_fame) {
          not_rankup_item.SetActive(true);
          can_rankup_item.SetActive(false);
        }
        else {
          not_rankup_item.SetActive(false);
          can_rankup_item.SetActive(true);
        }

        // Refresh uses the stay triggers so that rebuilt rows do not replay the entry animation.
        if (is_ref) {
          anim.SetTrigger("stay_off");
        }
        else {
          anim.SetTrigger("entry_off");
        }
        symbol_particle.SetActive(false);

      }
      else {
        ic_on = PlayerInfo.RankSymbolView.Create(rank_data.short_name, upgrade_symbol_root, true);
        not_rankup_item.SetActive(false);
        can_rankup_item.SetActive(false);

        if (is_ref) {
          anim.SetTrigger("stay_on");
        }
        else {
          anim.SetTrigger("entry_on");
        }

        symbol_particle.SetActive(true);
      }

    }

    private void SetNextItem(int need_fame, int now_fame) {
      // Listeners are cleared first so that repeated Setup calls do not make one tap fire onRankup
      // several times.
      btn_rankup.onClick.RemoveAllListeners();
      btn_rankup.onClick.AddListener(
        () => {
          onRankup?.Invoke(rank_data, this);
        }
      );

      // The button stays visible but disabled until now_fame reaches need_fame. Equal values
      // enable it.
      if (need_fame > now_fame) {
        btn_rankup.interactable = false;
      }
      else {
        btn_rankup.interactable = true;
      }


      btn_rankup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Gives the promoted row the current-rank look. It removes the button, fame requirement,
    /// dimmed symbol and prize, and shows the current-rank frame and particles.
    /// </summary>
    private void SetUpdatedItem() {
      btn_rankup.onClick.RemoveAllListeners();
      btn_rankup.gameObject.SetActive(false);
      not_rankup_item.SetActive(false);
      can_rankup_item.SetActive(false);

      now_rank_item.gameObject.SetActive(true);
      now_rank_frame.gameObject.SetActive(true);
      symbol_particle.SetActive(true);
      go_need_fame.SetActive(false);

      need_fame.text = string.Empty;

      if (ic_off != null) {
        Destroy(ic_off.gameObject);
        ic_off = null;
      }

      if (prize_view !=null) {
        Destroy(prize_view.gameObject);
        prize_view = null;
      }

      reward.text = string.Empty;
    }

    /// <summary>
    /// Fires onEndAnim once the animator has left every state that CheckAnim lists, then returns
    /// the state to None.
    /// </summary>
    private void Anim_Proc() {
      if (!CheckAnim() && onEndAnim != null) {
        onEndAnim();
        mode_.set(State.None);
      }
    }

    /// <summary>
    /// Only the base animator layer is inspected.
    /// </summary>
    private bool CheckAnim() {
      var animInfo = anim.GetCurrentAnimatorStateInfo(0);

      return animInfo.IsName("society_rankup_base_item_off_stay") || 
             animInfo.IsName("society_rankup_base_item_rankup_entry") ||
             animInfo.IsName("society_rankup_base_item_rankup_stay");
    }

    void Awake () {
      mode_ = Mode.create<State>(this);
      mode_.set(State.None);
    }

    /// <summary>
    /// Advances the Mode state machine once per frame.
    /// </summary>
    void Update () {
      mode_.proc();
    }
  }
}
