/*
 * Loads the image for the serialized icon type and id into its RawImage as soon as the component
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Ab;
using System;
using Peltevex.Sys;

namespace Peltevex.Common.UI {
    [RequireComponent(typeof(RawImage))]
    public class ImageSetter : MonoBehaviour
    {
        [SerializeField] private Static.Icon icon;
        [SerializeField] private string     id;
        public Action<Texture> onLoaded;

        void Awake()
        {
            var targetPath = Static.GetImageFilePath(this.icon, this.id);
            ImageLoader.Request(GetComponent<RawImage>(), targetPath, (_tex) => {
                // onLoaded is read when loading finishes, so it can be assigned after Awake as
                // long as that happens before then.
                if( this.onLoaded != null ) {
                    this.onLoaded( _tex );
                }
            });
        }
    }
}
