using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Magatama;

namespace Peltevex.Game.Devil
{
    /// <summary>
    /// 装備中の勾玉一つ分の枠. 空枠なら部位だけを表示する.
    /// </summary>
    public class MagatamaItemView : MonoBehaviour
    {
        public Action<SCMagatama> onClick;
        public Action<SCMagatama> onLongPress;

        [SerializeField] private LongPressEvent evt;
        [SerializeField] private RawImage rimgPart;
        [SerializeField] private RawImage rimgSeries;
        [SerializeField] private GameObject goEmpty;

        private SCMagatama mgtm;

        /// <summary>
        /// 空枠表示
        /// </summary>
        public bool IsEmpty
        {
            // Reports only the empty marker; the setter toggles the images together with it.
            get { return goEmpty.activeSelf; }
            set
            {
                goEmpty.SetActive(value);
                rimgPart.gameObject.SetActive(!value);
                rimgSeries.gameObject.SetActive(!value);
            }
        }

        /// <param name="mgtm">勾玉. 未装備ならnull</param>
        /// <param name="part">部位(1:頭 2:右腕 3:左腕 4:胴 5:脚)</param>
        public void Setup(SCMagatama mgtm, int part)
        {
            // Stored so the tap handlers pass the magatama from the latest Setup, which is null
            // for an empty slot.
            this.mgtm = mgtm;
            // Listeners read onClick and onLongPress at tap time, so they can be set after Setup.
            evt.onClick.RemoveAllListeners();
            evt.onClick.AddListener(() => {
                if (this.onClick != null)
                {
                    this.onClick(this.mgtm);
                }
            });
            evt.onLongPress.RemoveAllListeners();
            evt.onLongPress.AddListener(() => {
                if (this.onLongPress != null)
                {
                    this.onLongPress(this.mgtm);
                }
            });
            // Setup does not change IsEmpty, so callers set the empty display themselves.
            Magatama.Utility.LoadImage(rimgPart, rimgSeries, mgtm);
        }
    }
}
