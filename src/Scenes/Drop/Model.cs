namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// Model.
	/// </summary>
	public class Model
	{
		/// <summary>
		/// Set only by Initialize from the scene argument; null until then.
		/// </summary>
		private Http.Map.SCDrop drop;

		/// <summary>
		/// Initializes a new instance of the <see cref="Model"/> class.
		/// </summary>
		public Model()
		{
		}

		public Http.Map.SCDrop Drop {
			get {
				return this.drop;
			}
		}

		public void Initialize (Peltevex.Http.Map.SCDrop drop)
		{
			this.drop = drop;
		}
	}
}
