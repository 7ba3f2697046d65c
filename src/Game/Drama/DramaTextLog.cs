/*
 * Shows the conversation history as a scrolling log with a back button. Create builds the prefab
 * and calls Setup. Setup turns each TextHistory entry into a DramaLog row and passes the list to
 * Refresh, which clears the table view and refills it. The back button forwards clicks to onBack,
 * which is read at click time, so a handler assigned after Create returns still fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Game.Drama
{

	public class DramaTextLog : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private DramaTextLogTable tableView;
		// 「戻る」が押されたときのアクションです.
		public System.Action onBack = null;

		// 会話履歴のキャッシュ
		private List<DramaContext.TextHistory> textHistory_;

		// 「戻る」ボタン.
		private Common.UI.ButtonBack btnBack_ = null;

		public static DramaTextLog Create(List<DramaContext.TextHistory> history, TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.Overlay)
		{
			DramaTextLog ret = Sys.UI.Manager.Create<DramaTextLog>("Prefabs/Drama/drama_text_log", null, "drama", string.Empty, layer);

			ret.Setup(history);

			return ret;
		}

		public void Refresh(List<Http.Drama.DramaLog> logs)
		{
			tableView.Clear();
			tableView.Setup(logs);
		}

		private void Setup(List<DramaContext.TextHistory> history)
		{
			List<Http.Drama.DramaLog> tableData = new List<Http.Drama.DramaLog>();

			for (int i = 0; i < history.Count; i++)
			{
				Http.Drama.DramaLog item = new Http.Drama.DramaLog();

				// An entry with no speaker gets an empty name rather than null, so the row always
				// has a string to display.
				if (history[i].name_ != null)
					item.name_ = history[i].name_.name;
				else
					item.name_ = string.Empty;

				item.text_ = history[i].text_.text;
				item.player_select_ = history[i].player_select_;
				tableData.Add(item);
			}
			Refresh(tableData);

			// 「戻る」ボタンを配置
			btnBack_ = Common.UI.ButtonBack.Create(this.gameObject.transform, null);
			btnBack_.onClick = () =>
			{
				if (onBack != null)
				{
					onBack();
				}
			};

			anim.SetTrigger("entry");
		}
	}
}
