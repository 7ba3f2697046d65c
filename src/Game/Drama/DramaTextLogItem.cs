/*
 * Renders one log row, choosing the prefab variant by whether the line was the player's choice.
 * For example, a player line loads Prefabs/Drama/drama_log_player_content and any other line loads
 * Prefabs/Drama/drama_log_content.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Drama;
using Peltevex.Utility.MVC;
using Peltevex.Sys;

namespace Peltevex.Game.Drama
{
	public class DramaTextLogItem : Peltevex.Utility.MVC.View
	{
		[SerializeField]
		private TALVORA.uGUI.TextWithRawImage name_;
		[SerializeField]
		private TALVORA.uGUI.TextWithRawImage text_;

		public bool is_mine = false;

		// 初期化
		public static DramaTextLogItem Create(DramaLog log, Transform root)
		{
			// Prefabの名前を読みに行く
			string prefab_name = "Prefabs/Drama/drama_log";
			if (log.player_select_ == true)
				prefab_name += "_player";

			prefab_name += "_content";

			DramaTextLogItem ret = Sys.UI.Manager.Create<DramaTextLogItem>(prefab_name, root, "drama");

			ret.Setup(log);

			return ret;
		}

		public void Setup(DramaLog log)
		{
			// is_mine records which variant this instance is, so DramaTextLogRoot can decide
			// whether to reuse it.
			this.is_mine = log.player_select_;

			// 名前をセットする
			string view_name = log.name_;
			// Player lines show the current user's name instead of the name stored in the log.
			if (is_mine == true)
			{
				view_name = PlayerInfo.Model.User.name;
			}

			TextManager.SetTextRaw(name_, view_name);

			// テキストをセットする
			TextManager.SetTextRaw(text_, log.text_);
		}
	}
}
