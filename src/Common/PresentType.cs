/*
 * Integer codes for present kinds; values jump from 5 to 18, and Max is 19, one past Open.
 */
namespace Peltevex.Common
{
/// <summary>
/// プレゼント種別定義
/// </summary>
	public static class PresentType
	{
		public const int None    		= 0;
		public const int Devil   		= 1;
		public const int Item    		= 2;
		public const int Cp      		= 3;
		public const int Point   		= 4;
		public const int Summoner= 5;
		public const int Open    		= 18;
			
		public const int Max     		= 19;
    }
}
