/*
 * Shows one comment balloon with name, message, posting time and the summoner's bust-up image.
 * Setup refreshes the content, then plays the entry animation. Refresh can also be called alone to
 * reuse the balloon for another comment.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http.Devil;
using Peltevex.Common;
using TALVORA.Common.Time;
using TALVORA.uGUI;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.DevilReview
{
    public class BalloonView : MonoBehaviour
    {
        [SerializeField] Text txtName;
        [SerializeField] TextHyphenation txtMsg;
        [SerializeField] Text txtTime;
        [SerializeField] Button btn;
        [SerializeField] RawImage rimg;
        [SerializeField] Animator anim;

        public Action<SCComment> onClick;

        public void Setup(SCComment comment)
        {
            Refresh(comment);
            anim.SetTrigger("entry");
        }

        public void Refresh(SCComment comment)
        {
            gameObject.SetActive(true);

            // Only open comments are clickable. A closed comment just disables the button.
            if (comment.is_open)
            {
                btn.interactable = true;
                // Listeners from earlier refreshes are removed before the current comment's
                // click handler is added.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { if (onClick != null) onClick(comment); });
            }
            else
            {
                btn.interactable = false;
            }

            txtName.text = comment.user_name;
            txtMsg.Text = comment.msg;

            // msg_ts is Unix time, converted and shown as, for example, 2020/01/02 03:04.
            DateTime dateTime = UnixTime.ConvertDateTime(comment.msg_ts);
            txtTime.text = dateTime.ToString("yyyy/MM/dd HH:mm");

            Http.Summoner.SCBD smnBD = Context.FindSummoner(comment.smn_id);

            // The image is requested only when the summoner id is found in Context.
            if (smnBD != null)
            {
                string img_path = Static.GetImageFilePath(Static.Icon.SummonerBustup, smnBD.img);
                ImageLoader.Request(rimg, img_path);
            }
        }
    }
}
