/*
 * Drives one enemy's HP gauge. Refresh sets the fill from the unit's HP ratio and turns it red at
 * low HP, while Show and Hide play the entry and out animations. Hide only fires the out trigger;
 * the gauge deactivates itself when the event hooked in Awake reports the end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI
{
  /**
   * @desc Gaugeは共通で使います
   */
  public class BattleSimpleGauge:MonoBehaviour
  {
    [SerializeField] private Animator mAnimator = null;
    [SerializeField] private Image    mImgHpGauge = null;
    [SerializeField] private AnimEvent.AutoGauge animEvent_ = null;


    private Color mOrgGaugeColor = Color.white;


    public void Show()
    {
      // Entry plays only from the inactive state, so repeated Show calls don't restart it.
      if( !this.gameObject.activeSelf ) {
        this.gameObject.SetActive( true );
        this.mAnimator.SetTrigger( "any_entry" );
      }
    }


    public void Hide()
    {
      if( this.gameObject.activeSelf ) {
        this.mAnimator.SetTrigger( "any_out" );
      }
    }


    public void Refresh( ModelDevil devil )
    {
      // HP Gauge
      if( devil.HPMax > 0 ) {
        this.mImgHpGauge.fillAmount = devil.HPRatio;
      }
      else {
        this.mImgHpGauge.fillAmount = 0.0f;
      }
      // HP Gauge更新
      {
        if( devil.IsDead() ) {
          this.mImgHpGauge.fillAmount = 0;
        }
        else {
          this.mImgHpGauge.fillAmount = devil.HPRatio;
        }
        // Integer division sets the threshold: with HPMax 103 it is 20, so HP 19 turns the gauge
        // red and HP 20 keeps the saved color.
        if( devil.HP < devil.HPMax / 5 ) {
          this.mImgHpGauge.color = Color.red;
        }
        else {
          this.mImgHpGauge.color = this.mOrgGaugeColor;
        }
       
      }
    }


    void Awake()
    {
      this.mOrgGaugeColor = mImgHpGauge.color;
      this.animEvent_.OutEnd = () => {
        this.gameObject.SetActive( false );
      };

      this.gameObject.SetActive( false );
    }
  }
}
