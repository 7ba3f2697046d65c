/*
 * Adapts a FunctorBase to IComponent, calling its Call on each Something unless the functor is
 * null.
 */
namespace Peltevex.Scenes.Battle.TimeAct
{
	public class FunctorComponent : IComponent
	{
		private FunctorBase functor_;

		public FunctorComponent(FunctorBase functor)
		{
			functor_ = functor;
		}

		public void Something () 
		{
			if( functor_ != null )
			{
				functor_.Call();
			}
		}
	}
}
