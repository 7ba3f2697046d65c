namespace Peltevex.Http.Item
{
	/// <summary>
	/// アイテムID. 番号はServer.Define.Itemと同じ.
	/// </summary>
	public enum ID
	{
		Scroll = Peltevex.Server.Define.Item.AWAKEN_SECRET_TICKET,	// 覚醒勾玉(覚醒の巻物)
	}
}
