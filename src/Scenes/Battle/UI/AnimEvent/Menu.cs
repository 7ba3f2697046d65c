/*
 * Each On* method calls its matching callback when one has been assigned and does nothing when it
 * is null, so an unassigned event is simply ignored. The five callbacks have public setters and
 * private getters: other code can assign them, but only these methods can read and invoke them.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class Menu : MonoBehaviour
    {
        public System.Action WallOpen { private get; set; }
        public System.Action WallClose { private get; set; }
        public System.Action EntryEnd { private get; set; }
        public System.Action Wait { private get; set; }
        public System.Action Out { private get; set; }

        public void OnWallOpen()
        {
            if (WallOpen != null)
            {
                WallOpen();
            }
        }
        
        public void OnWallClose()
        {
            if (WallClose != null)
            {
                WallClose();
            }
        }

        public void OnEntryEnd()
        {
            if (EntryEnd != null)
            {
                EntryEnd();
            }
        }

        public void OnWait()
        {
            if (Wait != null)
            {
                Wait();
            }
        }

        public void OnOut()
        {
            if (Out != null)
            {
                Out();
            }
        }
    }
}
