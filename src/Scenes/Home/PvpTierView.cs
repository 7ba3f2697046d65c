/*
 * A modal overlay dialog for a PvP tier reward or a rank reward. CreateTier and CreateRank each
 * instantiate the prefab and pass Setup only one of the two. Setup fills the message, the tier
 * icon or rank number, and the reward list, plays the reward sound, starts the entry animation and
 * arms the full-screen wall button. Tapping the wall plays the exit animation. The animation event
 * then detaches reward callbacks and wall listeners and, if onClose is set, calls it and destroys
 * the dialog.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Game.Pvp;
using Peltevex.Http.Home;
using Peltevex.Http.Prize;
using Peltevex.Http.Pvp;
using Peltevex.Sys.UI;
using Peltevex.Common;

using TALVORA.Text;
using TALVORA.uGUI;
using TALVORA.Ab;
using TALVORA.Common;

using Peltevex_Sound = Peltevex.Sound;
using Peltevex.Sys.Sound;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;

namespace Peltevex {
namespace Scenes {
namespace Home {
public class PvpTierView : MonoBehaviour {

    #region Public fields
    /// <summary>
    /// If this is left unset, the closing event only detaches callbacks and the dialog is never
    /// destroyed here.
    /// </summary>
    public Action onClose;
    /// <summary>
    /// These three are forwarded from the reward view and read at click time, so they can be
    /// assigned after Create.
    /// </summary>
    public Action<SCPrize> onPrize;
    public Action<SCDevil> onClickDevil;
    public Action<SCSkill, bool> onClickSkill;
    #endregion


    #region Inspector fields

    [SerializeField]
    //アニメーター
    private Animator anim;

    [SerializeField]
    //WALLボタン
    private Button wall;

    //メッセージ
    [SerializeField]
    private Text msg;

    /// <summary>
    /// Its onEvent is replaced in Setup with the closing logic.
    /// </summary>
    [SerializeField]
    private EventReceiver animEvent;

    [SerializeField]
    //ランク位置情報
    private Transform trsTierRoot;

    [SerializeField]
    //順位位置情報
    private Transform trsNumberRoot;

    [SerializeField]
    //報酬内容情報
    private Transform trsRewardItemRoot;
    #endregion


    #region Private Fields
    //順位情報(PVP)
    private PvpRankItem rank_item;

    //ランク情報
    private IconTierView iconTierView;

    //報酬情報
    private PvpRewardItemsView pvpRewardItemsView;
    #endregion

    public static PvpTierView CreateTier(SCPvpTier pvp_tier)
    {
        // Both factories build the same dialog on the overlay layer. Only the Setup arguments
        // differ.
        var view = Sys.UI.Manager.Create<PvpTierView>("Prefabs/Home/tier_dialog", null, "home", null, Layer.Overlay, true);
        view.Setup(pvp_tier, null);
        return view;
    }

    public static PvpTierView CreateRank(SCPvpRank pvp_rank)
    {
        var view = Sys.UI.Manager.Create<PvpTierView>("Prefabs/Home/tier_dialog", null, "home", null, Layer.Overlay, true);
        view.Setup(null, pvp_rank);
        return view;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Setup(SCPvpTier pvp_tier, SCPvpRank pvp_rank) 
    {
        SCPrizeEx[] rewards = null;

        //報酬アイテム情報
        if(pvp_tier != null)
        {
            rewards = pvp_tier.rewards;
            msg.text = pvp_tier.msg;
            // Tiers not found in Context.pvpTier get no tier icon; the rest of setup still runs,
            // so such a dialog can still be closed by tapping.
            var tier = Array.Find(Context.pvpTier, T => (T.id == pvp_tier.tier));

            //ランク情報が未生成の場合のみ生成する
            if(tier != null && iconTierView == null)
            {
                // Built only when the tier id exists in Context.pvpTier and no icon has been made
                // yet.
                iconTierView = IconTierView.Create(pvp_tier.tier, pvp_tier.ranking_point, trsTierRoot, true);
            }
        }
        else
        if(pvp_rank != null)
        {
            rewards = pvp_rank.rewards;
            msg.text = pvp_rank.msg;

            //順位情報が未生成の場合のみ生成する
            if(rank_item == null)
            {
                // Guarded like the tier icon, so a second Setup does not add a second rank number.
                rank_item = PvpRankItem.Create(pvp_rank, trsNumberRoot);
            }
        }



        // The event's int argument is ignored. Any event from the animation runs the closing
        // logic.
        animEvent.onEvent = delegate(int obj)
                            {
                                Disable();
                                DisableWall();

                                if(onClose != null)
                                {
                                    #region 報酬受取ダイアログを開く間隔を空ける対処
                                    // onClose runs before Destroy, and Unity destroys the object
                                    // at the end of the frame, so the handler can still use the
                                    // dialog.
                                    onClose();
                                    UnityEngine.Object.Destroy(gameObject);
                                    #endregion
                                }
                            };

        //報酬内容情報設定
        SetupItem(rewards, trsRewardItemRoot);

        //報酬受取報酬
        Sys.Sound.SE.Player.Play(Peltevex_Sound.SE_SYS_CMN.SYS_DUEL_SEASON_RWD);
        //アニメーション実行
        anim.SetTrigger("entry");

        EnableWall();
    }

    /// <summary>
    /// 報酬内容情報設定
    /// </summary>
    /// <param name="rewards"></param>
    /// <param name="trsRewardItemRoot"></param>
    void SetupItem(SCPrizeEx[] rewards, Transform trsRewardItemRoot)
    {
        #region Use new reward item which is composed of DevilSmallView 
        // Without rewards, no reward view is made and Enable is skipped, so onPrize, onClickDevil
        // and onClickSkill never fire.
        if(rewards == null)
        {
            return;
        }

        pvpRewardItemsView = PvpRewardItemsView.Create(rewards, trsRewardItemRoot);

        Enable();
        #endregion
    }

    void Enable()
    {
        if(pvpRewardItemsView != null)
        { 
            // Each wrapper checks the dialog's field when it is called, so a null callback there
            // is simply skipped.
            pvpRewardItemsView.onPrize = (SCPrize prize) =>
            {
                if(onPrize != null)
                {
                    onPrize(prize);
                }
            }; 
            pvpRewardItemsView.onClickDevil = (SCDevil devil) =>
            {
                if(onClickDevil != null)
                {
                    onClickDevil(devil);
                }
            }; 
            pvpRewardItemsView.onClickSkill = (SCSkill skill, bool is_awk) =>
            {
                if(onClickSkill != null)
                {
                    onClickSkill(skill, is_awk);
                }
            }; 
        }
    }

    void Disable()
    {
        if(pvpRewardItemsView != null)
        {
            // Cleared when closing, so taps during the exit do not reach the owner.
            pvpRewardItemsView.onPrize = null;
            pvpRewardItemsView.onClickDevil = null;
            pvpRewardItemsView.onClickSkill = null;
        }
    }

    private void EnableWall()
    {
        //ボタンリスナー
        wall.onClick.AddListener(() =>
        {
            // Each tap re-fires the exit trigger. The real close happens only in the animation
            // event.
            anim.SetTrigger("out");
        });
    }

    private void DisableWall()
    {
        // Clears the listener added by EnableWall, so later taps do nothing.
        wall.onClick.RemoveAllListeners();
    }
}

}
}
}
