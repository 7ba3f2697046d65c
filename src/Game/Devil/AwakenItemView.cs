/*
 * A view with two texts whose visibility Setup sets separately from each flag, so both, one or
 * neither can show.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using TALVORA.Common;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class AwakenItemView : MonoBehaviour
            {
                [SerializeField]
                private Text txtAwakenDone;
                [SerializeField]
                private Text txtAwakenLack;

                private int rarity_;

                public void Setup(bool isDone, bool isLack)
                {
                    txtAwakenDone.gameObject.SetActive(isDone);
                    txtAwakenLack.gameObject.SetActive(isLack);
                }

                /// <summary>
                /// Create does not call Setup. The new view is moved to the last sibling, so it
                /// comes after the others under root.
                /// </summary>
                public static AwakenItemView Create(Transform root)
                {
                    var ret = Sys.UI.Manager.Create<AwakenItemView>("Prefabs/Devil/devil_awaken_item", root);

                    ret.transform.SetAsLastSibling();

                    return ret;
                }
            }
        }
    }
}
