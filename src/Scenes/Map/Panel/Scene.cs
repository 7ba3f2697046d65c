/*
 * Map panel scene that passes its lifecycle hooks to Control, turning enableBack on and off
 * together with the control state, and performs the scene changes Control asks for.
 * ReceiveArgument loads the incoming argument into the model, and the back action goes to Home
 * with the stack cleared.
 */
namespace Peltevex.Scenes.Map.Panel
{
    using Peltevex.Scenes.Map.Panel;
    using Peltevex.Sys.Scene;
    using TALVORA.uGUI;

    public class Scene : Peltevex.Common.Scene.Base
    {
        Control control_;
        Model model_;
        Result result_;

        public override void OnInitScene()
        {
        }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup(group: "map_panel");
        }

        public override void OnBackScene()
        {
            Attribute attr = Attribute.NoReturn;
            attr.clearStack = true;
            Peltevex.Sys.Scene.Manager.Change(sceneId: "Home", attr: attr);
        }

        /// <summary>
        /// A null or empty id pops back and hands result_, as filled in by Control, to the previous
        /// scene; any other id changes to that scene with the given attributes.
        /// </summary>
        public void OnNextScene(string sceneId = null, Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(result: result_);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// Adds the scene on top of this one, so the map stays beneath it, as the quick list needs.
        /// </summary>
        public void OnAddScene(string sceneId, object arg = null)
        {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        ///////////////////////////////////////////////////////////////////////////
        // private methods
        ///////////////////////////////////////////////////////////////////////////
        void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.Initialize(arg.quick, arg.gd, arg.park_end_ts, arg.dungeons, arg.root, arg.igt, arg.igt_dng, arg.pvp_end_ts, arg.pvp_season_end_ts, arg.is_pvp_beta, arg.is_story, arg.is_igt, arg.is_secret_quest);
            // The offer is set on its own line because Initialize does not take it.
            model_.offer = arg.offer;
        }
    }
}
