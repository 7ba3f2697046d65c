namespace Peltevex.Http.Item
{
	/// <summary>
	/// 販売品の支払い方法(price_type). 番号はサーバーのSHOP_PRICE_TYPE_*に合わせる.
	/// </summary>
	public static class PriceType
	{
		/// <summary>
		/// Plain int constants, so price_type compares without a cast.
		/// </summary>
		public const int yunyun	= 6;	//ストア課金
		public const int NoCost	= 7;	//無料
	}
}
