/*
 * Event payload types deriving from EventBase, each holding only public fields: log text with an
 * end flag, a player-side flag, a target, or press state.
 */
using Peltevex.Game;
using Peltevex.Game.Battle;

namespace Peltevex
{
namespace Scenes.Battle.Config
{
public class EventSkip : EventBase {}
public class EventAddRateLog : EventBase {
	public string log;
	public bool isEnd;
}

public class EventCheatLog : EventBase
{
	public string log;
	public bool isEnd;
}
public class EventDeath : EventBase
{
	public bool isPlayer;
    public ModelDevil target;
}
public class EventNearDeath : EventBase
{
	public bool isPlayer;
}

public class EventPress : EventBase
{
    public bool isUp;
    public bool isDown;
    public int  set;
}

} // Battle.Config
} // Peltevex
