/*
 * A home-screen notification button for one of three offer kinds: a regular offer with packs, a
 * grow-up offer, or a limited gacha. Create instantiates the prefab and SetUp picks the kind. A
 * non-null offer wins, then a positive grow-up id, then gacha data. SetUp loads the matching icon,
 * stores the end timestamp used for the countdown, and wires the button to the matching callback.
 * The owner calls SetTime to refresh the countdown and UpdateData with fresh offer data.
 * UpdateData reports through onClose, with the index given at creation, once nothing is left to
 * buy.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common.UI;
using Peltevex.Common;
using Peltevex.Http.Gacha;
using Peltevex.Http.Offer;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;

using TALVORA.uGUI;
using TALVORA.Common;
using TALVORA.Text;

namespace Peltevex
{
namespace Scenes
{
namespace Home
{

public class NoticeOffer : MonoBehaviour
{
    #region Public properties & fields
    /// <summary>
    /// The listeners read these fields at click time, so the owner may assign them after Create
    /// returns.
    /// </summary>
    public Action<SCOffer>		onClickOffer;
    public Action<long>			onClickGrowupOffer;
    public Action				onClickGacha;

    /// <summary>
    /// オファーを閉じる時に呼ばれる
    /// </summary>
    public Action<int>			onClose;

    /// <summary>
    /// オファーの名前を取得する
    /// </summary>
    public string Offer_name {
        get {
            if (data != null) { return data.name; }
            return string.Empty;
        }
    }

    /// <summary>
    /// GrowUpOfferのID（未設定の場合は-1）
    /// </summary>
    public long Growup_id {
        get {
            return growup_id;
        }
    }
    #endregion

    #region Inspector fields
    [SerializeField]
    private Button					btn;
    [SerializeField]
    private Text					txt_day_value;
    [SerializeField]
    private Text					txt_hhmm;
    [SerializeField]
    private Text					txt_sec;
    [SerializeField]
    private RawImage				rimg;
    [SerializeField]
    private RawImage				rimg_l;
    #endregion

    #region private fields
    /// <summary>
    /// Countdown end. It stays 0 for grow-up offers and for offers without packs, which turns
    /// SetTime off.
    /// </summary>
    private long					end_ts;
    private SCOffer					data;
    /// <summary>
    /// Echoed back through onClose so the owner can tell which notice closed.
    /// </summary>
    private int						this_idx = -1;

    /// <summary>
    /// Stays -1 unless SetUp(long) runs, which needs an id above 0.
    /// </summary>
    private long					growup_id = -1L;
    #endregion
    
    public static NoticeOffer Create(Transform trs, SCOffer data = null, long growup_id = 0L, SCOfferGacha gacha_data = null, int idx = -1)
    {
        var offer	        = Sys.UI.Manager.Create<NoticeOffer>("Prefabs/Home/btn_notification_charge", trs, "home");

        offer.SetUp(data, growup_id, gacha_data, idx);
        return offer;
    }

    public void SetTime(bool is_first = false) {
        // A zero end time means no countdown, except on the first call from SetUp.
        if (end_ts == 0 && !is_first) {
            return;
        }

        //残り時間
        long rest_ts                = end_ts - TALVORA.Common.Time.Manager.clientTime;

        // The first matching Static check picks the format. Exactly one of the three texts is
        // filled: days, hours and minutes, or localized seconds.
        if (Static.IsRestTimeOneDay(rest_ts)) {
            txt_hhmm.text                = string.Empty;
            txt_sec.text                = string.Empty;
            txt_day_value.text = Static.RestTimeToString(rest_ts, Static.TimeFormat.D);

        }
        else if (Static.IsRestTimeOneMin(rest_ts)) {
            txt_day_value.text      = string.Empty;
            txt_sec.text                = string.Empty;
            txt_hhmm.text = Static.RestTimeToString(rest_ts, Static.TimeFormat.HHMM);
        }
        else {
            txt_day_value.text = string.Empty;
            txt_hhmm.text = string.Empty;
            txt_sec.text = TALVORA.Text.Manager.GetText("home_notification_sec", Static.RestTimeToString(rest_ts, Static.TimeFormat.SS));
        }
    }

    /// <summary>
    /// Closes when there are no packs, or when every pack is bought. An empty pack array also
    /// closes, since the loop finds nothing unbought. The icon and end_ts are not refreshed.
    /// </summary>
    public void UpdateData(SCOffer data) {
        this.data = data;
        if (data.pcks != null) {
            for(int i = 0 ; i < data.pcks.Length ; ++i) {
                // One unbought pack keeps the notice open. For example, [bought, not bought]
                // returns here.
                if (!data.pcks[i].is_bought) {
                    return;
                }
            }
            Close();
        }
        else {
            Close();
        }
    }

    /// <summary>
    /// Only one kind is set up. An offer passed together with a grow-up id ignores the id.
    /// </summary>
    private void SetUp(SCOffer data = null, long growup_id = 0L, SCOfferGacha gacha_data = null, int idx = -1)
    {
        this_idx = idx;
        if (data != null) {
            SetUp(data);
        }
        else if (growup_id > 0) {
            SetUp(growup_id);
        }
        else if (gacha_data != null) {
            SetUp(gacha_data);
        }
    }

    private void SetUp(SCOffer data)
    {
        this.data = data;
        // Regular and gacha offers use rimg. Grow-up offers use rimg_l.
        ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.Notification, data.img));

        if (data.pcks != null && data.pcks.Length > 0) {
            // The countdown follows only the first pack's end time.
            end_ts = data.pcks[0].end_ts;
            SetTime(true);
        }

        btn.onClick.AddListener(() =>
        {
            if (onClickOffer != null) {
                // Reads this.data at click time, so data replaced by UpdateData is what gets sent.
                onClickOffer(this.data);
            }
        });
    }

    private void SetUp(long growup_id)
    {
        this.growup_id = growup_id;
        ImageLoader.Request(rimg_l, Static.GetImageFilePath(Static.Icon.Notification, "plv_pack"));
        btn.onClick.AddListener(() =>
        {
            if (onClickGrowupOffer != null) {
                onClickGrowupOffer(growup_id);
            }
        });
    }

    private void SetUp(SCOfferGacha gacha_data)
    {
        ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.Notification, "limit_summon"));
        end_ts = gacha_data.end_ts;
        SetTime(true);
        btn.onClick.AddListener(() =>
        {
            if (onClickGacha != null) {
                onClickGacha();
            }
        });
    }

    /// <summary>
    /// Only notifies. Destroying or hiding the button is left to the onClose handler.
    /// </summary>
    private void Close()
    {
        if (onClose != null) {
            onClose(this_idx);

        }
    }

}
}
}
}
