/*
 * Holds an id, a value reset to zero, and a done flag.
 */
namespace TALVORA.Scene
{
	public struct Progress
	{
		public uint id;
		public float value;
		public bool done;

		public void initialize(uint id)
		{
			this.id = id;
			this.value = 0f;
			this.done = false;
		}
	}
}
