/*
 * Holds one resistance icon slot of the analyze panel: its text, its four effect objects, and a
 * small flag set describing what is known about the slot's attribute. Initialize creates the
 * demerit and merit effects under the icon root and the found and fake effects under the effect
 * root. Setup rebuilds the flags from the known state and the resistance. SetBlink combines those
 * flags with an attribute mask to choose a merit or demerit effect. Each Play method restarts its
 * effect by hiding it and showing it again before setting the finish callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using Peltevex.Game.Battle;

namespace Peltevex.Scenes.Battle.UI.Analyze
{
    [Serializable]
    public class IconInfo
    {
        [SerializeField] private Transform trsEffRoot_;

        [SerializeField] private Transform trsEffIconRoot_;

        [SerializeField] private Text attrText_;

        private IconEffBase effDemerit_;

        private IconEffBase effMerit_;

        private IconEffBase effFound_;

        private IconEffBase effFake_;

        /// <summary>
        /// Bit set made of Flag_Known, Flag_Weak and Flag_None; SetAttr and Setup both rebuild it
        /// from zero.
        /// </summary>
        private int flags_;

        private const int Flag_Known = 1;

        private const int Flag_Weak = 2;

        private const int Flag_None = 4;

        public Text AttrText { get { return attrText_; } }

        public int Attr { get; private set; }

        public void Initialize()
        {
            effDemerit_ = IconEffBase.Create(IconEffBase.PrefabDemerit, trsEffIconRoot_);
            effMerit_ = IconEffBase.Create(IconEffBase.PrefabMerit, trsEffIconRoot_);
            effFound_ = IconEffBase.Create(IconEffBase.PrefabFound, trsEffRoot_);
            effFake_ = IconEffBase.Create(IconEffBase.PrefabFake, trsEffRoot_);
        }

        public void SetAttr(int attr)
        {
            Attr = attr;
            flags_ = 0;
        }

        /// <summary>
        /// The attr argument is not stored; Attr keeps the value given to SetAttr.
        /// </summary>
        public void Setup(int attr, bool known, Resistance resist)
        {
            flags_ = 0;

            if (known)
            {
                flags_ |= Flag_Known;
            }

            if (resist == Resistance.Weak)
            {
                flags_ |= Flag_Weak;
            }

            if (resist == Resistance.None)
            {
                flags_ |= Flag_None;
            }
        }

        public void PlayDemerit(System.Action finish = null)
        {
            // Hiding first runs any callback still pending from the previous play; the effect is
            // then shown again and given the new callback.
            effDemerit_.SetActive(false);
            effDemerit_.SetActive(true);
            effDemerit_.SetAnimFinish(finish);
        }

        public void PlayMerit(System.Action finish = null)
        {
            effMerit_.SetActive(false);
            effMerit_.SetActive(true);
            effMerit_.SetAnimFinish(finish);
        }

        public void PlayFound(System.Action finish = null)
        {
            effFound_.SetActive(false);
            effFound_.SetActive(true);
            effFound_.SetAnimFinish(finish);
        }

        public void PlayFake(System.Action finish = null)
        {
            effFake_.SetActive(false);
            effFake_.SetActive(true);
            effFake_.SetAnimFinish(finish);
        }

        public void AllStop()
        {
            effDemerit_.SetActive(false);
            effMerit_.SetActive(false);
            effFound_.SetActive(false);
            effFake_.SetActive(false);
        }

        /// <summary>
        /// All effects stop first, so an unknown slot or a mask that does not match leaves the icon
        /// plain, and finish is called only when an effect plays. Example: with Attr 4, mask 6 and
        /// a known Weak slot, merit plays. With a known resistance other than Weak or None, demerit
        /// plays. With None, nothing plays.
        /// </summary>
        public void SetBlink(int attr, System.Action finish = null)
        {
            AllStop();

            GameManager manager = BattleCommon.Singleton<GameManager>.Instance;

            if ((flags_ & Flag_Known) == 0) return;

            if ((attr & Attr) != 0)
            {
                if ((flags_ & Flag_Weak) != 0)
                {
                    PlayMerit(finish);
                }
                else if ((flags_ & Flag_None) == 0)
                {
                    PlayDemerit(finish);
                }
            }
        }

        public void Stop()
        {
            AllStop();
        }

        public void Clear()
        {
            trsEffRoot_ = null;
            trsEffIconRoot_ = null;
            attrText_ = null;
            effDemerit_ = null;
            effMerit_ = null;
            effFound_ = null;
            effFake_ = null;
        }
    }
}
