/*
 * Carries the devil whose advice the advice scene shows.
 */
namespace Peltevex.Scenes.Devil.Advice
{
	public class Argument
	{
        public Http.Devil.SCDevil devil;
        public Argument(Http.Devil.SCDevil devil)
        {
            this.devil = devil;
        }
    }
}
