/*
 * Spawns a prefab under an optional parent and plays its animator through entry and out triggers.
 * Each call clears the opposite trigger first, so a trigger still pending from an earlier call
 * cannot fire after the newer one.
 */
using System;
using Peltevex.Common.UI;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex {
  namespace Scenes {
    namespace AR {
      public class PinchHandView : MonoBehaviour
      {
        #region defines, constants, inners
        #endregion


        #region events
        #endregion


        #region	Enum
        #endregion


        #region properties
        #endregion


        #region variables
        [SerializeField] Animator m_anim;
        #endregion


        #region functions
        public static PinchHandView Create(Transform trs = null)
        {
            PinchHandView ret = Sys.UI.Manager.Create<PinchHandView>("Prefabs/AR/hand_edit_size", trs, "ar");
            return ret;
        }
        public void Entry()
        {
            m_anim.ResetTrigger("out");
            m_anim.SetTrigger("entry");
        }

        public void Out()
        {
            m_anim.ResetTrigger("entry");
            m_anim.SetTrigger("out");
        }

        #endregion
      }
    }
  }
}
