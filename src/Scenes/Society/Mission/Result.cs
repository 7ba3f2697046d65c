/*
 * Flags handed back to the previous scene when this scene closes.
 */
namespace Peltevex.Scenes.Society.Mission
{
	public class Result
	{
		public bool is_tutorial_next;
		public bool is_clear_mission;
	}
}
