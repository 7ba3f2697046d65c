/*
 * Drives the dungeon ranking screen. On Start, a coroutine requests the ranking from the server
 * and waits frame by frame for a response. It then builds a RankingView for the current floor and
 * destroys its own GameObject. The view's back button destroys the view, clears the
 * "dungeon_ranking" UI group and calls onClose. A negative result code sends the player back to
 * the title.
 */
using System.Collections;
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.Ranking
{
    /********************************
     * ダンジョンランキング画面の管理
     */
    public class Control : MonoBehaviour
    {
        public System.Action onClose;        // 画面離脱関数

        public bool isDebug;
        public int currentStage;             // 現在フロア

        public RankingView view;

        private IEnumerator RankingProc()
        {
            Peltevex.Http.Dungeon.GateDungeonRankingResponse res = null;
            if (!isDebug)
            {
                // ランキングリクエスト
                Connect conn = new Connect();
                conn.RequestDungeonRanking((Peltevex.Http.Dungeon.GateDungeonRankingResponse _res, int res_code) => {
                    // On a negative code, res is never set, so the wait loop below keeps yielding.
                    if (res_code < 0)
                    {
                        Peltevex.Common.Static.ReturnTitle();
                        return;
                    }
                    res = _res;
                });
                while (res == null)
                {
                    yield return null;
                }
                conn = null;
            }

            // ランキング表示UI生成
            view = RankingView.Create(res.ranking, currentStage);
            // The closure captures view and onClose, so the back action still works after this
            // GameObject has been destroyed.
            view.onClickBack = () => {
                Destroy(view.gameObject);

                TALVORA.uGUI.Manager.ClearGroup("dungeon_ranking");
                if (onClose != null)
                {
                    onClose();  // 親の画面を閉じる
                }
            };

            // From here on, the view and its back-button closure handle closing the screen.
            Destroy(this.gameObject);              // このスクリプトを除去
        }

        /////////////////////////////
        // unity common methods
        /////////////////////////////

        /**
         * 起動
         */
        void Start()
        {
            StartCoroutine(RankingProc());
        }

    }
    // class Control
}
