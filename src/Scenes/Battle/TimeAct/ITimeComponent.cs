/*
 * Declares an interface for a void call that receives a float time.
 */
namespace Peltevex.Scenes.Battle.TimeAct
{
    /// <summary>
    /// 経過時間を引数に呼ばれるComponentです
    /// </summary>
    public interface  ITimeComponent
    {

        void Something(float time);

    }
}
