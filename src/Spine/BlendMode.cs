/*
 * Spine blend modes; normal is zero, so it is the enum's default value.
 */
namespace Spine
{
	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
