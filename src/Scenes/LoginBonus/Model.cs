/*
 * Holds the login bonus scene's data: Initialize stores the FAQ name and copies the regular, event
 * and time-limited bonuses from one SCLoginBonus into properties that only this class can set.
 */
using Peltevex.Http.LoginBonus;

namespace Peltevex.Scenes.LoginBonus
{
    /// <summary>
    /// モデル.
    /// </summary>
    public class Model
    {
        /// <summary>FAQ名.</summary>
        public string FaqName { get; private set; }

        /// <summary>通常ログインボーナス.</summary>
        public SCLoginBonusRegular LoginBonusRegular { get; private set; }

        /// <summary>イベントログインボーナス.</summary>
        public SCLoginBonusEvent[] LoginBonusEvents { get; private set; }

        /// <summary>タイムリミットログインボーナス.</summary>
        public SCLoginBonusLimited[] LoginBonusLimited { get; private set; }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Initialize(SCLoginBonus loginBonus, string faqName)
        {
            FaqName = faqName;
            // With a null loginBonus only FaqName changes; the three bonus properties keep their
            // earlier values, or null on first use.
            if (loginBonus != null)
            {
                LoginBonusRegular = loginBonus.regular;
                LoginBonusEvents = loginBonus.evts;
                LoginBonusLimited = loginBonus.limited;
            }
        }
    }
}
