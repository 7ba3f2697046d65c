/*
 * Static scene-change entry point. Initialize must run first, because it builds the two shared
 * wipes (index 0 triangle, index 1 vortex). Without them, Change leaves attr.transition as it was
 * for every wipe except None and Fade. Change works in this order: downgrade the wipe on low
 * quality, resolve attr.wipe into attr.transition, notify onChange, leave a "c:" breadcrumb, then
 * forward to the TALVORA manager. Back and Add notify their listener first, then leave a "b:" or
 * "a:" breadcrumb before forwarding.
 */
using System;
using TALVORA.Scene;
using SceneManager = TALVORA.Scene.Manager;

namespace Peltevex.Sys.Scene
{
    /// <summary>
    /// Static facade over the TALVORA scene manager that picks a wipe transition, fires listeners and
    /// leaves a crash-report breadcrumb before each change, back or add.
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// Invoked after the wipe is resolved, so listeners see the final transition on attr.
        /// </summary>
        public static Action<string, Attribute> onChange;
        public static Action<string, object> onAdd;
        public static Action<object> onBack;

        /// <summary>
        /// Stays null until Initialize; every prefab-wipe case checks it before use.
        /// </summary>
        private static TALVORA.Scene.ITransition[] transitions;


        public static void Initialize()
        {
            // The guard makes repeated Initialize calls reuse the same two wipe objects.
            if (transitions == null)
            {
                transitions = new TALVORA.Scene.ITransition[2];
                transitions[0] = UI.Manager.Create<Common.SceneWipe>("Prefabs/Common/triangle_wipe");
                // The shared wipes are marked stable. Battle wipes are created per change with
                // IsStable false.
                transitions[0].IsStable = true;
                transitions[1] = UI.Manager.Create<Common.SceneWipe>("Prefabs/Common/vortex_wipe");
                transitions[1].IsStable = true;
            }
        }


        public static void Change(string sceneId, Attribute attr = null, Action<TALVORA.Scene.Base> finished = null)
        {
            // attr is a reference type and is changed in place: its wipe may be downgraded and its
            // transition overwritten, so the caller sees both.
            if (attr == null)
            {
                attr = Attribute.Backable;
            }

            // At Lowest quality or below, every wipe other than None or Fade becomes Fade. For
            // example, Vortex becomes Fade and then gets a null transition.
            if (TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.GraphicsQuality <= Utility.ShaderSet.GraphicsQualityLevel.Lowest)
            {
                switch (attr.wipe)
                {
                    default:
                        attr.wipe = Wipe.Fade;
                        break;
                    case Wipe.None:
                    case Wipe.Fade:
                        break;
                }
            }

            switch (attr.wipe)
            {
                case Wipe.None:
                    break;
                case Wipe.Random:
                    if (transitions != null)
                    {
                        int i = Common.RandomWELL.Range(0, 2);
                        ITransition transition = transitions[i] as ITransition;
                        // Mode is set on every use because the two wipe objects are shared and
                        // keep the last value. RandomReverse uses Mode 1 and, unlike the others,
                        // plays no sound.
                        transition.Mode = 0;
                        attr.transition = transitions[i];
                        Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SCN_CHANGE);
                    }
                    break;
                case Wipe.RandomReverse:
                    if (transitions != null)
                    {
                        int i = Common.RandomWELL.Range(0, 2);
                        ITransition transition = transitions[i] as ITransition;
                        transition.Mode = 1;
                        attr.transition = transitions[i];
                    }
                    break;
                case Wipe.Fade:
                    // Fade clears any transition already on attr.
                    attr.transition = null;
                    break;
                case Wipe.Triangle:
                    if (transitions != null)
                    {
                        ITransition transition = transitions[0] as ITransition;
                        transition.Mode = 0;
                        attr.transition = transitions[0];
                        Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SCN_CHANGE);
                    }
                    break;
                case Wipe.Vortex:
                    if (transitions != null)
                    {
                        ITransition transition = transitions[1] as ITransition;
                        transition.Mode = 0;
                        attr.transition = transitions[1];
                        Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SCN_CHANGE);
                    }
                    break;
                case Wipe.Battle:
                    if (transitions != null)
                    {
                        // Battle wipes are new instances on each call, but they are still created
                        // only after Initialize has run.
                        attr.transition = UI.Manager.Create<Scenes.Battle.Wipe>("Prefabs/Battle/battle_entry_wipe");
                        attr.transition.IsStable = false;
                    }
                    break;
                case Wipe.BattleFade:
                    if (transitions != null)
                    {
                        attr.transition = UI.Manager.Create<Scenes.Battle.FadeWipe>("Prefabs/Battle/battle_fade_wipe");
                        attr.transition.IsStable = false;
                    }
                    break;
            }

            if (onChange != null)
            {
                onChange(sceneId, attr);
            }

            SmartBeat.SmartBeat.leaveBreadcrumb("c:" + sceneId);
            // Loaded callbacks are cleared and the banner is closed before the scene change is
            // requested.
            TALVORA.Ab.ProxyManager.ClearLoadedCallback();
            TALVORA.Common.Singleton<TALVORA.NoahPass.Noah.Manager>.Instance.CloseBanner();
            SceneManager.ChangeSceneAttribute(sceneId, attr, finished);
        }


        public static void Back(object result = null, Action<TALVORA.Scene.Base> finished = null)
        {
            if (onBack != null)
            {
                onBack(result);
            }

            // Peek is used only for the breadcrumb. It prefers the current scene's id and falls
            // back to backID. If neither is available, no breadcrumb is left.
            var attr = SceneManager.Peek();
            if (attr != null)
            {
                if (attr.scene != null)
                {
                    SmartBeat.SmartBeat.leaveBreadcrumb("b:" + attr.scene.sceneId.name);
                }
                else if (string.IsNullOrEmpty(attr.backID.name) == false)
                {
                    SmartBeat.SmartBeat.leaveBreadcrumb("b:" + attr.backID.name);
                }
            }

            // A null result goes through BackSceneResultNothing, so null cannot be delivered as a
            // result.
            if (result != null)
            {
                SceneManager.BackScene(result, finished);
            }
            else
            {
                SceneManager.BackSceneResultNothing(finished);
            }
        }


        /// <summary>
        /// Add does no wipe selection, callback clearing or banner closing; it only notifies,
        /// leaves a breadcrumb and forwards.
        /// </summary>
        public static void Add(string sceneId, object arg = null, Action<TALVORA.Scene.Base> finished = null)
        {
            if (onAdd != null)
            {
                onAdd(sceneId, arg);
            }

            SmartBeat.SmartBeat.leaveBreadcrumb("a:" + sceneId);
            SceneManager.AddScene(sceneId, arg, finished);
        }
    }
} // Peltevex.Sys.Scene
