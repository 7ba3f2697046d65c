/*
 * Shows a social box made of prize labels and a looping strip of keys built on a ReuseScroll. Item
 * indexes can fall outside 0 to key_count - 1, including below zero, so KeyIndex wraps each one
 * into a key slot, and IsOpen reads that slot's bit in key_flag. Setup fills the labels, hooks up
 * the item callbacks, starts the scroll and centers the first opened key. Item clicks are
 * forwarded to onClick with the key number, and ModelAngle turns the scroll offset into an angle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;
using Peltevex.Common;
using TALVORA.Touch;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Dungeon.UI
{
    public class SocialBoxView : MonoBehaviour
    {
        #region Serialized
        [SerializeField] Animator anim = null;

        [SerializeField] ReuseScroll rscr = null;

        [SerializeField] Text money_txt = null;
        [SerializeField] TextWithRawImage money_val = null;

        [SerializeField] Text reward_txt = null;

        [SerializeField] Text jackpot_txt = null;
        [SerializeField] TextWithRawImage jackpot_val = null;

        [SerializeField] Text hit_txt = null;
        [SerializeField] TextWithRawImage hit_val = null;

        [SerializeField] Text lose_txt = null;
        [SerializeField] Text lose_val = null;

        [SerializeField] Text select_txt = null;

        #endregion

        #region Local
        public System.Action<int> onClick;
        /// <summary>
        /// Kept from Setup; the key helpers and callbacks below all read key_count and key_flag
        /// from it.
        /// </summary>
        private Http.Dungeon.SCSocialBoxInfo info;
        /// <summary>
        /// Raised by OnUpdateItem and consumed by Update to play the rotate sound.
        /// </summary>
        private bool click = false;
        #endregion

        #region AdvencedImplements
        #endregion

        #region Static
        public static SocialBoxView Create(Http.Dungeon.SCSocialBoxInfo info, Transform root)
        {
            SocialBoxView inst = Peltevex.Sys.UI.Manager.Create<SocialBoxView>("Prefabs/Dungeon/social_box_ui", root, "dungeon");
            inst.Setup(info );
            return inst;
        }

        #endregion

        #region PublicMethods
        public float ModelAngle
        {
            get
            {
                var rate = this.rscr.ContentRoot.anchoredPosition.x;
                // One full loop of the strip, which is the item width times the key count.
                var size = this.rscr.Size * this.info.key_count;

                // Negative offsets are shifted into range first. With size 400, x -150 gives (400
                // - 150) / 400 * 360 = 225 degrees, and x 500 gives 100 / 400 * 360 = 90.
                if( rate < 0 )
                {
                    return (size + (rate % size)) / size * 360.0f;
                }
                else
                {
                    return (rate % size) / size * 360.0f;
                }
            }
        }
        #endregion

        #region EventListeners
        #endregion

        #region PrivateMethods
        void Setup(Http.Dungeon.SCSocialBoxInfo _info )
        {
            this.info = _info;

            string str_icon = string.Empty;
            string str_num = string.Empty;

            // 注目報酬一覧
            money_txt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_money_txt", new object[] { });
            str_icon = string.Empty;
            Context.PrizeToLocalizeIconTag(this.info.jack, out str_icon);
            str_num = string.Empty;
            Context.PrizeToName(this.info.jack, out str_num);
            TextManager.SetTextRaw(money_val, str_icon + str_num + info.jack.num.ToString("N0") );

            reward_txt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_reward_txt", new object[] { });

            jackpot_txt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_jack_txt", new object[] { });
            // Reuses the icon and name built for jack above, so this shows the same text as
            // money_val.
            TextManager.SetTextRaw(jackpot_val, str_icon + str_num + info.jack.num.ToString("N0"));
            // ヒット
            this.hit_txt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_hit_txt", new object[] { });

            str_icon = string.Empty;
            str_num = string.Empty;
            Context.PrizeToLocalizeIconTag(this.info.hit, out str_icon);
            Context.PrizeToName(this.info.hit, out str_num);

            TextManager.SetTextRaw(this.hit_val, str_icon + str_num + info.hit.num.ToString("N0"));

            // ハズレ
            this.lose_txt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_lose_txt", new object[] {});
            this.lose_val.text = TALVORA.Text.Manager.GetText("dungeon_socbox_lose_val", new object[] {});

            // テキスト
            this.select_txt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_select_txt", new object[] { });


            rscr.onStartItem = this.OnStartItem;
            rscr.onUpdateItem = this.OnUpdateItem;

            rscr.Setup(info.key_count, 0);
            // SendMessage runs Update on every component of the scroll's GameObject now, instead
            // of on the next frame.
            this.rscr.gameObject.SendMessage("Update");

            anim.SetTrigger("entry");

            int default_index = 0;
            // Picks the lowest key whose bit is set in key_flag, or 0 if none is set; key_flag
            // 0b0100 with four keys gives 2.
            for (int i = 0; i < info.key_count; i++)
            {
                if ((info.key_flag & (1 << i)) != 0 )
                {
                    default_index = i;
                    break;
                }   
            }

            float size = rscr.Size;
            float screenHalfSpaceX = Screen.width / 2f;
            Vector2 anchoredPos = rscr.ContentRoot.localPosition;
            // Shifts the content left by whole items and adds half the screen width; with size 200
            // and a 1080-wide screen, index 2 gives -400 + 540 = 140.
            anchoredPos.x = ( -default_index * size ) + screenHalfSpaceX;
            rscr.ContentRoot.localPosition = anchoredPos;
        }

        private bool IsOpen(int idx)
        {
            // 当たったかどうか
            int key_index = KeyIndex(idx);
            uint check_flag = this.info.key_flag;
            // Only key indexes 0 to 31 map to distinct bits of the 32-bit flag.
            uint check_bit = 1u << key_index;

            return !(( check_flag & check_bit ) == 0);
        }

        private int KeyIndex(int itemIdx)
        {
            // Adds key_count until the index is non-negative, then wraps it; with four keys, -5
            // becomes -1, then 3, and 3 % 4 is 3. This needs key_count above zero.
            while( itemIdx < 0 )
            {
                itemIdx += info.key_count;
            }

            return itemIdx % info.key_count;
        }

        private void OnStartItem(int idx, GameObject go)
        {
            int key_index = KeyIndex(idx);
            // 当たったかどうか
            bool isOpen = IsOpen(idx);

            BoxKeyView keyView = go.GetComponent<BoxKeyView>();
            keyView.Setup(isOpen, key_index);
            // The lambda forwards the item's key number to whatever onClick holds at the time of
            // the click.
            keyView.onClick = (int keyNum) =>
            {
                this.onClick?.Invoke(keyNum);
            };
        }
        private void OnUpdateItem(int idx, GameObject go)
        {
            int key_index = KeyIndex(idx);
            // 当たったかどうか
            bool isOpen = IsOpen(idx);

            BoxKeyView keyView = go.GetComponent<BoxKeyView>();
            keyView.Refresh(isOpen, key_index);

            // Several items may refresh in one frame; the flag makes Update play the sound only
            // once for all of them.
            this.click = true;
        }

        private void Update()
        {
            if( this.click )
            {
                Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.GD_MAG_ROTATE);
                this.click = false;
            }
        }
        #endregion
    }
}
