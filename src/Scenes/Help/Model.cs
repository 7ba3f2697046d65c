/*
 * Holds the requested help URL and derives the tab key from its first path segment.
 */
using UnityEngine;

namespace Peltevex.Scenes.Help
{
	public class Model
	{
		public const string BASIC_URL = "basic/";
		public const string BATTLE_URL = "battle/";
		public const string INFO_URL = "info/";
		public const string OTHER_URL = "other/";

		public string tab = "";
		public string url = "";

		public void Initialize(string url)
		{
			this.url = url;
			// "battle/faq" splits into ["battle","faq"] and sets tab to "battle/"; a path with no
			// '/' yields one part and leaves tab empty.
			var urls = url.Split('/');

			if (urls.Length > 1) {
				tab = urls[0] + '/';
			}
		}
	}
}
