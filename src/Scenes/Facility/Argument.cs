/*
 * Parameters for opening the facility scene: whether upgrades are locked, two tutorial flags and
 * an optional in-game tutorial. Only is_lock_upgrade is required; the rest default to off or null.
 */
namespace Peltevex.Scenes.Facility
{
	public class Argument
	{
		public bool				is_tutorial;
		public bool				is_tutorial_next;
        public Peltevex.Http.Tutorial.SCInGameTutorial                 igt;
		public bool				is_lock_upgrade;


		public Argument(bool is_lock_upgrade, bool is_tutorial = false, bool is_tutorial_next = false, Peltevex.Http.Tutorial.SCInGameTutorial igt = null)
		{
			this.is_lock_upgrade = is_lock_upgrade;
			this.is_tutorial = is_tutorial;
			this.is_tutorial_next = is_tutorial_next;
			this.igt = igt;
		}
	}
}
