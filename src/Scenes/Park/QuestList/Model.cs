/*
 * Holds what the quest list scene was opened with and exposes it through read-only properties.
 * Quests and AreaName are read live from the area record. Initialize must run before any property
 * that touches the area. The model also decides which in-game tutorial should run when the list
 * takes control.
 */
using System;
using UnityEngine;
using Peltevex.Common;

namespace Peltevex.Scenes.Park.QuestList
{
	/// <summary>
	/// パーク:クエストリスト情報
	/// </summary>
	public class Model
	{

		public Http.Tutorial.SCInGameTutorial tutorial_data;

        /// <summary>
        /// Set apart from Initialize; the controller writes the chosen quest id into it before
        /// leaving.
        /// </summary>
        public Park.Argument argArea;

		Http.Park.SCParkArea area;
		public Http.Park.SCParkArea Area
		{
			get
			{
				return area;
			}
		}
		Color color;
		public Color AreaColor
		{
			get
			{
				return color;
			}
		}
		Color colorDesc;
		public Color DescColor
		{
			get
			{
				return colorDesc;
			}
		}
		Color colorQuest;
		public Color QuestColor
		{
			get
			{
				return colorQuest;
			}
		}
		int level;
		public int Level
		{
			get
			{
				return level;
			}
		}
		public Http.Quest.SCQuestPark[] Quests
		{
			get
			{
				return area.quests;
			}
		}
		public string AreaName
		{
			get
			{
				return area.name;
			}
		}
		int questID;
		public int QuestID
		{
			get
			{
				return questID;
			}
		}

		public void Initialize(Http.Park.SCParkArea area, Color color, Color colorDesc, Color colorQuest, int level, int questID, Http.Tutorial.SCInGameTutorial tutorial_data)
		{
			this.area = area;
			this.color = color;
			this.colorDesc = colorDesc;
			this.colorQuest = colorQuest;
			this.level = level;
			this.questID = questID;

			this.tutorial_data = tutorial_data;
		}

		/// <summary>
		/// 悪魔使用率ランキング情報取得
		/// </summary>
		/// <param name="area_id"></param>
		/// <param name="quest_id"></param>
		public Http.Quest.SCUseDevil[] GetDevilRanking(int area_id, int quest_id)
		{
			return null;
		}

        /// <summary>
        /// True only when at least one quest is open with a park_mis entry and the root-select
        /// tutorial is still pending. An empty quest array gives false.
        /// </summary>
        public bool IsSelectTutorial()
        {
            if (Array.Exists(area.quests, (T) => { return (T.is_opn && T.park_mis != null); }) && Common.Context.IsInGameTutorialList(Peltevex.Server.Define.Tutorial.INGAME_TOWER_ROOT_SELECT))
            {
                return true;
            }
            return false;
        }

        public bool IsGimmickTutorial()
        {
            if (Common.Context.IsInGameTutorialList(Peltevex.Server.Define.Tutorial.INGAME_TOWER_GIMMICK))
            {
                return true;
            }
            return false;
        }
    }
}
