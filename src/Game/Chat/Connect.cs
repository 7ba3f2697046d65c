using Peltevex.Common;
using Peltevex.Http; 
using Peltevex.Sys.Chat;
using TALVORA.Common;

namespace Peltevex.Game.Chat
{
    /// <summary>
    /// チャットコネクト系
    /// </summary>
    public class Connect
    {
    }
}
