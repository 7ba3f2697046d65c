using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltevex.Common.UI
{
	/// <summary>
	/// ボタンを押したときの音
	/// ※必要なければ、onClickに入れるなどしてもいいです。
	/// </summary>
	public class ButtonSE : MonoBehaviour, IPointerClickHandler {
		[SerializeField]
		private SE.Cue cue = SE.Cue.SelectNormal;

		public bool enable = true;

		/// <summary>
		/// Plays the cue from the pointer event itself, independently of Button.onClick.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			this.OnClicked();
		}

		public void SetCue(SE.Cue cue)
        {
            this.cue = cue;
        }

        /// <summary>
        /// Can be called directly to play the same sound without a click; does nothing when
        /// disabled or None.
        /// </summary>
        public void OnClicked()
        {
            if(this.enable)
            {
                if (this.cue != SE.Cue.None)
                {
                    SE.Play(this.cue);
                }
            }
        }
	}
}
