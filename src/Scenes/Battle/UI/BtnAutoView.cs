/*
 * Auto-battle toggle button driven by animator triggers. The coroutines fire a trigger and then
 * yield until animEvent_ reports the matching Entry, On or Lock event, so each needs that event
 * from the animation. OnAnimEntryOn and OnAnimEntryOff run the entry animation before switching to
 * on or off. The view starts hidden from Awake and is shown again when a coroutine calls
 * SetActive(true).
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Battle.UI
{
  /**
   * @desc バトル中のオート切り替え処理
   */
  public class BtnAutoView : Base<BtnAutoView>
  {
    public UnityEngine.UI.Button Btn {
      get {
        return this.btn_;
      }
    }


    [SerializeField]
    private Animator animator_ = null;
    [SerializeField]
    private UnityEngine.UI.Button btn_ = null;
    [SerializeField]
    private AnimEvent.BtnAuto animEvent_ = null;
    [SerializeField]
    private LightMode.Data lightMode_ = null;


    public System.Collections.IEnumerator OnAnimEntry()
    {
      SetActive( true );
      bool isEntryEnd = false;
      // Each call replaces the shared callback, so the most recent coroutine waiting on Entry is
      // the one released.
      this.animEvent_.Entry = ()=>{ isEntryEnd = true; };

      this.animator_.SetTrigger( "entry" );

      while ( isEntryEnd == false ) {
        yield return null;
      }
    }


    public void Hide()
    {
      this.animator_.SetTrigger( "any_out" );
    }


    public System.Collections.IEnumerator OnAnimEntryOn()
    {
      var anim = this.OnAnimEntry();
      while( anim.MoveNext() == true ) {
        yield return null;
      }

      bool isEnd = false;
      // Unlike OnAnimEntryOff, this waits for the On event after the entry has finished.
      this.animEvent_.On = () => { isEnd = true; };
      this.OnAnimOn();

      while( isEnd == false  ) {
        yield return null;
      }
    }


    public System.Collections.IEnumerator OnAnimEntryOff()
    {
      var anim = this.OnAnimEntry();
      while( anim.MoveNext() == true ) {
        yield return null;
      }
      // Off fires without waiting for any event, so the coroutine ends right after the entry.
      this.OnAnimOff();
    }


    public void OnAnimOn()
    {
      this.animator_.SetTrigger( "on" );
    }


    public void OnAnimOff()
    {
      this.animator_.SetTrigger( "off" );
    }


    public System.Collections.IEnumerator OnAnimLock()
    {
      SetActive( true );
      bool isEnd      = false;
      this.animEvent_.Lock = ()=>{ isEnd = true; };
      this.animator_.SetTrigger( "lock" );
      while( isEnd == false ) {
        yield return null;
      }
    }


    public System.Collections.IEnumerator OnAnimAnyOn()
    {
      SetActive( true );
      bool isEnd      = false;
      this.animEvent_.On = ()=>{ isEnd = true; };
      this.animator_.SetTrigger( "any_on" );
      while( isEnd == false ) {
        yield return null;
      }
    }


    public System.Collections.IEnumerator OnAnimAnyOff()
    {
      SetActive( true );
      this.animator_.SetTrigger( "any_off" );
      // Completes on its first step; no event is waited for.
      yield break;
    }


    // クリック
    public void OnAnimClick()
    {
      this.animator_.SetTrigger( "Click" );
    }


    // ロック介賞を取得
    public bool IsInteractable()
    {
      return this.btn_.interactable;
    }


    // クリック
    public UnityEngine.Events.UnityAction OnClick
    {
      set {
        // Null clears every listener; removing before adding keeps a repeated delegate from being
        // registered twice.
        if ( value == null) {
          btn_.onClick.RemoveAllListeners();
        }
        else {
          btn_.onClick.RemoveListener(value);
          btn_.onClick.AddListener(value);
        }
      }
    }


    public static string PrefabName()
    {
      return "battle_btn_auto";
    }


    protected override void Setup()
    {
      lightMode_.Process();
    }


    void Awake()
    {
      // Starts hidden; the entry, lock and any_ coroutines show it again.
      SetActive( false );
    }


    void Start()
    {
    }


    void Update()
    {
    }


    void OnDestroy()
    {
    }
  }
}
