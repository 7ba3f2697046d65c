/*
 * Wraps another component and runs its Something only when the predicate's Test returns true. Test
 * is called again on every Something.
 */
namespace Peltevex.Scenes.Battle.TimeAct
{
	/// <summary>
	/// Decorator Pattern
	/// </summary>
	public class PredicatedComponent : IComponent
	{
		private readonly IComponent decoratedComponent_;
		private readonly IPredicate predicate_;

		public PredicatedComponent(IComponent decoratedComponent, IPredicate predicate)
		{
			decoratedComponent_ = decoratedComponent;
			predicate_ = predicate;
		}

		public void Something()
		{
			if( predicate_.Test() )
			{
				decoratedComponent_.Something();
			}
		}
	}
}
