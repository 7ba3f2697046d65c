/*
 * Fills one reused comment cell of the review table. UpdateContent stores the comment and row
 * index and shows or hides the devil, delete and like buttons according to who wrote the comment
 * and its flags. It rebinds their click listeners to the public actions and sets the like count,
 * name, message, local posting time, summoner image, cell height and best marker. Refresh repeats
 * this for a changed comment at the stored index. Clicks only raise the actions; the owning view
 * decides what they do.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common.Time;
using Peltevex.Common;
using Peltevex.Common.Localize;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.DevilReview {
    public class ItemView : TableViewCell<SCComment> {
        public Action<SCComment> onDevil = null;
        public Action<SCComment> onDelete = null;
        public Action<SCComment> onLike = null;
		public Action<int> onPlayer = null;
        [SerializeField]
        private Image imgBase = null;
        [SerializeField]
        private Button btnDelete = null;
        [SerializeField]
        private Button btnLike = null;
        [SerializeField]
        private Button btnDevil = null;
        [SerializeField]
        private Button btnPlayer = null;
        [SerializeField]
        private Text txtLike = null;
        [SerializeField]
        private Text txtTime = null;
        [SerializeField]
        private Text txtName = null;
        [SerializeField]
        private TextHyphenation txtMsg = null;
        [SerializeField]
        private RawImage rimg = null;
        [SerializeField]
        private GameObject goBest = null;
        [SerializeField]
        private Animator anim = null;

        private SCComment comment;
        private int index;

        public SCComment Comment { get { return comment; } }

        /// <summary>
        /// Keeps the row index from the last UpdateContent call.
        /// </summary>
        public void Refresh(SCComment comment) {
            this.UpdateContent(comment, index);
        }

        public override void UpdateContent(SCComment comment, int index) {
            this.comment = comment;
            this.index = index;

            if (comment.is_open) {
                btnDevil.gameObject.SetActive(true);
                btnDevil.interactable = true;
                // Listeners are cleared before a new one is added because the cell is reused for
                // other comments; without this, one click would fire handlers for several earlier
                // comments.
                btnDevil.onClick.RemoveAllListeners();
                btnDevil.onClick.AddListener(() => {
                    if (null != onDevil) {
                        onDevil(comment);
                    }
                });
            } else {
                btnDevil.gameObject.SetActive(false);
            }

            // The writer of a comment may delete it but not like it; other players may like it
            // once, while is_liked is false.
            if (comment.user_id == Game.PlayerInfo.Model.User.usr_id) {
                btnDelete.gameObject.SetActive(true);
                btnDelete.onClick.RemoveAllListeners();
                btnDelete.onClick.AddListener(() => {
                    if (null != onDelete) {
                        onDelete(comment);
                    }
                });
                btnLike.interactable = false;
            } else {
                btnDelete.gameObject.SetActive(false);
                if (!comment.is_liked) {
                    btnLike.interactable = true;
                    btnLike.onClick.RemoveAllListeners();
                    btnLike.onClick.AddListener(() => {
                        if (null != onLike) {
                            onLike(comment);
                        }
                    });
                } else {
                    btnLike.interactable = false;
                }
            }

            btnPlayer.onClick.RemoveAllListeners();
            btnPlayer.onClick.AddListener(()=>
            {
                if(null != onPlayer)
                {
                    onPlayer(comment.user_id);
                }
            });

            txtLike.text = comment.like.ToString();
            txtName.text = comment.user_name;
            txtMsg.Text = comment.msg;
            // msg_ts is a Unix timestamp converted with the default locale; the result is printed
            // as a four-digit year, month and day, then a 24-hour time.
            DateTime dt = UnixTime.ConvertDateTime(comment.msg_ts, TimeLocale.Default);
            //ローカルタイムに修正.
            DateTime lt_time = Common.Localize.Time.ChangeLocalTime(dt);
            txtTime.text = lt_time.ToString("yyyy/MM/dd HH:mm");
            Http.Summoner.SCBD summoner = Context.FindSummoner(comment.smn_id);
            // The image is requested only when the summoner id is found in the context.
            if (null != summoner) {
                var url = Static.GetImageFilePath(Static.Icon.SummonerBustup, summoner.img);
                ImageLoader.Request(rimg, url);
            }

            // The height of the cell's base image follows the comment's precomputed height.
            var sd = imgBase.rectTransform.sizeDelta;
            sd.y = comment.height;
            imgBase.rectTransform.sizeDelta = sd;

            goBest.SetActive(comment.is_best);
            // The entry animation is triggered on every update, including a Refresh after a like.
            anim.SetTrigger("entry");
        }
   }
}
