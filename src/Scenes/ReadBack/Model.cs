/*
 * Shared state for the three read-back screens, passed between scenes by reference through
 * Argument and Result objects. It caches one ReadBackResponse per Mode, remembers the selected
 * mode, category and chapter index, and keeps one scroll value per screen. Most lookups take
 * Mode.None to mean the current mode and read from the cache, returning an empty or null result
 * when nothing is cached. Image names, drama lists and titles come from the cached chapters and,
 * for Chara mode, from the summoner found by chapter id.
 */
using Peltevex.Common;
using Peltevex.Http.Drama;
using Peltevex.Http.ReadBack;
using Peltevex.Http.Summoner;
using Peltevex.Sound;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack
{
    /// <summary>
    /// モデル.
    /// </summary>
    public class Model
    {

		/// <summary>
		/// id is cast to Mode by the category screen's Control; ab_text is the text key for the
		/// tile title and ab_text_cap the key for the chapter screen title.
		/// </summary>
		[Serializable]
		public class Category
		{
			public int			id = 0;
			public Sprite		img = null;
			public string		ab_text = null;
			public string		ab_text_cap = null;
		}

        /// <summary>
        /// モード.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// None stands for the current mode in lookups; the other values have to match category
            /// ids.
            /// </summary>
            None = 0,
            Story,
			Dungeon,
			Chara,
			Tutorial,
			Event,
        }

        /// <summary>
        /// Filled when a category's request succeeds and not cleared by Model, so each mode is
        /// fetched at most once per Model.
        /// </summary>
        public Dictionary<Mode, ReadBackResponse>	cacheChapter = new Dictionary<Mode, ReadBackResponse>();
		public Mode					mode = Mode.None;					//!< モード.
		public Category				category = null;					//!< カテゴリ.
		public int					chapterIndex = 0;					//!< 選んだチャプターインデックス
		/// <summary>
		/// scroll_2 is a normalized vertical ScrollRect position for the chapter list, 1 at the
		/// top; scroll_1 is saved from the category view, and scrollIndex_3 is a drama list line
		/// index.
		/// </summary>
		public float				scroll_1 = 0f;						//!< 1つ目のスクロール
		public float				scroll_2 = 1f;						//!< 2つ目のスクロール
		public int					scrollIndex_3 = 0;					//!< 3つ目のスクロール

        /// <summary>
        /// レスポンス情報のレスポンス取得.
        /// </summary>
        /// <param name="_mode">モード</param>
        public ReadBackResponse GetResponse(Mode _mode = Mode.None)
        {
            if (_mode == Mode.None)
            {
                _mode = mode;
            }
            ReadBackResponse res = null;
            if (cacheChapter.TryGetValue(_mode, out res))
            {
                return res;
            }
            return null;
        }

		/// <summary>
		/// チャプターの子供ならtrueを返す.
		/// </summary>
		public bool IsChapterChild(int chapterIndex, Mode _mode = Mode.None)
		{
			ReadBackResponse res = GetResponse(_mode);
			if (res == null || res.list == null)
			{
				return false;
			}

			// True when at least one list entry has idx equal to chapterIndex: idx values {0, 0,
			// 2} unlock chapters 0 and 2 but not 1.
			int index = Array.FindIndex(res.list, (T) => T.idx == chapterIndex);
			return index >= 0;
		}

		/// <summary>
		/// チャプター選択時の画像ファイル名を取得.
		/// </summary>
		public string GetChapterImageName(Mode mode, SCChapter chapter, bool isFullPath)
		{
			// Each mode uses its own icon folder through Static.GetImageFilePath; a null chapter
			// or Mode.None falls through to an empty string.
			switch (mode)
			{
				case Mode.Story:
				{
					if (chapter != null)
					{
						return Static.GetImageFilePath(Static.Icon.ReadBackStory, chapter.img);
					}
				} break;
				case Mode.Dungeon:
				{
					if (chapter != null)
					{
						return Static.GetImageFilePath(Static.Icon.ReadBackDungeon, chapter.img);
					}
				} break;
				case Mode.Chara:
				{
					if (chapter != null)
					{
						// 召喚士の情報からファイル名を取得する必要がある
						SCBD scbd = Context.FindSummoner(chapter.id);
						if (scbd == null)
						{
							return string.Empty;
						}
						else
						{
							if (isFullPath)
							{
								return Static.GetImageFilePath(Static.Icon.SummonerPhone, scbd.img);
							}
							else
							{
								return scbd.img;
							}
						}
					}
				} break;
				case Mode.Tutorial:
				{
					if (chapter != null)
					{
						// Tutorial ignores the chapter's own image and returns one fixed file
						// name, never a full path.
						return "read_back_tutorial.png";
					}
				} break;
				case Mode.Event:
				{
					if (chapter != null)
					{
						return Static.GetImageFilePath(Static.Icon.EventMissionLogo, chapter.img);
					}
				} break;
			}
			return string.Empty;
		}

		/// <summary>
		/// チャプター選択時の画像ファイル名を取得.
		/// </summary>
		public string GetChapterImageName(bool isFullPath)
		{
			ReadBackResponse res = GetResponse(Mode.None);
			if (res == null)
			{
				return string.Empty;
			}
			// Uses the stored mode and chapterIndex, so chapterIndex has to be within the bounds
			// of chapters.
			return GetChapterImageName(mode, res.chapters[chapterIndex], isFullPath);
		}

		/// <summary>
		/// ドラマ一覧の画像タイプを取得.
		/// </summary>
		public Game.DramaReadBack.View.ImageDispType GetDramaListImageType(Mode _mode = Mode.None)
		{
			if (_mode == Mode.None)
			{
				_mode = mode;
			}
			// Normal is also the result for None and any value not listed.
			Game.DramaReadBack.View.ImageDispType type = Game.DramaReadBack.View.ImageDispType.Normal;
			switch (_mode)
			{
				case Mode.Story:
				case Mode.Dungeon:
				case Mode.Tutorial:
				{
					type = Game.DramaReadBack.View.ImageDispType.Normal;
				} break;
				case Mode.Chara:
				{
					type = Game.DramaReadBack.View.ImageDispType.Chara;
				} break;
				case Mode.Event:
				{
					type = Game.DramaReadBack.View.ImageDispType.Event;
				} break;
			}
			return type;
		}

		/// <summary>
		/// ドラマ一覧のドラマを取得.
		/// </summary>
		public SCDramaReadBack[] GetDramas()
		{
			ReadBackResponse res = GetResponse(Mode.None);
			if (res == null)
			{
				return new SCDramaReadBack[0];
			}

			// Keeps all list entries for the selected chapter in response order; if none match,
			// the result is an empty array.
			var query =
				from T_DramaReadBack in res.list
				where T_DramaReadBack.idx == chapterIndex
				select T_DramaReadBack;

			return query.ToArray();
		}

		/// <summary>
		/// ドラマ一覧のキャラ名を取得.
		/// </summary>
		public string GetDramaListTitle(int _chapterIndex = -1)
		{
			ReadBackResponse res = GetResponse(Mode.None);
			if (res == null)
			{
				return string.Empty;
			}
			// A negative argument, as with the default -1, means the stored chapterIndex.
			if (_chapterIndex < 0)
			{
				_chapterIndex = chapterIndex;
			}
			SCChapter chapter = res.chapters[_chapterIndex];

			string	ret = string.Empty;
			switch (mode)
			{
				case Mode.Story:
				case Mode.Dungeon:
				case Mode.Tutorial:
				case Mode.Event:
				{
					// Without a subtitle the name moves to the second line: name "Ch1" with an
					// empty sub gives a newline followed by Ch1.
					if (string.IsNullOrEmpty(chapter.sub))
					{
						ret = "\n" + chapter.name;
					}
					else
					{
						ret = chapter.name + "\n" + chapter.sub;
					}
				} break;
				case Mode.Chara:
				{
					// Chara titles use the summoner's HN and name in the same two-line layout; an
					// unknown summoner gives an empty title.
					SCBD scbd = Context.FindSummoner(chapter.id);
					if (scbd != null)
					{
						if (string.IsNullOrEmpty(scbd.name))
						{
							ret = "\n" + scbd.HN;
						}
						else
						{
							ret = scbd.HN + "\n" + scbd.name;
						}
					}
				} break;
			}
			return ret;
		}

    }
}
