/*
 * Holds the home screen's state, filled from a HomeResponse and, separately, an ARRewardResponse.
 * Initialize(HomeResponse) copies each response field onto this instance. It also writes the two
 * gacha offer values into static fields of Common.InAppPurchase.Control, so code outside this
 * instance sees them. Before storing the banners it drops offer banners whenever the NOAH manager
 * reports offers disabled. Initialize(ARRewardResponse) sets only ar_prize, so the two calls can
 * run in either order without overwriting each other.
 */
using System.Collections.Generic;

using Peltevex.Common;
using Peltevex.Common.InAppPurchase;
using Peltevex.Http.AR;
using Peltevex.Http.ChallengeTask;
using Peltevex.Http.Friend;
using Peltevex.Http.Game;
using Peltevex.Http.Gacha;
using Peltevex.Http.Home;
using SCBanner = Peltevex.Http.Home.SCBanner;
using Peltevex.Http.LoginBonus;
using Peltevex.Http.Notification;
using Peltevex.Http.Offer;
using Peltevex.Http.Prize;
using Peltevex.Http.Shop;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Pvp;

using TALVORA.NoahPass;
using TALVORA.NoahPass.Noah;
using TALVORA.Common;

namespace Peltevex
{
namespace Scenes
{
namespace Home
{
public class Model
{
    public bool							isAfterLogin;

    public SCMainMenu[]					menus;
    public int							friendRequestCount;
    public int							presentNum;
    public int							missionCount;

    public SCBanner[]					banners;
    public bool 						is_order = false;
    public SCNotification[]				notifications;
    public SCChallengeTask				challengeTask;
    public int							challenge_task_reward_num					= 0;

    public SCShortCut					shortCut;

    public SCInGameTutorial				igt											= null;
    public bool							is_gd_playing								= false;
    public int							gd_id										= 0;
    public SCLoginBonus					login_bonus									= null;

    public SCPvpTier					pvp_tier;
    public SCPvpRank					pvp_rank;
    public string						faqName;

    public SCOffer						offer;
    public long							growup_offer_id;

    public SCProductItem				reccomend_item;
    public string						tutorial_path;
    public SCDailyPrize[]				daily_prizes;
    public SCDailyEffect[]				daily_eff;
    public bool							is_got_growup_offer							= false;
    public long							got_id										= 0L;
    public int[]						party;
    public bool							isDownload = false;
    public bool 						is_ofr = false;
    public bool 						is_new_ofr = false;
    public SCPrizeText					ar_prize									= null;

    /// <summary>
    /// NOAHのオンオフを気にするbannerに関してのみ、ここで制御する。
    /// NOAHの状況判断はNoahManagerに統一。
    /// </summary>
    bool IsNoahOfferEnable { get { return Singleton<Manager>.Instance.IsOfferEnable; } }


    /// <summary>
    /// Every call overwrites all fields except isAfterLogin and ar_prize. Arrays and objects are
    /// stored as the response's own references, not copies.
    /// </summary>
    public void Initialize (HomeResponse res)
    {
        this.party							= res.party;
        this.menus							= res.menus;
        this.friendRequestCount				= res.friend_request_count;
        this.presentNum						= res.present_num;
        this.missionCount = res.mission_count;
        this.is_order = res.is_order;

        this.shortCut = res.short_cut;
        this.challengeTask = res.challenge_task;
        this.challenge_task_reward_num = res.challenge_task_reward_num;
        this.igt = res.igt;
        this.is_gd_playing = res.is_gd_playing;
        this.gd_id = res.gd_id;
        this.login_bonus = res.login_bonus;

        this.pvp_tier           = res.tier_reward;
        this.pvp_rank           = res.rank_reward;
        this.faqName            = res.faq;

        this.offer                  = res.offer;
        this.growup_offer_id        = res.growup_offer_id;
        // These are static, so the latest home response decides the values for every reader of
        // Control, not just this model.
        Common.InAppPurchase.Control.ofr_gch             = res.ofr_gch;
        Common.InAppPurchase.Control.ofr_gch_next        = res.next_ofr_gch;

        this.reccomend_item         = res.reccomend_item;
        this.daily_prizes           = res.daily_prizes;
        this.daily_eff              = res.daily_effects;

        // A download is requested only when the server asks and not everything is already
        // downloaded. For example, is_download true with Static.DownloadAll true gives false.
        this.isDownload             = res.is_download && !Static.DownloadAll;

        this.is_ofr                 = res.is_ofr;
        this.is_new_ofr             = res.is_new_ofr;

        // Filters while keeping the original order. res.banners is dereferenced without a null
        // check, so a null array throws here.
        List<SCBanner> nbanner = new List<SCBanner>();
        for(int i = 0 ; i < res.banners.Length ; ++i) {
            SCBanner bnr = res.banners[i];
            // The singleton is queried once per banner. When offers are enabled, every banner is
            // kept. When disabled, banners with trns ids [200, 5] become [5]. Banners with a null
            // trns are always kept.
            if (!IsNoahOfferEnable) {
                //NOAH: OFFER なら見つかりしだい skip する
                if (bnr.trns != null && bnr.trns.id == 200) {
                    continue;
                }
            }
            nbanner.Add(res.banners[i]);
        }

        this.banners = nbanner.ToArray();
        // ToArray has already copied the elements, so clearing the list does not empty
        // this.banners.
        nbanner.Clear();
    }

    /// <summary>
    /// Only the AR prize is touched, so the home data from the other overload stays intact.
    /// </summary>
    public void Initialize(ARRewardResponse res)
    {
        this.ar_prize = res.prize;
    }
}

} // Home
} // Scenes
} // Peltevex
