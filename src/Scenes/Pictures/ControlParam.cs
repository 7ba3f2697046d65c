namespace Peltevex.Scenes.Pictures
{
	/// <summary>
	/// Catalogue control values.
	/// </summary>
	public class ControlParam
	{
		/// <summary>
		/// アーキタイプのタブ. The order matches View's tab index (0..4) and its ARCHETYPE_FLAG_* bits.
		/// </summary>
		public enum FilterArchetype
		{
			Basic,
			Str,
			Int,
			Dex,
			Con,
		}
	}
}
