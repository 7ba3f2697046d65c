/*
 * Holds flow-wide constants: an initial time scale of 1.0 and a handler expansion size of 4.
 */
namespace Peltevex.Common.Flow
{
//共通値

	public static class Config
 	{
		public const float	InitialTimeScale  = 1.0f;	// 起動時などのタイムゲージの初期値定義.
		public const int 	ExpandSize =4;		// ハンドラ拡張に必要なバッファのメモリスペース.1Flow 4つ要素分で20byteあれば拡張可能.

	}

}
