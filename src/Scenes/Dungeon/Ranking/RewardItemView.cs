/*
 * One reward row on the ranking screen. SetupRank or SetupTask writes the condition text, toggles
 * the achieved mark and rebuilds the prize icons, one per slot in trnRewardRoot. Long-pressing an
 * icon forwards its prize to onPrize. The ranking view sets onPrize to open an item dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon.Ranking
{
    /*******************************************
     * 報酬項目一覧
     */
    public class RewardItemView : MonoBehaviour
    {
        /////////////////////////////
        // デリゲート
        /////////////////////////////

        // アイテム個別要求ダイアログを表示したい時
        public System.Action<Http.Prize.SCPrize> onPrize;

        /////////////////////////////
        // フィールド
        /////////////////////////////

        [SerializeField]
        Text txtCondition;          // 条件
        [SerializeField]
        Transform[] trnRewardRoot;  // Prize

        [SerializeField]
        GameObject goCleared;       // 条件達成状況

        /////////////////////////////
        // 関数
        /////////////////////////////

        /**
         * ランキング用セットアップ
         */
        public void SetupRank(Http.Dungeon.SCGDRankingReward reward, bool cleared)
        {
            // 条件文字列の設定
            string condition = string.Empty;
            // A single-rank reward such as 3 to 3 uses the one-number text with the int 3. A range
            // such as 4 to 10 uses the range text, with both bounds passed as strings.
            if (reward.rank_from == reward.rank_to)
            {
                condition = TALVORA.Text.Manager.GetText("dungeon_ranking_rank_num", reward.rank_to);
            }
            else
            {
                condition = TALVORA.Text.Manager.GetText("dungeon_ranking_rank_to", 
                                                        reward.rank_from.ToString(), 
                                                        reward.rank_to.ToString());
            }
            goCleared.SetActive(cleared);
            txtCondition.text = condition;

            // 報酬の設定
            var items = reward.rank_reward;
            // Emptying every slot first removes icons left from a previous record.
            for (int i = 0; i < trnRewardRoot.Length; ++i){
                Peltevex.Utility.ObjectUtil.destroyChildren(trnRewardRoot[i]);
            }
            // Prize i goes into slot i, so items.Length must not exceed trnRewardRoot.Length.
            for (int i = 0; i < items.Length; ++i)
            {
                var view = Game.Prize.View.Create(items[i], trnRewardRoot[i], null, true, false, true, -1, false, string.Empty);
                view.onLongPress = ItemDialog;
            }
        }
        
        /**
         * タスク用セットアップ
         */
        public void SetupTask(Http.Dungeon.SCGDTaskReward reward, bool cleared)
        {
            // For tasks, the condition text comes straight from the server's task_str rather than
            // from a text key.
            goCleared.SetActive(cleared);
            // 条件文字列の設定
            txtCondition.text = reward.task_str;

            // 報酬の設定
            var items = reward.task_reward;
            // Every slot is cleared before filling, so a shorter reward list does not leave old
            // prizes behind.
            for (int i = 0; i < trnRewardRoot.Length; ++i){
                Peltevex.Utility.ObjectUtil.destroyChildren(trnRewardRoot[i]);
            }
            // This follows the same slot-per-index rule as SetupRank: the reward count must fit
            // the slot count.
            for (int i = 0; i < items.Length; ++i)
            {
                var view = Game.Prize.View.Create(items[i], trnRewardRoot[i], null, true, false, true, -1, false, string.Empty);
                view.onLongPress = ItemDialog;
            }
        }

        /**
         * 表示ダイアログ作成
         */
        private void ItemDialog(Http.Prize.SCPrize prize)
        {
            // Does nothing if no handler is set.
            if (onPrize != null)
            {
                onPrize(prize);
            }
        }
    }

}
