/*
 * Shows an event bonus balloon with a multiplier. Create builds it from its prefab, writes the
 * localised multiplier text and fires the entry trigger at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.EventBonusBalloon
{
    using Peltevex.Sys.UI;
    using Peltevex.Common.UI;
    using TALVORA.Common;
    using Peltevex.Game.EventMission;
    using Peltevex.Http.Event;
    using Peltevex.Common;

    public class MultiplyView : MonoBehaviour
    {
        /// <summary>
        /// ソロ用バルーンの作成
        /// </summary>
        /// <param name="multiply">倍率</param>
        /// <param name="root">親Transform</param>
        public static MultiplyView Create(int multiply, Transform root)
        {
            var view = Manager.Create<MultiplyView>("Prefabs/EventBonusBalloon/event_bonus_balloon_premium", root);
            view.Setup(multiply);
            return view;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="multiply">倍率</param>
        void Setup(int multiply)
        {
            // The multiplier is passed as an argument to the localised text; for example, 2 is
            // inserted as "2".
            txtValue.text = TALVORA.Text.Manager.GetText("game_event_bonus_multyply", multiply.ToString());
            // Every balloon built here animates in immediately.
            anim.SetTrigger("entry");
        }
        

        [SerializeField]
        Text txtValue;

        [SerializeField]
        Animator anim;

    }
}
