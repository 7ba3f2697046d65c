/*
 * Two enums give the same numeric codes, 0 to 3, for camera and photo library access states.
 */
namespace Peltevex.Common.AR.Capture.iOS
{
	/// <summary>
	/// カメラのアクセス許可状態
	/// </summary>
	public enum AVAuthorizationStatus
	{
		NotDetermined = 0,
		Restricted = 1,
		Denied = 2,
		Authorized = 3,
	}

	/// <summary>
	/// フォトライブラリのアクセス許可状態
	/// </summary>
	public enum PHAuthorizationStatus
	{
		NotDetermined = 0,
		Restricted = 1,
		Denied = 2,
		Authorized = 3,
	}
}
