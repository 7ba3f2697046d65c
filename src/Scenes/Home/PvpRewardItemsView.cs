/*
 * Fills a reward row from an array of season rewards. Create picks a prefab by reward count and
 * then runs Setup. Setup places each reward in the slot with the same index. Creature rewards get
 * a small creature view and the rest get a generic prize view. Every child click is routed to this
 * object's own public callbacks. Because those callbacks are read only at click time, an owner may
 * set or clear them any time after Create.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;
using TALVORA.Common;

using Peltevex.Game;
using Peltevex.Game.Pvp.DevilSmall;

using Peltevex.Http.Prize;
using Peltevex.Http.Home;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;

namespace Peltevex
{
namespace Scenes
{
namespace Home
{

public class PvpRewardItemsView : MonoBehaviour
{
    #region Public fields
    public Action onClose;
    /// <summary>
    /// Raised with the tapped prize by generic prize views, on either a tap or a long press.
    /// </summary>
    public Action<SCPrize> onPrize;
    public Action<SCDevil> onClickDevil;
    public Action<SCSkill, bool> onClickSkill;
    #endregion


    #region Inspector fields
    /// <summary>
    /// The slot count caps how many rewards appear; for example, two slots and three rewards show
    /// only the first two.
    /// </summary>
    [SerializeField]
    //報酬内容情報
    private Transform[] trsItems;
    #endregion


    #region Private flelds
    //悪魔要素
    private List<DevilSmallView> prizeDevilList = new List<DevilSmallView>();

    //プライズ配列
    private List<Peltevex.Game.Prize.View> prizeList = new List<Game.Prize.View>();

    #endregion

    /// <summary>
    /// Only one or two rewards have a prefab; any other count leaves item null, and Setup then
    /// throws.
    /// </summary>
    public static PvpRewardItemsView Create(SCPrizeEx[] rewards, Transform trs)
    {
        PvpRewardItemsView item = null;
        if(rewards.Length == 1)
        {
            item	        = Manager.Create<PvpRewardItemsView>("Prefabs/Home/tier_reward_one_item", trs);
        } else
        if(rewards.Length == 2)
        {
            item	        = Manager.Create<PvpRewardItemsView>("Prefabs/Home/tier_reward_two_item", trs);
        }

        item.Setup(rewards);
        return item;
    }

    /// <summary>
    /// Only generic prize views get the out call; creature views in prizeDevilList are left as they
    /// are.
    /// </summary>
    public void Out()
    {
        foreach(var prize in prizeList)
        {
            prize.Out();
        }
    }

    /// <summary>
    /// 報酬内容情報設定
    /// </summary>
    /// <param name="rewards"></param>
    void Setup(SCPrizeEx[] rewards)
    {
        // Extra rewards beyond the available slots are dropped silently.
        int items = Mathf.Min(trsItems.Length, rewards.Length);
        for(int i = 0; i < items; i++)
        {
            // Reward i always goes into slot i, so the slot order in the prefab sets the display
            // order.
            var reward = rewards[i];
            // Rewards with a creature use the small creature view; all others use the generic
            // prize view.
            if(reward.dvl != null)
            {
                var view = DevilSmallView.Create(reward, trsItems[i]);
                prizeDevilList.Add(view);
                // The lambda checks onClickDevil at click time, so a callback set or cleared after
                // setup still applies, and a null one makes the click do nothing.
                view.onClickDevil = (SCDevil devil) =>
                {
                    if(onClickDevil != null)
                    {
                        onClickDevil(devil);
                    }
                };
                view.onClickSkill = (SCSkill skill, bool is_awk) =>
                {
                    if(onClickSkill != null)
                    {
                        onClickSkill(skill, is_awk);
                    }
                };
            }
            else
            {
                var view = Game.Prize.View.Create(reward, trsItems[i]);
                prizeList.Add(view);
                view.onClick = delegate (SCPrize prize)
                               {
                                   if(onPrize != null)
                                   {
                                       onPrize(prize);
                                   }
                               };

                // A long press raises the same callback as a tap.
                view.onLongPress = delegate (SCPrize prize)
                                   {
                                       if(onPrize != null)
                                       {
                                           onPrize(prize);
                                       }
                                   };
            }
        }
    }
}

}
}
}
