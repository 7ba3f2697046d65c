/*
 * Shows a small system dialog with the text whose id is param0, adds the text to history, and
 * holds the script until the Close button is pressed. It is a class, so the onCloseDialog delegate
 * targets this instance and sets the isTouched_ that Proc polls; a struct's method delegate would
 * act on a boxed copy. Term closes a dialog that is still open.
 */
using Peltevex.Common.UI;
using Dialog = Peltevex.Common.UI.Dialog;
using Peltevex.Http.Drama;
using TALVORA.uGUI;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public class CommandSYSMSG : ICommand
    {
        private SCCommand command_;
        private Dialog.View dialog_;
        private bool isTouched_;
        public CommandSYSMSG(SCCommand command)
        {
            command_ = command;
            isTouched_ = false;
        }

        private void onCloseDialog(int status)
        {
            // Any other status leaves the dialog open and the wait running.
            if (status == 0)	// Closeボタン(添字0)
            {
                isTouched_ = true;
                if (null != dialog_)
                {
                    Object.Destroy(dialog_.gameObject);
                    dialog_ = null;
                }
            }
        }

        public void Init(DramaPlayer drama_player)
        {
            drama_player.SetSkipCommand();
        }
        public IEnumerator Proc(DramaPlayer drama_player)
        {
            SCText text = drama_player.FindText(command_.getParam0AsInt(0));
            dialog_ = Dialog.View.Create(string.Empty, text.text, onCloseDialog, Dialog.Size.S, Layer.System, Dialog.Button.Close);
            dialog_.transform.SetParent(drama_player.Dialog_root_);
            // SetParent keeps the world transform by default, so the local position and scale are
            // reset to place the dialog at the parent's origin at unit size.
            dialog_.transform.localPosition = Vector3.zero;
            dialog_.transform.localScale = Vector3.one;
            drama_player.PushTextHistory(null, null, text);
            isTouched_ = false;
            while (false == isTouched_)
            {
                yield return null;
            }
        }

        public void Term(DramaPlayer drama_player)
        {
            if (null != dialog_)
            {
                dialog_.Close(0);
                dialog_ = null;
            }
        }
    }
}
