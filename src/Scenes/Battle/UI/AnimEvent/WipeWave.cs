/*
 * OnFadeInFinish calls FadeInFinish only when it has been set; other code can assign the callback
 * but cannot read it.
 */
using UnityEngine;
using System;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class WipeWave : MonoBehaviour
    {
        public System.Action FadeInFinish { private get; set; }

        public void OnFadeInFinish()
        {
            if (FadeInFinish != null)
            {
                FadeInFinish();
            }
        }
    }
}
