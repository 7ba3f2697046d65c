/*
 * Drives the character stage list. On start it either jumps straight to the stage in
 * argArea.chara_quest_idx, or builds the list view, notice, back button and resource bar, and
 * restarts it on later starts. Picking a stage picks a quest, records the dungeon and stage in
 * argArea, and adds the QuestList scene.
 */
using System;
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;
using Peltevex.Scenes.Map.QuestList;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Map.CharaQuestList
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;

		private View view_;
		private ButtonBack btnBack_;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// 強制的に遷移する場合
			if (model_.argArea.chara_quest_idx != -1)
			{
				model_.FocusIndex = model_.argArea.chara_quest_idx;

				// The temporary dungeon copies only the stage's quests and open level; its id and
				// name keep their defaults.
				var dungeon = new SCDungeon();
				dungeon.qsts = model_.CharaQuests[model_.argArea.chara_quest_idx].qsts;
				dungeon.opn_lv = model_.CharaQuests[model_.argArea.chara_quest_idx].opn_lv;
				OnDungeon(dungeon , model_.argArea.chara_quest_idx, model_.argArea.quest_id);
				return;
			}
			if(this.view_ == null)
			{
				this.view_ = View.Create(model_.Dungeon, model_.CharaQuests, model_.FocusIndex);

				// お知らせ表示
				Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("chara_quest_msg"), "chara_quest_list");
				
				this.btnBack_ = Peltevex.Common.UI.ButtonBack.Create(this.view_.transform);

				// リソース
				Peltevex.Game.PlayerInfo.ResourceView.Create(Peltevex.Game.PlayerInfo.ResourceView.TrsType.Map, view_.transform);
			}
			else
			{
				// Reuses the existing view when the scene starts again.
				this.view_.Restart();
			}
		}

		public void StartControl()
		{
			if(view_ == null)
			{
				return;
			}

			Action onBack = () =>
			{
				scene_.OnBackScene();
			};

			btnBack_.onClick = () =>
			{
				onBack();
			};

			this.view_.onBack = () =>
			{
				onBack();
			};

			this.view_.onSetting = () =>
			{
				scene_.OnAddScene("Map.Setting");
			};

            this.view_.onFlyText = () => 
			{
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("chara_quest_flytext_locked"));
            };

			this.view_.onDungeon = (Http.Map.SCDungeon dungeon, int idx) =>
			{
				OnDungeon(dungeon, idx, 0);
			};
		}

		public void StopControl()
		{
			if (this.view_ == null)
			{
				return;
			}

			btnBack_.onClick = null;
			this.view_.onSetting = null;
		}

		public void OnEnd()
		{
		}

		void OnDungeon(SCDungeon dungeon, int idx, int _quest_id = 0)
		{
			// Without a requested quest, the first quest that is open and not cleared is picked,
			// or 0 if none is. For example, [open and cleared, open and uncleared id 12] gives 12.
			var questId = 0;
			if (_quest_id == 0)
			{
				// 指定されたクエストが無ければ先頭から順にみる
				for (var i = 0; i < dungeon.qsts.Length; ++i)
				{
					if (dungeon.qsts[i].is_opn && (!dungeon.qsts[i].is_clr))
					{
						questId = dungeon.qsts[i].id;
						break;
					}
				}
			}
			else
			{
				questId = _quest_id;
			}
			
			// argArea is the same object handed to QuestList below, so these values travel with
			// it.
			model_.argArea.dungeon_id = dungeon.id;
			model_.argArea.chara_quest_idx = idx;

			// クエスト選択
			scene_.OnAddScene("Map.QuestList", new Peltevex.Scenes.Map.QuestList.Argument(
			dungeon,
			dungeon.name,
			questId,
			model_.argArea));
		}
	}
}
