/*
 * Holds the category list passed to Initialize and the pending tutorial data, igt.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SpecialDungeon
{
	public class Model
	{
		private SCCategory[]				categories;

		public SCInGameTutorial igt;
		
		public Model()
		{
		}
		
		public SCCategory[] Categories {
			get {
				return categories;
			}
		}
		
		public void Initialize( SCCategory[] categories )
		{
			this.categories = categories;
		}
	}
}
