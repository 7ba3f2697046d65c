/*
 * Carries the selectable summoners, the summoner currently placed in the defense party, an
 * edit-count snapshot and tutorial info into the summoner list scene. The defense scene applies
 * the returned summoner only when the result's edit count still equals its own. It takes the
 * result's tutorial info only when it has none of its own.
 */
using Peltevex.Http.Summoner;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Party;
using Peltevex.Http.SummonerSkill;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Pvp.DefenseSummonerList
{
    /// <summary>
    /// 防衛対象サマナー選択の引数情報クラス.
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// 防衛デッキ配置のサマナーid.
        /// </summary>
        public long selectSummoner;

        /// <summary>
        /// 配置選択可能サマナー一覧.
        /// </summary>
        public SCSummoner[] summoners;

        /// <summary>
        /// 防衛デッキ選択状態を取るための、エディット回数.
        /// </summary>
        public int editCount;

        /// <summary>
        /// ゲーム内チュートリアル情報.
        /// </summary>
        public SCInGameTutorial igt;

        public Argument(SCSummoner[] summoners, long selectSummoner, int editCount, SCInGameTutorial igt)
        {
            this.summoners = summoners;
            this.selectSummoner = selectSummoner;
            this.editCount = editCount;
            this.igt = igt;
        }
    }
}
