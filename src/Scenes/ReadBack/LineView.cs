/*
 * Builds one row of the category grid. Create instantiates the row prefab under a parent, and
 * Setup fills its NUM slots from a category array, starting at a given offset. It creates an
 * ItemView for each slot and forwards each item's click to this row's onClick. Out and Restart
 * relay to every item, and do nothing if Setup has not run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.ReadBack
{
    public class LineView : MonoBehaviour
    {
        /// <summary>
        /// Number of slots in a row; View uses it to split the category array into rows.
        /// </summary>
        public const int NUM = 2;

        public Action<Model.Category> onClick;

        [SerializeField] private Transform[] trsContentArray = null;
        [SerializeField] private TALVORA.uGUI.AlphaMaskItem alpha_mask_item = null;

        private List<ItemView> viewList = null;

        public static LineView Create(Model.Category[] categories, int index, Transform root)
        {
            var view = Sys.UI.Manager.Create<LineView>("Prefabs/DramaReadBack/read_back_line", root, null, null);
            view.Setup(categories, index);
            return view;
        }

        public void Out()
        {
            if (viewList == null)
            {
                return;
            }

            foreach (ItemView view in viewList)
            {
                view.Out();
            }
        }

        public void Restart()
        {
            if (viewList == null)
            {
                return;
            }

            foreach (ItemView view in viewList)
            {
                view.Restart();
            }
        }

        public void Setup(Model.Category[] categories, int index)
        {
            viewList = new List<ItemView>(NUM);

            for (int i = 0; i < NUM; ++i)
            {
                Model.Category category = null;

                // Example: with 3 categories and index 2, slot 0 gets categories[2] and slot 1
                // gets a null category, so the item in slot 1 is hidden.
                int categoryIndex = i + index;
                if (categoryIndex < categories.Length)
                {
                    category = categories[categoryIndex];
                }

                ItemView view = ItemView.Create(category, trsContentArray[i]);
                viewList.Add(view);

                if (view != null && category == null)
                {
                    view.gameObject.SetActive(false);
                }

                // onClick is read when the click happens, so a handler attached after Setup still
                // receives it.
                view.onClick = (_category) =>
                {
                    if (onClick != null)
                    {
                        onClick(_category);
                    }
                };
            }

            alpha_mask_item.Apply();
        }
    }
}
