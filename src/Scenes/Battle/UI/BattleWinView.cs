/*
 * Shows the defeat banner. CreateLose loads the battle_fail prefab under root asynchronously,
 * writes ESCAPE or LOSE into its letter slots and fires the matching animator trigger. DestroyFail
 * later finds and destroys a child named battle_fail under root.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI
{
  /*
   * バトル勝利
   */
  public static class BattleWinView
  {
    public const float ResultEndTime = 0.4f;

    // 失敗表記
    public static IEnumerator CreateLose( Transform root, bool isEscape )
    {
      var wait = ObjectUtil.createAsync( ResourcePath.createUI("battle_fail"),
                                         root,
                                         "battle",
                                         "battle_fail" );
      // The loader is stepped each frame until it finishes; its Current then holds the created
      // object, read below as a GameObject.
      while ( wait.MoveNext() == true ) {
        yield return null;
      }
      System.Action<Transform, int, string> setAction
        = ( parent, index, str ) => {
            var node = ObjectUtil.findChildNodeByName( parent,
                                                       string.Format("txt_{0:D2}", index) );
            if ( node != null )
            {
              var text = node.GetComponent<Text>();
              text.text = str;
            }
          };

      var tex = wait.Current as GameObject;
      // If the load produced no GameObject, nothing is filled or animated.
      if ( tex != null )
      {
        var animator = tex.GetComponentInChildren<Animator>();
        // 逃げの場合
        if ( isEscape == true )
        {
          var texEscape = ObjectUtil.findChildNodeByName( tex.transform, "text_escape_00" );
          setAction( texEscape, 0, "E" );
          setAction( texEscape, 1, "S" );
          setAction( texEscape, 2, "C" );
          setAction( texEscape, 3, "A" );
          setAction( texEscape, 4, "P" );
          setAction( texEscape, 5, "E" );
          animator.SetTrigger( "escape" );
        }
        else {
          var texLose0 = ObjectUtil.findChildNodeByName( tex.transform, "text_lose_00" );
          var texLose1 = ObjectUtil.findChildNodeByName( tex.transform, "text_lose_01" );
          // Both lose text groups use slots txt_01 to txt_04, while the escape group uses txt_00
          // to txt_05.
          setAction( texLose0, 1, "L" );
          setAction( texLose0, 2, "O" );
          setAction( texLose0, 3, "S" );
          setAction( texLose0, 4, "E" );

          setAction( texLose1, 1, "L" );
          setAction( texLose1, 2, "O" );
          setAction( texLose1, 3, "S" );
          setAction( texLose1, 4, "E" );
          animator.SetTrigger( "lose" );
        }
      }
    }


    public static void DestroyFail( Transform root )
    {
      // Nothing happens if no battle_fail child exists, so a second call does nothing.
      var node = ObjectUtil.findChildNodeByName( root.transform, "battle_fail" );
      if ( node != null ) {
        UnityEngine.GameObject.Destroy( node.gameObject );
      }
    }
  }
}
