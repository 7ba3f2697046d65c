/*
 * Shows one transition entry of a devil's advice: a title, a target name, and either a message or
 * a button. Create loads the prefab under root, and Setup picks the layout from trns.state. Both
 * buttons report the same transition through onClick, and the receiver decides by state what
 * happens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Http;

namespace Peltevex.Scenes.Devil.Advice
{
    public class ItemView : Utility.MVC.View
    {
        public Action<Http.Devil.SCDevilTransition> onClick;

        [SerializeField]
        private Text txtTitle;

        [SerializeField]
        private Text txtTrans;

        [SerializeField]
        private Text txtMsg;

        [SerializeField]
        private Button btnActive;

        [SerializeField]
        private Button btnInactive;

        [SerializeField]
        private GameObject goTrans;
        
        public static ItemView Create(Http.Devil.SCDevilTransition trns, Transform root)
        {
            var view = Sys.UI.Manager.Create<ItemView>("Prefabs/Devil/Advice/devil_advice_item", root);
            view.Setup(trns);
            return view;
        }

        private void Setup(Http.Devil.SCDevilTransition trns)
        {
            txtTitle.text = trns.title;
            txtTrans.text = trns.name;
            switch(trns.state)
            {
                // State 0 has no button; the name is shown as the message instead.
                case 0:
                    txtMsg.text = trns.name;
                    goTrans.SetActive(false);
                    break;
                // States 1 and 2 differ only in which button is shown. Each adds its listener
                // once, since Setup runs only from Create.
                case 1:
                    txtMsg.text = string.Empty;
                    goTrans.SetActive(true);
                    btnActive.gameObject.SetActive(true);
                    btnInactive.gameObject.SetActive(false);
                    btnActive.onClick.AddListener(() => 
                    {
                        if (onClick != null)
                        {
                            onClick(trns);
                        }
                    });
                    break;
                case 2:
                    txtMsg.text = string.Empty;
                    goTrans.SetActive(true);
                    btnActive.gameObject.SetActive(false);
                    btnInactive.gameObject.SetActive(true);
                    btnInactive.onClick.AddListener(() => 
                    {
                        if (onClick != null)
                        {
                            onClick(trns);
                        }
                    });
                    break;
            }
        }
    }
}
