/*
 * Wraps the game-wide request call for guild requests. For result codes 45001 to 45004 it pops
 * stacked scenes whose back target's name starts with Guild and then changes to the Guild scene
 * with NoReturn. Code 45001 also clears GuildID first. In every case the caller's finished
 * callback then runs with the unchanged response, code and message.
 */
using UnityEngine;
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Http.Guild;
using TALVORA.Scene;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Common;

namespace Peltevex.Game.Guild
{
    public class Connect
    {
        public static void Request(Request req, System.Action<Response, int, string> finished, bool indicator = true, bool isDisableLog = false, bool isDisableDialog = false)
        {
            Peltevex.Game.Connect.Request(req, (_res, _code, _msg) =>
            {
                switch (_code)
                {
                    case 45001:
                    case 45002:
                    case 45003:
                    case 45004:
                        if (_code == 45001)
                        {
                            Static.GuildID = 0;
                        }
                        // The loop stops at the first stack entry that is null, has no back
                        // target, or has one not starting with Guild.
                        var attr = TALVORA.Scene.Manager.Peek();
                        while (attr != null && attr.backID != null && attr.backID.name.StartsWith("Guild"))
                        {
                            TALVORA.Scene.Manager.RemoveLastStack();
                            attr = TALVORA.Scene.Manager.Peek();
                        }
                        Sys.Scene.Manager.Change("Guild", Sys.Scene.Attribute.NoReturn);
                        break;
                }
                if (finished != null)
                {
                    finished(_res, _code, _msg);
                }
            }, indicator, isDisableLog, isDisableDialog);
        }

    }
}
