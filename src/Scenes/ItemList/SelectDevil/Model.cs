/*
 * Extends the shared devil list model for soul use and adds the highest usable count. Initialize
 * replaces the static devil list, sets the identifier, fills race labels and devilNum, then runs
 * SortAndFilter last so it sees the new data.
 */
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Scenes;
using Peltevex.Http.Item;
using TALVORA.Http;
using DevilList = Peltevex.Game.DevilList;
using System.Collections.Generic;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.ItemList.SelectDevil
{
	public class Model : Peltevex.Game.DevilList.Model
    {
        public int max_num;  // 減らす最大値

		public Model() { }

		public void Initialize(Http.Devil.SCDevil[] devils, string identifier)
		{
            DevilList.Model.devils.Clear();
            DevilList.Model.devils.AddRange(devils);
            
            this.identifier = identifier;

			// Resultへ送るためのフィルターの全タイプのデータ作成
			for (int i = 0; i < filterItems1.Length; i++)
            {
                filterItems1[i] = Context.devil_race[i].name;
			}
            DevilList.Model.devilNum = devils.Length;
            SortAndFilter();
		}
	}
}
