/*
 * Holds the data the result scene shares: tutorial state, the capacity flags, the reward, the
 * user, the play id and the set of magatama marked for sale. The sale set is kept as a list of
 * unique ids.
 */
using System.Collections.Generic;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Result;
using Peltevex.Http.User;

namespace Peltevex.Scenes.Result
{
    public class Model
    {
        public SCInGameTutorial inGameTutorial;
        public bool is_magatama_max;
        public bool is_card_max;
        public SCReward reward;
        public SCUser user;
        public long playing_id;

        public bool is_magatama_sell;
        public List<SellMagatama> sellMagatamaList = new List<SellMagatama>();

        // 魔石売却額倍率の応急対応。
        public float MagatamaSellRate
        {
            get
            {
                // The rate falls back to 1.0 when there is no reward or its rate is 0 or below.
                // For example, a reward rate of 1.5 is returned as is.
                float rate = 1.0f; // デフォルト値
                if (reward != null && reward.magatama_rate > 0.0f)
                {
                    rate = reward.magatama_rate;
                }
                return rate;
            }
        }

        public bool IsSellMagatama(long uniq)
        {
            var sellMagatama = sellMagatamaList.Find((T)=> { return T.uniq == uniq; });
            return sellMagatama != null;
        }

        public void AddSellMagatama(long uniq)
        {
            // A duplicate add is ignored, so each uniq appears at most once. Removal does nothing
            // when the id is absent.
            var sellMagatama = sellMagatamaList.Find((T) => { return T.uniq == uniq; });
            if (sellMagatama == null)
            {
                sellMagatamaList.Add(new SellMagatama(uniq));
            }
        }

        public void RemoveSellMagatama(long uniq)
        {
            var sellMagatama = sellMagatamaList.Find((T) => { return T.uniq == uniq; });
            if (sellMagatama != null)
            {
                sellMagatamaList.Remove(sellMagatama);
            }
        }

        public class SellMagatama
        {
            public long uniq;
            public SellMagatama(long uniq)
            {
                this.uniq = uniq;
            }
        }
    }
}
