/*
 * Carries the slot index, the party being edited, the devil currently in that slot, a message, the
 * edit-count snapshot and a list focus into the devil select scene. The scene copies these into
 * its Model and writes the list focus back into focus when it ends, so the position can be
 * restored later.
 */
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Party;

namespace Peltevex.Scenes.Pvp.DefenseDevilSelect
{

    /// <summary>
    /// 防衛対象神姫の引数情報クラス.
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// パーティ上の配置位置.
        /// </summary>
        public int idx;

        /// <summary>
        /// 防衛デッキとして設定中のパーティ情報.
        /// </summary>
        public SCParty party;

        /// <summary>
        /// 既に選択状態である神姫.
        /// </summary>
        public long selected;

        /// <summary>
        /// 表示するメッセージ.
        /// </summary>
        public string msg;

        /// <summary>
        /// 、神姫選択画面表示直前の防衛デッキについての、編集回数.
        /// </summary>
        public int editCount;

        /// <summary>
        /// The constructor does not set this, so it stays true unless changed afterwards.
        /// </summary>
        public bool isVisibleMenu = true;

		public int focus;

        /// <summary>
        /// focus defaults to 0, the top of the list.
        /// </summary>
        public Argument(int idx, SCParty party, long selected, string msg, int editCount, int focus=0)
        {
            this.idx = idx;
            this.party = party;
            this.selected = selected;
            this.editCount = editCount;
            this.msg = msg;
			this.focus = focus;
        }
    }
}
