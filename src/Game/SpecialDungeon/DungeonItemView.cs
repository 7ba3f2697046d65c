/*
 * One row of the special dungeon list. Create uses a different prefab for category type 2. Setup
 * fills the name, image and new badge. When the button is active, it also wires the click, the
 * long press and a countdown, then picks the entry, release_entry or lock_entry animation from the
 * open state. Refresh reruns Setup with new data.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Common.UI;

using System;
namespace Peltevex.Game.SpecialDungeon
{
    public class DungeonItemView : MonoBehaviour
    {
        [SerializeField] Text txtName;
        [SerializeField] RawImage rimg;

        [SerializeField] Button btn;
        [SerializeField] GameObject goBadge;


        public Action<Http.SpecialDungeon.SCDungeon> onClick;

        public Action onInvalid;
        public Action onTimeout;

        [SerializeField] Animator anim;

        [SerializeField] RestTimeView restTimeView;
        [SerializeField] GameObject restTimeTarget;
        [SerializeField] Text txtTimeMsg;

        [SerializeField] Common.UI.LongPressEvent close_ev;

        [SerializeField] GameObject go_no_talk;

        bool is_now_close = false;

        public static DungeonItemView Create(Http.SpecialDungeon.SCCategory category, Http.SpecialDungeon.SCDungeon dungeon, bool is_sp_open, Transform root, bool is_btn_active = true)
        {
            string prefab = "Prefabs/SpecialDungeonList/special_dungeon_list_item";
            if ( category.type == 2 )
            {
                prefab = "Prefabs/SpecialDungeonList/special_dungeon_list_magatama_item";
            }

            var obj = Manager.Create<DungeonItemView>(prefab, root);

            obj.Setup(dungeon, is_sp_open, is_btn_active: is_btn_active);

            return obj;
        }


        /// <summary>
        /// is_btn_active takes its default of true here, so a row created inactive becomes active
        /// after a Refresh.
        /// </summary>
        public void Refresh(Http.SpecialDungeon.SCDungeon dungeon, bool is_sp_open)
        {
            Setup(dungeon, is_sp_open);
        }




        public GameObject GetTimeObject()
        {
            return restTimeTarget;
        }


        void Setup(Http.SpecialDungeon.SCDungeon dungeon, bool is_sp_open, bool is_btn_active = true)
        {
            if ( is_btn_active )
            {
                // Listeners are cleared first so a Refresh replaces the handlers instead of adding
                // more. The click lambda captures this call's dungeon.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    if ( onClick != null )
                    {
                        onClick(dungeon);
                    }
                });

                btn.gameObject.SetActive(true);


                close_ev.onClick.RemoveAllListeners();
                close_ev.onClick.AddListener(() =>
                {
                    if ( onInvalid != null )
                    {
                        onInvalid();
                    }
                });

                // The countdown appears only when a timestamp is set and is shown only while
                // is_sp_open is false. An open dungeon counts to end_ts, a closed one to start_ts.
                if ( dungeon.end_ts != 0 || dungeon.start_ts != 0 )
                {
                    restTimeView.gameObject.SetActive(!is_sp_open);

                    long time;
                    string msg;

                    if ( dungeon.is_open )
                    {
                        time = dungeon.end_ts;
                        msg = TALVORA.Text.Manager.GetText("map_open_time_msg");
                    }
                    else
                    {
                        time = dungeon.start_ts;
                        msg = TALVORA.Text.Manager.GetText("map_close_time_msg");
                    }

                    restTimeView.Setup(time, null, false, -1, Static.TimeFormat.HHMMSS);
                    txtTimeMsg.text = msg;

                    // On timeout the row drops onClick, so later presses do nothing until the
                    // owner assigns it again. Refresh does not restore it.
                    restTimeView.onTimeout = () =>
                    {
                        onClick = null;
                        if ( onTimeout != null )
                        {
                            onTimeout();
                        }
                    };
                }
                else
                {
                    restTimeView.gameObject.SetActive(false);
                }
            }
            else
            {
                btn.gameObject.SetActive(false);
                // An inactive row turns off the long-press view and hides the countdown.
                close_ev.isLongPressView = false;
                restTimeView.gameObject.SetActive(false);
            }
            go_no_talk.SetActive(!is_btn_active);

            txtName.text = dungeon.name;

            string image_name = Static.GetImageFilePath(Static.Icon.SpecialDungeon, dungeon.img);
            ImageLoader.Request(rimg, image_name);

            goBadge.SetActive(dungeon.is_new);

            // Hidden here, and shown again only for a locked row below.
            close_ev.gameObject.SetActive(false);

            // An open dungeon plays entry. A closed one plays release_entry when is_sp_open is
            // true, otherwise it locks the row: the button is hidden and the long-press control
            // that raises onInvalid is shown.
            if ( dungeon.is_open )
            {
                is_now_close = false;
                anim.SetTrigger("entry");
            }
            else
            {
                if ( is_sp_open )
                {
                    restTimeView.gameObject.SetActive(false);

                    // is_now_close is false at the check below, so release_entry is the trigger
                    // played in this branch.
                    is_now_close = false;
                    if ( is_now_close )
                    {
                        anim.SetTrigger("release");
                    }
                    else
                    {
                        anim.SetTrigger("release_entry");
                    }
                }
                else
                {
                    btn.gameObject.SetActive(false);
                    is_now_close = true;
                    close_ev.gameObject.SetActive(true);
                    anim.SetTrigger("lock_entry");
                }
                
            }
        }
    }
}
