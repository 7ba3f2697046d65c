namespace Peltevex.Scenes.EventMission.WebView
{
    /// <summary>
    /// モデルクラス.
    /// </summary>
    public class Model
    {
        /// <summary>
        /// Page address copied from the scene argument.
        /// </summary>
        public string url;
    }
}
