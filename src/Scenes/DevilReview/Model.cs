/*
 * Keeps the review comments in two orders, by likes and by latest, each starting with the best
 * comments. It also holds the devil, rankings, tutorial data and launch flags that Scene copies
 * in. Comments returns the list for the current Sort, and Remove and LikeIt keep both lists in
 * step after a delete or a like.
 */
using System.Collections.Generic;
using Peltevex.Game.MainMenu;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.DevilReview {
    public class Model {
        private List<SCComment> likeComments = new List<SCComment>();
        private List<SCComment> latestComments = new List<SCComment>();

        public List<SCComment> Comments { get { return Sort == SortType.Latest ? latestComments : likeComments; } }
        public enum SortType {
            Latest, // 最新順
            Like,   // イイネ順
        }
        public SortType Sort { get; set; } = SortType.Latest;
        public SCDevil devil;
        public SCSkillRank[] skills;
        public SCMagatamaRank[] mgtms;
        public SCInGameTutorial igt;   //チュートリアル用データ
        public bool isMainMenu;
        public Game.MainMenu.Scene mainMenuScene;
        public bool isBg;
        public bool isDevilSimple;  // DevilSimpleからの起動(開閉テキスト付き)

        /// <summary>
        /// Best comments are flagged and placed first in both lists as the same objects; for best
        /// [A], likes [B, C] and latest [C, B], the lists become [A, B, C] and [A, C, B].
        /// </summary>
        public void Initialize(SCComment[] bestComments, SCComment[] likeComments, SCComment[] latestComments) {
            foreach(var c in bestComments) {
                c.is_best = true;
            }
            this.likeComments.Clear();
            this.likeComments.AddRange(bestComments);
            this.likeComments.AddRange(likeComments);
            this.latestComments.Clear();
            this.latestComments.AddRange(bestComments);
            this.latestComments.AddRange(latestComments);
        }

        public void Remove(long id) {
            // Only the first match in each list is removed; an id found in neither list changes
            // nothing.
            var index = likeComments.FindIndex((SCComment t) => { return t.msg_id == id; });
            if (index >= 0) {
                likeComments.RemoveAt(index);
            }
            index = latestComments.FindIndex((SCComment t) => { return t.msg_id == id; });
            if (index >= 0) {
                latestComments.RemoveAt(index);
            }
        }

        public void LikeIt(SCComment comment) {
            comment.like++;
            comment.is_liked = true;
            // A best comment is the same object in both lists, so one update covers it; any other
            // comment is looked up by msg_id in the list not being shown and updated there too.
            if (!comment.is_best) {
                List<SCComment> list = null;
                if (Sort == SortType.Latest) {
                    list = likeComments;
                } else{
                    list = latestComments;
                }
                comment = list.Find((SCComment t) => { return t.msg_id == comment.msg_id; });
                if (comment != null) {
                    comment.like++;
                    comment.is_liked = true;
                }
            }
        }
   }
}
