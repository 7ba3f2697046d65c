/*
 * Handed to the previous scene when leaving the review screen.
 */
namespace Peltevex.Scenes.DevilReview {
    public class Result {
        public long uniq;  // 選択された魔人のユニークID
    }
}
