namespace Peltevex.Scenes.Friend
{
	/// <summary>
	/// 友達タブ
	/// </summary>
	public enum Tab
	{
		/// <summary>
		/// 友達
		/// </summary>
		friend,

		/// <summary>
		/// 外部からフレンドに申請されている
		/// </summary>
		requested,

		/// <summary>
		/// 自分がフレンドに申請してる
		/// </summary>
		requesting,

		/// <summary>
		/// 友達の検索
		/// </summary>
		search,
	}
}
