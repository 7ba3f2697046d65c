/*
 * Shows an AI type as a name text and a sprite. Create loads the prefab, and Setup fills it in and
 * plays the entry animation.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class AiTypeView : MonoBehaviour
            {
                [SerializeField]
                private Image img;
                [SerializeField]
                private Text txt;
                [SerializeField]
                private Animator anim;
                [SerializeField]
                private Sprite[] sprArray;

                public static AiTypeView Create(int aiType, Transform root)
                {
                    var ret = Sys.UI.Manager.Create<AiTypeView>("Prefabs/Devil/devil_ai_type", root);

                    ret.Setup(aiType);

                    return ret;
                }


                public void Setup(int aiType)
                {
                    txt.text = Common.Context.GetAiTypeName(aiType);
                    // An aiType outside sprArray leaves the current sprite in place, while the
                    // name text is still set.
                    if (aiType >= 0 && aiType < sprArray.Length) img.sprite = sprArray[aiType];

                    anim.SetTrigger("entry");
                }

            }
        }
    }
}
