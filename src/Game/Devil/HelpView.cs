/*
 * Shows one help panel at a time for a chosen topic and keeps it in a static instance. Create
 * loads the topic's prefab and plays its entry animation. Close plays the out animation. The panel
 * destroys itself and clears the instance when its event receiver fires.
 */
using UnityEngine;
using TALVORA.Common;

using Peltevex.Common.Animation;
using Peltevex.Sys.UI;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class HelpView : MonoBehaviour
            {
                public enum Type : int
                {
                    Resist = 0,
                    Status,
                    Power,
                    AiType,
                    Grade,                    
                }

                private static HelpView instance;
                public System.Action onFinished;

                [SerializeField]
                private Animator anim;
                [SerializeField]
                private EventReceiver evt;

                public static HelpView Create(Type type, Transform root)
                {
                    // While a panel exists, Create returns it whatever type is asked for, so a new
                    // topic needs the current panel gone first.
                    if(instance != null)
                    {
                        return instance;
                    }

                    string type_str = "Prefabs/Devil/devil_help_";

                    switch (type)
                    {
                        case Type.Resist:
                            type_str += "resist";
                            break;
                        case Type.Status:
                            type_str += "status";
                            break;
                        case Type.Power:
                            type_str += "power";
                            break;
                        case Type.AiType:
                            type_str += "ai_type";
                            break;
                        case Type.Grade:
                            type_str += "grade";
                            break;
                        // A value outside the enum returns null and creates nothing.
                        default:
                            return null;
                    }

                    instance = Peltevex.Sys.UI.Manager.Create<HelpView>(type_str, root);

                    instance.Entry();

                    return instance;
                }

                /// <summary>
                /// This only starts the out animation. The instance stays set until the event
                /// receiver fires, so Create keeps returning it until then.
                /// </summary>
                public static void Close()
                {
                    if(instance == null)
                    {
                        return;
                    }

                    instance.Out();
                }

                private void Entry()
                {
                    anim.SetTrigger("entry");

                    // Destruction and the static reset happen here, not in Close. onFinished runs
                    // afterwards, so its handler can call Create for a fresh panel.
                    evt.onEvent = (value) =>
                    {
                        Destroy(instance.gameObject);
                        instance = null;

                        if (onFinished != null) onFinished();
                    };

                }

                private void Out()
                {
                    anim.SetTrigger("out");
                }
            }

        }
    }
}
