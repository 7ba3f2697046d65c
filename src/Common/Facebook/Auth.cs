/*
 * Logs the user into Facebook, initializing the SDK first if needed. It reports the access token's
 * user id to Callback, or the login error to ErrorCallback. Constructing an Auth starts the whole
 * sequence. While the SDK hides the game, OnHideUnity pauses Unity by setting Time.timeScale to
 * zero, and it restores the saved scale when the game is shown again.
 */
using Facebook.Unity;



namespace Peltevex.Common.Facebook {
	public class Auth {

		public Auth(System.Action<string> callback_, System.Action<string> errorCallback_) {
			Callback = callback_;
			ErrorCallback = errorCallback_;
			timeScaleSave_ = UnityEngine.Time.timeScale;

			// 初期化
			if (FB.IsInitialized == false) {
				FB.Init(this.ExecFBLogin, OnHideUnity);
			} else {
				this.ExecFBLogin();
			}
		}


		public string FbUserName {
			get { return fbUserName_; }
			set { fbUserName_ = value;}
		}
		public System.Action<string> Callback {
			get; set;
		}
		public System.Action<string> ErrorCallback {
			get; set;
		}


		// ゲーム表示/非表示処理
		private void OnHideUnity(bool isGameShown) {
			if (isGameShown) {
				UnityEngine.Time.timeScale = timeScaleSave_;
			} else {
				timeScaleSave_ = UnityEngine.Time.timeScale;
				UnityEngine.Time.timeScale = 0.0f;
			}
		}

		// FBログイン実行
		private void ExecFBLogin() {
			FB.ActivateApp();
			if (FB.IsLoggedIn == false) {
				FB.LogInWithReadPermissions(callback:this.ExecGetUserId);
			} else {
				ExecGetUserId(null);
			}
		}

		// ユーザーID取得
		private void ExecGetUserId(ILoginResult result) {
			if (FB.IsLoggedIn) {
				AccessToken token = AccessToken.CurrentAccessToken;
				this.FbUserName = token.UserId;
				if (this.Callback != null) {
					this.Callback(this.FbUserName);
				}

			} else if (this.ErrorCallback != null){
				this.ErrorCallback(result.Error);
			}
		}


		/// <summary>
		/// This field is static, so the last user id obtained is shared by every Auth instance.
		/// </summary>
		private static string fbUserName_ = string.Empty;
		private static float timeScaleSave_ = 1.0f;


	}

}
