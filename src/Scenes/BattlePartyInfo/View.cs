/*
 * Builds the party info dialog that lists a summoner's skills and relays user actions outward.
 * Create instantiates the dialog prefab in the overlay layer under the battle_party_info group.
 * Setup then registers the close handler with the base dialog and fills the skill list. Row taps
 * are forwarded through onClickSummonerSkill and closing through onClosed, and both are read when
 * the event fires, so the controller can attach them after creation.
 */
namespace Peltevex.Scenes.BattlePartyInfo
{
    using UnityEngine;
    using TALVORA.uGUI;
    using Sys.UI;
    using Common.UI.Dialog;
    using Peltevex.Http.Summoner;
    using Object = UnityEngine.Object;
    using Peltevex.Http.SummonerSkill;
    using Peltevex.Http.DevilSkill;

    /// <summary>
    /// ビュー.
    /// </summary>
    public class View : Common.UI.Dialog.View
    {
        /// <summary>
        /// 閉じるのボタンが押下されたときのイベント.
        /// </summary>
        public System.Action onClosed = null;

        public System.Action<Peltevex.Http.DevilSkill.SCBD> onClickDevilSkill = null;
        public System.Action<Peltevex.Http.SummonerSkill.SCBD> onClickSummonerSkill = null;

        /// <summary>
        /// スキルルートのトランスフォーム.
        /// </summary>
        [SerializeField]
        private Transform trsContentRoot = null;

        /// <summary>
        /// noneページオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject goNone = null;

        /// <summary>
        /// contentページオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject goContent = null;

        /// <summary>
        /// ビューの作成.
        /// </summary>
        /// <returns>ビュー.</returns>
        /// <param name="summoner">召喚士.</param>
        public static View Create(SCSummoner summoner)
        {
            var view = Peltevex.Sys.UI.Manager.Create<View>(
                "Prefabs/BattleParty/Info/info_ui",
                null,
                "battle_party_info",
                null,
                Layer.Overlay,
                true);

            view.Setup(summoner);

            return view;
        }

        /// <summary>
        /// ビューの設定.
        /// </summary>
        /// <param name="summoner">召喚士.</param>
        private void Setup(SCSummoner summoner)
        {
            // The close callback ignores the index it receives and raises onClosed only when a
            // handler is assigned.
            base.Setup(
                null,
                null,
                (i) =>
                {
                    if (this.onClosed != null)
                    {
                        this.onClosed();
                    }
                },
                Size.None,
                Button.Close);


            // スキルリストを作成
            this.SetSkillList(summoner);
        }

        /// <summary>
        /// スキルリストを作成.
        /// </summary>
        /// <param name="summoner">Summoner.</param>
        private void SetSkillList(SCSummoner summoner)
        {
            // 初期実行時、もしくは再描画時にスキルリストを初期化
            ClearSkillList();

            // A null or empty skill array shows the none page instead of the content page;
            // otherwise one row is created per skill id, in array order.
            if (summoner.skl != null && summoner.skl.Length > 0)
            {
                for (int i = 0; i < summoner.skl.Length; i++)
                {
                    // スキルアイテムの生成
                    var skillView = SkillView.Create(summoner.skl[i], this.trsContentRoot);
                    // Each row forwards to this view's event rather than to the controller, so
                    // replacing onClickSummonerSkill later still reaches existing rows.
                    skillView.onClickSummoner = (_sbd) =>
                    {
                        if (this.onClickSummonerSkill != null)
                        {
                            this.onClickSummonerSkill(_sbd);
                        }
                    };
                }

                this.goContent.SetActive(true);
                this.goNone.SetActive(false);
            }
            else
            {
                this.goContent.SetActive(false);
                this.goNone.SetActive(true);
            }

        }

        private void ClearSkillList()
        {
            // Unity defers Destroy to the end of the frame, so iterating the children while
            // destroying them is valid, but the old rows still exist until that frame ends.
            foreach (Transform t in this.trsContentRoot)
            {
                Object.Destroy(t.gameObject);
            }
        }
    }
}
