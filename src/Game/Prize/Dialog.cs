/*
 * Shows a modal prize list. Create builds the prefab with a close button and one DialogItem per
 * prize, then plays the open sound and the entry animation. The close button and the back key both
 * start the out animation, and its animation event then invokes onClose and destroys the dialog.
 * Awake registers the back-key handler and OnDestroy releases it.
 */
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Scene;

using System;

using Peltevex.Common.Animation;

namespace Peltevex.Game.Prize
{
  public class Dialog : MonoBehaviour, TALVORA.Scene.IBackKey {

    [SerializeField] Animator anim = null;
    [SerializeField] Transform trs_close = null;
    [SerializeField] Transform trs_item = null;
    [SerializeField] EventReceiver animEvent = null;
    [SerializeField] Text txt_title = null;
    public Action onClose=null;

    public static Dialog Create(Http.Prize.SCPrizeText[] prizes, string group, string title, TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.UI)
    {
      var retval = Sys.UI.Manager.Create<Dialog>("Prefabs/Prize/prize_dialog", null, group,null,layer,true);
      retval.Setup(prizes,group,title);

      return retval;
    }

    public void OnBackKey(){
      Close();
    }


    // Privates -----------------------
    private void Setup(Http.Prize.SCPrizeText[] prizes, string group,string title)
    {
      txt_title.text = title;
      // onClose is read when the out animation ends, so it can be assigned after Create.
      animEvent.onEvent = (int i)=> {
        if(onClose!=null){
          onClose();
        }
        GameObject.Destroy(gameObject);
      };

      Common.UI.ButtonCommon.Create (Common.UI.ButtonCommon.Size.Medium, Common.UI.ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText ("game_close"), () => {
        Close ();
      }, trs_close, null, Common.SE.Cue.DecideNormal);

      for (int i = 0; i < prizes.Length; i++) {
        DialogItem.Create(prizes[i], trs_item,group);
      }

      Sys.Sound.SE.Player.Play (Sound.SE_SYS_CMN.SYS_DLG_OPEN);
      anim.SetTrigger("entry");
    }

    private void Close () {
      anim.SetTrigger("out");
      Sys.Sound.SE.Player.Play (Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
    }

    void Awake () {
      BackKey.Mount (this);
    }

    private void OnDestroy()
    {
      BackKey.Unmount (this);
    }

  }
}
