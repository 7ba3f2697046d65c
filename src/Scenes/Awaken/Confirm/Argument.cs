/*
 * Carries what the awaken confirm scene needs: the devil, whether a tutorial runs and its data,
 * whether a scroll is used, and how many scrolls are held.
 */
using TALVORA.uGUI;
using Peltevex.Common.Scene;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Awaken.Confirm {
  public class Argument {
    public SCDevil devil;
    public bool isTutorial = false;
    public SCInGameTutorial igt;
    public bool useScroll = false;
    /// <summary>
    /// Stays -1 when the caller gives no count.
    /// </summary>
    public int hasScrollNum = -1;

    public Argument(SCDevil devil, bool istutorial, SCInGameTutorial igt, bool useScroll, int hasScrollNum = -1) {
      this.devil = devil;
      this.isTutorial = istutorial;
      this.igt = igt;
      this.useScroll = useScroll;
      this.hasScrollNum = hasScrollNum;
    }
  }
}
