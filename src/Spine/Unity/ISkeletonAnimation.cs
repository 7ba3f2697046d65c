/*
 * Exposes the Skeleton, a LateUpdate method, and three bone-update events of type
 * UpdateBonesDelegate.
 */
namespace Spine.Unity
{
	public interface ISkeletonAnimation
	{
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate();
		Skeleton Skeleton { get; }
	}
}
