namespace Spine
{
	/// <summary>
	/// The base class for all constraints can have an order that is lower than the bones it affects.
	/// </summary>
	public interface IConstraint : IUpdatable
	{
		/// <summary>
		/// Constraints inherit Update from IUpdatable, so they can share one update list with the
		/// skeleton.
		/// </summary>
		int Order { get; }
	}

	/// <summary>
	/// The interface for Skeleton and all Constraint types.
	/// </summary>
	public interface IUpdatable
	{
		/// <summary>
		/// Applies the constraint or deframs the object based on the implementation.
		/// </summary>
		void Update();
	}
}
