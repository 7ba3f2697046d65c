/*
 * Holds the gacha whose lineup is shown; Scene fills it and Control reads it.
 */
using Peltevex.Http.Gacha;

namespace Peltevex.Scenes.GachaLineup
{
    public class Model
    {
        public SCGacha gacha;
    }
}
