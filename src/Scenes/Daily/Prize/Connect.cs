/*
 * Empty connection class for the prize scene; it sends no requests.
 */
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.Daily.Prize
{
    public class Connect
    {

    }
}
