/*
 * Level-up popup derived from View3DUI. Create loads its prefab under root through the UI manager,
 * and Setup stores target in target_ and hides the popup. Show activates it, writes the level and
 * fires the entry trigger. It also sets the animator's EventReceiver so any event id hides the
 * popup again.
 */
using Peltevex.Utility;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI
{
    public class LvView : View3DUI
    {
        [SerializeField]
        private Animator mAnimator;

        [SerializeField]
        private Text mNum;

        public static LvView Create(ModelDevil devil, Transform root, Transform target)
        {
            var path = ResourcePath.createUI("secret_enemylvup");

            var view = Sys.UI.Manager.Create<LvView>(path, root, "battle",null,Layer.UI,false);

            view.Setup(devil, target);

            return view;
        }

        public void Show(int lv)
        {
            gameObject.SetActive(true);
            mNum.text = lv.ToString();

            mAnimator.SetTrigger("entry");

            // This replaces the handler on each Show; the event id is ignored.
            mAnimator.gameObject.GetComponent<Common.Animation.EventReceiver>().onEvent = (int id) =>
            {
                gameObject.SetActive(false);
            };
        }

        private void Setup(ModelDevil devil, Transform target)
        {
            target_ = target;

            gameObject.SetActive(false);
        }
    }
}
