namespace Peltevex.Scenes.Pvp.DefenseDevilSelect
{
    /// <summary>
    /// 防衛対象神姫の返り値情報クラス.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// パーティ配置位置.
        /// </summary>
        public int idx;

        /// <summary>
        /// 神姫id.
        /// </summary>
        public long devil_uniq;

        /// <summary>
        /// 編集回数.
        /// </summary>
        public int editCount;
    }
}
