namespace Peltevex
{
	/// <summary>
	/// サーバーが返すシステム系の結果コード(res_code). DialogError.Controlがコードごとにボタンと処理を変える.
	/// </summary>
	public enum ResultCode
	{
		APP_MASTER_DATA_DIFFERENCE	= 90001,	// マスターデータ不一致(再起動)
		APP_VERSION_MISMATCH		= 90002,	// アプリのバージョン違い(ストアへ)
		SERVER_MAINTENANCE_NOW		= 90003,	// メンテナンス中
		EXT_LOGIN_SERVER_OTHER_PLAY	= 90004,	// 他の端末でログインされた
	}
}
