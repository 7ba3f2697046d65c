namespace Peltevex.Scenes.LoginBonus
{
    /// <summary>
    /// 結果.
    /// </summary>
    public class Result
    {
    }
}
