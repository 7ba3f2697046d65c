/*
 * Roulette slot view loaded from a prefab under a given parent transform. It plays its entry
 * animation when created, and its success animation when Success is called on the winning slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using TALVORA.Text;

namespace Peltevex.Scenes.Daily.Prize
{
    public class ItemView : MonoBehaviour
    {
        #region UI
        [SerializeField]
        private Animator anim;
        #endregion

        #region Field
        #endregion

        #region Callback
        #endregion

        #region Original
        /// <summary>生成</summary>
        public static ItemView Create(Transform root)
        {
            var view = Sys.UI.Manager.Create<ItemView>("Prefabs/Daily/Prize/daily_prize_item",  root,null, null, Layer.UI, false);

            view.Setup();

            return view;
        }

        /// <summary>当選演出を再生</summary>
        public void Success()
        {

            // Called by the prize View on the slot at the winning index when the animation event
            // with value 0 fires.
            anim.SetTrigger("success");
        }
        #endregion

        #region Local
        private void Setup()
        {
            anim.SetTrigger("entry");
        }
        #endregion
    }
}
