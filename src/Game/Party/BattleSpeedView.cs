/*
 * Shows a party's battle speed: the stored value when it is zero or more, otherwise a value
 * computed from the devils. GetCalcSpeed scales each devil's agility by a percentage built from
 * passive skills, magatama effects and magatama set effects. It averages the results over the
 * non-null devils and multiplies by 100, keeping two decimal digits as an integer.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Devil;

namespace Peltevex.Game.Party
{
    public class BattleSpeedView: MonoBehaviour
    {

        [SerializeField]
        private Text txt;

        public void Setup(Model.Party party)
        {
            // A negative stored speed means the speed has to be computed.
            if (party.battleSpeed < 0)
            {
                SetupCalcSpeed(party);
            }
            else
            {
                this.txt.text = string.Format("{0}", party.battleSpeed);
            }            
        }

        public void Setup(SCDevil[] devils)
        {
            SetupCalcSpeed(devils);
        }

        /// <summary>
        /// Null devils are skipped and not counted; an empty or all-null array gives 0.
        /// </summary>
        public static int GetCalcSpeed(SCDevil[] devils)
        {
            var speed = 0;
            var count = 0;
            
            for (var i = 0; i < devils.Length; i++)
            {
                var devil = devils[i];
                
                if (devil == null)
                {
                    continue;
                }
                
                // A percentage that starts at 100; bonuses add percentage points to it.
                var magagama_speed_times_bonus = 100;
                
                //スキルボーナスを加算
                if (devil.skl != null)
                {
                    for (var j = 0; j < devil.skl.Length; j++)
                    {
                        var sclDevilSkill = Common.Context.FindDevilSkill(devil.skl[j].id);
                            
                        if (sclDevilSkill == null || sclDevilSkill.passive == null)
                        {
                            continue;
                        }

                        // Skills with no master entry or no passive data add nothing.
                        magagama_speed_times_bonus += sclDevilSkill.passive.GetOtherInt(Server.Define.Game.PASSIVE_SKILL_OTHER_MUL_SPD);
                    }
                }
                
                //幻装の効果を取得
                if (devil.mgtms != null)
                {
                    for (var j = 0; j < devil.mgtms.Length; j++)
                    {
                        var scmagatama = devil.mgtms[j];
                        
                        if (scmagatama == null || scmagatama.effs == null)
                        {
                            continue;
                        }
                        
                        for (var k = 0; k < scmagatama.effs.Length; k++)
                        {
                            var effect = scmagatama.effs[k];
                            
                            if (effect == null)
                            {
                                continue;
                            }

                            // Only order-change effects add to the speed percentage.
                            if (effect.type != Server.Define.Game.MAGATAMA_EFFECT_ORDER_CHANGE)
                            {
                                continue;
                            }
                            
                            magagama_speed_times_bonus += effect.val;
                        }
                    }
                }
                
                //幻装セット効果を参照
                var magatama_set_effects = devil.getMgtmSetEffects();
                
                if (magatama_set_effects != null)
                {
                    for (var j = 0; j < magatama_set_effects.Length; j++)
                    {
                        if (magatama_set_effects[j].type != Server.Define.Game.MAGATAMA_EFFECT_ORDER_CHANGE)
                        {
                            continue;
                        }
                        
                        magagama_speed_times_bonus += magatama_set_effects[j].val;
                    }
                }

                // Integer division truncates per devil: agility 57 with 110 percent gives 6270 /
                // 100 = 62.
                speed += (devil.agi * magagama_speed_times_bonus) / 100;
                
                count += 1;
            }

            if (count > 0)
            {
                // Multiplying before dividing keeps two decimals: devils at 62 and 40 give 102 *
                // 100 / 2 = 5100.
                return (speed * 100) / count;
            }

            return 0;
        }

        private void SetupCalcSpeed(Model.Party party)
        {
            // With no devils, the text is left as it was.
            if (party == null || party.Devils == null)
            {
                return;
            }
            
            SetupCalcSpeed(party.Devils);
        }

        private void SetupCalcSpeed(SCDevil[] devils)
        {
            var speed = GetCalcSpeed(devils);

            this.txt.text = string.Format("{0}", speed);
        }
    }
}
