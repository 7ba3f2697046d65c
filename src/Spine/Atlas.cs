/*
 * Declares texture wrap modes and an interface that loads and unloads atlas page textures.
 */
namespace Spine
{
	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}

	public interface TextureLoader
	{
		void Load (AtlasPage page, string path);
		void Unload (object texture);
	}
}
