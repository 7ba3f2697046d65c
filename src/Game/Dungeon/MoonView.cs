/*
 * Shows the dungeon moon's current age, step count and effect, and keeps them in step with a
 * server-given schedule. Create builds the prefab and calls Setup, which stores the SCMoon, wires
 * the button, plays the starting moon animation and runs InvokeMoonEffect once. After that, Update
 * compares the moon's next change timestamp with the client clock each frame. It advances cur and
 * next on the shared SCMoon for every change that has come due, and each step plays a directional
 * animation and runs InvokeMoonEffect again. Outside code gets clicks through onClick and effect
 * starts through onEffect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Dungeon;
using Peltevex.Sound;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Dungeon {
    public class MoonView : MonoBehaviour {
        /// <summary>
        /// Indexes ages by the stored moon's cur, so it can only be read after Setup has assigned
        /// moon.
        /// </summary>
        public SCMoonAge CurrentMoonAge { get { return moon.ages[moon.cur]; } }
        public Action<SCMoon> onClick;
        public Action<SCMoonAge, SCMoonEffect> onEffect;
        
        [SerializeField] Text txtMoonNum;
        [SerializeField] Text txtMoonMax;
        [SerializeField] GameObject txtInAction;
        [SerializeField] GameObject txtNotInAction;
        [SerializeField] Button btn;
        [SerializeField] Animator anim;
        [SerializeField] Animator eff_anim;
        [SerializeField] Animator[] eff_anim_sub;

        SCMoon moon;

        /// <summary>
        /// 現在の月影響を取得する
        /// </summary>
        /// <returns></returns>
        public SCMoonEffect GetCurrentEffect()
        {
            // Only the first effect of the current age counts; a null or empty eff array means the
            // age has no effect.
            if (CurrentMoonAge.eff != null && 0 < CurrentMoonAge.eff.Length)
            {
                return CurrentMoonAge.eff[0];
            }

            return null;
        }

        public void EnableButton(bool en) {
            btn.interactable = en;
        }

        public static MoonView Create(SCMoon moon, Transform root) {
            MoonView view = Manager.Create<MoonView>(
                "Prefabs/Dungeon/dungeon_moon",
                root,
                null,
                null, 
                TALVORA.uGUI.Layer.UI
            );

            view.Setup(moon);
            
            return view;
        }

        public void InvokeMoonEffect()
        {
            // The base effect animator is sent out only if it is sitting in its stay state, while
            // every non-null sub animator is always sent out.
            if(eff_anim.GetCurrentAnimatorStateInfo(0).IsName("moon_base_effect_stay"))
            {
                eff_anim.SetTrigger("out");
            }

            foreach(Animator anim in eff_anim_sub)
            {
                if(anim == null)
                {
                    continue;
                }

                anim.SetTrigger("out");
            }

            var eff = GetCurrentEffect();
            if (eff != null)
            {
                txtInAction.SetActive(true);
                txtNotInAction.SetActive(false);
                // The out trigger set a few lines above is cleared here, so the effect animator
                // plays only the new entry.
                eff_anim.ResetTrigger("out");
                eff_anim.SetTrigger("entry");
                if (onEffect != null) onEffect(CurrentMoonAge, eff);

                int idx = moon.cur;
                // When the moon is waning (next below cur), the index counts past max, so each
                // waning age gets its own slot; for example max 4, cur 3, next 2 gives 4*2-3 = 5.
                if (moon.next - moon.cur < 0) {
                    idx = moon.max * 2 - moon.cur;
                }
                var a = eff_anim_sub[idx];
                if (a != null) {
                    a.ResetTrigger("out");
                    a.SetTrigger("entry");
                }
                Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.GD_MOON_SHIFT_SP);
            }
            else {
                txtInAction.SetActive(false);
                txtNotInAction.SetActive(true);
                Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.GD_MOON_SHIFT_NRM);
            }
        }

        public void OnEntry()
        {
            anim.SetTrigger("entry");
        }

        void Setup(SCMoon moon) {
            this.moon = moon;
            // Clearing old listeners keeps a repeated Setup from stacking click handlers.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => {
                if (onClick != null) onClick(moon);
            });
            txtMoonMax.text = moon.max.ToString();
            anim.SetTrigger("entry");
            int idx = moon.cur;
            if (moon.next - moon.cur < 0) {
                idx = moon.max * 2 - moon.cur;
            }
            // The age trigger name is the index padded to two digits, such as "03" or "05".
            anim.SetTrigger(string.Format("{0:D2}", idx));

            InvokeMoonEffect();
        }

        void SetMoonImage(int idx,int state) {
            string state_tr = null;
            // A positive step picks an "up_" trigger and a negative one a "down_" trigger; for
            // example state -1 with idx 3 fires "down_03".
            if (state > 0) {
                state_tr = "up_";
            } else {
                state_tr = "down_";
            }

            string idx_string = string.Format("{0:D2}", idx);

            anim.SetTrigger(state_tr + idx_string);

            InvokeMoonEffect();
        }

        void Update() {
            if (moon == null) {
                return;
            }

            var d = moon.next_change_ts - TALVORA.Common.Time.Manager.clientTime;
            // The loop handles every change that came due since the last frame, not just one. A
            // next_change_ts of zero stops all stepping.
            while (d <= 0 && moon.next_change_ts != 0) {
                int td = 1;
                // cur and next move together in one direction; for example max 4, cur 3, next 4
                // steps to cur 4, next 5, which is clamped to 3, so the following step goes down.
                if (moon.cur > moon.next) {
                    td = -1;
                }
                moon.cur = moon.cur + td;
                moon.next = moon.next + td;
                if (moon.next > moon.max) {
                    moon.next = moon.max - 1;
                } else if (moon.next < 0) {
                    moon.next = 1;
                }
                // Each next change is scheduled from the previous deadline, not from now, using
                // the new age's duration in seconds turned into milliseconds.
                moon.next_change_ts = moon.next_change_ts + moon.ages[moon.cur].sec * 1000;
                d = moon.next_change_ts - TALVORA.Common.Time.Manager.clientTime;

                SetMoonImage(moon.cur, td);
            }
            txtMoonNum.text = moon.cur.ToString();
        }
    }
}
