/*
 * Empty result type for the Daily scene.
 */
using Peltevex.Scenes.Daily.Prize;
using Peltevex.Scenes.Daily.Shop;

namespace Peltevex.Scenes.Daily
{
    public class Result
    {

    }
}
