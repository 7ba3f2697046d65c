/*
 * Inputs for the game-over scene: callbacks Control invokes on retry and at the end, the advice
 * text, and data for the tutorial check.
 */
using System;
using UnityEngine;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class Argument
        {
            public System.Action onRetryBegin;
            public System.Action<bool> onResult;
            public string            advice_     ;
            public Scenes.Battle.Control    control_    ;
            public int               battleType_ ;
        }
    }
}
