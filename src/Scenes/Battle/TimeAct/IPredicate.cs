/*
 * Declares two test interfaces returning bool: one without arguments, one taking a float time.
 */
namespace Peltevex.Scenes.Battle.TimeAct
{
    public interface IPredicate
    {
        //先読み用これが真を返す間は次が読まれない
        bool Test();
    }

    public interface ITimePredicate
    {
        //先読み用これが真を返す間は次が読まれない
        bool Test(float time);
    }
}
