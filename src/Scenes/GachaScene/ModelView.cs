/*
 * Loads the gacha devil model prefab under group "devil" with no parent, then runs the base setup
 * with the devil and true.
 */
namespace Peltevex.Scenes.GachaScene
{
    using Peltevex.Http.Devil;
    using Peltevex.Sys.UI;

    public class ModelView : Peltevex.Game.Devil.ModelView
    {
        public static ModelView Create(SCDevil devil)
        {
            ModelView view = Manager.Create<ModelView>("Prefabs/GachaScene/gacha_devil_model", null, "devil");
            view.Setup(devil, true);
            return view;
        }
    }
}
