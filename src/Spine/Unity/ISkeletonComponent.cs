namespace Spine.Unity
{
	/// <summary>
	/// Interface for Unity Components containing Spine Skeletons.
	/// </summary>
	public interface ISkeletonComponent
	{
		/// <summary>
		/// Both members are getters only, so neither can be replaced through this interface.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
