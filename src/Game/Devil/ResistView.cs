/*
 * Shows a devil's resistance to seven attributes, each a bit from 1 to 64, as a localized word per
 * label. Resistance is held as five bitmasks (weak, strong, void, repel, drain), checked in that
 * order so the first one containing the bit wins. Setup and SetupFake adjust the base masks
 * through Model.ApplySkillResist and show attributes missing from the analysis mask as unknown.
 * They colour labels whose category gained the bit compared with the base values. Refresh with an
 * SCBD shows the raw values uncoloured.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;
using Peltevex.Http.Devil;
using Peltevex.Common;

namespace Peltevex.Game.Devil
{
    public class ResistView : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Localization keys for each resistance word, passed to the text manager.
        /// </summary>
        public const string DEVIL_RESIST_WEAK = "devil_resist_weak";
        public const string DEVIL_RESIST_STRONG = "devil_resist_strong";
        public const string DEVIL_RESIST_VOID = "devil_resist_void";
        public const string DEVIL_RESIST_REPEL = "devil_resist_repel";
        public const string DEVIL_RESIST_DRAIN = "devil_resist_drain";
        public const string DEVIL_RESIST_NONE = "devil_resist_none";
        public const string DEVIL_RESIST_UNKNOWN = "devil_resist_unknown";

        [SerializeField]
        private Text txtPhy;
        [SerializeField]
        private Text txtFire;
        [SerializeField]
        private Text txtIce;
        [SerializeField]
        private Text txtElec;
        [SerializeField]
        private Text txtForce;
        [SerializeField]
        private Text txtExpel;
        [SerializeField]
        private Text txtDeath;
        [SerializeField]
        private Animator anim;
        /// <summary>
        /// Colour for labels whose resistance gained a category after skill adjustment.
        /// </summary>
        [SerializeField]
        private Color sklColor = Color.red;
        #endregion

        #region Public
        public static ResistView Create(Peltevex.Http.Devil.SCDevil devil, Transform root, int analyzeAttr = 0)
        {
            // Builds the panel under root and fills it through Setup with the given analysis mask.
            ResistView view = Peltevex.Sys.UI.Manager.Create<ResistView>(
                "Prefabs/Devil/devil_resist",
                root,
                null,
                null,
                TALVORA.uGUI.Layer.UI,
                false);
            view.Setup(devil, analyzeAttr);
            return view;
        }


        public static ResistView CreateFake(Peltevex.Http.Devil.SCDevil devil, Transform root, int analyzeAttr = 0, int fakeAlz = 0)
        {
            // Like Create, but fills the panel through SetupFake, where fakeAlz selects attributes
            // shown with base values instead of skill-adjusted ones.
            ResistView view = Peltevex.Sys.UI.Manager.Create<ResistView>(
                "Prefabs/Devil/devil_resist",
                root,
                null,
                null,
                TALVORA.uGUI.Layer.UI,
                false);
            view.SetupFake(devil, analyzeAttr, fakeAlz);
            return view;
        }

        public void Restart()
        {
            // Replays the entry animation without changing any text.
            anim.SetTrigger("entry");
        }

        public void Refresh(SCBD devil)
        {
            // Uses the record's five masks as they are, with no skill adjustment and no unknown
            // masking, and leaves all labels white; a null record blanks every label.
            if (devil == null)
            {
                SetupResist(null);
                ResetColor();
            }
            else
            {
                SetupResist(new int[] { devil.weak, devil.strong,
                        devil.avoid, devil.repel, devil.drain });
                ResetColor();
            }
        }

        public void Refresh(Peltevex.Http.Devil.SCDevil devil, int analyzeAttr = 0)
        {
            this.Setup(devil, analyzeAttr);
        }
        #endregion

        #region Private/Protected
        private void Set(Text txt, int type, int weak, int strong, int avoid, int repel, int drain, int analyze)
        {
            // Labels attribute bit type as unknown when it is missing from analyze. Otherwise it
            // uses the first of weak, strong, void, repel and drain whose mask contains the bit,
            // or none.
            if ((analyze & type) == 0)
            {
                txt.text = Manager.GetText(DEVIL_RESIST_UNKNOWN);
            }
            else if ((weak & type) != 0)
            {
                txt.text = Manager.GetText(DEVIL_RESIST_WEAK);
            }
            else if ((strong & type) != 0)
            {
                txt.text = Manager.GetText(DEVIL_RESIST_STRONG);
            }
            else if ((avoid & type) != 0)
            {
                txt.text = Manager.GetText(DEVIL_RESIST_VOID);
            }
            else if ((repel & type) != 0)
            {
                txt.text = Manager.GetText(DEVIL_RESIST_REPEL);
            }
            else if ((drain & type) != 0)
            {
                txt.text = Manager.GetText(DEVIL_RESIST_DRAIN);
            }
            else
            {
                txt.text = Manager.GetText(DEVIL_RESIST_NONE);
            }
        }

        private void SetColor(int[] newResist, int[] oldResist, int analyze)
        {

            // This local delegate shadows the method name. It resets each label to white and
            // applies sklColor only when both arrays are given, the attribute is analyzed, and
            // some category has the bit in newResist but not at the same index in oldResist.
            Action<Text, int> SetColor = (Text txt, int attr) =>
            {
                txt.color = Color.white;
                if (newResist == null || oldResist == null)
                {
                    return;
                }

                if ((analyze & attr) == 0)
                {
                    return;
                }

                // If base strong lacks fire (2) but skill-adjusted strong has it, the fire label
                // turns sklColor. If a skill only removes a weakness, no category gains the bit
                // and the label stays white.
                for (int i = 0; i < newResist.Length; i++)
                {
                    if ((newResist[i] & attr) == 0)
                    {
                        continue;
                    }

                    if ((oldResist[i] & attr) != 0)
                    {                        
                        continue;
                    }

                    txt.color = sklColor;
                    break;
                }
            };

            // These bits must match those passed to Set and GetText for the same labels.
            SetColor(txtPhy, 1);
            SetColor(txtFire, 2);
            SetColor(txtIce, 4);
            SetColor(txtElec, 8);
            SetColor(txtForce, 16);
            SetColor(txtExpel, 32);
            SetColor(txtDeath, 64);

        }

        private void ResetColor()
        {
            // Null arrays make every label white.
            SetColor(null, null, 0);
        }

        public void Setup(Peltevex.Http.Devil.SCDevil devil, int analyzeAttr = 0)
        {

            if (devil == null)
            {
                // A null devil blanks the labels.
                this.SetupResist(null);
                ResetColor();
            }
            else if (analyzeAttr != 0)
            {
                // Only the low 30 bits count as analyzed attributes; bit 30 (0x40000000) is
                // handled as a separate flag.
                int mask = analyzeAttr & 0x3FFFFFFF;

                int weak = devil.wk;
                int strong = devil.st;
                int avoid = devil.av;
                int repel = devil.rp;
                int drain = devil.dr;
                // Every attribute is revealed when bit 30 is set or when each base mask lies
                // inside the analyzed bits. This check uses base values, before skill adjustment.
                // With analyzeAttr 6, a devil whose only mask bit is wk 2 shows all labels, while
                // wk 8 keeps the mask, so electricity shows unknown.
                if (weak == (weak & mask) && strong == (strong & mask) && avoid == (avoid & mask) &&
                    repel == (repel & mask) && drain == (drain & mask) || (analyzeAttr & 0x40000000) != 0)
                {
                    analyzeAttr = 0x3FFFFFFF;
                }
                else
                {
                    analyzeAttr = mask;
                }

                // Skill adjustment happens after the analysis check, so it only changes what the
                // revealed labels say.
                Model.ApplySkillResist(devil, ref weak, ref strong, ref avoid, ref repel, ref drain);
                Set(txtPhy, 1, weak, strong, avoid, repel, drain, analyzeAttr);
                Set(txtFire, 2, weak, strong, avoid, repel, drain, analyzeAttr);
                Set(txtIce, 4, weak, strong, avoid, repel, drain, analyzeAttr);
                Set(txtElec, 8, weak, strong, avoid, repel, drain, analyzeAttr);
                Set(txtForce, 16, weak, strong, avoid, repel, drain, analyzeAttr);
                Set(txtExpel, 32, weak, strong, avoid, repel, drain, analyzeAttr);
                Set(txtDeath, 64, weak, strong, avoid, repel, drain, analyzeAttr);
                SetColor(new int[] { weak, strong, avoid, repel, drain }, new int[] {
                    devil.wk, devil.st, devil.av, devil.rp, devil.dr }, analyzeAttr);
            }
            else
            {
                // With analyzeAttr 0 nothing is masked: all labels show adjusted values, and
                // colouring uses the full mask.
                int weak = devil.wk;
                int strong = devil.st;
                int avoid = devil.av;
                int repel = devil.rp;
                int drain = devil.dr;

                Model.ApplySkillResist(devil, ref weak, ref strong, ref avoid, ref repel, ref drain);
                int[] resist = new int[] { weak, strong, avoid, repel, drain };
                SetupResist(resist);
                SetColor(resist, new int[] {
                    devil.wk, devil.st, devil.av, devil.rp, devil.dr }, 0x3FFFFFFF);
            }

            // The trigger fires only when the animator's object is active in the hierarchy.
            if (this.anim.gameObject.activeInHierarchy)
            {
                this.anim.SetTrigger("entry");
            }
        }

        public void SetupFake(Peltevex.Http.Devil.SCDevil devil, int analyzeAttr, int fakeAlz)
        {
            // Unlike Setup, devil must not be null here.
            int weak = devil.wk;
            int strong = devil.st;
            int avoid = devil.av;
            int repel = devil.rp;
            int drain = devil.dr;

            Model.ApplySkillResist(devil, ref weak, ref strong, ref avoid, ref repel, ref drain);

            // Zero or a set bit 30 reveals every attribute.
            if (analyzeAttr == 0 || (analyzeAttr & 0x40000000) != 0)
            {
                analyzeAttr = 0x3FFFFFFF;
            }

            // For each of the low ten bits set in fakeAlz, every adjusted mask takes that bit back
            // from the base mask, undoing the skill change for that attribute. With fakeAlz 2,
            // fire shows its base word and stays white because it matches the base.
            for (int i = 1; i < (1 << 10); i = (i << 1))
            {
                if ((fakeAlz & i) == 0)
                {
                    continue;
                }
                weak = (weak & ~i) | (devil.wk & i);
                strong = (strong & ~i) | (devil.st & i);
                avoid = (avoid & ~i) | (devil.av & i);
                repel = (repel & ~i) | (devil.rp & i);
                drain = (drain & ~i) | (devil.dr & i);
            }

            Set(txtPhy, 1, weak, strong, avoid, repel, drain, analyzeAttr);
            Set(txtFire, 2, weak, strong, avoid, repel, drain, analyzeAttr);
            Set(txtIce, 4, weak, strong, avoid, repel, drain, analyzeAttr);
            Set(txtElec, 8, weak, strong, avoid, repel, drain, analyzeAttr);
            Set(txtForce, 16, weak, strong, avoid, repel, drain, analyzeAttr);
            Set(txtExpel, 32, weak, strong, avoid, repel, drain, analyzeAttr);
            Set(txtDeath, 64, weak, strong, avoid, repel, drain, analyzeAttr);

            SetColor(new int[] { weak, strong, avoid, repel, drain }, new int[] {
                        devil.wk, devil.st, devil.av, devil.rp, devil.dr }, analyzeAttr);

            // Fired whether or not the animator is active, unlike in Setup.
            anim.SetTrigger("entry");
        }

        private string GetText(int[] resist, int _attr)
        {
            // Same precedence as Set but without the unknown case; resist needs at least five
            // entries in the order weak, strong, void, repel, drain.
            if ((resist[0] & _attr) != 0)
            {
                return Manager.GetText(DEVIL_RESIST_WEAK);
            }

            if ((resist[1] & _attr) != 0)
            {
                return Manager.GetText(DEVIL_RESIST_STRONG);
            }

            if ((resist[2] & _attr) != 0)
            {
                return Manager.GetText(DEVIL_RESIST_VOID);
            }

            if ((resist[3] & _attr) != 0)
            {
                return Manager.GetText(DEVIL_RESIST_REPEL);
            }

            if ((resist[4] & _attr) != 0)
            {
                return Manager.GetText(DEVIL_RESIST_DRAIN);
            }

            return Manager.GetText(DEVIL_RESIST_NONE);
        }

        private void SetupResist(int[] resist)
        {
            // Null clears all seven labels to empty text.
            if (resist == null)
            {
                this.txtPhy.text = string.Empty;
                this.txtFire.text = string.Empty;
                this.txtIce.text = string.Empty;
                this.txtElec.text = string.Empty;
                this.txtForce.text = string.Empty;
                this.txtExpel.text = string.Empty;
                this.txtDeath.text = string.Empty;
            }
            else
            {
                this.txtPhy.text = GetText(resist, 1);
                this.txtFire.text = GetText(resist, 2);
                this.txtIce.text = GetText(resist, 4);
                this.txtElec.text = GetText(resist, 8);
                this.txtForce.text = GetText(resist, 16);
                this.txtExpel.text = GetText(resist, 32);
                this.txtDeath.text = GetText(resist, 64);
            }
            
        }

        #endregion
    }
}
