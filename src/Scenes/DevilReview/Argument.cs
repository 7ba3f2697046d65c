/*
 * Carries the devil to show and the display options into the review scene. isDevilSimple is false
 * when omitted.
 */
using Peltevex.Game.MainMenu;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview
{
    public class Argument
    {
        public SCDevil devil;
        public bool isMainMenu;
        public Game.MainMenu.Scene mainMenuScene;
        public bool isBg;
        public bool isDevilSimple;

        public Argument(SCDevil devil, bool isMainMenu, Game.MainMenu.Scene mainMenuScene, bool isBg, bool isDevilSimple = false)
        {
            this.devil = devil;
            this.isMainMenu = isMainMenu;
            this.mainMenuScene = mainMenuScene;
            this.isBg = isBg;
            this.isDevilSimple = isDevilSimple;
        }
    }
}
