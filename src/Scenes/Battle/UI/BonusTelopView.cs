/*
 * Bonus-turn banner. Create instantiates the prefab and Setup fills both localized texts and hides
 * it; OnEntry then shows it, plays the entry animation and sound, and hides it again once the
 * animator leaves the entry state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
  public class BonusTelopView : MonoBehaviour
  {
    private const string PrefabPath = "battle_bonus_telop";

    [SerializeField]
    private Animator animator_ = null;
    [SerializeField]
    private UnityEngine.UI.Text txtFront_ = null;
    [SerializeField]
    private UnityEngine.UI.Text txtBack_ = null;
    [SerializeField]
    private LightMode.Data lightMode_ = null;

    // スポーン
    public static BonusTelopView Create( Transform root )
    {
      var ui = Sys.UI.Manager.Create<BonusTelopView>(
        ResourcePath.createUI( PrefabPath ),
        root,
        "battle");
      ui.Setup();
      return ui;
    }
    // セットアップ
    public void Setup()
    {
      txtFront_.text = TALVORA.Text.Manager.GetText( "battle_bonus_turn_telop" );
      txtBack_.text  = TALVORA.Text.Manager.GetText( "battle_bonus_turn_telop_front" );
      this.transform.localScale  = Vector3.one;
      this.gameObject.SetActive(false);
      lightMode_.Process();
    }
  
    public void OnEntry( System.Action<BonusTelopView> finish = null )
    {
      this.gameObject.SetActive( true );
      this.StartCoroutine( this.DoOnAnimator( "entry", () => {
        if ( finish != null )
        {
          // finish runs before the view is deactivated, so the callback still sees it active.
          finish( this );
        }
        this.gameObject.SetActive( false );
      } ) );
    }
    
    // アニメイベントちょっとまってね
    private IEnumerator DoOnAnimator( string key, System.Action finish )
    {
      this.animator_.SetTrigger( key );
      var gameManager = BattleCommon.Singleton<GameManager>.Instance;

      gameManager.Sound.PlaySE( Sound.SE_SYS_CMN.BTL_BONUS_TURN_IN );

      // 準備中
      yield return null;
      // After the one-frame wait the animator should be in bonus_telop_ plus key, such as
      // bonus_telop_entry; the loop holds while that state plays and ends at once if it was never
      // entered.
      while ( animator_.GetCurrentAnimatorStateInfo(0).IsName("bonus_telop_" + key) ) {
        yield return null;
      }

      if ( finish != null ) {
        finish();
      }
    }
    
    void Awake()
    {
    }

    void Start()
    {
    }

    void Update ()
    {
    }

    void OnDestroy()
    {
    }
  }
}
