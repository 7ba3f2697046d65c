/*
 * Loads a texture by name into a RawImage through a LoadProxy component on the same object,
 * reusing the proxy if one is already there.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Ab;
using System;
using Peltevex.Sys;

namespace Peltevex.Common.UI {
    public class ImageLoader
    {
        public static void Request(RawImage rimg, string name, Action<Texture> loaded = null){
            // A null image returns at once, and loaded is never called.
            if(rimg == null){
                return;
            }
            var proxy = rimg.GetComponent<LoadProxy>();
            if(proxy == null){
                proxy = rimg.gameObject.AddComponent<LoadProxy>();
            }

            // Each request replaces onLoaded, so the proxy keeps only the latest request's
            // callback; a loaded object that is not a Texture sets the texture to null.
            proxy.onLoaded = (UnityEngine.Object _obj, LoadProxy _proxy) => {
                rimg.texture = (_obj as Texture);
                if (loaded != null) {
                    loaded(rimg.texture);
                }
            };
            ProxyManager.Load(name, proxy, true, false);
        }
    }
}
