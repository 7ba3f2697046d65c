namespace Peltevex.Scenes.Result
{
    /// <summary>
    /// リザルト用データ.
    /// </summary>
	public class Result
    {
        /// <summary>バトルに勝利したら true.</summary>
        public bool win;
    }
}
