namespace Peltevex.Scenes.Battle.BattleViewer
{
    /// <summary>
    /// Marks a viewer menu panel; it declares no members.
    /// </summary>
    public interface ILoad
    {
    }
}
