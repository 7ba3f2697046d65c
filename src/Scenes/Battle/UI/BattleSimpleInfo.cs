/*
 * Shows simple HP gauges for up to five enemies, one slot per entry of mRoots. Initialize must run
 * first to create the five gauges. SetUp then fills slots from a group by each unit's Index and
 * allocates the array that Show, Hide, RefreshEnemy and UpdateUnitInfo index. Each slot pairs a
 * UnitInfo snapshot, which Show checks for death, with the gauge that displays it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Peltevex.Scenes.Battle.UI
{
  // 簡易的な画面上に表示される敵情報
  public class BattleSimpleInfo:MonoBehaviour
  {
    [SerializeField] private Transform[] mRoots = null;
    // 本体
    BattleSimpleInfo.UnitInfo[] mEnemyInfos = null;
    // 敵生成時にrootに割り当てられて子になっていて消えて行く
    BattleSimpleGauge[] mGauges = null;

    public void Show()
    {
      this.gameObject.SetActive( true );
      // Empty slots and units dead at their last snapshot are skipped, so their gauges stay
      // hidden.
      for( int i = 0, max = this.mEnemyInfos.Length ; i < max ; ++i ) {
        if( this.mEnemyInfos[i] == null ) {
          continue;
        }
        if( this.mEnemyInfos[i].IsDead == true ) {
          continue;
        }
        this.mGauges[i].Show();
      }
    }


    public void Hide()
    {
      for( int i = 0, max = this.mEnemyInfos.Length ; i < max ; ++i ) {
        if( this.mEnemyInfos[i] == null ) {
          continue;
        }
        this.mGauges[i].Hide();
      }
    }


    public void Initialize()
    {
      this.mGauges = new BattleSimpleGauge[5];
      // mRoots needs at least five entries, one parent per slot.
      for( int i = 0 ; i < 5 ; ++i ) {
        this.mGauges[i] = Peltevex.Sys.UI.Manager.Create(
                          ResourcePath.createUI( "battle_auto_enemy_gauge" ),
                          this.mRoots[i],
                          "battle"
                          ).GetComponent<BattleSimpleGauge>();
        // Switching on then off makes Unity run the gauge's Awake, which saves its color and hooks
        // the out event, while leaving it hidden.
        this.mGauges[i].gameObject.SetActive( true );
        this.mGauges[i].gameObject.SetActive( false );
      }
      this.gameObject.SetActive( true );
      this.gameObject.SetActive( false );
    }


    public void SetUp( ModelGroup group, bool showNow = true )
    {
      this.mEnemyInfos = new UnitInfo[5];
      var flags        = new bool[5];

      // Slots follow Index, not position in the group: a group with units of Index 3 and 0 fills
      // slots 3 and 0 only. Index must lie in 0 to 4.
      for( int i = 0 ; i < 5 ; ++i ) {
        if( i < group.Length ) {
          var index              = group[i].Index;
          this.mEnemyInfos[index] = new UnitInfo( group[i] );
          this.mGauges[index].Refresh( group[i] );
          if( showNow == true && this.mEnemyInfos[index].IsDead == false ) {
            this.mGauges[index].Show();
          }
          else {
            // Deactivating directly skips the out animation, so the slot shows nothing at once.
            this.mGauges[index].gameObject.SetActive( false );
          }
          flags[index] = true;
        }
      }
      // 残りは削除。　entry等でたまたまトリガーされるのを防ぐ
      for( int i = 0 ; i < 5 ; ++i ) {
        if( flags[i] == false ) {
          this.mGauges[i].gameObject.SetActive( false );
          this.mEnemyInfos[i] = null;
        }
      }
    }


    public void RefreshEnemy( ModelDevil devil, bool showNow = true )
    {
      // The slot's snapshot is replaced outright; unlike UpdateUnitInfo, player units are not
      // skipped here.
      var index = devil.Index;
      this.mEnemyInfos[index] = new UnitInfo( devil );
      this.mGauges[index].Refresh( devil );
      if( showNow == true  && 
          this.mEnemyInfos[index].IsDead == false ) {
        this.mGauges[index].Show();
      }
      else {
        this.mGauges[index].gameObject.SetActive( false );
      }
    }


    public void RefreshEnemy( ModelGroup enemy, bool showNow = true )
    {
      foreach ( ModelDevil unit in enemy ) {
        this.RefreshEnemy( unit, showNow );
      }
    }


    public void UpdateUnitInfo( ModelDevil unit )
    {
      // The slot must already hold a UnitInfo from SetUp or RefreshEnemy.
      if( unit.IsPlayer == true ) {
        return;
      }

      this.mEnemyInfos[unit.Index].Refresh( unit );
      this.mGauges[unit.Index].Refresh( unit );

      if( unit.IsDead() ) {
        // Hide plays the out animation, after which the gauge deactivates itself.
        this.mGauges[unit.Index].Hide();
      }
    }


    // 敵の簡易情報
    private class UnitInfo
    {
      public int           mHp       = 0;
      public int           mMaxHp    = 0;
      /// <summary>
      /// Attribute ids the unit is weak to, rebuilt from GetAttrResist on construction and on every
      /// Refresh.
      /// </summary>
      public List<int>     mWeakAttr = null;


      public UnitInfo( ModelDevil devil )
      {
        this.mMaxHp = devil.HPMax;
        this.mHp    = devil.HP;
        this.IsDead = devil.IsDead();
        this.mWeakAttr = new List<int>();
        var resist  = devil.GetAttrResist();
        foreach ( var info in resist ) {
          var a = devil.AnalyzeAttr;
          // An entry counts as a weakness when its Resist value has the weak flag bit set, even if
          // other bits are set too.
          var r = ( ModelDevil.attr_resist_type.ATTR_RESIST_WEAK & info.Value.Resist ) ;
          if( r != 0 ) {
            this.mWeakAttr.Add( info.Value.Attr );
          }
        }
      }
      public bool IsDead { get; set; }


      public void Refresh( ModelDevil devil )
      {
        this.mMaxHp = devil.HPMax;
        this.mHp    = devil.HP;
        this.IsDead = devil.IsDead();
        // Clearing first keeps the list from gathering duplicates across refreshes.
        this.mWeakAttr.Clear();

        var resist = devil.GetAttrResist();
        foreach ( var info in resist ) {
          var a = devil.AnalyzeAttr;
          var r = ( ModelDevil.attr_resist_type.ATTR_RESIST_WEAK & info.Value.Resist ) ;
          if( r != 0 ) {
            this.mWeakAttr.Add( info.Value.Attr );
          }
        }
      }
    }
  }
}
