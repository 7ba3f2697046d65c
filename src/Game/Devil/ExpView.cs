/*
 * Fills an experience gauge and a remaining-to-next-level count for a devil from the exp floors of
 * its current and next level. It then plays the entry animation.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using TALVORA.Common;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class ExpView : MonoBehaviour
            {
                [SerializeField]
                private Image imgGauge;
                [SerializeField]
                private Text txtNext;
                [SerializeField]
                private Animator anim;

                public static ExpView Create(Http.Devil.SCDevil devil, Transform root)
                {
                    var ret = Peltevex.Sys.UI.Manager.Create<ExpView>("Prefabs/Devil/devil_exp", root);
                    ret.Setup(devil);
                    return ret;
                }

                public void Setup(Http.Devil.SCDevil devil)
                {
                    int maxLv = Common.Context.GetDevilMaxLevel(devil.rarity);

                    int gaugeMax = 0;   // ゲージの最大値
                    int gauge = 0;      // ゲージの値
                    int gaugeNext = 0;  // ゲージの残値

                    // For example, floors of 100 and 250 with exp 160 give gaugeMax 150, gauge 60,
                    // a fill of 0.4 and 90 to go. At or past the rarity's max level all three
                    // values stay 0, so the text shows 0.
                    if (devil.lv < maxLv)
                    {
                        var nextExp = Common.Context.GetExpFloor(devil.lv + 1); // 次のレベルの経験値
                        var floorExp = Common.Context.GetExpFloor(devil.lv);    // 現在のレベルの経験値

                        gaugeMax = nextExp - floorExp;
                        gauge = devil.exp - floorExp;
                        gaugeNext = nextExp - devil.exp;
                        if (gaugeNext < 0) gaugeNext = 0;
                    }

                    txtNext.text = gaugeNext.ToString();

                    // A gaugeMax of zero or less, as at max level, shows a full gauge instead of
                    // dividing.
                    if (gaugeMax > 0) imgGauge.fillAmount = (float)gauge / (float)gaugeMax;
                    else if (gaugeMax <= 0) imgGauge.fillAmount = 1F;


                    anim.SetTrigger("entry");
                }
            }
        }
    }
}
