/*
 * Builds and animates the category selection screen. Setup, run by Create, splits the serialized
 * categories into rows of LineView.NUM, creates a LineView for each row under trsContains, and
 * forwards every category click to onClickCategory. Out plays the exit animation and tells every
 * row to leave, raising onOutFinish from the animation event. Restart replays the entry animation
 * on the view and its rows. The scroll helpers read and write the y anchored position of
 * trsContains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.ReadBack
{
    /// <summary>
    /// ビュー.
    /// </summary>
    public class View : Utility.MVC.View
    {
        public Action<Model.Category> onClickCategory;
        public Action onOutFinish;

        [SerializeField] private Animator anim = null;
        [SerializeField] private Common.Animation.EventReceiver animEvent = null;
        [SerializeField] private Transform trsContains = null;
        [SerializeField] private Model.Category[] categories = null;

        private List<LineView> viewList = null;

        public static View Create(string group)
        {
            var view = Sys.UI.Manager.Create<View>("Prefabs/DramaReadBack/read_back_ui", null, group, null);
            view.Setup();
            return view;
        }

        public void Out()
        {
            // The handler is set before the trigger so that the exit animation's event reaches
            // onOutFinish; any event id raises it.
            animEvent.onEvent = (_id) =>
            {
                if (onOutFinish != null)
                {
                    onOutFinish();
                }
            };
            anim.SetTrigger("out");

            if (viewList == null)
            {
                return;
            }

            foreach (LineView view in viewList)
            {
                view.Out();
            }
        }

        public void Restart()
        {
            if (anim != null)
            {
                anim.SetTrigger("entry");
            }

            if (viewList == null)
            {
                return;
            }

            foreach (LineView view in viewList)
            {
                view.Restart();
            }
        }

        public float GetScrollPos()
        {
            if (trsContains != null)
            {
                return trsContains.GetComponent<RectTransform>().anchoredPosition.y;
            }
            return 0f;
        }

        public void SetScrollPos(float pos)
        {
            if (trsContains != null)
            {
                RectTransform rect = trsContains.GetComponent<RectTransform>();
                Vector2 anchoredPos = rect.anchoredPosition;
                // Only y changes; x keeps its current value.
                anchoredPos.y = pos;
                rect.anchoredPosition = anchoredPos;
            }
        }

        private void Setup()
        {
            // The row count is the ceiling of categories / NUM. For example, 5 categories give (5
            // + 1) / 2 = 3 rows starting at indices 0, 2 and 4, and the last row has one hidden
            // slot. No categories give no rows.
            int lineNum = (categories.Length + LineView.NUM - 1) / LineView.NUM;
            viewList = new List<LineView>(lineNum);

            for (int i = 0; i < lineNum; ++i)
            {
                LineView view = LineView.Create(categories, i * LineView.NUM, trsContains);
                viewList.Add(view);

                view.onClick = (_category) =>
                {
                    if (onClickCategory != null)
                    {
                        onClickCategory(_category);
                    }
                };
            }

            if (anim != null)
            {
                anim.SetTrigger("entry");
            }
        }
    }
}
