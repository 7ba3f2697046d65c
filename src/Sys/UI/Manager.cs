/*
 * Static wrapper over TALVORA uGUI creation. It records every Canvas and MeshRenderer under each
 * created object, including inactive ones, into static lists that LowestUI reads. Entries are only
 * removed once destroyed, and that pruning happens in the getters. With disableFar set at Lowest
 * quality, a LowestUI is attached to the created object if it has a Canvas on itself.
 */
using TALVORA.uGUI;
using UnityEngine;
using System.Collections.Generic;

namespace Peltevex.Sys.UI
{
    public class Manager
    {
        /// <summary>
        /// Create appends without checking for duplicates; AddCanvases and AddMeshRenderers do
        /// check.
        /// </summary>
        private static List<Canvas> canvasList = new List<Canvas>();
        private static List<MeshRenderer> mrList = new List<MeshRenderer>();


        public static GameObject Create(string path, Transform root = null, string group = null, string name = null, Layer layer = Layer.UI, bool disableFar = false)
        {
            GameObject go = TALVORA.uGUI.Manager.Create(path, root, group, name, layer);
            if (go != null)
            {
                // AddComponent on an active object runs LowestUI.OnEnable at once. That happens
                // before this object's own canvases are registered below, so they are not among
                // those it hides.
                if (disableFar) { SetLowest(go); }

                // Passing true includes inactive children.
                canvasList.AddRange(go.GetComponentsInChildren<Canvas>(true));
                mrList.AddRange(go.GetComponentsInChildren<MeshRenderer>(true));
            }

            return go;
        }


        public static GameObject Create(Object obj, Transform root = null, string group = null, string name = null, Layer layer = Layer.UI, bool disableFar = false)
        {
            GameObject go = TALVORA.uGUI.Manager.Create(obj, root, group, name, layer);
            if (go != null)
            {
                if (disableFar) { SetLowest(go); }

                canvasList.AddRange(go.GetComponentsInChildren<Canvas>(true));
                mrList.AddRange(go.GetComponentsInChildren<MeshRenderer>(true));
            }
            return go;
        }


        public static T Create<T>(string path, Transform root = null, string group = null, string name = null, Layer layer = Layer.UI, bool disableFar = false) where T : MonoBehaviour
        {
            T t = TALVORA.uGUI.Manager.Create<T>(path, root, group, name, layer);
            if (t != null)
            {
                if (disableFar) { SetLowest(t.gameObject); }

                canvasList.AddRange(t.GetComponentsInChildren<Canvas>(true));
                mrList.AddRange(t.GetComponentsInChildren<MeshRenderer>(true));
            }
            return t;
        }


        public static T Create<T>(Object obj, Transform root = null, string group = null, string name = null, Layer layer = Layer.UI, bool disableFar = false) where T : MonoBehaviour
        {
            T t = TALVORA.uGUI.Manager.Create<T>(obj, root, group, name, layer);
            if (t != null)
            {
                if (disableFar) { SetLowest(t.gameObject); }

                canvasList.AddRange(t.GetComponentsInChildren<Canvas>(true));
                mrList.AddRange(t.GetComponentsInChildren<MeshRenderer>(true));
            }
            return t;
        }


        public static List<Canvas> GetCanvasList()
        {
            // Iterates backwards so that RemoveAt does not skip entries. Unity's == null catches
            // destroyed components.
            for (int i = canvasList.Count - 1; i >= 0; i--)
            {
                if (canvasList[i] == null) { canvasList.RemoveAt(i); }
            }

            // Returns the live list, so callers see later additions.
            return canvasList;
        }


        public static List<MeshRenderer> GetMeshRendererList()
        {
            for (int i = mrList.Count - 1; i >= 0; i--)
            {
                if (mrList[i] == null) { mrList.RemoveAt(i); }
            }

            return mrList;
        }


        public static void AddCanvases(params Canvas[] cvss)
        {
            for (int i = 0; i < cvss.Length; i++)
            {
                if (cvss[i] == null) { continue; }
                if (canvasList.Contains(cvss[i])) { continue; }
                canvasList.Add(cvss[i]);
            }
        }


        public static void AddMeshRenderers(params MeshRenderer[] mrs)
        {
            for (int i = 0; i < mrs.Length; i++)
            {
                if (mrs[i] == null) { continue; }
                if (mrList.Contains(mrs[i])) { continue; }
                mrList.Add(mrs[i]);
            }
        }
        
        
        private static void SetLowest(GameObject go)
        {
            // 最低グラフィックでなければ
            if (TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.GraphicsQuality != Utility.ShaderSet.GraphicsQualityLevel.Lowest) { return; }

            // UIのみ
            if (go.GetComponent<Canvas>() == null) { return; }

            go.AddComponent<LowestUI>();
        }
    }
} // Peltevex.Sys.UI
