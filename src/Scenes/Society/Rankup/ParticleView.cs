/*
 * Creates one gauge particle under the given root and starts its entry animation.
 */
using UnityEngine;

namespace Peltevex.Scenes.Society.Rankup {
  public class ParticleView : MonoBehaviour {

    [SerializeField] private Animator          anim;

    public static ParticleView Create(Transform trs) {
      var ret = Sys.UI.Manager.Create<ParticleView>("Prefabs/Society/Rankup/gauge_particle_item", trs, "society_rankup", null, TALVORA.uGUI.Layer.UI);
      ret.Setup();
      return ret;
    }

    private void Setup() {
      // Rebind resets the animator. The trigger is set only if the object itself is active.
      anim.Rebind();
      if (gameObject.activeSelf) {
        anim.SetTrigger("entry");
      }
    }
  }
}
