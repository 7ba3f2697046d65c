/*
 * A sort and filter button. Create builds it, Setup wires the click and plays either the disable
 * or the entry animation, and a click plays open and calls onClickFilter. EnableFilter switches
 * the filter marker on and off, and the text setters update the labels.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using Peltevex.Common.UI;

using System;
namespace Peltevex.Game.SortFilter
{
    public class Button : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.UI.Button btnSort;
        [SerializeField]
        Text txtSort;

        [SerializeField]
        Animator anim;
        [SerializeField]
        Animator animFilter;

        [SerializeField]
        Text txtNum;

        [SerializeField]
        ButtonSE btn_se;

        public System.Action onClickFilter;


        public bool BtnInteractble
        {
            get
            {
                return btnSort.interactable;
            }
        }

        /// <summary>
        /// With btnEnabled false only the disable animation plays, and sortName is not shown.
        /// </summary>
        public static Button Create(Transform root, string sortName,  bool btnEnabled = true )
        {
            var obj = Manager.Create<Button>("Prefabs/SortFilter/btn_sort_filter", root: root);

            obj.Setup(sortName, btnEnabled);

            return obj;
        }


        /// <summary>
        /// Hides the button object completely, unlike SetInteractabled, which keeps it visible but
        /// not clickable.
        /// </summary>
        public void SetEnabled(bool value)
        {
            btnSort.gameObject.SetActive(value);
        }

        /// <summary>
        /// Resetting the opposite trigger stops a quickly toggled value from leaving a stale
        /// trigger queued on the animator.
        /// </summary>
        public void EnableFilter(bool value)
        {
            if ( value )
            {
                animFilter.ResetTrigger("off");
                animFilter.SetTrigger("on");
            }
            else
            {
                animFilter.ResetTrigger("on");
                animFilter.SetTrigger("off");
            }
        }

        /// <summary>
        /// Plays close as well as changing the label. SetTxtSort changes only the text.
        /// </summary>
        public void ChangeSort(string sortName)
        {
            anim.SetTrigger("close");
            txtSort.text = sortName;
        }


        public void OnEntry()
        {
            anim.SetTrigger("entry");
        }

        public void OnOut()
        {
            anim.SetTrigger("out");
        }



        public void SetNum(string str)
        {
            txtNum.text = str;
        }

        public void SetTxtSort(string str)
        {
            txtSort.text = str;
        }

        void Setup(string sortName, bool btnEnabled)
        {
            btnSort.onClick.AddListener(OnClick);

            if ( btnEnabled == false )
            {
                anim.SetTrigger("disable");
            }
            else
            {
                ChangeSort(sortName);
                anim.SetTrigger("entry");
            }
        }

        void OnClick()
        {
            anim.SetTrigger("open");
            if ( onClickFilter != null )
            {
                onClickFilter();
            }
        }

        /// <summary>
        /// The button sound is switched with clickability, so a non-interactable button makes no
        /// sound.
        /// </summary>
        public void SetInteractabled(bool value)
        {
            btnSort.interactable = value;
            btn_se.enable = value;
        }

    }
}
