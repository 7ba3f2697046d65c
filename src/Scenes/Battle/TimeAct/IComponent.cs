/*
 * Declares an interface whose implementers provide one parameterless void Something call.
 */
namespace Peltevex.Scenes.Battle.TimeAct
{
    /// <summary>
    /// 便宜上のInterface
    /// </summary>
    public interface IComponent
    {
        void Something();
    }
}
