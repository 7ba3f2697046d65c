namespace TALVORA.NoahPass.Atom
{
	/// <summary>
	/// 通信結果( res_code )
	/// </summary>
	public enum HTTP_ERROR
	{
		ERROR_HTTP_NONE = 0,
	}
}
