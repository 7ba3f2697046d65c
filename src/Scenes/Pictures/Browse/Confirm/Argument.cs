/*
 * Argument passed to the browse confirm scene, holding the devil to confirm and its type.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class Argument
    {
        public SCDevil devil;
        public int devil_type;

        public Argument(SCDevil devil, int devil_type)
        {
            this.devil = devil;
            this.devil_type = devil_type;
        }
    }
}
