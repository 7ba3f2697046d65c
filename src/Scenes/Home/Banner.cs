/*
 * Fills one home banner: sets its image and, when a long-press component and a transition with a
 * non-zero id exist, binds its tap and long-press to on_click.
 */
using System;
using TALVORA.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Game;
using Peltevex.Http.Home;

namespace Peltevex.Scenes.Home {
  public class Banner : MonoBehaviour
  {
    public void Setup(SCBanner data, Action<SCTransition> on_click) {
      if (eventLongPress != null && data.trns != null && data.trns.id != 0) {
        // タップ
        {
          var trnsOnClick = new SCTransition();
          trnsOnClick.id = data.trns.id;
          trnsOnClick.name = data.trns.name;
          // The tap sends the banner's id and name with an empty param array.
          trnsOnClick.param = new string[0];
          // Listeners are removed before adding, so calling Setup again on the same banner does
          // not stack handlers.
          eventLongPress.onClick.RemoveAllListeners();
          eventLongPress.onClick.AddListener(() => {
            if (on_click != null) {
              on_click(trnsOnClick);
            }
          });

          // ロングタップ
          if (data.trns.param.Length > 0 && !String.IsNullOrEmpty(data.trns.param[0])) {
            var trnsOnLongPress = new SCTransition();
            trnsOnLongPress.id = 2;
            trnsOnLongPress.name = data.trns.name;
            trnsOnLongPress.param = data.trns.param;
            eventLongPress.onLongPress.RemoveAllListeners();
            eventLongPress.onLongPress.AddListener(() => {
              if (on_click != null) {
                on_click(trnsOnLongPress);
              }
            });
            eventLongPress.isLongPressView = true;
          } else {
            eventLongPress.isLongPressView = false;
          }
        }
      }
      if (img != null)
      {
        // The dummy texture is set first, before the banner image is requested.
        img.texture = texDummy;
        var path = Common.Static.GetImageFilePath(Common.Static.Icon.HomeBanner, data.img);
        ImageLoader.Request(img, path);
      }
    }

    [SerializeField]
    private RawImage img;
    [SerializeField]
    private Texture texDummy;
    [SerializeField]
    private LongPressEvent eventLongPress;
  }
}
