using DG.Tweening;
using Facebook.Unity;
using TALVORA.Http;
using TALVORA.Ab;
using TALVORA.uGUI;
using TALVORA.uGUI.Extensions;
using TALVORA.Crypto;
using TALVORA.Sys;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scene;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using Peltevex.Http.Mission;
using Peltevex.Http.User;
using Peltevex.Http.Battle.Dtl;
using Peltevex.Common.System;
using Peltevex.Common.Battle;
using Peltevex.Common.AR;
using Peltevex.Sys.Sound;
using Peltevex.Sys.Vibrator;
using Peltevex.Platform;
using Peltevex.Http.AR;
using ColorType = Peltevex.Http.Quest.ColorType;
using TALVORA.uGUI.Layout;
using TALVORA.uGUI.Toast;
using Peltevex.Common.DropReward;
using Peltevex.Sys.Scene;
using Peltevex.Http;
using Peltevex.Sys;
using Platform = Peltevex.Platform.Platform;
using Peltevex.Scenes.Devil.DevilDetail2;
using TALVORA.Common;

namespace Peltevex.Scenes.ARTalkTGS
{
    /// <summary>
    /// Holds no state and has no behaviour beyond its constructor.
    /// </summary>
    public class Result
    {
        public Result() { }

    }
}
