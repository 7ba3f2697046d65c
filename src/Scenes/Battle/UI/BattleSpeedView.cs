/*
 * Speed toggle button for battle. It keeps the current GameSpeed, fires the matching animator
 * trigger and pushes the speed to GameManager. Trigger names come from mSpeedTbl indexed by the
 * enum's integer value, so the table order must match the enum. SetSpeed, OnAnimEntry and
 * OnAnimLock yield until animEvent_ reports the matching event, and Resume restores the speed
 * saved in preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI
{
  /**
   * スピード操作
   */
  public class BattleSpeedView : Base<BattleSpeedView>
  {
		public UnityEngine.UI.Button Btn {
			get { return mButton; }
		}


    /// <summary>
    /// Index 0 is the off state; ChagneSpeed cycles through all three entries.
    /// </summary>
    private string[] mSpeedTbl =
    {
      "off",
      "on",
      "on3",
    };
    [SerializeField] private Animator mAnimator = null;
    [SerializeField] private UnityEngine.UI.Button mButton = null;
    [SerializeField] private AnimEvent.BtnSpeed animEvent_ = null;
    [SerializeField] private LightMode.Data lightMode_  = null;


    public System.Action OnClick { set { SetClickListener( mButton, value ); } }


    public static string PrefabName()
    {
      return "battle_btn_speed";
    }


    protected override void Setup()
    {
      SetActive( false );
      lightMode_.Process();
    }


    // 入れ替えタイミングなどは使用側が守る。
    public IEnumerator SetSpeedAny( Const.GameSpeed speed )
    {
      this.mSpeed = speed;
      // The any_ triggers are used here and no animation event is awaited, so the coroutine
      // finishes on its first step.
      switch ( this.mSpeed )
      {
      case Const.GameSpeed.Fast:
        this.mAnimator.SetTrigger( "any_on" );
        break;
      case Const.GameSpeed.Triple:
        this.mAnimator.SetTrigger( "any_on3" );
        break;
      default:
        this.mAnimator.SetTrigger( "any_off" );
        break;
      }
      BattleCommon.Singleton<GameManager>.Instance.SetGameSpeed( this.mSpeed );
      yield break;
    }
    // 入れ替えタイミングなどは使用側が守る。
    public IEnumerator SetSpeed( Const.GameSpeed speed )
    {
      this.mSpeed = speed;
      // Game speed changes before the entry animation, so it applies while the button is still
      // animating in.
      BattleCommon.Singleton<GameManager>.Instance.SetGameSpeed( this.mSpeed );
      var entry = this.OnAnimEntry();
      while( entry.MoveNext() == true ) {
        yield return null;
      }
      // Normal only fires the trigger; other speeds wait for the On or On3 event, and the loop has
      // no timeout.
      if( speed == Const.GameSpeed.Normal ) {
        this.mAnimator.SetTrigger( mSpeedTbl[(int)this.mSpeed] );
      } else {
        bool isEnd = false;
        this.animEvent_.On = () => { isEnd = true; };
        this.animEvent_.On3 = () => { isEnd = true; };
        this.mAnimator.SetTrigger( mSpeedTbl[(int)this.mSpeed] );
        while( isEnd == false ) {
          yield return null;
        }
      }
    }


    // １段階切り替え
    // 入れ替えタイミングなどは使用側が守る。
    public Const.GameSpeed ChagneSpeed()
    {
      // Clearing every speed trigger first stops one set by an earlier press from firing after the
      // new one.
      foreach ( var speed in mSpeedTbl )
      {
        this.mAnimator.ResetTrigger( speed );
      }
      // From 1 the result is (1 + 1) % 3 = 2; from 2 it wraps to 0.
      this.mSpeed = (Const.GameSpeed)(((int)this.mSpeed + 1) % 3);
      this.mAnimator.SetTrigger( mSpeedTbl[(int)this.mSpeed] );
      BattleCommon.Singleton<GameManager>.Instance.SetGameSpeed( this.mSpeed );
      return this.mSpeed;
    }


    // 入れ替えタイミングなどは使用側が守る。
    public Const.GameSpeed ChangeSpeed_Tutorial()
    {
      foreach ( var speed in mSpeedTbl )
      {
        this.mAnimator.ResetTrigger( speed );
      }
      // Same cycle as ChagneSpeed, but GameManager's speed is left unchanged, so only the button's
      // look changes.
      this.mSpeed = (Const.GameSpeed)(((int)this.mSpeed + 1) % 3);
      this.mAnimator.SetTrigger( mSpeedTbl[(int)this.mSpeed] );
      return this.mSpeed;
    }


    public void ChagneSpeed( Const.GameSpeed speed )
    {
      foreach ( var sp in mSpeedTbl )
      {
        this.mAnimator.ResetTrigger( sp );
      }
      this.mSpeed = speed;
      this.mAnimator.SetTrigger( mSpeedTbl[(int)this.mSpeed] );
      BattleCommon.Singleton<GameManager>.Instance.SetGameSpeed( this.mSpeed );
    }


    private Const.GameSpeed mSpeed  = Const.GameSpeed.Normal;
    /// <summary>
    /// When set, Show plays the lock animation instead of entry.
    /// </summary>
    private bool         mIsLock = false;


    public void Show()
    {
      if( this.mIsLock == false ) {
        this.mAnimator.SetTrigger( "entry" );
      }
      else {
        this.mAnimator.SetTrigger( "lock" );
      }
    }


    public IEnumerator OnAnimLock()
    {
      SetActive( true );
      bool isEnd = false;
      this.animEvent_.Lock = ()=>{ isEnd = true; };
      this.mAnimator.SetTrigger( "lock" );
      while( isEnd == false ) {
        yield return null;
      }
    }


    public void Hide()
    {
      this.mAnimator.SetTrigger( "out" );
    }


    public void Lock( bool val )
    {
      this.mIsLock = val;
    }


    public bool IsLock()
    {
      return this.mIsLock;
    }


    public IEnumerator Resume( bool isAny = false )
    {
      SetActive( true );
      var gameManager = BattleCommon.Singleton<GameManager>.Instance;
      var speed       = BattleCommon.Pref.SpeedType();
      // Saved values below Normal or at or above Max fall back to Normal, keeping the table index
      // in range on this path.
      if( speed < Const.GameSpeed.Normal || Const.GameSpeed.Max <= speed ) {
        speed = Const.GameSpeed.Normal;
      }
      // isAny picks the instant any_ triggers; otherwise the entry and speed animations are
      // awaited.
      if( isAny == true ) {
        var anim = this.SetSpeedAny( speed );
        while( anim.MoveNext() == true ) {
          yield return null;
        }
      } else {
        var anim = this.SetSpeed( speed );
        while( anim.MoveNext() == true ) {
          yield return null;
        }
      }
    }


    public IEnumerator OnAnimEntry()
    {
      bool isEntryEnd = false;
      // Each call replaces the Entry callback, so only the latest waiter is released.
      this.animEvent_.Entry = ()=>{ isEntryEnd = true; };
      this.mAnimator.SetTrigger( "entry" );
      while( isEntryEnd == false ) {
        yield return null;
      }
    }
  }
}
