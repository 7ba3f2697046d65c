/*
 * Ranking screen. Create loads the overlay prefab, and Setup builds one FloorItemView per ranking
 * record. Setup shows the record whose stage_name matches the current floor, or the first record,
 * and wires the back button to onClickBack. Clicking a floor marks only that item as chosen and
 * plays the "update" animation. The details switch once the animator's event receiver reports an
 * event, so the change lands mid-animation. SetupRanking fills the gatekeeper image, top player,
 * own rank, part reward and rank rewards from one record.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UICommon = Peltevex.Common.UI;

namespace Peltevex.Scenes.Dungeon.Ranking
{
    /*******************************************
     * ダンジョンランキング表示画面の管理
     */
    public class RankingView : MonoBehaviour
    {
        /////////////////////////////
        // デリゲート
        /////////////////////////////

        // 戻るボタンクリック時
        public System.Action onClickBack;

        /////////////////////////////
        // フィールド
        /////////////////////////////

        [SerializeField]
        Animator anim;              // アニメーションターゲット
        [SerializeField]
        Transform content;          // フロア選択登録先

        [SerializeField]
        Transform backRoot;         // 戻るボタン生成場所

        [SerializeField]
        RawImage imgGkNotFound;         // 発見前ゲートキーパー
        [SerializeField]
        RawImage imgGkFound;            // 発見済みゲートキーパー
        [SerializeField]
        RawImage imgGkDefeated;         // 倒したあとのゲートキーパー

        [SerializeField]
        Text txtFloor;              // フロア階数

        [SerializeField]
        Color txtColFound = Color.white;   // 通常文字色
        [SerializeField]
        Color txtColOther = Color.grey;  // その他文字色

        [SerializeField]
        Transform[] trnUserRoot;    // トップユーザ、自分情報の生成場所 0 top / 1 自分

        [SerializeField]
        RewardItemView taskRewardView;     // タスク用報酬
        [SerializeField]
        RewardItemView[] rankRewardView;   // ランキング報酬

        [SerializeField]
        Text[] txtRewardTitle;      // 報酬系タイトル 0 パート別報酬 / 1 順位報酬

        [SerializeField]
        GameObject goEmpty;         // ランキング不在

        UICommon.InfoView infoView = null;      // 凡例表示のView

        /////////////////////////////
        // 関数
        /////////////////////////////

        /**
         * 生成関数
         */
        public static RankingView Create(Http.Dungeon.SCGDRanking[] ranking, int current_stage)
        {
            var dlg = Peltevex.Sys.UI.Manager.Create<RankingView>("Prefabs/Dungeon/dungeon_ranking_ui", null, "dungeon", null, TALVORA.uGUI.Layer.Overlay, true);
            dlg.Setup(ranking, current_stage);
            return dlg;
        }

        /**
         * 初期設定
         */
        private void Setup(Http.Dungeon.SCGDRanking[] ranking, int current_stage)
        {
            //凡例
            infoView = UICommon.InfoView.Create(TALVORA.Text.Manager.GetText("dungeon_menu_info_ranking"), "dungeon");

            // With a null or empty array, only the empty notice appears: no floor items are made
            // and no record is shown.
            if (ranking != null && 0 < ranking.Length)
            {
                // フロア選択生成
                foreach (Http.Dungeon.SCGDRanking rank in ranking)
                {
                    var item = FloorItemView.Create(rank, content);
                    // Each loop pass has its own rank and item variables, so every closure reports
                    // the entry it was made for.
                    item.onClick = () => {
                        OnClickFloorItem(rank, item);
                    };
                }

                // 現在フロアからランキングデータを検索
                bool find = false;
                foreach (Http.Dungeon.SCGDRanking rank in ranking)
                {
                    // int.Parse throws if a stage_name is not a whole number. There is no break,
                    // so when several records match, the last one is what stays on screen.
                    if (int.Parse(rank.stage_name) == current_stage)
                    {
                        SetupRanking(rank);
                        find = true;
                    }
                }
                // No FloorItemView is marked as current at this point. The selection effect
                // appears only after a click.
                if (!find)
                {
                    SetupRanking(ranking[0]);
                }
            }
            else
            {
                // ランキング不在
                goEmpty.SetActive(true);
            }

            // 戻るボタン
            UICommon.ButtonBack button = UICommon.ButtonBack.Create(backRoot);
            button.onClick = () =>
            {
                OnClickBack();
            };

            // アニメーション開始
            anim.SetTrigger("entry");
        }

        /**
         *  戻るボタン押下時
         */
        private void OnClickBack()
        {
            if (onClickBack != null)
            {
                onClickBack();
            }
        }

        /**
         * フロア選択項目押下時
         */
        private void OnClickFloorItem(Http.Dungeon.SCGDRanking rank, FloorItemView view)
        {
            // The selection marker moves immediately, while the record shown changes later, when
            // the animation event arrives.
            StartCoroutine(UpdateProc(rank));

            // 選択を消す
            foreach (FloorItemView item in content.GetComponentsInChildren<FloorItemView>())
            {
                item.SetCurrentFloor(false);
            }
            view.SetCurrentFloor(true);
        }

        /**
         * 内容のアニメ再生して切り替え
         */
        private IEnumerator UpdateProc(Http.Dungeon.SCGDRanking rank)
        {
            // Needs an EventReceiver on the animator's GameObject. Each call replaces onEvent, and
            // any event index counts as the signal.
            var recv = anim.GetComponent<Common.Animation.EventReceiver>();
            bool fire = false;
            recv.onEvent = (int i) =>
            {
                fire = true;
            };

            // 更新アニメーション開始
            anim.SetTrigger("update");

            // イベントが来るまで待つ
            while (!fire)
            {
                yield return null;
            }

            // ランキング表示を切り替える
            SetupRanking(rank);
        }


        /**
         * 情報設定処理
         */
        private void SetupRanking(Http.Dungeon.SCGDRanking ranking)
        {
            // 常にディセーブルとしておく
            imgGkNotFound.enabled = false;
            imgGkFound.enabled = false;
            imgGkDefeated.enabled = false;

            // ゲートキーパーの状態に合わせたリソースを表示させる
            RawImage imgGk = null;
            switch (ranking.gk_state)
            {
                case 1: // 発見済みの場合
                    txtFloor.text = TALVORA.Text.Manager.GetText("dungeon_ranking_sel_gk_floor", ranking.stage_num);
                    txtFloor.color = txtColFound;
                    imgGk = imgGkFound;
                    break;
                case 0: // 未発見の場合
                    txtFloor.text = TALVORA.Text.Manager.GetText("dungeon_ranking_sel_gk_not_found");
                    txtFloor.color = txtColOther;
                    imgGk = imgGkNotFound;
                    break;
                case 2: // 倒された場合
                    txtFloor.text = TALVORA.Text.Manager.GetText("dungeon_ranking_sel_gk_dead");
                    txtFloor.color = txtColOther;
                    imgGk = imgGkDefeated;
                    break;
                // The ended state reuses the defeated image.
                case 3: // 探し終わったマラソン用
                    txtFloor.text = TALVORA.Text.Manager.GetText("dungeon_ranking_sel_gk_end");
                    txtFloor.color = txtColOther;
                    imgGk = imgGkDefeated;
                    break;
                default:
                    break;
            }
            // 画像貼り替え
            Http.Devil.SCBD devil = Common.Context.FindDevil(ranking.gk_id);
            // The chosen image is loaded with the gatekeeper's medium icon from its gk_id.
            Common.UI.ImageLoader.Request(imgGk, Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, devil.img));
            // イラスト表示
            imgGk.gameObject.GetComponent<Peltevex.Game.Devil.IllustView>().Setup(devil);

            // 表示したい画像をEnabledにしておく
            imgGk.enabled = true;

            // トップランカー表示
            if (!string.IsNullOrEmpty(ranking.top_name))
            {
                // The root is always emptied, so the previous record's row disappears even when
                // there is no top ranker. isMyRank is true when the top user is the local user.
                Peltevex.Utility.ObjectUtil.destroyChildren(trnUserRoot[0]);
                UserItemView.Create(
                    new UserItemView.InitParam()
                    {
                        smnId = ranking.top_summoner_id,
                        rank = 1,
                        name = ranking.top_name,
                        damage = ranking.top_damage,
                        isMyRank = ranking.top_user_id == Common.Static.UserID 
                    },
                    trnUserRoot[0]);
            }
            else
            {
                Peltevex.Utility.ObjectUtil.destroyChildren(trnUserRoot[0]);
            }
            // 自分情報表示
            if (1 < ranking.my_rank)
            {
                // The own-rank row is built only for my_rank of 2 or more. For 1 or below, the
                // root is just emptied.
                Peltevex.Utility.ObjectUtil.destroyChildren(trnUserRoot[1]);
                UserItemView.Create(
                    new UserItemView.InitParam()
                    {
                        smnId = ranking.my_summoner_id,
                        rank = ranking.my_rank,
                        name = ranking.my_name,
                        damage = ranking.my_damage
                    },
                    trnUserRoot[1]);
            }
            else
            {
                Peltevex.Utility.ObjectUtil.destroyChildren(trnUserRoot[1]);
            }

            // 順位報酬達成レベルならクリア表示
            bool clear = false;
            // clear is true only for states 2 and 3. Rank rewards can show as achieved only then.
            switch (ranking.gk_state)
            {
                case 0:
                case 1:  // いないか発見済みは無し
                    break;
                case 2: // 倒していたりスキップは有り
                case 3:
                    clear = true;
                    break;
                default:
                    break;
            }

            // フロアパート報酬
            if (ranking.task_reward != null && 0 < ranking.task_reward.Length && ranking.task_reward[0] != null)
            {
                // The part reward's achieved mark depends only on my_rank being at least 1, not on
                // the gatekeeper state.
                taskRewardView.SetupTask(
                        ranking.task_reward[0],
                        1 <= ranking.my_rank
                    );
                taskRewardView.onPrize = ItemDialog;
                taskRewardView.gameObject.SetActive(true);
            }
            else
            {
                taskRewardView.gameObject.SetActive(false);
            }

            // 順位報酬
            for (int i = 0; i < ranking.rank_reward.Length; ++i)
            {
                if (rankRewardView.Length <= i)
                {
                    break;
                }
                Http.Dungeon.SCGDRankingReward work = ranking.rank_reward[i];
                // For example, with clear set, my_rank 4 and a reward range of 4 to 10, the reward
                // is achieved. With my_rank 11 it is not.
                bool conditionCleared = clear && ranking.my_rank <= work.rank_to && work.rank_from <= ranking.my_rank;
                rankRewardView[i].SetupRank(work, conditionCleared);
                rankRewardView[i].onPrize = ItemDialog;
                rankRewardView[i].gameObject.SetActive(true);
            }
            // Slots past the record's reward count are hidden. For example, 2 rewards in 3 slots
            // hides slot 2.
            for (int i = ranking.rank_reward.Length; i < rankRewardView.Length; ++i)
            {
                rankRewardView[i].gameObject.SetActive(false);
            }
            txtRewardTitle[0].text = TALVORA.Text.Manager.GetText("dungeon_ranking_reward_title_part");
            txtRewardTitle[1].text = TALVORA.Text.Manager.GetText("dungeon_ranking_reward_title_rank");

        }

        /**
         * 表示ダイアログ作成
         */
        private void ItemDialog(Http.Prize.SCPrize prize)
        {
            // ダイアログ表示要求投げとく
            if (prize != null)
            {
                // Queues the ItemSimple scene for the prize. A null prize is ignored.
                Peltevex.Sys.Scene.Manager.Add("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false), null);
            }
        }


        /////////////////////////////
        // unity common methods
        /////////////////////////////
        private void OnDestroy()
        {
            if (infoView != null)
            {
                // The help view is made in Setup without this view as its parent, so it is
                // destroyed here explicitly.
                Destroy(infoView.gameObject);
            }
        }

    }
}
