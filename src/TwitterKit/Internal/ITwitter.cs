using TwitterKit.Unity;

namespace TwitterKit.Internal {
    /// <summary>
    /// Being internal, this interface is limited to the declaring assembly.
    /// </summary>
    internal interface ITwitter
    {
        void Init(string consumerKey, string consumerSecret);

        void LogIn();

        void LogOut();

        TwitterSession Session();

        /// <summary>
        /// Takes an explicit session rather than reading Session() itself, so any held session can
        /// be passed.
        /// </summary>
        void RequestEmail(TwitterSession session);

        /// <summary>
        /// Opens the native iOS or Android Twitter Compose UI
        /// </summary>
        /// <param name="imageUri">Image file to attach or <value>null</value></param>
        /// <param name="text">Text to prefill the Compose UI</param>
        /// <param name="hashtags">List of string tags to prefill the Compose UI</param>
        void Compose(TwitterSession session, string imageUri, string text, string[] hashtags);
    }
}
