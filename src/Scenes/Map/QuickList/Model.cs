/*
 * Holds the SCQuick data for the quick list. It also finds which quick entry, either the story
 * entry or one of the log entries, belongs to a given quest.
 */
using UnityEngine;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;

namespace Peltevex.Scenes.Map.QuickList
{
    /// <summary>
    /// ランチャー データ保有
    /// </summary>
    public class Model
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(SCQuick quick)
        {
            this.quick = quick;
        }

        /// <summary>
        /// 目的のクイックダンジョン検索
        /// </summary>
        public SCQuickQuest SearchQuickQuest(SCQuestStory search_story = null, SCQuestSpecialDungeon search_dungeon = null)
        {
            // A story quest is looked up first. Its arguments are compared with == against the
            // story entry, then against each log entry's qst. When search_story is given,
            // search_dungeon is ignored.
            if (search_story != null)
            {
                // まずストーリークエストを調べ
                if (quick.story != null && quick.story.qst == search_story)
                {
                    return quick.story;
                }
                else
                {
                    // ストーリーじゃなかった時ログから調べる
                    if (quick.logs != null)
                    {
                        for (int i = 0; i < quick.logs.Length; ++i)
                        {
                            if (quick.logs[i] != null && quick.logs[i].qst == search_story)
                            {
                                return quick.logs[i];
                            }
                        }
                    }
                }
            }
            else
            {
                // Special dungeons can only be found among the logs, matched on qsd. If the logs
                // are null, or both arguments are null, the result is null.
                if (quick.logs != null)
                {
                    if (search_dungeon != null)
                    {
                        for (int i = 0; i < quick.logs.Length; ++i)
                        {
                            if (quick.logs[i] != null && quick.logs[i].qsd == search_dungeon)
                            {
                                return quick.logs[i];
                            }
                        }
                    }
                }
            }

            // Null is returned when nothing matches. Callers that dereference the result depend on
            // a match.
            return null;
        }

		#region setter getter

		/// <summary>
		/// Returns the SCQuick given to Initialize, which is null before Initialize is called.
		/// </summary>
		public SCQuick Quick
		{
			get
			{
				return quick;
			}
		}

		#endregion

		//------------------
		private SCQuick quick;
    }
}
