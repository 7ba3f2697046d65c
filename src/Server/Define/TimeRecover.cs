/*
 * Names three recovery kinds as integer constants numbered 1 to 3.
 */
namespace Peltevex.Server.Define
{
	public class TimeRecover
	{
		public const int STAMINA = 1;
		public const int PVP = 2;
		public const int GD_POINT = 3;
	}
}
