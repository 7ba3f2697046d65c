/*
 * Shows a PvP rank number. Create instantiates the tier_number_item prefab under the given parent,
 * writes pvp_rank.rank into the text, plays the season-reward sound and fires the animator's entry
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex.Http.Prize;
using Peltevex.Http.Home;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Common.UI;

using Peltevex_Sound = Peltevex.Sound;

namespace Peltevex
{
namespace Scenes
{
namespace Home
{
public class PvpRankItem : MonoBehaviour
{
    #region Inspector fields
    [SerializeField]
    //順位表示Animator
    private Animator anim_rank;

    //順位表示Text
    [SerializeField]
    private Text rank_num;
    #endregion

    /// <summary>
    /// When PvpTierView.Setup creates this item, the same sound effect is played here and again in
    /// that Setup.
    /// </summary>
    public static PvpRankItem Create(SCPvpRank pvp_rank, Transform trs)
    {
        var item	        = Manager.Create<PvpRankItem>("Prefabs/Home/tier_number_item", trs);

        item.Setup(pvp_rank);
        return item;
    }
        
    /// <summary>
    /// 順位報酬受取位情報設定
    /// </summary>
    /// <param name="pvp_rank"></param>
    private void Setup(SCPvpRank pvp_rank)
    {
        // pvp_rank is dereferenced without a check, so a null rank throws here.
        rank_num.text = pvp_rank.rank.ToString();
        Sys.Sound.SE.Player.Play(Peltevex_Sound.SE_SYS_CMN.SYS_DUEL_SEASON_RWD);

        //アニメーション実行
        anim_rank.SetTrigger("entry");
    }
}

}
}
}
