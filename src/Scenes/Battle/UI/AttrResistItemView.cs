/*
 * One attribute icon in the enemy resistance list. Setup stores the attribute and packs what is
 * known about it into a bit field of Flag_Known, Flag_Weak and Flag_None, loads the icon and
 * installs the animation event handler. SetBlink compares a queried attribute mask with this
 * attribute and those flags to choose an animator trigger. Open plays the open animation and
 * reports its end through the callback it stores. Setup must run before Open, because only Setup
 * installs the handler that calls that callback.
 */
using System;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using Peltevex.Common.Animation;

namespace Peltevex.Scenes.Battle.UI
{
	/// <summary>
	/// 敵情報属性耐性項目ビュー.
	/// </summary>
	public class AttrResistItemView : MonoBehaviour
	{
		#region Fields & Properties
		/// <summary>属性アイコン.</summary>
		[SerializeField]
		private RawImage rimgAttrIcon;

        /// <summary>アニメーター.</summary>
        [SerializeField]
        private Animator anim;

		/// <summary>アニメーション受信側.</summary>
		[SerializeField]
		private EventReceiver animationReceiver_;

        /// <summary>属性.</summary>
        private int attr_;

        /// <summary>フラグ: 判明.</summary>
        const int Flag_Known = 1;

        /// <summary>フラグ: 弱点.</summary>
        const int Flag_Weak = 2;

        /// <summary>フラグ: 無効.</summary>
        const int Flag_None = 4;

		/// <summary>フラグ.</summary>
		private int flags_;

		/// <summary>オープン終了時の関数.</summary>
		private System.Action openFinishFunc_;
        #endregion

        #region Define
        /// <summary>常時光るアニメーション名.</summary>
        public const string stay = "stay";

        /// <summary>光るアニメーション名.</summary>
        public const string blink = "blink";

        /// <summary>チカチカするアニメーション名.</summary>
        public const string flicker = "flicker";

        /// <summary>開くアニメーション名.</summary>
        public const string open = "open";

		/// <summary>アニメーションイベントID.</summary>
		private enum AnimationEventID
		{
			/// <summary>オープン終了.</summary>
			OpenFinish,
		}
        #endregion
        #region プロパティ
        /// <summary>属性.</summary>
        public int Attr { get { return this.attr_; } }
        #endregion 

        #region Static Methods
        /// <summary>生成.</summary>
        public static AttrResistItemView Create(int attr, bool known, Resistance resist, Transform root)
        {
            // The view is created under the given root and set up at once.
            var view = Sys.UI.Manager.Create<AttrResistItemView>(ResourcePath.createUI("battle_enemy_attr_icon"), root, "battle");
            view.Setup(attr, known, resist);
            return view;
        }
        #endregion

        #region Public Methods
        public void Setup(int attr, bool known, Resistance resist)
        {
            this.gameObject.SetActive(true);

            this.attr_ = attr;
            // Flags are rebuilt from zero on each call, so reusing the view drops earlier flags.
            // For example, known with Resistance.Weak gives 1 | 2 = 3.
            this.flags_ = 0;
            if (known) this.flags_ |= Flag_Known;
            if (resist == Resistance.Weak) this.flags_ |= Flag_Weak;
            if (resist == Resistance.None) this.flags_ |= Flag_None;

            // The icon file name comes from the attribute's icon name plus ".png".
            Peltevex.Common.UI.ImageLoader.Request(this.rimgAttrIcon, Peltevex.Common.Context.AttrToIconName(attr) + ".png");
			this.transform.localPosition = UnityEngine.Vector3.zero;

			// Replaces any earlier handler. Only the OpenFinish event id calls the stored
			// callback; other ids are ignored.
			animationReceiver_.onEvent = (id) =>
			{
				if (id == (int)AnimationEventID.OpenFinish && openFinishFunc_ != null)
				{
					openFinishFunc_();
				}
			};
        }

        /// <summary>光る.</summary>
        /// <remarks>一定時間間隔で光らせます。</remarks>
        public void SetBlink(int attr)
        {
            // 未知なら光らない
            if ((this.flags_ & Flag_Known) == 0) return;
            // 無効化されていたら光らない
            if(!anim.gameObject.activeInHierarchy) return;
            // ステートリセット
            this.anim.ResetTrigger(stay);
            // Clearing pending triggers stops one queued by an earlier call from firing after the
            // trigger chosen now.
            this.anim.ResetTrigger(blink);
            this.anim.ResetTrigger(flicker);
            
            // attr is treated as a bit mask, and any shared bit counts as a match: a mask of 6
            // matches an attribute of 2 or 4. A matching weak attribute blinks, a matching
            // Flag_None one stays lit, and any other match flickers. Non-matching attributes
            // return to stay.
            if ((attr & this.attr_) != 0)
            {
                if ((this.flags_ & Flag_Weak) != 0)
                {
                    this.anim.SetTrigger(blink);
                }
                else if ((this.flags_ & Flag_None) != 0)
                {
                    this.anim.SetTrigger(stay);
                }
                else
                {
                    this.anim.SetTrigger(flicker);
                }
            }
            else
            {
                this.anim.SetTrigger(stay);
            }
        }

		/// <summary>光るのをやめる.</summary>
		public void StopBlink()
		{
            // 無効化されていたら光らない
            if(!anim.gameObject.activeInHierarchy) return;
            this.anim.SetTrigger(stay);
		}

		/// <summary>ビューを開く.</summary>
		/// <param name="openFinish">オープンが終了した時のデリゲート.</param>
		public void Open(System.Action openFinish = null)
		{
			openFinishFunc_ = openFinish;

            // An animator that is inactive in the hierarchy does not play, so no OpenFinish event
            // would arrive; the callback is called at once instead.
            if (!anim.gameObject.activeInHierarchy)
            {
               // オープン終了
			   if (openFinishFunc_ != null)
			   {
				   openFinishFunc_();
			   }
			   return;
			}
			// The callback runs later, when the open animation raises OpenFinish through the
			// receiver.
			anim.SetTrigger(open);
		}
        #endregion
	}
}
