namespace Peltevex.Scenes.Drama
{
	/// <summary>
	/// Model.
	/// </summary>
	public class Model
	{
		/// <summary>
		/// ドラマデータパス.
		/// </summary>
		public string path;
		/// <summary>
		/// nextId.
		/// </summary>
		public string nextId;
		/// <summary>
		/// nextAttr.
		/// </summary>
		public Peltevex.Sys.Scene.Attribute nextAttr;
		/// <summary>
		/// questId.
		/// </summary>
		public int questId;

		/// <summary>
		/// Initializes a new instance of the <see cref="Model"/> class.
		/// </summary>
		public Model()
		{
		}
	}
}
