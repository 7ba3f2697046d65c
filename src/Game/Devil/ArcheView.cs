/*
 * Shows an icon for an archetype number, in a small or a large prefab chosen by Size. Setup picks
 * the sprite or hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class ArcheView : MonoBehaviour
            {
                public enum Size : int
                {
                    S = 0,
                    L,
                }
                [SerializeField]
                private Sprite[] sprIcons;
                [SerializeField]
                private Image imgIcon;

                /// <summary>
                /// Size S loads the prefab ending in "s", and Size L, the default, the one ending
                /// in "l". The new view is set up with type before it is returned.
                /// </summary>
                public static ArcheView Create(int type, Transform root, Size size = Size.L)
                {
                    string size_str = string.Empty;
                    switch (size)
                    {
                        case Size.S:
                            size_str = "s";
                            break;
                        case Size.L:
                            size_str = "l";
                            break;
                    }
                    var ret = Sys.UI.Manager.Create<ArcheView>("Prefabs/Devil/devil_arche_" + size_str, root);

                    ret.Setup(type);

                    return ret;
                }

                public void Setup(int type)
                {
                    // Types 0 to 4 activate the object and use the sprite at the same index, so
                    // sprIcons needs at least five entries. Any other type deactivates the object
                    // and leaves the sprite unchanged. A later valid type reactivates the object,
                    // so one view can be reused across types.
                    switch (type)
                    {
                        case 0:
                            gameObject.SetActive(true);
                            imgIcon.sprite = sprIcons[0];
                            break;
                        case 1:
                            gameObject.SetActive(true);
                            imgIcon.sprite = sprIcons[1];
                            break;
                        case 2:
                            gameObject.SetActive(true);
                            imgIcon.sprite = sprIcons[2];
                            break;
                        case 3:
                            gameObject.SetActive(true);
                            imgIcon.sprite = sprIcons[3];
                            break;
                        case 4:
                            gameObject.SetActive(true);
                            imgIcon.sprite = sprIcons[4];
                            break;
                        default:
                            gameObject.SetActive(false);
                            break;
                    }
                }
            }
        }
    }
}
