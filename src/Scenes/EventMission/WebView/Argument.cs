/*
 * Carries the URL that the event web view scene copies into its model.
 */
namespace Peltevex.Scenes.EventMission.WebView
{
    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument
    {
        public string url;

        public Argument(string url)
        {
            this.url = url;
        }
    }
}
