/*
 * Values the confirm scene hands back to the previous scene when it returns.
 */
namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class Result
    {
        //持っている悪魔の数
        public int have_devil_num;

        //このリクエストで消費したコスト
        public int cost_resource;

        public Result()
        {
        }
    }
}
