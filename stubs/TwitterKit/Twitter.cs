// Stand-in for Twitter Kit for Unity (TwitterKit.Unity, TwitterKit.Internal.TwitterInit). There is no
// session and sign-in is never possible here: LogIn reports an ApiError, Compose reports cancelled.
using System;

namespace TwitterKit.Unity
{
	public class TwitterSession
	{
	}

	public class ApiError
	{
		public int code;
		public string message;

		public ApiError(int code, string message)
		{
			this.code = code;
			this.message = message;
		}
	}

	public static class Twitter
	{
		public static bool IsInitialized { get; private set; }

		public static TwitterSession Session { get { return null; } }

		public static void Init() { IsInitialized = true; }

		public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
		{
			if (failureCallback != null)
				failureCallback(new ApiError(-1, "Twitter sign-in is not available"));
		}

		public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags,
			Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
		{
			if (cancelCallback != null)
				cancelCallback();
		}
	}
}

namespace TwitterKit.Internal
{
	public class TwitterInit : UnityEngine.MonoBehaviour
	{
	}
}
