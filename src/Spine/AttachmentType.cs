/*
 * Lists the five Spine attachment kinds, starting with Region at zero.
 */
namespace Spine
{
	public enum AttachmentType
	{
		Region, Boundingbox, Mesh, Linkedmesh, Path
	}
}
