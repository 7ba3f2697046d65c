/*
 * Builds a window listing a dungeon's moon ages, with a countdown on the current age and the next
 * one. MoonScheduleView.Create stores the SCMoon and calls Setup, which adds a close button and
 * has CreateItems walk the age cycle from the current age. SetupItem then makes one
 * MoonScheduleItemView for each listed age. When any item's timer runs out, all items are
 * destroyed and rebuilt from the stored SCMoon. The window closes from its button or the back key,
 * and its back-key registration lasts for the object's lifetime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;
using Peltevex.Sys;

namespace Peltevex
{
    namespace Game
    {
        namespace Dungeon
        {
            /// <summary>
            /// One row of the schedule: the age name, its first effect description and, for the
            /// current or next age, a countdown.
            /// </summary>
            public class MoonScheduleItemView : MonoBehaviour
            {
                //! タイムアウトした時に通知
                public Action onTimeout;

                [SerializeField]
                private Animator anim;
                [SerializeField]
                private RestTimeView time;
                [SerializeField]
                private Text time_text;
                [SerializeField]
                private Text age_text1;
                [SerializeField]
                private Text age_text2;
                [SerializeField]
                private Text desc_text;

                //! 生成
                public static MoonScheduleItemView Create(SCMoonAge age, long rest_time, bool is_open, bool is_next, Transform root)
                {
                    var view = Sys.UI.Manager.Create<MoonScheduleItemView>("Prefabs/Dungeon/dungeon_moon_info_item", root, "dungeon_moon_info");
                    view.Setup(age, rest_time, is_open, is_next);
                    return view;
                }

                //! 設定
                private void Setup(SCMoonAge age, long rest_time, bool is_open, bool is_next)
                {
                    // Both name texts use the key for num + 1, so an age with num 0 reads the text
                    // for dungeon_moon_name_1.
                    this.age_text1.text = this.age_text2.text = TALVORA.Text.Manager.GetText(string.Format("dungeon_moon_name_{0}", age.num + 1));

                    // Only the first effect is shown, with eff_desc as the format and eff_param as
                    // its argument. With no effects, the description text is left as the prefab
                    // has it.
                    if(age.eff != null && age.eff.Length > 0)
                    {
                        desc_text.text = string.Format(age.eff[0].eff_desc, age.eff[0].eff_param);
                    }

                    // Both the timeout and the limit-time events raise onTimeout, so the owning
                    // window rebuilds on either one.
                    time.Setup(rest_time, null, false, -1, Common.Static.TimeFormat.HHMMSS);
                    time.onTimeout = () => {
                        if (onTimeout != null) { onTimeout(); }
                    };
                    time.onLimitTime = (value) => {
                        if (onTimeout != null) { onTimeout(); }
                    };

                    // is_open takes priority over is_next. A row that is neither hides its caption
                    // and countdown, and both non-current cases play the off animation.
                    if (is_open)
                    {
                        time_text.text = TALVORA.Text.Manager.GetText("dungeon_moon_info_now_caption");
                        anim.SetTrigger("on_entry");
                    }
                    else if (is_next)
                    {
                        time_text.text = TALVORA.Text.Manager.GetText("dungeon_moon_info_next_caption");
                        anim.SetTrigger("off_entry");
                    }
                    else
                    {
                        time_text.gameObject.SetActive(false);
                        time.gameObject.SetActive(false);
                        anim.SetTrigger("off_entry");
                    }
                }
            }

            public class MoonScheduleView : MonoBehaviour, TALVORA.Scene.IBackKey
            {
                private const int CONVERT_MIN = 60;
                private const int CONVERT_SEC = 60;
                /// <summary>
                /// CONVERT_MS turns each age's sec into the millisecond units of next_change_ts.
                /// </summary>
                private const int CONVERT_MS = 1000;

                //! ウィンドウが消える時に通知
                public Action onClose;

                [SerializeField]
                private Animator anim;
                [SerializeField]
                private Transform trsContentRoot;
                [SerializeField]
                private Transform trsContentBtnClose;

                private long rest_time_start;
                private long rest_time_end;
                private bool is_open_flg;
                private bool is_next_flg;

                /// <summary>
                /// Item views made by SetupItem, kept so OnTimeout can destroy them.
                /// </summary>
                private System.Collections.Generic.List<MoonScheduleItemView> views;

                /// <summary>
                /// Set only in Create, and OnTimeout rebuilds from it, so calling Setup directly
                /// with another SCMoon does not change what a rebuild shows.
                /// </summary>
                private SCMoon moon_;

                //! 生成
                public static MoonScheduleView Create(SCMoon moon, string name_group = "")
                {
                    var view = Sys.UI.Manager.Create<MoonScheduleView>(
                        "Prefabs/Dungeon/dungeon_moon_info", null, name_group, null, TALVORA.uGUI.Layer.Overlay, true
                    );
                    view.moon_ = moon;
                    view.Setup(moon);

                    return view;
                }

                public void Setup(SCMoon moon)
                {
                    // Each run of Setup starts a fresh list and adds a new close button.
                    views = new System.Collections.Generic.List<MoonScheduleItemView>();
                    ButtonCommon.Create(
                        ButtonCommon.Size.Medium,
                        ButtonCommon.Color.Blue,
                        TALVORA.Text.Manager.GetText("dungeon_moon_info_close"),
                        OnClose,
                        trsContentBtnClose,
                        null,
                        Common.SE.Cue.DecideNormal
                    );

                    anim.SetTrigger("entry");

                    SetupItem(moon);
                }

                //! 設定
                /// 効果一覧データを取得
                private void SetupItem(SCMoon moon)
                {
                    var itemList = CreateItems(moon);

                    foreach(var item in itemList) {
                        // The current age counts down to its endTime and the next age to its
                        // startTime, both stamps in next_change_ts units. Other rows get 0 and
                        // hide their countdown anyway.
                        long restTime = 0;
                        if (item.isCurrent)
                        {
                            restTime = item.endTime;
                        }else if (item.isNext)
                        {
                            restTime = item.startTime;
                        }

                        var view = MoonScheduleItemView.Create(item.age, restTime, item.isCurrent, item.isNext, trsContentRoot);

                        // Every row shares OnTimeout, so the first timer to expire rebuilds the
                        // whole list.
                        view.onTimeout = OnTimeout;
                        views.Add(view);
                    }
                }

                /// <summary>
                /// Walks the age cycle from moon.cur in the direction of moon.next, reverses at age
                /// 0 and at moon.max, and stops once both ends have been visited. For example, with
                /// max 2, cur 1 and next 2, it visits 1, 2, 1 and 0, then stops, because reaching 0
                /// completes the pair of end visits.
                /// </summary>
                private System.Collections.Generic.List<Item> CreateItems(SCMoon moon)
                {
                  System.Collections.Generic.List<Item> list = new System.Collections.Generic.List<Item>();
                
                  // add is the step direction; the bounces below reset it to 1 or -1.
                  int add = (moon.next - moon.cur);
                  int current = moon.cur;
                  // now_system starts at the moment the current age changes, and old_system one
                  // current-age length earlier, so the current item spans old_system to
                  // now_system.
                  long now_system = moon.next_change_ts;
                  long old_system = now_system - moon.ages[current].sec * CONVERT_MS;
                  bool wait = false;
                  bool backup = false;
                  int step = 0;

                  while(!wait || !backup)
                  {
                    // These checks run before the item is added, so the end age that completes
                    // both flags is still listed before the loop exits.
                    if (0 == current) { wait = true; add = 1; }
                    if (current == moon.max) { backup = true; add = -1; }
                    // Ages without effects are left out but still advance the time and the step,
                    // so if the age after the current one has none, no row is marked as next.
                    if (moon.ages[current].eff != null && moon.ages[current].eff.Length > 0)
                    {
                      var item = new Item{
                        age = moon.ages[current],
                        isCurrent = (step == 0),
                        isNext   = (step == 1),
                        endTime = now_system,
                        startTime = old_system
                      };
                      list.Add(item);
                    }

                    // Both stamps move by the length of the age just visited. After step 0,
                    // old_system equals next_change_ts, so the next item's startTime is the moment
                    // the current age ends.
                    now_system = now_system + (moon.ages[current].sec * CONVERT_MS);
                    old_system = old_system + (moon.ages[current].sec * CONVERT_MS);
                    current = current + add;
                    step++;
                  }

                  return list;
                }

                //! 閉じるボタンを押した
                private void OnClose()
                {
                    if (onClose != null)
                    {
                        onClose();
                    }
                    // onClose runs before the window is destroyed.
                    Destroy(gameObject);
                }

                //! タイマー
                private void OnTimeout()
                {
                    // Rebuilds from the same moon_ data, so the rows and stamps are computed just
                    // as in Create.
                    foreach (var view in views)
                    {
                        Destroy(view.gameObject);
                    }
                    views.Clear();
                    SetupItem(moon_);
                }

                //! 本家アプリでの戻るキー処理
                public void OnBackKey()
                {
                    OnClose();
                }

                //! 戻るキーマウント
                new void Awake()
                {
                    // Registered for the object's lifetime; OnDestroy removes it, so the back key
                    // reaches OnClose only while the window exists.
                    TALVORA.Scene.BackKey.Mount(this);
                }

                //! 戻るキーアンマウント
                private void OnDestroy()
                {
                    TALVORA.Scene.BackKey.Unmount(this);
                }

                /// <summary>
                /// One listed age with its flags and the two millisecond stamps from CreateItems.
                /// SetupItem reads only the current item's endTime and the next item's startTime.
                /// </summary>
                internal class Item
                {
                    public SCMoonAge age;
                    public bool isNext;
                    public bool isCurrent;
                    public long startTime;
                    public long endTime;
                }
                
            }
        }
    }
}
