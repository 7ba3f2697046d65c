/*
 * While enabled, hides the canvases and mesh renderers sorted below its own Canvas. OnEnable reads
 * the registries from UI.Manager, keeps entries that are active, enabled and lower in
 * sortingOrder, and disables them. OnDisable re-enables exactly those entries and skips any that
 * have been destroyed.
 */
using System.Collections.Generic;
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Sys.UI
{
    public class LowestUI : MonoBehaviour
    {
        private List<Canvas> canvasList = new List<Canvas>();
        private List<MeshRenderer> mrList = new List<MeshRenderer>();


        public void SetTargetCanvas(List<Canvas> cvss)
        {
            Canvas cv = GetComponent<Canvas>();
            // Without a Canvas on this object the method returns before clearing, so the previous
            // list stays in place.
            if (cv == null)
            {
                return;
            }

            // The comparison is strict. With its own order at 10, a canvas at 10 stays visible and
            // one at 9 is hidden.
            canvasList.Clear();
            foreach (var canvas in cvss)
            {
                // Layer数が自分以上
                if (canvas.sortingOrder >= cv.sortingOrder) { continue; }

                // 表示されてない
                if (canvas.gameObject.activeInHierarchy == false) { continue; }

                // 活性されてない
                if (canvas.enabled == false) { continue; }

                // リストに入れる
                canvasList.Add(canvas);
            }
        }


        public void SetTargetMeshRenderer(List<MeshRenderer> mrs)
        {
            Canvas cv = GetComponent<Canvas>();
            if (cv == null)
            {
                return;
            }

            mrList.Clear();
            foreach (var mr in mrs)
            {
                // Layer数が自分以上
                if (mr.sortingOrder >= cv.sortingOrder) { continue; }

                // 表示されてない
                if (mr.gameObject.activeInHierarchy == false) { continue; }

                // 活性されてない
                if (mr.enabled == false) { continue; }

                // リストに入れる
                mrList.Add(mr);
            }
        }


        private void OnEnable()
        {
            // Only canvases that were enabled are recorded, so OnDisable does not turn on ones
            // that were already off.
            SetTargetCanvas(Manager.GetCanvasList());
            foreach (var canvas in canvasList)
            {
                canvas.enabled = false;
            }

            SetTargetMeshRenderer(Manager.GetMeshRendererList());
            foreach (var mr in mrList)
            {
                mr.enabled = false;
            }
        }


        private void OnDisable()
        {
            foreach (var canvas in canvasList)
            {
                // Unity's null check also skips objects destroyed while this component was
                // enabled.
                if (canvas == null) { continue; }
                canvas.enabled = true;
            }
            
            foreach (var mr in mrList)
            {
                if (mr == null) { continue; }
                mr.enabled = true;
            }
        }
    }
} // Peltevex.Sys.UI
