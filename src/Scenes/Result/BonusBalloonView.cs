/*
 * Shows a bonus balloon on the battle result screen. Each Create overload instantiates a prefab
 * under a parent and runs a Setup that plays the bonus sound, fills the title and percentage
 * texts, and triggers the entry animation. The array overload uses the larger balloon prefab and
 * can fill several title texts. The other uses the small balloon with the localized
 * "battle_result_bonus" title. Entry and SetAnimReversal only fire animator triggers afterwards.
 */
using Peltevex.Sys.UI;
using Peltevex.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Result
{
    /// <summary>
    /// ボーナス吹き出しのビュー.
    /// </summary>
    public class BonusBalloonView : MonoBehaviour
    {
        [SerializeField] private Animator anim = null;
        [SerializeField] private Text[] txtBonus = null;
        [SerializeField] private Text txtPercent = null;

        public static BonusBalloonView Create(int percent, string[] title, bool isPlus, Transform parent)
        {
            BonusBalloonView view = Manager.Create<BonusBalloonView>("Prefabs/Result/result_bonus_balloon", parent);
            view.Setup(percent, title, isPlus);
            return view;
        }

        public static BonusBalloonView Create(int percent, bool isPlus, Transform parent)
        {
            BonusBalloonView view = Manager.Create<BonusBalloonView>("Prefabs/Result/result_bonus_s_balloon", parent);
            view.Setup(percent, TALVORA.Text.Manager.GetText("battle_result_bonus"), isPlus);
            return view;
        }

        private void Setup(int percent, string title, bool isPlus)
        {
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.RSLT_BONUS_IN);

            // The single-title form writes only the first text slot.
            txtBonus[0].text = title;
            // isPlus decides whether the percentage goes to the text formatter as an int or as its
            // string form; the text key is the same in both cases.
            if (isPlus)
            {
                txtPercent.text = TALVORA.Text.Manager.GetText("battle_result_bonus_value",percent);
            }
            else
            {
                txtPercent.text = TALVORA.Text.Manager.GetText("battle_result_bonus_value", percent.ToString());
            }
            anim.SetTrigger("entry");
        }

        private void Setup(int percent, string[] title, bool isPlus)
        {
            Sys.Sound.SE.Player.Play(SE_SYS_CMN.RSLT_BONUS_IN);

            // Titles beyond the number of text slots are skipped, and so are slots beyond the
            // titles. A null title or null slot leaves that slot unchanged. For example, 3 titles
            // and 2 slots fill slots 0 and 1.
            int len = Mathf.Min(title.Length, txtBonus.Length);
            for (int i = 0; i < len; ++i)
            {
                if (txtBonus[i] != null && title[i] != null)
                {
                    txtBonus[i].text = title[i];
                }
            }
            if (isPlus)
            {
                txtPercent.text = TALVORA.Text.Manager.GetText("battle_result_bonus_value", percent);
            }
            else
            {
                txtPercent.text = TALVORA.Text.Manager.GetText("battle_result_bonus_value", percent.ToString());
            }
            anim.SetTrigger("entry");
        }

        public void Entry()
        {
            anim.SetTrigger("entry");
        }

        public void SetAnimReversal()
        {
            anim.SetTrigger("reversal");
        }
    }
}
