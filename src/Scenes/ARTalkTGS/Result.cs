/*
 * Declares Result, which has only a public parameterless constructor and no fields or methods, so
 * an instance carries no state.
 */
using Facebook.Unity;
using TALVORA.Http;
using TALVORA.Ab;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.Mission;
using Peltevex.Http.User;
using Peltevex.Common.AR;
using Peltevex.Sys.Sound;
using Peltevex.Sys.Vibrator;
using Peltevex.Http.AR;
using Peltevex.Sys.Scene;
using Peltevex.Http;
using Peltevex.Sys;
using TALVORA.Common;

namespace Peltevex.Scenes.ARTalkTGS
{
    public class Result
    {
        public Result() { }

    }
}
