/*
 * Callback type for the bone-update events; it takes an ISkeletonAnimation.
 */
namespace Spine.Unity
{
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
}
