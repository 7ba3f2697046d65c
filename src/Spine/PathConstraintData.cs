/*
 * Enums for path constraint position, spacing and rotate modes, each starting at zero.
 */
namespace Spine
{
	public enum PositionMode {
		Fixed, Percent
	}

	public enum SpacingMode {
		Length, Fixed, Percent
	}

	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
