/*
 * Builds the fame gauge for one rank row. Create instantiates the prefab, and Setup sizes the bar
 * between fixed minimum and maximum widths according to fame progress. Setup also spawns one
 * particle for each quarter of progress reached and starts the drop-in animation.
 */
using UnityEngine;

namespace Peltevex.Scenes.Society.Rankup {
  public class GaugeView : MonoBehaviour {

    [SerializeField] private Animator          anim;
    [SerializeField] private RectTransform     gauge_base;
    [SerializeField] private TALVORA.uGUI.TextWithRawImage now_fame_txt;
    [SerializeField] private Transform[]       particle_root;
    [SerializeField] private GameObject        now_fame_step;  // ステータス下に「必要名声値」「現在名声値」表示する用

    private const float gauge_min = 130f;
    private const float gauge_max = 375f;
    private const int idx_per_0   = 0;
    private const int idx_per_25  = 1;
    private const int idx_per_50  = 2;
    private const int idx_per_75  = 3;
    private const int idx_per_100 = 4;
    private const float gauge_magnification = 0.25f;

    public static GaugeView Create(Transform trs, int need_fame, int next_rank_fame, int now_fame, bool is_end) {
      var ret = Sys.UI.Manager.Create<GaugeView>("Prefabs/Society/Rankup/gauge_item", trs, "society_rankup", null, TALVORA.uGUI.Layer.Overlay);
      ret.Setup(need_fame, next_rank_fame, now_fame, is_end);
      return ret;
    }

    private void Setup(int need_fame, int next_rank_fame, int now_fame, bool is_end) {
      // Progress from this rank's required fame toward the next rank's. For example, need 100,
      // next 200 and now 150 give 0.5, which makes the width 130 + 245 × 0.5 = 252.5.
      float now_rate = (float)(now_fame - need_fame) / (float)(next_rank_fame - need_fame);
      float width = gauge_min + ((gauge_max - gauge_min) * now_rate);

      // An is_end gauge is drawn full and still shows the current fame. A gauge past the next
      // threshold is also drawn full, but hides the fame display.
      if (is_end) {
        now_fame_step.SetActive(true);
        gauge_base.sizeDelta = new Vector2(gauge_max, gauge_base.sizeDelta.y);
        now_fame_txt.text = now_fame.ToString();

      }
      else if (now_fame > next_rank_fame) {
        gauge_base.sizeDelta = new Vector2(gauge_max, gauge_base.sizeDelta.y);
        now_fame_step.SetActive(false);
      } 
      else {
        now_fame_step.SetActive(true);
        gauge_base.sizeDelta = new Vector2(width, gauge_base.sizeDelta.y);
        now_fame_txt.text = now_fame.ToString();
      }

      for (int i = 0; i < particle_root.Length; i++) {
        // One particle is spawned per quarter reached. For example, a rate of 0.5 fills roots 0, 1
        // and 2.
        if (now_rate >= i * gauge_magnification) {
          ParticleView.Create(particle_root[i]);
        }
      }

      anim.SetTrigger("entry_drop");
    }
  }
}
